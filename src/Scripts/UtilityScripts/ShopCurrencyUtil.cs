/*
 * Opens the currency shop popup behind a set of guards and routes its lifecycle callbacks through
 * this class. OpenCurrencyShop stores the caller's loaded and closed callbacks in static fields
 * and puts its own handlers in their place. Those handlers hide the waiter, call the stored
 * callback once, then raise OnShopOpened or OnShopClosed. Only one pair of pending callbacks is
 * held at a time.
 */
using System;
using System.Collections.Generic;
using BelmeZa;

public static class ShopCurrencyUtil
{
	public static event Action OnShopOpened;
	public static event Action OnShopClosed;

	private static Action<UIScreen> mPendingScreenLoadedAction;
	private static Action<EPopupResult> mPendingPopupClosedAction;

	public static bool OpenCurrencyShop( Action<EPopupResult> aPopupClosedCallback )
	{
		return OpenCurrencyShop( new ShopCurrencyPopupData()
        {
            PopupClosedCallback = aPopupClosedCallback
        } );
	}	

	public static bool OpenCurrencyShop( ShopCurrencyPopupData aShopCurrencyPopupData )
	{
		RDataWithLayer rData = PopupManager.Instance.GetData( EScreens.Popup.ShopCurrencyPopupScreen );

		// Refuses while the shop screen is already present or a tutorial is running; both exits
		// return false before any state changes.
		if( ScreenManager.Instance.ContainsScreen( rData.RData ) )
		{
			return false;
		}

		if( FtueModule.Instance.IsTutorialInProgress )
		{
			return false;
		}

		// Block all FTUE
		FtueModule.Instance.BlockTutorial = true;

		// When purchases are unavailable, an error popup is shown and the tutorial block set just
		// above is undone before returning false.
		if( PurchaseModule.Instance.IsPurchaseAvailable == false )
		{
			GenericMessagePopupData genericPopupData = new GenericMessagePopupData();
			genericPopupData.TitleLocalizationId 	= EPopupStringId.GetLocalizationId( EPopupStringId.POPUP_TITLE_ERROR );
			genericPopupData.MessageLocalizationId 	= EPopupStringId.GetLocalizationId( EPopupStringId.POPUP_LABEL_STOREERROR );
			genericPopupData.ButtonLocalizationId 	= EPopupStringId.GetLocalizationId( EPopupStringId.POPUP_BTN_OK );
			PopupManager.Instance.ShowPopup( genericPopupData );

			FtueModule.Instance.BlockTutorial = false;
			return false;
		}

		// Pause game timer when store is open
		GameTimerController.Instance.Pause( true );

		// The caller's callbacks are set aside and replaced, so the popup reports to this class
		// before the caller hears of it.
		mPendingScreenLoadedAction        = aShopCurrencyPopupData.ScreenLoadedCallback;
		mPendingPopupClosedAction         = aShopCurrencyPopupData.PopupClosedCallback;
		aShopCurrencyPopupData.ScreenLoadedCallback = OnShopScreenLoaded;
		aShopCurrencyPopupData.PopupClosedCallback  = OnShopPopupClosed;

		// Log store opened
		string itemName = "CurrencyShop";
		Dictionary<string, object> extraData = VELNOROHandler.GetSharedExtensionData();
		extraData.Add("store_name", itemName);
		extraData.Add("round_id", MatchLauncher.CurrentMatchId);
		// lack_of_funds is logged as "1" or "0"; the power-up shop passes true when the player's
		// coins run short.
		extraData.Add("lack_of_funds", aShopCurrencyPopupData.IsFromLackOfFunds ? "1" : "0");
		AdModule.Instance.PellaNoBI.LogEvent(EGHBIEvent.StoreOpen, itemName, "-", "-", extraData);

		WaiterManager.Instance.DisplayWaiter( EScreens.Waiter.BasicWaiter );
		AudioManager.Instance.PlaySound( ESoundId.PurchaseRequest );
		PopupManager.Instance.ShowPopup( aShopCurrencyPopupData );

		return true;
	}

	private static void OnShopScreenLoaded( UIScreen aUIScreen )
	{
		WaiterManager.Instance.HideWaiter(EScreens.Waiter.BasicWaiter);

		if (mPendingScreenLoadedAction != null)
		{
			// The field is cleared before the call, so a callback that opens the shop again keeps
			// the new pending action it stores.
			Action<UIScreen> cachedAction = mPendingScreenLoadedAction;
			mPendingScreenLoadedAction = null;
			cachedAction(aUIScreen);
		}

		if (OnShopOpened != null)
		{
			OnShopOpened();
		}
	}

	private static void OnShopPopupClosed( EPopupResult aPopupResult )
	{
		WaiterManager.Instance.HideWaiter(EScreens.Waiter.BasicWaiter);
        if (mPendingPopupClosedAction != null)
		{
            Action<EPopupResult> cachedAction = mPendingPopupClosedAction;
			mPendingPopupClosedAction = null;
			cachedAction(aPopupResult);
		}

		if (OnShopClosed != null)
		{
			OnShopClosed();
		}
	}
}
