/// <summary>
/// Reply to the tutorial reset request; it adds no fields to AbstractResponse.
/// </summary>
public class TutorialResetResponce : AbstractResponse
{
	public TutorialResetResponce() : base() {}
}
