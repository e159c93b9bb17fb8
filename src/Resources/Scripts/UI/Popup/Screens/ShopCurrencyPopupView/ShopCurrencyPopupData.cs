/// <summary>
/// Popup data for the currency shop, with flags recording where it was opened from.
/// </summary>
public class ShopCurrencyPopupData : AbstractPopupData
{
    public bool IsFromPowerUpShop;
    public bool IsFromLackOfFunds;

	public override EScreens.Popup GetPopupType()
	{
		return EScreens.Popup.ShopCurrencyPopupScreen;
	}
}
