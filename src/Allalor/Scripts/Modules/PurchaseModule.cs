/*
 * Runs purchases of two kinds: real-money purchases through Unibill, and server-side coin
 * purchases of bundles, respins and match retries. InitializeInAppPurchases subscribes to Unibill
 * once and builds product definitions from the coin shop config that HandleTemplateFilesUpdated
 * loads, so templates must be loaded first. It then raises OnInAppPurchasesInitialized either at
 * once or when OnBillerReady runs, whether Unibill triggers it or the timeout does.
 * PurchaseInAppItem records a store name for each product id and starts the Unibill purchase. On
 * completion, the receipt and that name go to the server, whose reply adds items to the inventory.
 * Every purchase path ends by raising OnPurchaseComplete with an EPurchaseErrorCode.
 */
using System;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using Facebook.MiniJSON;
using BelmeZa;
using allalor.common.patterns;
using com.garrarel.snowstorm.template;
using com.garrarel.slingo.templates;
using Unibill;

public class PurchaseModule : AbstractModule<PurchaseModule>
{
	/// <summary>
	/// Number of seconds to wait before initialization is treated as failed.
	/// </summary>
	private const float IN_APP_INITIALIZATION_TIMEOUT = 5.0f;
	
	/// <summary>
	/// Filled on template update; GetProductDefinitions reads it, so it must be set before
	/// initialization.
	/// </summary>
	private CoinShopConfig mCoinsShopConfig;
	private ShopBundleConfig mBundlesShopConfig;
	
	
	/// <summary>
	/// True only after Unibill has become ready with at least one purchasable item.
	/// </summary>
	private bool mIsInAppPurchasesAvailable;
	/// <summary>
	/// Unibill's item list, searched by id; it stays null until OnBillerReady has run.
	/// </summary>
	private PurchasableItem[] mInAppPurchasableItemList;
	/// <summary>
	/// Raw receipt of the most recent completed in-app purchase; LastPurchaseTransactionId parses
	/// it.
	/// </summary>
	private string mLastPurchaseReceipt;
	
	/// <summary>
	/// Makes sure the Unibill handlers are subscribed once, so repeated initialize calls do not
	/// handle each purchase twice.
	/// </summary>
	private bool mIsUnibillInitialized;
	/// <summary>
	/// Held so OnBillerReady can stop the pending timeout.
	/// </summary>
	private IEnumerator mInitializationTimeoutCoroutine;
	
	/// <summary>
	/// Maps a product id to the store name given when its purchase started; the complete and failed
	/// handlers remove the entry.
	/// </summary>
	Dictionary<string,string> mStoreNameLookup;	

	#region Events

	/// <summary>
	/// Raised when initialization ends, whether it succeeded or not; listeners should read
	/// IsPurchaseAvailable.
	/// </summary>
	public event Action OnInAppPurchasesInitialized;
	/// <summary>
	/// Shared by in-app, bundle, respin and retry purchases, so a single listener receives every
	/// outcome.
	/// </summary>
	public event Action<EPurchaseErrorCode> OnPurchaseComplete;

	#endregion

	#region Module Interface

	protected override void HandleModuleReady ()
	{
	}

	protected override void HandleTemplateFilesUpdated ()
	{
		// This must run before InitializeInAppPurchases, which builds its product list from
		// mCoinsShopConfig.
		mCoinsShopConfig = TemplateManager.Instance.GetFirstTemplate<CoinShopConfig>();  
		mBundlesShopConfig = TemplateManager.Instance.GetFirstTemplate<ShopBundleConfig>(); 
	}

	protected override void HandleUserSignedOut ()
	{
	}

	#endregion
	
	#region Properties

	public CoinShopConfig CoinsShopConfiguration
	{
		get
		{
			return(mCoinsShopConfig);
		}
	}

	public ShopBundleConfig BundlesShopConfiguration
	{
		get
		{
			return(mBundlesShopConfig);
		}
	}

