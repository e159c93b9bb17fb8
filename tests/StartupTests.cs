using System;
using System.Collections.Generic;
using System.IO;
using BelmeZa;
using UnityEngine;
using UnityStubs;
using Xunit;
using Object = UnityEngine.Object;

// What the first scene's start sets up (Boot.prefab's managers, on the game-server stand-in): the screen manager's input
// layers, the preferences saved by the options, the client version gate, and NotificationModule's Swrve listeners (the
// Swrve stand-in's SWRVE_CAMPAIGNS setting gives the push the app starts from and an in-app message).
public class StartupTests : IDisposable
{
	/// <summary>
	/// The push payload's campaign is "welcome". The in-app message shows on the main_menu event,
	/// and its Claim button's action names campaign "bonus".
	/// </summary>
	private const string SwrveCampaigns = "{\"messages\": [{\"event\": \"main_menu\", \"buttons\": [{\"text\": \"Claim\", \"action\": \"campaignid=bonus\"}, {\"text\": \"Close\"}]}], \"push\": {\"opened\": true, \"payload\": {\"campaignid\": \"welcome\"}}}";
	/// <summary>
	/// These are the save files LocalSaveManager registers with ProfileManager.InstanceQuick. They
	/// are unregistered before each new LocalSaveManager starts.
	/// </summary>
	private static readonly string[] s_QuickFiles = { "UserPreferences", "UserLogin", "TutorialData", "Challenge" };
	/// <summary>
	/// xUnit builds a new instance for each test, so every test gets its own server, and Dispose
	/// closes it.
	/// </summary>
	private readonly GameServer.GameServerHost mServer = Engine.StartServer();
	private readonly List<GameObject> mObjects = new List<GameObject>();

	public StartupTests()
	{
		// A random folder gives each test empty saves, so no test loads preferences another one
		// saved.
		string data = Path.Combine(Path.GetTempPath(), "startup-" + Path.GetRandomFileName());
		Directory.CreateDirectory(data);
		File.WriteAllText(Path.Combine(data, "swrve.json"), SwrveCampaigns);
		Environment.SetEnvironmentVariable("SWRVE_CAMPAIGNS", Path.Combine(data, "swrve.json"));
		// This is set before the boot, so LocalSaveManager reads and writes its files under the
		// new folder.
		Application.SetPersistentDataPath(data);
		// The configurations the player preloads (the main menu's profile pictures read ProfileGameConfiguration).
		foreach (string asset in new[] { "Config/PopupGameConfiguration", "Config/ProfileGameConfiguration" }) ((ScriptableConfiguration)Resources.Load<ScriptableObject>(asset)).Initialize();
		// The save files registered by an earlier boot in this process are registered again by this one's LocalSaveManager.
		foreach (string file in s_QuickFiles) ProfileManager.InstanceQuick.Unregister(file, false);
		// The boot comes last, after the campaigns, data path and configurations are in place.
		Engine.BootScene(mObjects);
	}

	public void Dispose()
	{
		// Cleared so that later test classes boot with no campaigns.
		Environment.SetEnvironmentVariable("SWRVE_CAMPAIGNS", null);
		foreach (GameObject go in mObjects) Object.Destroy(go);
		// Destroy only takes effect over the following frames; the server is closed after them.
		Engine.Frames(2);
		mServer.Dispose();
	}

	private static bool Shown(string aName)
	{
		GameObject go = GameObject.Find(aName);
		return go != null && go.activeInHierarchy;
	}

	// The screen manager is an NGUIScreenManager: while the about popup is open, the options under it take no input.
	[Fact]
	public void APopupTakesTheInputFromTheScreenUnderIt()
	{
		SlideInManager.Instance.ShowSlideIn(EScreens.SlideInContent.OptionsSlideInScreen);
		// The 60 frames let the slide-in finish opening before it is clicked.
		Engine.Frames(60);
		OptionsSlideInView view = Object.FindObjectOfType<OptionsSlideInView>();
		PlayerInput.Run("click", "OptionsSlideInScreen/Container/AboutButton");
		Engine.Frames(60);
		PlayerInput.Run("click", "OptionsSlideInScreen/Container/MusicToggle");
		Engine.Frames(2);
		// Still on: the click reached nothing while the about popup covered the options.
		Assert.True(view.m_MusicToggle.value);

		PlayerInput.Run("click", "AboutPopupScreen/Container/OkayButton");
		Engine.Frames(60);
		PlayerInput.Run("click", "OptionsSlideInScreen/Container/MusicToggle");
		Engine.Frames(2);
		// With the popup closed, the same click switches the music off.
		Assert.False(view.m_MusicToggle.value);
	}

	// Music and sounds switched off and French chosen are applied when LocalSaveManager loads them at the next start:
	// the title's loading music is not heard, the sound banks load muted, the strings are French.
	[Fact]
	public void SavedPreferencesApplyAtTheNextStart()
	{
		LocalPreferencesData saved = LocalSaveManager.Instance.PreferencesData;
		saved.UpdateValues(false, false);
		saved.SelectedLanguage = ELanguage.French;
		saved.Save();
		// The running LocalSaveManager must be gone and its files unregistered before a fresh one
		// can register them and load the saved preferences.
		Object.Destroy(LocalSaveManager.Instance.gameObject);
		Engine.Frames(1);
		foreach (string file in s_QuickFiles) ProfileManager.InstanceQuick.Unregister(file, false);
		Object.Instantiate(Resources.Load<GameObject>("Managers/LocalSaveManager"));
		Engine.Frames(1);

		Assert.Equal("fr", LocalizerManager.Instance.Language);
		// The loading music still starts, but at volume 0.
		Assert.Equal(0f, ((AudioToolkitObject)AudioManager.Instance.PlayMusic(ESoundId.LoadingLoop)).m_AudioObject.volume);
		AudioManager.Instance.LoadSoundBank(SoundPrefab.BasicMusicKit.ToRData(), null);
		AudioManager.Instance.LoadSoundBank(SoundPrefab.BasicUIKit.ToRData(), null);
		Engine.Frames(3);
		// Muted banks give no music or sound object at all.
		Assert.Null(AudioController.PlayMusic(ESoundId.MenuLoop.ToString()));
		Assert.Null(AudioManager.Instance.PlaySound(ESoundId.GenericClick));
	}

