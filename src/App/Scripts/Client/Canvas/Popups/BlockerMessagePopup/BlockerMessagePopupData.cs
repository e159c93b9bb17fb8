/// <summary>
/// Popup data that opens BlockerPopupScreen and adds no fields of its own.
/// </summary>
public class BlockerMessagePopupData : AbstractPopupData
{
    public override EScreens.Popup GetPopupType()
    {
        return  EScreens.Popup.BlockerPopupScreen;
    }
}
