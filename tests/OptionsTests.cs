using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

// The options slide-in and the popups it and the Swrve messages open, with the managers the boot prefab gives.
public class OptionsTests : IDisposable
{
	/// <summary>
	/// Top-level objects present before this test, so Dispose destroys only what the test added and
	/// keeps the shared ThanosManager.
	/// </summary>
	private readonly HashSet<GameObject> mRootsBefore;

	public OptionsTests()
	{
		LocalizationTests.UseRepositoryResources();
		// A new data folder for each test, so preferences saved by one test never reach another,
		// and MusicPreferenceSavedOnBack starts with music on.
		string data = Path.Combine(Path.GetTempPath(), "options_tests_" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(data);
		Application.SetPersistentDataPath(data);
		// ThanosManager is made once for the process and reused by later tests.
		if (!Thanos.Core.ThanosManager.IsInitialized)
			new GameObject("ThanosManager").AddComponent<Thanos.Core.ThanosManager>().Initialize(Resources.Load<Thanos.Core.Config>("ThanosConfig"));
		// Taken after ThanosManager exists, so Dispose leaves it in place.
		mRootsBefore = new HashSet<GameObject>(Object.FindObjectsOfType<GameObject>().Where(go => go.transform.parent == null));

		Resources.Load<PopupGameConfiguration>("Config/PopupGameConfiguration");
		GameObject localization = new GameObject("Localization");
		localization.AddComponent<LocalizationConfiguration>();
		localization.AddComponent<LocalizationLoader>();
		new GameObject("PellaNoAnalyticsPlugin").AddComponent<PellaNoAnalyticsPlugin>();
		// One frame after each prefab lets it start before the next one is made.
		foreach (string manager in new[] { "SlingoScreenManager", "AdModule", "PopupManager", "ProfileManager", "SlingoPoolManager", "HUDManager", "SlideInManager" })
		{
			Object.Instantiate(Resources.Load<GameObject>("Managers/" + manager));
			Engine.Frames(1);
		}
		Assert.NotNull(LocalSaveManager.Instance);
		Engine.Frames(1);
	}

	public void Dispose()
	{
		// Destroy takes effect at the end of the frame, so one frame runs before the next test.
		foreach (GameObject go in Object.FindObjectsOfType<GameObject>().Where(go => go.transform.parent == null && !mRootsBefore.Contains(go))) Object.Destroy(go);
		Engine.Frames(1);
	}

	private static bool Shown(string aName)
	{
		GameObject go = GameObject.Find(aName);
		return go != null && go.activeInHierarchy;
	}

	private static OptionsSlideInView OpenOptions()
	{
		SlideInManager.Instance.ShowSlideIn(EScreens.SlideInContent.OptionsSlideInScreen);
		// Sixty frames give the slide-in time to open before its view is looked up.
		Engine.Frames(60);
		return Object.FindObjectOfType<OptionsSlideInView>();
	}

	// Music switched off in the options is saved when the back key closes them: the toggle shows it when they
	// open again, and the UserPreferences file read at the next start holds it.
	[Fact]
	public void MusicPreferenceSavedOnBack()
	{
		// Music starts on because the data folder is empty.
		Assert.True(OpenOptions().m_MusicToggle.value);
		UnityStubs.PlayerInput.Run("click", "OptionsSlideInScreen/Container/MusicToggle");
		UnityStubs.PlayerInput.Run("key", "Escape");
		Engine.Frames(60);
		Assert.False(Shown("OptionsSlideInScreen"));

		OptionsSlideInView view = OpenOptions();
		Assert.False(view.m_MusicToggle.value);
		Assert.True(view.m_SoundsToggle.value);

		// A new LocalPreferencesData reads the saved file, as the next start of the game would.
		LocalPreferencesData saved = new LocalPreferencesData();
		saved.Initialize();
		Assert.False(saved.IsMusicEnabled);
		Assert.True(saved.IsSFXEnabled);
	}

	// The options' About button opens the about popup with the game's version; its OK button closes it, and
	// the back key closes it before the options.
	[Fact]
	public void AboutPopupOpensAndCloses()
	{
		OpenOptions();
		UnityStubs.PlayerInput.Run("click", "OptionsSlideInScreen/Container/AboutButton");
		Engine.Frames(60);
		Assert.True(Shown("AboutPopupScreen"));
		Assert.Equal("Version " + AppManager.Instance.m_GameVersion, Object.FindObjectOfType<AboutPopupView>().m_VersionLabel.text);
		UnityStubs.PlayerInput.Run("click", "AboutPopupScreen/Container/OkayButton");
		Engine.Frames(60);
		Assert.False(Shown("AboutPopupScreen"));

		// The second round checks that the back key closes the about popup and leaves the options
		// open.
		UnityStubs.PlayerInput.Run("click", "OptionsSlideInScreen/Container/AboutButton");
		Engine.Frames(60);
		UnityStubs.PlayerInput.Run("key", "Escape");
		Engine.Frames(60);
		Assert.False(Shown("AboutPopupScreen"));
		Assert.True(Shown("OptionsSlideInScreen"));
	}

	// The options' Credits button opens the credits (the company, job and name labels from the credits data), the back
	// key closes them, and the button opens them again.
	[Fact]
	public void CreditsButtonOpensTheCreditsEachTime()
	{
		OpenOptions();
		for (int i = 0; i < 2; i++)
		{
			UnityStubs.PlayerInput.Run("click", "OptionsSlideInScreen/Container/CreditsButton");
			Engine.Frames(120);
			Assert.True(Shown("CreditsSlideInScreen"));
			CreditsSlideInView credits = Object.FindObjectOfType<CreditsSlideInView>();
			Assert.Equal(new[] { "Slingo", "Development", "The development team" }, credits.m_Container.GetComponentsInChildren<UILabel>().Select(l => l.text));
			UnityStubs.PlayerInput.Run("key", "Escape");
			Engine.Frames(60);
			Assert.False(Shown("CreditsSlideInScreen"));
			Assert.True(Shown("OptionsSlideInScreen"));
		}
	}

	// A Swrve in-app message puts the blocker popup over the input blocker layer until it is dismissed.
	[Fact]
	public void SwrveMessageBlocksInput()
	{
		NotificationModule notifications = new GameObject("NotificationModule").AddComponent<NotificationModule>();
		// Passes no message; only the blocker popup's state is checked.
		notifications.OnShow(null);
		Engine.Frames(60);
		Assert.True(Shown("BlockerPopupScreen"));
		// The parent's name shows the layer the popup sits on.
		Assert.Equal("9 - InputBlocker", GameObject.Find("BlockerPopupScreen").transform.parent.name);

		notifications.OnDismiss(null);
		Engine.Frames(60);
		Assert.False(Shown("BlockerPopupScreen"));
	}
}
