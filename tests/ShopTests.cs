using System;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;
using UnityStubs;
using Xunit;

// The shops: the game's managers (Boot.prefab's list), an email account signed in, the templates, inventory and store
// (Unibill) set up as RequiredAccountDataFetcher does; then the currency shop popup opened through ShopCurrencyUtil
// and the power-up shop popup opened as MatchSettingsController does.
public class ShopTests : IDisposable
{
	/// <summary>
	/// Started per test instance and disposed last in Dispose.
	/// </summary>
	private readonly GameServer.GameServerHost mServer;
	private readonly List<GameObject> mObjects = new List<GameObject>();

	public ShopTests()
	{
		mServer = Engine.StartServer();
		// GetRandomFileName gives a new folder name for each instance.
		Application.SetPersistentDataPath(System.IO.Path.Combine(System.IO.Path.GetTempPath(), "shop-" + System.IO.Path.GetRandomFileName()));
		Resources.Load<ScriptableObject>("Config/PopupGameConfiguration");
		Engine.BootScene(mObjects);

		// These waits accept any error code, so a failed account creation or sign-in does not stop
		// the constructor here.
		EAuthenticationErrorCode? created = null;
		AuthenticationModule.Instance.OnEmailUserAccountCreated += (aCode, aResponse) => created = aCode;
		AuthenticationModule.Instance.CreateEmailUserAccount("shopper@example.com", "secret");
		Engine.RunUntil(() => created != null);
		EConnectionErrorCode? connected = null;
		AuthenticationModule.Instance.OnConnectionComplete += aCode => connected = aCode;
		AuthenticationModule.Instance.AuthenticateAsEmailUser(new AuthenticateEmailRequest { Email = "shopper@example.com", Password = "secret" });
		Engine.RunUntil(() => connected != null);
		Engine.FetchTemplates();
		EProfileErrorCode? profile = null;
		ProfileModule.Instance.OnUserProfileFetched += aCode => profile = aCode;
		ProfileModule.Instance.FetchUserProfile();
		Engine.RunUntil(() => profile != null);
		EInventoryErrorCode? inventory = null;
		InventoryModule.Instance.OnUserInventoryFetched += aCode => inventory = aCode;
		InventoryModule.Instance.FetchUserInventory();
		// Unlike the other waits, this one ends only on Success, not on any answer.
		Engine.RunUntil(() => inventory == EInventoryErrorCode.Success);
		// A new run of the app: the store plugin not initialised by an earlier test.
		typeof(Unibiller).GetProperty("Initialised").SetValue(null, false);
		bool store = false;
		// The handler is attached before InitializeInAppPurchases, so a completion raised during
		// that call is still seen.
		PurchaseModule.Instance.OnInAppPurchasesInitialized += () => store = true;
		PurchaseModule.Instance.InitializeInAppPurchases();
		Engine.RunUntil(() => store);
	}

	public void Dispose()
	{
		foreach (GameObject go in mObjects) UnityEngine.Object.Destroy(go);
		// Destroyed objects are removed only at the end of a frame, so frames pass before the
		// server is disposed.
		Engine.Frames(2);
		mServer.Dispose();
	}

	private static T Shown<T>() where T : Component
	{
		T view = null;
		// FindObjectOfType finds only active objects, so this waits until the popup's view is in
		// the scene and enabled; 60 more frames pass before it is returned.
		Engine.RunUntil(() => (view = UnityEngine.Object.FindObjectOfType<T>()) != null);
		Engine.Frames(60);
		return view;
	}