	public bool IsPurchaseAvailable
	{
		get
		{
			return(mIsInAppPurchasesAvailable);
		}
	}

	public string LastPurchaseReceipt
	{
		get
		{
			return(mLastPurchaseReceipt);
		}
	}

	public string LastPurchaseTransactionId
	{
		get
		{
			// Unibill is not specifying the transaction ID for Android
			// but its possible to extract it since an Android 
			// receipt's JSON does have the transaction ID in "orderId".
			// For iOS this will be empty since the format is different.
			string transactionId = string.Empty;

			// Parsing happens only for a non-empty receipt that starts with '{' on Google Play.
			// The outer JSON holds a "json" string, and that inner JSON holds "orderId".
			if (!string.IsNullOrEmpty(mLastPurchaseReceipt) && mLastPurchaseReceipt.IndexOf ("{") == 0 && Unibiller.BillingPlatform == Unibill.Impl.BillingPlatform.GooglePlay) {
				var receiptDictionary = Json.Deserialize(mLastPurchaseReceipt) as Dictionary<string, object>;
				if (receiptDictionary != null && receiptDictionary.ContainsKey("json"))
				{
					// The inner receipt is stored as a string, so it needs a second Deserialize.
					string json = receiptDictionary["json"].ToString();
					var jsonDictionary = Json.Deserialize(json) as Dictionary<string, object>;
					if (jsonDictionary != null && jsonDictionary.ContainsKey("orderId")) { transactionId = jsonDictionary["orderId"].ToString(); }
				}
			}
			return(transactionId);
		}
	}
	
	#endregion

	#region Initialization
	
	public void InitializeInAppPurchases()
	{
		// Recreated on each call, which drops any pending store names.
		mStoreNameLookup = new Dictionary<string, string>();
		
		// Observe Unibill events
		
		if (mIsUnibillInitialized == false)
		{
			mIsUnibillInitialized = true;
			Unibiller.onBillerReady += OnBillerReady;
			Unibiller.onPurchaseCompleteEvent += OnInAppPurchaseComplete;
			Unibiller.onPurchaseFailed += OnInAppPurchaseFailed;
		}
	
		// If Unibill is already initialised, the event is raised at once and no timeout is
		// started.
		if (Unibiller.Initialised == true)
		{
			RaiseInAppPurchaseInitialized();
		}
		else
		{
			// The timeout starts before Initialise, so if Unibill never reports back,
			// OnBillerReady(FAILED_TO_INITIALISE) runs after 5 seconds.
			mInitializationTimeoutCoroutine = CheckInAppPurchaseInitializationTimeout();
			StartCoroutine(mInitializationTimeoutCoroutine);
			
			List<ProductDefinition> productDefinitions = GetProductDefinitions();
			if (productDefinitions.Count > 0)
			{
				Unibiller.Initialise(productDefinitions);
			}
			else
			{
				Unibiller.Initialise(null);
			}
		}
	}
	
	private List<ProductDefinition> GetProductDefinitions()
	{
		// Keyed by sku so that duplicates merge. Example: store A with [s1, s2] and store B with
		// [s1] yields two definitions.
		Dictionary<string, ProductDefinition> mPurchasableItemMap = new Dictionary<string, ProductDefinition>();
		
		// Add only Coin store definition items, bundles are not required by Unibill.
		int storesCount = mCoinsShopConfig.stores.Count;
		{
			foreach(AdvancedCoinShopTemplate advancedStore in mCoinsShopConfig.stores)
			{
				foreach(AdvancedCoinShopItemTemplate advancedCoinShopItemTemplate in advancedStore.items)
				{
					if (mPurchasableItemMap.ContainsKey(advancedCoinShopItemTemplate.sku) == false)
					{
						Logger.Log(ELogCategory.Purchase, "[PurchaseModule] Adding product definition for " + advancedCoinShopItemTemplate.sku, ELogLevel.Info);
						// Every coin item is registered with Unibill as consumable.
						mPurchasableItemMap.Add(advancedCoinShopItemTemplate.sku, new ProductDefinition(advancedCoinShopItemTemplate.sku, PurchaseType.Consumable));
					}
				}
			}
		}
		
		List<ProductDefinition> productDefnitionList = new List<ProductDefinition>();
		foreach(KeyValuePair<string, ProductDefinition> element in mPurchasableItemMap)
		{
			productDefnitionList.Add(element.Value);
		}
		
		return(productDefnitionList);
	}
	
