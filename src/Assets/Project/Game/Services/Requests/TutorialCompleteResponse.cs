/// <summary>
/// Reply to the tutorial-complete request; it adds no fields to AbstractResponse.
/// </summary>
public class TutorialCompleteResponse : AbstractResponse
{
	public TutorialCompleteResponse() : base() {}
}
