/*
 * Drives the popup that sells a single power-up bundle; the model built from ShopPowerUpPopupData
 * supplies the bundle id, cost and shop location. With enough coins, Buy subscribes to
 * PurchaseModule's completion event and starts the bundle purchase. With too few coins, it opens
 * the currency shop and retries if that shop closes with Okay and the funds now suffice.
 * OnPurchaseComplete unsubscribes and hides the waiter. It then closes with Okay on success or
 * Cancel on cancellation; on any other error it shows a generic error and leaves the popup open.
 */
using BelmeZa;
using com.garrarel.slingo.templates;

[UnityEngine.RequireComponent( typeof( ShopPowerUpPopupView ) )]
public class ShopPowerUpPopupController : PopupSlideController 
{
	public ShopPowerUpPopupController()
	{

	}

	protected override void CreateModel() 
	{
		mModel	= new ShopPowerUpPopupModel( mPopupData as ShopPowerUpPopupData );
	}

	private ShopPowerUpPopupModel TypedModel
	{
		get
		{
			return mModel as ShopPowerUpPopupModel;
		}
	}

	public void OnQuitButtonClicked( UnityEngine.GameObject aGameObject )
	{
		OnQuitButtonClicked();
	}

	public void OnQuitButtonClicked()
	{
		ClosePopup( EPopupResult.Cancel );
	}

	public void OnBuyButtonClicked( UnityEngine.GameObject aGameObject )
	{
		if( InventoryModule.Instance.UserCoins.IsEnoughFund( TypedModel.Cost ) )
		{
			WaiterManager.Instance.DisplayWaiter( EScreens.Waiter.BasicWaiter );
			// The handler is added before the purchase call so that a completion raised during
			// that call is not missed.
			PurchaseModule.Instance.OnPurchaseComplete += OnPurchaseComplete;
			PurchaseModule.Instance.PurchaseInGameBundle( TypedModel.BundleId );	

		}
		else
		{
			ShopCurrencyUtil.OpenCurrencyShop( new ShopCurrencyPopupData()
             {
                  IsFromPowerUpShop = true,
                  IsFromLackOfFunds = true,
                  PopupClosedCallback = OnShopCurrencyPopupClosed
			} );
		}
	}

	public void OnContinueButtonClicked( UnityEngine.GameObject aGameObject )
	{
		ClosePopup( EPopupResult.Okay );
	}

	private void OnPurchaseComplete( EPurchaseErrorCode aErrorCode )
	{
		// The handler is removed first, so each purchase attempt is handled exactly once.
		PurchaseModule.Instance.OnPurchaseComplete -= OnPurchaseComplete;
		WaiterManager.Instance.HideWaiter( EScreens.Waiter.BasicWaiter );

		if( aErrorCode == EPurchaseErrorCode.Success )
		{
			EPowerUpType powerUpType = TypedModel.PowerUpType;
			string itemName = powerUpType.ToString();
			SwrveComponent.Instance.SDK.Purchase(itemName, "Ringo", TypedModel.Cost, 1);
			string currentLocation = ( TypedModel.ShopLocation == EInGameShopLocation.MatchScreen ) ? EGHBIString.LocationMatchScreen : EGHBIString.LocationMatchSettingsScreen;
			AdModule.Instance.PellaNoBI.LogSpentRingos( EGHBIString.CurrencySpentPowerUp, EGHBIString.CurrencyRingos, TypedModel.Cost, currentLocation, TypedModel.PowerUpType.ToString() );
			if( TypedModel.ShopLocation == EInGameShopLocation.MatchScreen )
			{
				// Spent currency is added to the match stats only when this shop was opened from
				// the match screen.
				MatchLauncher.StatsTracker.SpentRingos += TypedModel.Cost;
			} 

			AudioManager.Instance.PlaySound( ESoundId.PurchaseConfirm );
			ClosePopup( EPopupResult.Okay );
		}
		else if( aErrorCode == EPurchaseErrorCode.PurchaseCancelled )
		{
			ClosePopup( EPopupResult.Cancel );
		}
		else
		{
			PopupManager.Instance.DisplayGenericError();
		}
	}

	private void OnShopCurrencyPopupClosed( EPopupResult aPopupResult )
	{
		// Okay with enough coins retries the purchase, and Okay while still short leaves this
		// popup open. Close cancels this popup, and any other result does nothing.
		if( aPopupResult == EPopupResult.Okay )
		{
			if( InventoryModule.Instance.UserCoins.IsEnoughFund( TypedModel.Cost ) )
			{
				WaiterManager.Instance.DisplayWaiter( EScreens.Waiter.BasicWaiter );
				PurchaseModule.Instance.OnPurchaseComplete += OnPurchaseComplete;
				PurchaseModule.Instance.PurchaseInGameBundle( TypedModel.BundleId );	
			}
		}
		else if( aPopupResult == EPopupResult.Close )
		{
			ClosePopup( EPopupResult.Cancel );
		}
	}
}