	private void OnBillerReady(UnibillState aState)
	{
		// Unsubscribing here and stopping the coroutine mean the first to arrive, Unibill's ready
		// event or the timeout, decides the outcome.
		Unibiller.onBillerReady -= OnBillerReady;
		StopCoroutine(mInitializationTimeoutCoroutine);
		mInitializationTimeoutCoroutine = null;
		
		// On failure, purchases are marked unavailable and the method returns without reading the
		// item list.
		if (aState == UnibillState.FAILED_TO_INITIALISE)
		{
			string message = string.Format("Failed to initialize Unibill ({0}).", ConvertUnibillErrorsToString(Unibiller.Errors));
			Logger.Log(ELogCategory.Purchase, message, ELogLevel.Error);
			mIsInAppPurchasesAvailable = false;
			RaiseInAppPurchaseInitialized();
			return;
		}
		else if (aState == UnibillState.INITIALISED_WITH_ERRORS)
		{
			// Initialization with errors still counts as available, as long as some items exist.
			mIsInAppPurchasesAvailable = true;
			string message = string.Format("Unibill initialized with Errors ({0}).", ConvertUnibillErrorsToString(Unibiller.Errors));
			Logger.Log(ELogCategory.Purchase, message, ELogLevel.Warning);
		}
		else if (aState == UnibillState.INITIALISED)
		{
			mIsInAppPurchasesAvailable = true;
			Logger.Log(ELogCategory.Purchase, "Unibill initialized successfully.", ELogLevel.Info);
		}
		
		// Even a clean initialization is marked unavailable when Unibill returns no items.
		mInAppPurchasableItemList = Unibiller.AllPurchasableItems;
		if (mInAppPurchasableItemList.Length < 1)
		{
			mIsInAppPurchasesAvailable = false;
		}
		RaiseInAppPurchaseInitialized();
	}
	
	private void RaiseInAppPurchaseInitialized()
	{
		if (OnInAppPurchasesInitialized != null)
		{
			OnInAppPurchasesInitialized();
		}
	}
	
	private IEnumerator CheckInAppPurchaseInitializationTimeout()
	{
		// A Unity coroutine wait; it ends in the same handler as the ready event.
		yield return new UnityEngine.WaitForSeconds(IN_APP_INITIALIZATION_TIMEOUT);
		OnBillerReady(UnibillState.FAILED_TO_INITIALISE);
	}
	
	#endregion
	
	#region Make Purchase
	
	public PurchasableItem GetPurchasableItemByBundleIdentifier(string aBundleIdentifier)
	{
		// Linear search by Id; returns null when nothing matches.
		int purchasableItemCount = mInAppPurchasableItemList.Length;
		for (int i = 0; i < purchasableItemCount; i++)
		{
			PurchasableItem purchasableItem = mInAppPurchasableItemList[i];
			if(purchasableItem.Id == aBundleIdentifier)
			{
				return(purchasableItem);
			}
		}
		
		return(null);
	}
	
	public void PurchaseInAppItem(string aBundleIdentifier, string aStoreName)
	{		
		PurchasableItem item = GetPurchasableItemByBundleIdentifier(aBundleIdentifier);
		// For an unknown id, the method hides the waiter and shows a store error popup;
		// OnPurchaseComplete is not raised.
		if(item == null)
		{
			WaiterManager.Instance.HideWaiter(EScreens.Waiter.BasicWaiter);
			string errorString = EPopupStringId.GetString(EPopupStringId.POPUP_LABEL_STOREERROR);
			PopupManager.Instance.DisplayGenericError(errorString);
			return;
		}
		// A second purchase of the same id overwrites the earlier store name.
		mStoreNameLookup[item.Id] = aStoreName;
		Unibiller.initiatePurchase(item);		
	}
	
