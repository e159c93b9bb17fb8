/*
 * Drives the currency shop popup's purchase flow. A clicked item shows a waiter, subscribes to
 * purchase completion and network loss, and asks the purchase module to buy it from the store
 * named by the model. The completion handler first drops both subscriptions. On success it logs
 * the purchase to several analytics services, may resume the game timer, and closes the popup,
 * refetching the profile first for a non-purchaser. Failures and network loss hide the waiter and
 * leave the popup open. mProcessShopItem carries the clicked item from the click to the callback.
 */
using System.Collections.Generic;
using com.garrarel.slingo.templates;
using BelmeZa;

[UnityEngine.RequireComponent(typeof(ShopCurrencyPopupView))]
public class ShopCurrencyPopupController
    : PopupSlideController
{
    private CurrencyShopItem mProcessShopItem;
    private Timeout mPurchaseTimeout;

    protected override void CreateModel()
    {
        mModel = new ShopCurrencyPopupModel();
    }

    /// <summary>
    /// Overload that matches UI click delegates and forwards to the parameterless version.
    /// </summary>
    public void OnQuitButtonClicked(UnityEngine.GameObject aGameObject)
    {
        OnQuitButtonClicked();
    }
	
	public void OnQuitButtonClicked()
	{
		// Resumes the game timer and closes with EPopupResult.Close.
		AbstractSingleton<GameTimerController>.Instance.Resume(true);
		ClosePopup(EPopupResult.Close);
	}

    public void OnCurrencyShopItemClicked(CurrencyShopItem aCurrencyShopItem)
    {
        MonoSingleton<WaiterManager>.Instance.DisplayWaiter(EScreens.Waiter.BasicWaiter);
        // Whichever handler fires first, OnPurchaseComplete or OnNetworkLost, removes both
        // subscriptions.
        MonoSingleton<NetworkMessager>.Instance.NetworkLost += OnNetworkLost;
        mProcessShopItem = aCurrencyShopItem;

        MonoSingleton<PurchaseModule>.Instance.OnPurchaseComplete += OnPurchaseComplete;
		// The store name comes from the model, which sets it while parsing the shop configuration.
		MonoSingleton<PurchaseModule>.Instance.PurchaseInAppItem(mProcessShopItem.BundleIdentifier, (mModel as ShopCurrencyPopupModel).mStoreName);
    }

    private void OnPurchaseComplete(EPurchaseErrorCode aErrorCode)
    {
        // Unsubscribing first means each click gets at most one completion callback.
        MonoSingleton<PurchaseModule>.Instance.OnPurchaseComplete -= OnPurchaseComplete;
        MonoSingleton<NetworkMessager>.Instance.NetworkLost -= OnNetworkLost;
        if (aErrorCode == EPurchaseErrorCode.Success)
        {
			// Swrve (revenue analytics)
			PurchasableItem tPurchasedItem = MonoSingleton<PurchaseModule>.Instance.GetPurchasableItemByBundleIdentifier(mProcessShopItem.BundleIdentifier);
			SwrveComponent.Instance.SDK.Iap(1, mProcessShopItem.BundleIdentifier, (double)tPurchasedItem.priceInLocalCurrency, tPurchasedItem.isoCurrencySymbol);

			// VELNORO
            // Purchase
            string tSku = tPurchasedItem.Id;
            string tLocation = EScreensExtensions.ToVELNOROLocation(SlingoScreenManager.Instance.CurrentGameScreen);
			
			int tBalance = MonoSingleton<InventoryModule>.Instance.UserCoins.Quantity;
			// The current coin balance is logged as the after-purchase balance, and the bundle
			// size is subtracted for the before balance. With 2500 coins after buying 1000, 1500
			// is logged as before.
			int tBeforeBalance = tBalance - mProcessShopItem.RingosQuantity;
			string tCurrencyName = EGHBIString.CurrencyRingos;
			string tAmountQuantity = mProcessShopItem.RingosQuantity.ToString();
			
			// Currency add
			string tSource = EGHBIString.CurrencyAddPurchase;	
			Dictionary<string, object> tExtension = VELNOROHandler.GetSharedExtensionData();
			tExtension.Add("source", tSource);
			tExtension.Add("round_id", MatchLauncher.CurrentMatchId);
			tExtension.Add("currency_name", tCurrencyName);
			tExtension.Add("quantity", tAmountQuantity);
			tExtension.Add("before_balance", tBeforeBalance);
			tExtension.Add("after_balance", tBalance);
			tExtension.Add("location", tLocation);
			MonoSingleton<AdModule>.Instance.PellaNoBI.LogEvent(EGHBIEvent.CurrencyAdd, tSource, tCurrencyName, tAmountQuantity, tExtension);
			
			// Purchase
			tExtension = VELNOROHandler.GetSharedExtensionData();
			tExtension.Add("sku", tSku);
			tExtension.Add("game_currency", tCurrencyName);
			tExtension.Add("quantity", tAmountQuantity);
			tExtension.Add("premium_currency", tPurchasedItem.isoCurrencySymbol);
			tExtension.Add("price", tPurchasedItem.priceInLocalCurrency);
			tExtension.Add("before_balance", tBeforeBalance);
			tExtension.Add("after_balance", tBalance);
			tExtension.Add("round_id", MatchLauncher.CurrentMatchId);
			// Read before the profile refetch below, so "1" marks a user whose profile still
			// flagged them as a non-purchaser.
			tExtension.Add("first_purchase", MonoSingleton<ProfileModule>.Instance.UserProfile.IsUserNonPurchaser ? "1" : "0");
			tExtension.Add("store_name", "CurrencyShop");
			tExtension.Add("location", tLocation);
			tExtension.Add("payment_id", MonoSingleton<PurchaseModule>.Instance.LastPurchaseTransactionId);
			
			MonoSingleton<AdModule>.Instance.PellaNoBI.LogEvent(EGHBIEvent.Purchase, tSku, tCurrencyName, tAmountQuantity, tExtension);

			// Adjust (marketing analytics)
			if (MonoSingleton<ProfileModule>.Instance.UserProfile.IsUserNonPurchaser)
			{
				MonoSingleton<AdModule>.Instance.Adjust.TrackEvent(EAdjustEvent.FirstIAPPurchase, (double)tPurchasedItem.priceInLocalCurrency, tPurchasedItem.isoCurrencySymbol);
			}
			MonoSingleton<AdModule>.Instance.Adjust.TrackEvent(EAdjustEvent.SaleCount, (double)tPurchasedItem.priceInLocalCurrency, tPurchasedItem.isoCurrencySymbol, tSku, MonoSingleton<ProfileModule>.Instance.UserName);

			// When the shop was opened from the power-up shop, the timer is left paused.
			if (!(mPopupData as ShopCurrencyPopupData).IsFromPowerUpShop)
			{
            	AbstractSingleton<GameTimerController>.Instance.Resume(true);
			}
			
			// Once a purchase is confirmed, immediately update the user profile
			if (MonoSingleton<ProfileModule>.Instance.UserProfile.IsUserNonPurchaser)
			{
				// Closing waits for the refetch, so the non-purchaser flag is current before the
				// popup closes.
				MonoSingleton<ProfileModule>.Instance.OnUserProfileFetched += OnUserProfileFetched;
				MonoSingleton<ProfileModule>.Instance.FetchUserProfile();
			}
			else
			{
				PerformPostPurchaseCompleteActions();
			}
        }
        else if (aErrorCode == EPurchaseErrorCode.PurchaseFailed)
        {
            // Only PurchaseFailed shows the store error popup; any other non-success code just
            // hides the waiter.
            GenericMessagePopupData tErrorMessage = new GenericMessagePopupData();
            tErrorMessage.TitleLocalizationId = EPopupStringId.GetLocalizationId(EPopupStringId.POPUP_TITLE_ERROR);
            tErrorMessage.MessageLocalizationId = EPopupStringId.GetLocalizationId(EPopupStringId.POPUP_LABEL_STOREERROR);
            tErrorMessage.ButtonLocalizationId = EPopupStringId.GetLocalizationId(EPopupStringId.POPUP_BTN_OK);
            MonoSingleton<PopupManager>.Instance.ShowPopup(tErrorMessage);
            MonoSingleton<WaiterManager>.Instance.HideWaiter(EScreens.Waiter.BasicWaiter);
        }
        else
        {
            MonoSingleton<WaiterManager>.Instance.HideWaiter(EScreens.Waiter.BasicWaiter);
        }
    }

	private void OnUserProfileFetched(EProfileErrorCode aErrorCode)
	{
		// Unhooks itself and ignores the error code, so the popup closes whether or not the fetch
		// succeeded.
		MonoSingleton<ProfileModule>.Instance.OnUserProfileFetched -= OnUserProfileFetched;

		PerformPostPurchaseCompleteActions();
	}
	
	/// <summary>
	/// Final success step: hides the waiter, closes with Okay and plays the confirmation sound.
	/// </summary>
	private void PerformPostPurchaseCompleteActions()
	{
		MonoSingleton<WaiterManager>.Instance.HideWaiter(EScreens.Waiter.BasicWaiter);
		ClosePopup(EPopupResult.Okay);

		MonoSingleton<AudioManager>.Instance.PlaySound(ESoundId.PurchaseConfirm);
	}

    private void OnNetworkLost()
    {
        // Drops both subscriptions so a purchase result arriving after the network loss is
        // ignored. The popup stays open behind a generic error.
        MonoSingleton<PurchaseModule>.Instance.OnPurchaseComplete -= OnPurchaseComplete;
        MonoSingleton<WaiterManager>.Instance.HideWaiter(EScreens.Waiter.BasicWaiter);
        MonoSingleton<NetworkMessager>.Instance.NetworkLost -= OnNetworkLost;
        MonoSingleton<PopupManager>.Instance.DisplayGenericError();

    }
}
