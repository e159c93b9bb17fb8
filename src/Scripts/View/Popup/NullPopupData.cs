/// <summary>
/// Popup data that reports type None; Empty is one shared instance.
/// </summary>
public class NullPopupData : AbstractPopupData
{
	public static readonly NullPopupData Empty = new NullPopupData();

	public override EScreens.Popup GetPopupType()
	{
		return EScreens.Popup.None;
	}
}