	public void PurchaseInGameBundle(EInGameBundle aBundleId)
	{
		// The enum value is passed as its integer bundle id.
		PurchaseInGameBundle((int)aBundleId);
	}
	
	// New custom bundle item
	public void PurchaseInGameBundle(int aBundleId)
	{
		PurchaseInGameRequest request = new PurchaseInGameRequest();
		request.BundleId = aBundleId;
		ServerComManager.Instance.Request<PurchaseInGameResponse>(request, OnPurchaseInGameResponse);
	}
	
	private void OnPurchaseInGameResponse(PurchaseInGameResponse aServerResponse)
	{
		if(aServerResponse.IsSuccess == false)
		{
			Logger.Log(ELogCategory.Purchase, "Purchase of Bundle failed.", ELogLevel.Warning);
			RaisePurchaseComplete(EPurchaseErrorCode.RequestFailed);
			return;
		}
		
		switch(aServerResponse.StatusCode)
		{
		case EResponseStatusCode.Success:
			// On success, the granted items are added and logged, then the bundle's cost is taken
			// from currency.
			InventoryModule.Instance.AddInventoryItems(aServerResponse.PurchasedItemsList, EGHBIString.CurrencyAddPurchase);
			AdModule.Instance.PellaNoBI.LogAddedInventory(aServerResponse.PurchasedItemsList, EGHBIString.CurrencyAddPurchase);
			InventoryModule.Instance.ReduceCurrency(aServerResponse.PurchaseCost);

			RaisePurchaseComplete(EPurchaseErrorCode.Success);
			
			break;
		// Not-enough-coin maps to NotEnoughCurrency; any other status maps to RequestFailed.
		case EResponseStatusCode.PurchaseIngameNotEnoughCoin:
			RaisePurchaseComplete(EPurchaseErrorCode.NotEnoughCurrency);
			break;
		default:
			RaisePurchaseComplete(EPurchaseErrorCode.RequestFailed);
			break;
		}	
	}

    // Purchase Re-spin item
    
    public void PurchaseRespin()
    {
        PurchaseRespinRequest request = new PurchaseRespinRequest();
        ServerComManager.Instance.Request<PurchaseRespinResponse>(request, OnPurchaseRespinResponse);
    }
    
    /// <summary>
    /// Maps the status to the same codes as bundles, without any inventory change here.
    /// </summary>
    private void OnPurchaseRespinResponse(PurchaseRespinResponse aServerResponse)
    {
        if(aServerResponse.IsSuccess == false)
        {
            RaisePurchaseComplete(EPurchaseErrorCode.RequestFailed);
            return;
        }
        
        switch(aServerResponse.StatusCode)
        {
        case EResponseStatusCode.Success:
            RaisePurchaseComplete(EPurchaseErrorCode.Success);
            break;
        case EResponseStatusCode.PurchaseIngameNotEnoughCoin:
            RaisePurchaseComplete(EPurchaseErrorCode.NotEnoughCurrency);
            break;
        default:
            RaisePurchaseComplete(EPurchaseErrorCode.RequestFailed);
            break;
        }   
    }

	// Purchase Retry Item
	public void PurchaseMatchRetry(int playerScore)
	{
		ChallengeRetryRequest request = new ChallengeRetryRequest();
		// The player's score is sent to the server as ReceiverScore.
		request.ReceiverScore = playerScore;

		ServerComManager.Instance.Request<ChallengeRetryResponse>(request, OnPurchaseMatchRetryResponse);
	}

