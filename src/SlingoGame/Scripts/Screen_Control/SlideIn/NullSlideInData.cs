/// <summary>
/// Shared empty slide-in data whose content type is None.
/// </summary>
public class NullSlideInData : AbstractSlideInData
{
	public static readonly NullSlideInData Empty = new NullSlideInData();

	public override EScreens.SlideInContent GetSlideInType()
	{
		return EScreens.SlideInContent.None;
	}
}
