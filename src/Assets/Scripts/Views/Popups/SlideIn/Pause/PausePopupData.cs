/// <summary>
/// Identifies pause popup data as the PausePopupScreen popup type.
/// </summary>
public class PausePopupData : AbstractPopupData
{
    #region AbstractPopupData override
    public override EScreens.Popup GetPopupType()
    {
        return EScreens.Popup.PausePopupScreen;
    }
    #endregion
}