	private void OnPurchaseMatchRetryResponse(ChallengeRetryResponse aServerResponse)
	{
		if(aServerResponse.IsSuccess == false)
		{
			RaisePurchaseComplete(EPurchaseErrorCode.RequestFailed);
			return;
		}
		
		switch(aServerResponse.StatusCode)
		{
		case EResponseStatusCode.Success:
			RaisePurchaseComplete(EPurchaseErrorCode.Success);
			break;
		case EResponseStatusCode.PurchaseIngameNotEnoughCoin:
			RaisePurchaseComplete(EPurchaseErrorCode.NotEnoughCurrency);
			break;
		default:
			RaisePurchaseComplete(EPurchaseErrorCode.RequestFailed);
			break;
		}   
	}

	private void RaisePurchaseComplete(EPurchaseErrorCode aErrorCode)
	{
		if(OnPurchaseComplete != null)
		{
			OnPurchaseComplete(aErrorCode);
		}
	}	
	#endregion
	
	#region Unibill Interface
	
	private void OnInAppPurchaseComplete(Unibill.PurchaseEvent aPurchaseEvent)
	{
		// The receipt stays stored after this handler, so LastPurchaseTransactionId can read it
		// when OnPurchaseComplete fires later.
		mLastPurchaseReceipt = aPurchaseEvent.Receipt;

		string storeName = string.Empty;
		// With no recorded entry, the store name sent to the server is empty.
		if(mStoreNameLookup.ContainsKey(aPurchaseEvent.PurchasedItem.Id))
		{
			storeName = mStoreNameLookup[aPurchaseEvent.PurchasedItem.Id];
			mStoreNameLookup.Remove(aPurchaseEvent.PurchasedItem.Id); // remove store name info
		}

		Logger.Log(ELogCategory.Purchase, string.Format("Purchase Successful ('{0}') on store ('{1}').", aPurchaseEvent.PurchasedItem.Id, storeName), ELogLevel.Info);
		
		// OnPurchaseComplete is raised only after the server answers the receipt request, not
		// here.
		SendAndroidReceiptToServer(aPurchaseEvent.Receipt, storeName);
	}
	
	private void OnInAppPurchaseFailed(Unibill.PurchaseFailedEvent aPurchaseFailedEvent)
	{
		if(mStoreNameLookup.ContainsKey(aPurchaseFailedEvent.PurchasedItem.Id))
		{
			mStoreNameLookup.Remove(aPurchaseFailedEvent.PurchasedItem.Id); // remove store name info
		}

		Logger.Log(ELogCategory.Purchase, "Purchase failed. Reason: " + aPurchaseFailedEvent.Reason, ELogLevel.Error);
		
		// A cancel by the user maps to PurchaseCancelled; any other reason maps to PurchaseFailed.
		if(aPurchaseFailedEvent.Reason == Unibill.PurchaseFailureReason.UserCancelled)
		{
			RaisePurchaseComplete(EPurchaseErrorCode.PurchaseCancelled);
		}
		else
		{
			RaisePurchaseComplete(EPurchaseErrorCode.PurchaseFailed);
		}
	}

	#endregion
	
	#region iOS Receipt Handling
	
	/// <summary>
	/// Posts a receipt and store name to the iOS purchase resource; the reply is handled by
	/// OnPurchaseIOSInAppResponse.
	/// </summary>
	private void SendIOSReceiptToServer(string aReceipt, string aStoreName)
	{
		PurchaseIOSInAppRequest request = new PurchaseIOSInAppRequest();
		request.Receipt = aReceipt;
		request.StoreName = aStoreName;
		ServerComManager.Instance.Request<PurchaseIOSInAppResponse>(request, OnPurchaseIOSInAppResponse);
	}
	