	// The server's minimum version above the game's requires the update (the game does not go on); its current version
	// above the game's recommends it, and Later lets the game go on.
	[Fact]
	public void ServerVersionsAboveTheGamesAskForTheUpdate()
	{
		// This minimum is above the game's version, so the update is required.
		mServer.MinimumVersion = "2.0.0";
		GameStatusHandler required = new GameStatusHandler();
		required.FindGameStatus();
		Engine.RunUntil(() => Shown("GenericMessagePopupScreen"));
		Engine.Frames(60);
		// The game stays unplayable before and after the popup's Okay.
		Assert.False(required.IsGamePlayable);
		PlayerInput.Run("click", "GenericMessagePopupScreen/Container/OkayButton");
		Engine.Frames(60);
		Assert.False(Shown("GenericMessagePopupScreen"));
		Assert.False(required.IsGamePlayable);

		// With the minimum lowered, only the current version (1.1.0) is above the game's, so the
		// update is recommended.
		mServer.MinimumVersion = "0.0.1";
		mServer.CurrentVersion = "1.1.0";
		GameStatusHandler recommended = new GameStatusHandler();
		recommended.FindGameStatus();
		Engine.RunUntil(() => Shown("ConfirmationPopupScreen"));
		Engine.Frames(60);
		Assert.False(recommended.IsGamePlayable);
		PlayerInput.Run("click", "ConfirmationPopupScreen/Container/CancelButton");
		// Cancel declines the update, and after that the game becomes playable.
		Engine.RunUntil(() => recommended.IsGamePlayable);
	}

	// The push the app started from reaches NotificationModule at start: its campaign is claimed when the main menu
	// opens. The main menu's Swrve event shows the in-app message over the input blocker; its button claims the other
	// campaign, and the reward reaches the inventory.
	[Fact]
	public void SwrvePushAndMessageClaimTheirCampaigns()
	{
		// Both campaigns expire a day from now, so they are live. welcome gives 250 ringos and
		// bonus gives 100.
		mServer.Campaigns["welcome"] = new KeyValuePair<DateTime, Dictionary<string, int>>(DateTime.UtcNow.AddDays(1), new Dictionary<string, int> { { "RINGO", 250 } });
		mServer.Campaigns["bonus"] = new KeyValuePair<DateTime, Dictionary<string, int>>(DateTime.UtcNow.AddDays(1), new Dictionary<string, int> { { "RINGO", 100 } });
		Engine.Frames(1);
		Assert.Equal("welcome", CampaignModule.Instance.CurrentUnclaimedCampaignId);
		List<bool> claims = new List<bool>();
		// claims records each claim's success in order: welcome first, bonus second.
		CampaignModule.Instance.OnCampaignClaimComplete += claims.Add;

		// The profile pictures the main menu shows, preloaded as the login's RequiredAccountDataFetcher does.
		bool preloaded = false;
		ScriptableConfiguration<ProfileGameConfiguration>.Instance.PreloadProfilePictures(() => preloaded = true);
		Engine.RunUntil(() => preloaded);
		MainMenuTests.OpenMainMenu("swrve@example.com");
		Engine.RunUntil(() => claims.Count == 1);
		Assert.True(claims[0]);
		Engine.RunUntil(() => Shown("BlockerPopupScreen"));
		// The coins are read after the welcome claim, so the check below counts only bonus's 100.
		int ringos = InventoryModule.Instance.UserCoins.Quantity;

		PlayerInput.Run("click", "Claim");
		Engine.RunUntil(() => claims.Count == 2);
		Assert.True(claims[1]);
		Assert.Equal(ringos + 100, InventoryModule.Instance.UserCoins.Quantity);
		Engine.Frames(30);
		Assert.False(Shown("BlockerPopupScreen"));
	}

	// A campaign of power-ups: the power-ups fetched after the claim differ from those kept before it, so its reward
	// popup names them.
	[Fact]
	public void PowerUpCampaignShowsItsReward()
	{
		// Three SLINGO_VISION power-ups, which the reward popup shows as "3 Slingo Vision".
		mServer.Campaigns["welcome"] = new KeyValuePair<DateTime, Dictionary<string, int>>(DateTime.UtcNow.AddDays(1), new Dictionary<string, int> { { "SLINGO_VISION", 3 } });
		Engine.Frames(1);
		bool preloaded = false;
		ScriptableConfiguration<ProfileGameConfiguration>.Instance.PreloadProfilePictures(() => preloaded = true);
		Engine.RunUntil(() => preloaded);
		MainMenuTests.OpenMainMenu("vision@example.com");
		Engine.RunUntil(() => Shown("GenericMessagePopupScreen"));
		Assert.Contains(UnityEngine.Object.FindObjectsOfType<UILabel>(), aLabel => aLabel.text.Contains("3 Slingo Vision"));
	}
}
