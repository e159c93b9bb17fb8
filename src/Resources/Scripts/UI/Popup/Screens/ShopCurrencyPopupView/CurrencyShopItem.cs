/*
 * Holds the data for one purchasable currency bundle, combining shop template fields with the
 * store's PurchasableItem. ShopCurrencyPopupModel builds these and CurrencyShopItemDisplay reads
 * them through the getters.
 */
using System.Collections.Generic;
using com.garrarel.slingo.templates;

public class CurrencyShopItem
	: IDestroyable
{
	private int mRingosQuantity;
	private string mBundleIdentifier;
	private string mPriceString;
	private string mItemName;
	private string mBannerText;
	private string mBannerColour;
	List<ItemTemplate> mPowerups;
	private int mRingoIconMagnitude;

	public CurrencyShopItem(int aRingosQuantity, PurchasableItem aPurchasableItem, string aItemName, string aBannerText, string aBannerColour, List<ItemTemplate> aPowerups, int aRingoIconMagnitude)
	{
		mRingosQuantity   = aRingosQuantity;
		// Only the id and a formatted local price are kept from the purchasable item. The price
		// string is fixed at construction.
		mBundleIdentifier = aPurchasableItem.Id;
		mPriceString      = LocalizationUtil.FormatCurrency(aPurchasableItem.priceInLocalCurrency);
		mItemName         = aItemName;
		mBannerText       = aBannerText;
		mBannerColour     = aBannerColour;
		// The power-up list is stored by reference, not copied.
		mPowerups         = aPowerups;
		mRingoIconMagnitude = aRingoIconMagnitude;
	}

    /// <summary>
    /// Releases nothing; it exists to satisfy IDestroyable.
    /// </summary>
    public void Destroy()
    {
    }

	public int RingosQuantity
	{
		get { return mRingosQuantity; }
	}

	public string BundleIdentifier
	{
		get { return mBundleIdentifier; }
	}

	public string PriceString
	{
		get { return mPriceString; }
	}
	
	public string ItemName
	{
		get { return mItemName; }
	}
	
	public string BannerText
	{
		get { return mBannerText; }
	}
	
	public string BannerColour
	{
		get { return mBannerColour; }
	}
	
	public List<ItemTemplate> Powerups
	{
		get { return mPowerups; }
	}
	
	/// <summary>
	/// Index into the display's ring icon name list, from 0 to 3, assigned by
	/// ShopCurrencyPopupModel.
	/// </summary>
	public int RingoIconMagnitude
	{
		get { return mRingoIconMagnitude; }
	}
    
}