	private void OnPurchaseIOSInAppResponse(PurchaseIOSInAppResponse aServerResponse)
	{
		if (aServerResponse.IsSuccess == false)
		{
			Logger.Log(ELogCategory.Purchase, "Purchase of iOS In-App product failed." + aServerResponse.StatusCode, ELogLevel.Warning);
			RaisePurchaseComplete(EPurchaseErrorCode.RequestFailed);
			return;
		}
		
		// Success adds the items. The listed Apple failures and any other status all fall through
		// to PurchaseFailed.
		switch(aServerResponse.StatusCode)
		{
		case EResponseStatusCode.Success:
			InventoryModule.Instance.AddInventoryItems(aServerResponse.PurchasedItemsList, EGHBIString.CurrencyAddPurchase);
			AdModule.Instance.PellaNoBI.LogAddedInventory(aServerResponse.PurchasedItemsList, EGHBIString.CurrencyAddPurchase);
			
			RaisePurchaseComplete(EPurchaseErrorCode.Success);
			break;
		case EResponseStatusCode.PurchaseIOSMalformedReceipt:
		case EResponseStatusCode.PurchaseIOSReceiptAuthenticationFailed:
		case EResponseStatusCode.PurchaseIOSFailedToConnectToAppleServer:
		case EResponseStatusCode.PurchaseIOSUnexpectedErrorCodeFromApple:
		default: 
			Logger.Log(ELogCategory.Purchase, "Purchase of iOS In-App product failed: " + aServerResponse.StatusCode, ELogLevel.Warning);
			RaisePurchaseComplete(EPurchaseErrorCode.PurchaseFailed);
			break;
		}
	}
	
	#endregion // iOS Receipt Handling
	
	#region Android Receipt Handling
	
	private void SendAndroidReceiptToServer(string aReceipt, string aStoreName)
	{
		PurchaseAndroidInAppRequest request  = new PurchaseAndroidInAppRequest();
		request.Receipt = aReceipt;
		request.StoreName = aStoreName;
		ServerComManager.Instance.Request<PurchaseAndroidInAppResponse>(request, OnPurchaseAndroidInAppResponse);
	}
	
	private void OnPurchaseAndroidInAppResponse(PurchaseAndroidInAppResponse aServerResponse)
	{
		// A transport failure maps to RequestFailed, while a server rejection below maps to
		// PurchaseFailed.
		if (aServerResponse.IsSuccess == false)
		{
			Logger.Log(ELogCategory.Purchase, "Purchase of Android In-App product failed.", ELogLevel.Warning);
			RaisePurchaseComplete(EPurchaseErrorCode.RequestFailed);
			return;
		}
		
		switch (aServerResponse.StatusCode)
		{
		case EResponseStatusCode.Success:
			InventoryModule.Instance.AddInventoryItems(aServerResponse.PurchasedItemsList, EGHBIString.CurrencyAddPurchase);
			AdModule.Instance.PellaNoBI.LogAddedInventory(aServerResponse.PurchasedItemsList, EGHBIString.CurrencyAddPurchase);
			
			RaisePurchaseComplete(EPurchaseErrorCode.Success);
			break;
		default:
			Logger.Log(ELogCategory.Purchase, "Purchase of Android In-App product failed.", ELogLevel.Warning);
			RaisePurchaseComplete(EPurchaseErrorCode.PurchaseFailed);
			break;
		}
	}

	#endregion // Android Receipt Handling

	#region Helper

	private string ConvertUnibillErrorsToString(UnibillError[] aErrorList)
	{
		// Example: an empty list gives "", [A] gives "A", and [A,B,C] gives "A,B,C".
		if(aErrorList.Length == 0)
		{
			return string.Empty;
		}
		else if(aErrorList.Length == 1)
		{
			return aErrorList[0].ToString();
		}
		
		StringBuilder stringBuilder = new StringBuilder();
		int errorsCount = aErrorList.Length;
		for(int i = 0; i < errorsCount; ++i)
		{
			if(i > 0)
			{
				stringBuilder.Append(",");
			}
			stringBuilder.Append(aErrorList[i].ToString());
		}
		
		return stringBuilder.ToString();
	}
	#endregion // Helper
}
