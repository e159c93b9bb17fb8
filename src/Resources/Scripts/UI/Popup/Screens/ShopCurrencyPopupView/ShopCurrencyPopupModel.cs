/*
 * Builds the currency shop's item list from the purchase module's coin shop configuration,
 * choosing the purchaser or non-purchaser store from the user profile. Each template item gets a
 * ring icon size from its rank by ring quantity. The items are then reordered by their order field
 * and turned into CurrencyShopItem entries, skipping any whose SKU has no purchasable item.
 * Initialize must run before mStoreName or the getters are used.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BelmeZa;
using com.garrarel.slingo.templates;

public class ShopCurrencyPopupModel
    : PopupSlideModel
{
	private const string PURCHASER_SHOP_NAME    = "purchaser";
	private const string NON_PURCHASER_SHOP_NAME = "nonpurchaser";
	
	private const string SAVE_REPLACEMENT_TAG = "[%saved]";
	
	private const int STORE_SKU_BEGIN = 100;
	private const int EVENT_SKU_BEGIN = 200;
	
	/// <summary>
	/// Name of the selected store, read by the controller when it starts a purchase.
	/// </summary>
	public string mStoreName;
	
	private List<CurrencyShopItem> mCurrencyShopItemList;
	
	/// <summary>
	/// The values match the four entries of the display's icon name list.
	/// </summary>
	private enum RingoIconMagnitude
	{
		SMALL = 0,
		MEDIUM,
		BIG,
		HUGE,
	}

    protected override void Destroy()
    {
        mCurrencyShopItemList.Clear();
    }
    
    public override void Initialize()
    {
        mCurrencyShopItemList = new List<CurrencyShopItem>();
        ParseAdvancedCurrencyShopItems();
    }
	
    /// <summary>
    /// Returns null for an index past the end of the list.
    /// </summary>
    public CurrencyShopItem GetShopItemAtIndex(int aIndex)
    {
        if (mCurrencyShopItemList != null && mCurrencyShopItemList.Count > aIndex)
        {
            return mCurrencyShopItemList[aIndex];
        }
        return null;
    }
	
	/// <summary>
	/// Returns the first item in display order that carries power-ups, or null.
	/// </summary>
	public CurrencyShopItem GetStarterPackItem()
	{
		if (mCurrencyShopItemList != null)
		{
			return mCurrencyShopItemList.FirstOrDefault(x => x.Powerups != null && x.Powerups.Count > 0);
		}
		return null;
	}
	
	private void ParseAdvancedCurrencyShopItems()
	{
		var tStoreList = MonoSingleton<PurchaseModule>.Instance.CoinsShopConfiguration.stores;
		
		AdvancedCoinShopTemplate tStore = null;
		
		mStoreName = BelmeZa.MonoSingleton<ProfileModule>.Instance.UserProfile.IsUserNonPurchaser ? NON_PURCHASER_SHOP_NAME : PURCHASER_SHOP_NAME;

		tStore = tStoreList.FirstOrDefault(s => s.name == mStoreName);
		// Both sorts below reorder the template's own list, and the magnitude is written back onto
		// the templates.
		List<AdvancedCoinShopItemTemplate> items = tStore.items;
		int tItemCount = items.Count;

		// Sort items by ringo quantity first to ensure that ringo sizes appear in order, just in case.
		items.Sort((a, b) => a.ringoQuantity.CompareTo(b.ringoQuantity));
		// Plain bundles get increasing sizes in ring-quantity order, capped at HUGE. Bundles with
		// power-ups are always HUGE and do not advance the counter. For example, plain quantities
		// 100, 500, 1200, 3000 and 8000 get 0, 1, 2, 3 and 3.
		int tRingoIconMagnitude = 0;
		for (int i = 0; i < tItemCount; ++i)
		{
			AdvancedCoinShopItemTemplate item = items[i];
			if (item.powerups != null && item.powerups.Count > 0)
			{
				item.ringoIconMagnitude = (int)RingoIconMagnitude.HUGE;
			}
			else 
			{
				item.ringoIconMagnitude = tRingoIconMagnitude;
				if (tRingoIconMagnitude < (int)RingoIconMagnitude.HUGE)
				{
					tRingoIconMagnitude++;
				}
			}
		}

		// Display the items in the prescribed order
		items.Sort((a, b) => a.order.CompareTo(b.order));
		
		for (int i = 0; i < tItemCount; ++i)
		{
			AdvancedCoinShopItemTemplate item = items[i];
			
			// Items without a matching purchasable item are skipped, so list indices can differ
			// from template positions.
			PurchasableItem tPurchasableItem = MonoSingleton<PurchaseModule>.Instance.GetPurchasableItemByBundleIdentifier(item.sku);
			Logger.Log(ELogCategory.Purchase, item.sku + " = " + tPurchasableItem, ELogLevel.Info);
			if (tPurchasableItem != null)
			{
				mCurrencyShopItemList.Add(new CurrencyShopItem(item.ringoQuantity, 
				                                               tPurchasableItem, 
				                                               item.name,
				                                               item.bannerText,
				                                               item.bannerColour,
				                                               item.powerups,
				                                               item.ringoIconMagnitude));
			}
		}
	}
}