	[Fact]
	public void CurrencyShopListsTheStoreItemsAndAStorePurchaseIsRefused()
	{
		EPopupResult? closed = null;
		// OpenCurrencyShop reports whether the shop opened; closed stays null as long as the popup
		// has not closed.
		Assert.True(ShopCurrencyUtil.OpenCurrencyShop(aResult => closed = aResult));
		ShopCurrencyPopupView shop = Shown<ShopCurrencyPopupView>();
		Assert.Equal("Handful of Ringos", shop.m_DisplayList[0].m_Title.text);
		Assert.Equal("1,000", shop.m_DisplayList[0].m_RingosQuantityLabel.text);
		// The coin count before the click, compared after the refused purchase.
		int ringos = InventoryModule.Instance.UserCoins.Quantity;

		PlayerInput.Run("click", ScreenDump.PathOf(shop.m_DisplayList[0].m_BuyButton.gameObject));
		GenericMessagePopupView message = Shown<GenericMessagePopupView>();
		// A refused store purchase shows the store error message, leaves the coins as they were
		// and does not close the shop.
		Assert.Equal(EPopupStringId.GetString(EPopupStringId.POPUP_LABEL_STOREERROR), message.m_MessageLabel.text);
		Assert.Equal(ringos, InventoryModule.Instance.UserCoins.Quantity);
		Assert.Null(closed);
	}

	[Fact]
	public void PowerUpBundleIsBoughtWithRingos()
	{
		int ringos = InventoryModule.Instance.UserCoins.Quantity;
		int owned = InventoryModule.Instance.PowerUps.GetPowerUpQuantity(EPowerUpType.SlingoVision);
		EPopupResult? closed = null;
		PopupManager.Instance.ShowPopup(new ShopPowerUpPopupData { PowerUpType = EPowerUpType.SlingoVision, ShopLocation = EInGameShopLocation.MatchSettingsScreen, PopupClosedCallback = aResult => closed = aResult });
		ShopPowerUpPopupView shop = Shown<ShopPowerUpPopupView>();
		// SlingoVision costs 300 ringos here; the buy below closes the popup with Okay.
		Assert.Equal("300", shop.m_PowerUpPriceLabel.text);

		PlayerInput.Run("click", ScreenDump.PathOf(shop.m_BuyButton.gameObject));
		Engine.RunUntil(() => closed != null);
		Assert.Equal(EPopupResult.Okay, closed);
		Assert.Equal(owned + 1, InventoryModule.Instance.PowerUps.GetPowerUpQuantity(EPowerUpType.SlingoVision));
		Assert.Equal(ringos - 300, InventoryModule.Instance.UserCoins.Quantity);

		// A second bundle (400), then one beyond the ringos left (500 of 300): the currency shop opens, nothing is bought.
		foreach (EPowerUpType type in new[] { EPowerUpType.PointMultiplier, EPowerUpType.InstaSlingo })
		{
			closed = null;
			owned = InventoryModule.Instance.PowerUps.GetPowerUpQuantity(type);
			PopupManager.Instance.ShowPopup(new ShopPowerUpPopupData { PowerUpType = type, ShopLocation = EInGameShopLocation.MatchSettingsScreen, PopupClosedCallback = aResult => closed = aResult });
			// The price check ties the view found to this round's type: 400 for PointMultiplier,
			// 500 for InstaSlingo.
			Engine.RunUntil(() => (shop = UnityEngine.Object.FindObjectOfType<ShopPowerUpPopupView>()) != null && shop.m_PowerUpPriceLabel.text == (type == EPowerUpType.InstaSlingo ? "500" : "400"));
			Engine.Frames(60);
			PlayerInput.Run("click", ScreenDump.PathOf(shop.m_BuyButton.gameObject));
			// Only the affordable PointMultiplier closes its popup; for InstaSlingo no result
			// comes, so waiting on closed would not end.
			if (type == EPowerUpType.PointMultiplier) Engine.RunUntil(() => closed != null);
			Assert.Equal(owned + (type == EPowerUpType.PointMultiplier ? 1 : 0), InventoryModule.Instance.PowerUps.GetPowerUpQuantity(type));
		}
		// 300 for SlingoVision plus 400 for PointMultiplier makes 700; the refused InstaSlingo
		// costs nothing.
		Assert.Equal(ringos - 700, InventoryModule.Instance.UserCoins.Quantity);
		// The currency shop that opens when the ringos fall short.
		Shown<ShopCurrencyPopupView>();
		// closed was reset for the InstaSlingo round and that popup never reported a result.
		Assert.Null(closed);
	}
}
