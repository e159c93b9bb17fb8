using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

// The screen framework as the boot sets it up: the manager prefabs of Resources/Managers under SlingoScreenManager.
// Each test ends by destroying every object it left in the scene (managers the game made through X.Instance too).
public class ScreenFrameworkTests : IDisposable
{
	private readonly HashSet<GameObject> mRootsBefore;

	public ScreenFrameworkTests()
	{
		LocalizationTests.UseRepositoryResources();
		// All tests here share the temp folder as persistent data.
		Application.SetPersistentDataPath(System.IO.Path.GetTempPath());
		if (!Thanos.Core.ThanosManager.IsInitialized)
			new GameObject("ThanosManager").AddComponent<Thanos.Core.ThanosManager>().Initialize(Resources.Load<Thanos.Core.Config>("ThanosConfig"));
		// Snapshot of top-level objects, so Dispose destroys only what the test added.
		mRootsBefore = new HashSet<GameObject>(Roots());
	}

	public void Dispose()
	{
		foreach (GameObject go in Roots().Where(go => !mRootsBefore.Contains(go))) Object.Destroy(go);
		Engine.Frames(1);
	}

	private static IEnumerable<GameObject> Roots()
	{
		return Object.FindObjectsOfType<GameObject>().Where(go => go.transform.parent == null);
	}

	private static void Manager(string aName)
	{
		Object.Instantiate(Resources.Load<GameObject>("Managers/" + aName));
		// One frame lets the new manager start before the next one is made.
		Engine.Frames(1);
	}

	private static bool Shown(string aName)
	{
		GameObject go = GameObject.Find(aName);
		return go != null && go.activeInHierarchy;
	}

	// The managers a popup needs, as the boot prefab and the player give them.
	private static void PopupManagers()
	{
		// The result is discarded; only the load is wanted before the managers start.
		Resources.Load<PopupGameConfiguration>("Config/PopupGameConfiguration");
		GameObject localization = new GameObject("Localization");
		localization.AddComponent<LocalizationConfiguration>();
		localization.AddComponent<LocalizationLoader>();
		new GameObject("PellaNoAnalyticsPlugin").AddComponent<PellaNoAnalyticsPlugin>();
		Manager("SlingoScreenManager");
		Manager("AdModule");
		Manager("PopupManager");
	}

	// The waiter shows on the first request and hides when every request is taken back.
	[Fact]
	public void WaiterShowsAndHides()
	{
		Manager("SlingoScreenManager");
		Manager("WaiterManager");

		WaiterManager.Instance.DisplayWaiter(EScreens.Waiter.BasicWaiter);
		// Two requests, so the first hide (2 to 1) leaves the waiter shown and the second (1 to 0)
		// hides it.
		WaiterManager.Instance.DisplayWaiter(EScreens.Waiter.BasicWaiter);
		Engine.Frames(10);
		Assert.True(Shown("BasicWaiter"));
		WaiterManager.Instance.HideWaiter(EScreens.Waiter.BasicWaiter);
		Engine.Frames(10);
		Assert.True(WaiterManager.Instance.IsWaiterDisplayed);
		Assert.True(Shown("BasicWaiter"));
		WaiterManager.Instance.HideWaiter(EScreens.Waiter.BasicWaiter);
		Engine.Frames(10);
		Assert.False(WaiterManager.Instance.IsWaiterDisplayed);
		Assert.False(Shown("BasicWaiter"));
	}

	// A waiter shown, hidden and shown again before its screen has loaded hides when the last request is taken back.
	[Fact]
	public void WaiterShownAgainWhileLoadingHides()
	{
		Manager("SlingoScreenManager");
		Manager("WaiterManager");

		// Display, hide and display run before any frame, which leaves one request open while the
		// screen loads.
		WaiterManager.Instance.DisplayWaiter(EScreens.Waiter.BasicWaiter);
		WaiterManager.Instance.HideWaiter(EScreens.Waiter.BasicWaiter);
		WaiterManager.Instance.DisplayWaiter(EScreens.Waiter.BasicWaiter);
		Engine.Frames(10);
		Assert.True(Shown("BasicWaiter"));
		WaiterManager.Instance.HideWaiter(EScreens.Waiter.BasicWaiter);
		Engine.Frames(10);
		Assert.False(WaiterManager.Instance.IsWaiterDisplayed);
		Assert.False(Shown("BasicWaiter"));
	}

	// The generic error popup shows its message and closes by its OK button, reporting Okay.
	[Fact]
	public void GenericMessagePopupClosesByClick()
	{
		PopupManagers();
		EPopupResult result = EPopupResult.None;
		PopupManager.Instance.DisplayGenericError("Lost the connection", r => result = r);
		Engine.Frames(60);
		Assert.True(Shown("GenericMessagePopupScreen"));
		Assert.Equal("Lost the connection", Object.FindObjectOfType<GenericMessagePopupView>().m_MessageLabel.text);
		// One popup is active now and none once OK closes it.
		Assert.Equal(1, PopupManager.Instance.ActivePopupsCount);

		UnityStubs.PlayerInput.Run("click", "GenericMessagePopupScreen/Container/OkayButton");
		Engine.Frames(60);
		Assert.Equal(EPopupResult.Okay, result);
		Assert.False(Shown("GenericMessagePopupScreen"));
		Assert.Equal(0, PopupManager.Instance.ActivePopupsCount);
	}

	// The back key closes only the popup on top (the last one registered with SlingoScreenManager).
	[Fact]
	public void BackKeyClosesTopPopup()
	{
		PopupManagers();
		EPopupResult first = EPopupResult.None, second = EPopupResult.None;
		PopupManager.Instance.DisplayGenericError("First", r => first = r);
		Engine.Frames(60);
		ConfirmationPopupData data = new ConfirmationPopupData();
		data.SpecificMessage = "Second";
		data.PopupClosedCallback = r => second = r;
		PopupManager.Instance.ShowPopup(data);
		Engine.Frames(60);
		Assert.True(Shown("ConfirmationPopupScreen"));

		UnityStubs.PlayerInput.Run("key", "Escape");
		Engine.Frames(60);
		Assert.False(Shown("ConfirmationPopupScreen"));
		Assert.True(Shown("GenericMessagePopupScreen"));
		// The first popup stays open, so its callback has not run.
		Assert.Equal(EPopupResult.None, first);
		// The closed popup reports some result, whichever it is.
		Assert.NotEqual(EPopupResult.None, second);
	}

	// The options slide-in opens through SlideInManager, with its top navigation HUD, and slides out when closed.
	[Fact]
	public void SlideInOpensAndCloses()
	{
		PopupManagers();
		Manager("ProfileManager");
		Manager("SlingoPoolManager");
		Manager("HUDManager");
		Manager("SlideInManager");
		Assert.NotNull(LocalSaveManager.Instance);
		Engine.Frames(1);

		SlideInManager.Instance.ShowSlideIn(EScreens.SlideInContent.OptionsSlideInScreen);
		Engine.Frames(60);
		Assert.True(Shown("OptionsSlideInScreen"));
		Assert.NotNull(Object.FindObjectOfType<TopNavigationController>());

		// True when there was a slide-in to close.
		Assert.True(SlideInManager.Instance.CloseLatestSlideIn());
		Engine.Frames(60);
		Assert.False(Shown("OptionsSlideInScreen"));
	}
}
