using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using UnityEngine;
using UnityStubs;
using Xunit;

// The end of a match and its pause: the game's managers (Boot.prefab's list), an email account signed in past the
// tutorials, the lobby opened, then a challenge played from its list item through the match settings and the match
// screen. The game's timer counts real time: a match is ended by taking the time left off it, as the game's timer cheat
// does. Each job in its own class: one process each (the game's singletons and save registrations are static).
public abstract class MatchEndSession : IDisposable
{
	/// <summary>
	/// One server per session, disposed last in Dispose, after the game's objects have gone.
	/// </summary>
	private readonly GameServer.GameServerHost mServer = Engine.StartServer();
	/// <summary>
	/// Filled by the boot scene with the managers it makes; Dispose destroys each.
	/// </summary>
	private readonly List<GameObject> mObjects = new List<GameObject>();

	// aTemplatesFolder: the templates the server serves, when not the game's own.
	protected MatchEndSession(string aTemplatesFolder = null)
	{
		// Set before anything asks for templates, so the whole session is served from this folder.
		if (aTemplatesFolder != null) mServer.TemplatesFolder = aTemplatesFolder;
		// A new empty data folder per session, so no local save of another run is read.
		Application.SetPersistentDataPath(System.IO.Path.Combine(System.IO.Path.GetTempPath(), "matchend-" + System.IO.Path.GetRandomFileName()));
		// The configurations Unity preloads, as the player loads them.
		foreach (string asset in new[] { "Config/PopupGameConfiguration", "Config/ProfileGameConfiguration", "Config/PowerUpGameConfiguration" })
			((ScriptableConfiguration)Resources.Load<ScriptableObject>(asset)).Initialize();
		// The managers exist from here on; mObjects holds them for Dispose.
		Engine.BootScene(mObjects);
		// Reading Instance makes the singleton; ToString only turns the read into a statement C#
		// accepts. TimeModule is made, and a frame runs, before the other modules.
		BelmeZa.MonoSingleton<TimeModule>.Instance.ToString();
		Engine.Frames(1);
		// The other modules, made in this order before the second frame.
		BelmeZa.MonoSingleton<LeaderboardModule>.Instance.ToString();
		BelmeZa.MonoSingleton<ChallengeModule>.Instance.ToString();
		BelmeZa.MonoSingleton<ProfileModule>.Instance.ToString();
		BelmeZa.MonoSingleton<InventoryModule>.Instance.ToString();
		BelmeZa.MonoSingleton<NGUIRetinaManager>.Instance.ToString();
		Engine.Frames(1);
		// The ticks make each session's email new, so the sign-up never meets an existing account.
		SignIn("end" + DateTime.Now.Ticks + "@example.com");
	}

	public void Dispose()
	{
		// Unity's Destroy takes effect at the end of a frame; the two frames below let it happen
		// before the server goes.
		foreach (GameObject go in mObjects) UnityEngine.Object.Destroy(go);
		// Also the roots no list holds, such as objects kept across loads.
		foreach (GameObject left in EngineLoop.Roots()) UnityEngine.Object.Destroy(left);
		Engine.Frames(2);
		mServer.Dispose();
	}

	// Signs up and in, then loads what the login screen loads.
	private static void SignIn(string aEmail)
	{
		// Null until the server answers; any code ends the wait, and only the sign-in below is
		// asserted.
		EAuthenticationErrorCode? created = null;
		AuthenticationModule.Instance.OnEmailUserAccountCreated += (aCode, aResponse) => created = aCode;
		AuthenticationModule.Instance.CreateEmailUserAccount(aEmail, "secret");
		Engine.RunUntil(() => created != null);
		EConnectionErrorCode? connected = null;
		AuthenticationModule.Instance.OnConnectionComplete += aCode => connected = aCode;
		AuthenticationModule.Instance.AuthenticateAsEmailUser(new AuthenticateEmailRequest { Email = aEmail, Password = "secret" });
		Engine.RunUntil(() => connected != null);
		Assert.Equal(EConnectionErrorCode.Success, connected);
		// Templates are fetched once connected.
		Engine.FetchTemplates();
		// The account's data, as the login screen (over the main background) fetches it: profile, time, inventory,
		// pictures, effects, friends.
		BackgroundManager.Instance.DisplayBackground(EScreens.Background.MainBackgroundScreen);
		// Null until the fetcher reports; true only when every fetch succeeded.
		bool? fetched = null;
		RequiredAccountDataFetcher fetcher = new RequiredAccountDataFetcher();
		fetcher.OnProcessCompleted += (aSuccess, aCode) => fetched = aSuccess;
		fetcher.StartProcess();
		Engine.RunUntil(() => fetched != null);
		Assert.True(fetched);
		// A player past the first-time tutorials.
		FtueModule.Instance.m_TutorialNotCompleted = false;
		// Both flags off, or a tutorial would come before the match.
		FtueModule.Instance.m_TutorialEnabled = false;
	}

	protected static MainMenuView OpenMainMenu()
	{
		SlingoScreenManager.Instance.ChangeScreen(EScreens.Game.MainMenuScreen);
		return MainMenu();
	}

	// The lobby the game went back to, once its lists are filled.
	protected static MainMenuView MainMenu()
	{
		MainMenuView view = null;
		// The view is only ready when its content container is shown; the assignment inside the
		// wait keeps the last one found.
		Engine.RunUntil(() => (view = UnityEngine.Object.FindObjectOfType<MainMenuView>()) != null && view.m_ContentContainer.activeInHierarchy);
		// Thirty frames for its challenge lists to fill.
		Engine.Frames(30);
		return view;
	}

	protected static T Screen<T>() where T : Component
	{
		T screen = null;
		// Found and shown in the hierarchy; the last match found is returned.
		Engine.RunUntil(() => (screen = UnityEngine.Object.FindObjectOfType<T>()) != null && screen.gameObject.activeInHierarchy);
		return screen;
	}

	protected static void Click(Component aComponent)
	{
		// Clicked by its scene path, through the same input a player's tap goes through.
		PlayerInput.Run("click", ScreenDump.PathOf(aComponent.gameObject));
	}

	// From the match settings of the challenge launched: spins the match's settings first for a challenge created by the
	// player, pays, plays the match until the timer has started.
	protected static MatchController PlayFromSettings()
	{
		MatchSettingsView settings = Screen<MatchSettingsView>();
		Engine.Frames(30);
		// A challenge the player created has its purchase button off until its settings are spun;
		// a received one needs no spin.
		if (!settings.m_PurchaseButton.IsEnabled) Click(settings.m_SpinButton);
		Engine.RunUntil(() => settings.m_PurchaseButton.IsEnabled);
		Click(settings.m_PurchaseButton);
		MatchController match = Screen<MatchController>();
		// The timer only starts after the countdown, so a running timer marks the match under way.
		Engine.RunUntil(() => AbstractSingleton<GameTimerController>.Instance.GameTimer.IsRunning);
		return match;
	}

	// Ends the match: once the first spin has stopped, daubs every case of the grid if asked, then takes the time left
	// off the timer.
	protected static void EndMatch(bool aDaub)
	{
		ReelModel reels = null;
		MatchController match = UnityEngine.Object.FindObjectOfType<MatchController>();
		// First spin over: all five reels stopped and each showing a tile type.
		Engine.RunUntil(() => (reels = match.m_ReelController.TypedModel) != null && Enumerable.Range(0, 5).All(i => !reels.GetReelSpinning(i) && !string.IsNullOrEmpty(reels.GetReelTypeValueAt(i))));
		// A 5 by 5 grid: cases 0 to 24, clicked by path as a tap would.
		for (int i = 0; aDaub && i < 25; i++) PlayerInput.Run("click", "MatchScreen/Grid/GridCase[" + i + "]");
		// 120 frames for the daub animations to play out before the time goes.
		Engine.Frames(120);
		IGameTimer timer = AbstractSingleton<GameTimerController>.Instance.GameTimer;
		// The exact time left is taken, bringing the timer to zero.
		timer.RemoveTime(timer.RemainingMilliseconds);
	}

	// From the lobby, a random match: its settings spun, paid and played.
	protected static void PlayRandom()
	{
		SlingoScreenManager.Instance.ChangeScreen(EScreens.Game.LobbyScreen);
		LobbyView lobby = Screen<LobbyView>();
		Engine.Frames(30);
		// The first lobby button by either name; First throws if the lobby has neither.
		Click(lobby.GetComponentsInChildren<LabelButton>().First(aButton => aButton.name.Contains("MatchButton") || aButton.name == "RandomChallengeButton"));
		PlayFromSettings();
	}

	// Launches the received challenge at the top of the lobby's list, pays and plays it; returns its entry.
	protected static ChallengeEntry PlayReceived(MainMenuView aLobby)
	{
		// The top item; throws when the received list is empty or its first child is another kind
		// of item.
		ChallengeReceivedListItem item = (ChallengeReceivedListItem)aLobby.m_ReceivedChallengesScrollList.Children[0].m_Model;
		// Kept before the launch, as the list changes once the challenge is played.
		ChallengeEntry entry = item.GetChallengeEntry();
		Click(item.m_LaunchChallengeButton);
		PlayFromSettings();
		return entry;
	}
}

public class MatchResultTests : MatchEndSession
{
	[Fact]
	public void ReceivedChallengeEndsOnItsResultWithTheRewardsTheServerGives()
	{
		// -1 until the results arrive; the later checks for more than zero show they did.
		int gained = -1, won = -1;
		ChallengeModule.Instance.OnChallengeResultsFetched += (aCode, aExperience, aRingos) => { gained = aExperience; won = aRingos; };
		ChallengeEntry entry = PlayReceived(OpenMainMenu());
		GameTimerController timer = AbstractSingleton<GameTimerController>.Instance;
		List<string> thrown = new List<string>();
		// Only exceptions are kept, with their stacks, from the end of the match on.
		Application.logMessageReceived += (aText, aStack, aType) => { if (aType == LogType.Exception) thrown.Add(aStack); };
		EndMatch(true);
		// Totals before Continue, compared with those after it once the server has completed the
		// challenge.
		int experience = InventoryModule.Instance.UserExperience.Quantity, ringos = InventoryModule.Instance.UserCoins.Quantity;

		// Both scores counted up, the experience the server gives shown, then Continue.
		MatchResultView result = Screen<MatchResultView>();
		int score = ChallengeModule.Instance.ChallengeFlowController.ActiveChallenge.UserScore;
		bool counted = false;
		result.OnRewardSequenceComplete += () => counted = true;
		Engine.RunUntil(() => counted);
		// Sixty frames after the count-up for the badges to settle.
		Engine.Frames(60);
		// The match screen went whole: nothing thrown by its controller, its timer gone with it.
		Assert.DoesNotContain(thrown, aStack => aStack.Contains("MatchController"));
		// A new GameTimerController instance shows the match's one went with its screen.
		Assert.NotSame(timer, AbstractSingleton<GameTimerController>.Instance);
		Assert.True(score > 0);
		Assert.Equal(score.Format(), result.m_UserScoreLabel.text);
		// The house player (id 0) is the game's computer opponent: its score shown is nine tenths of the player's.
		Assert.Equal(((int)(score * 0.9)).Format(), result.m_OpponentScoreLabel.text);
		Assert.True(gained > 0);
		Assert.Equal(gained.ToString(), result.m_XPBadgeLabel.text);
		// Won: the server pays the ringos its badge shows.
		Assert.True(result.m_UserWinBG.gameObject.activeSelf);
		Assert.Equal(won.ToString(), result.m_RingoBadgeLabel.text);
		Click(result.m_NextButton);

		// Completed on the server: the experience and ringos it sent added, the lobby lists it as completed, the
		// profile counts it won.
		MainMenuView lobby = MainMenu();
		Assert.Equal(experience + gained, InventoryModule.Instance.UserExperience.Quantity);
		Assert.Equal(ringos + won, InventoryModule.Instance.UserCoins.Quantity);
		EProfileErrorCode? profile = null;
		ProfileModule.Instance.OnUserProfileFetched += aCode => profile = aCode;
		ProfileModule.Instance.FetchUserProfile();
		Engine.RunUntil(() => profile != null);
		// The account is new each session, so this match is its only win.
		Assert.Equal(1, ProfileModule.Instance.UserProfile.MatchesWon);
		// Empty: the one received challenge has moved to the completed list.
		Assert.Empty(lobby.m_ReceivedChallengesScrollList.Children);
		ChallengeCompletedListItem completed = (ChallengeCompletedListItem)Assert.Single(lobby.m_CompletedChallengesScrollList.Children).m_Model;
		Assert.Equal(entry.ChallengeId, completed.GetChallengeEntry().ChallengeId);
	}
}

public class MatchPauseTests : MatchEndSession
{
	[Fact]
	public void PauseStopsTheTimerResumeGoesOnAndQuitForfeitsOnTheServer()
	{
		ChallengeEntry entry = PlayReceived(OpenMainMenu());
		MatchController match = UnityEngine.Object.FindObjectOfType<MatchController>();
		IGameTimer timer = AbstractSingleton<GameTimerController>.Instance.GameTimer;
		SlingoUIButton pause = match.GetComponentInChildren<TopNavigationView>().m_ContextualButton;

		// Paused: the timer stands still while real time passes.
		Click(pause);
		PausePopupView popup = Screen<PausePopupView>();
		// The time left when paused; it must not change while paused.
		long left = timer.RemainingMilliseconds;
		// Real time passes: 300 ms would show on a running timer.
		Thread.Sleep(300);
		Engine.Frames(30);
		Assert.False(timer.IsRunning);
		Assert.Equal(left, timer.RemainingMilliseconds);

		// Its how-to-play and options open over it, and close by the back key, the match still paused.
		Engine.Frames(30);
		Click(popup.m_HowToPlayButton);
		HowToPlaySlideInView howTo = Screen<HowToPlaySlideInView>();
		Engine.Frames(60);
		PlayerInput.Run("key", "Escape");
		// Unity's == is true for a destroyed object, so this waits for the view to close.
		Engine.RunUntil(() => howTo == null);
		Click(popup.m_SettingsButton);
		OptionsSlideInView options = Screen<OptionsSlideInView>();
		Engine.Frames(60);
		PlayerInput.Run("key", "Escape");
		Engine.RunUntil(() => options == null);
		Assert.True(popup != null && popup.gameObject.activeInHierarchy);
		Assert.Equal(left, timer.RemainingMilliseconds);

		// Resumed: the popup goes and the timer counts on from where it stopped.
		Engine.Frames(30);
		Click(popup.m_ResumeButton);
		// The popup destroyed and the timer running again.
		Engine.RunUntil(() => popup == null && timer.IsRunning);
		Thread.Sleep(100);
		// At least the 100 ms slept and under a second lost: with 60000 left at the pause, 59000
		// to 59900.
		Assert.InRange(timer.RemainingMilliseconds, left - 1000, left - 100);

		// Paused again, quit and its confirmation: the challenge is forfeited on the server (completed with no score).
		Click(pause);
		popup = Screen<PausePopupView>();
		Engine.Frames(30);
		Click(popup.m_QuitButton);
		ConfirmationPopupView confirmation = Screen<ConfirmationPopupView>();
		Engine.Frames(30);
		EChallengeErrorCode? forfeited = null;
		// Subscribed before the OK click, so the answer cannot come unheard.
		ChallengeModule.Instance.OnChallengeForfeited += aCode => forfeited = aCode;
		Click(confirmation.m_OkayButton);
		Engine.RunUntil(() => forfeited != null);
		Assert.Equal(EChallengeErrorCode.Success, forfeited);
		// Back on the lobby before the main menu is opened.
		Screen<LobbyView>();
		MainMenuView lobby = OpenMainMenu();
		ChallengeCompletedListItem completed = (ChallengeCompletedListItem)Assert.Single(lobby.m_CompletedChallengesScrollList.Children).m_Model;
		Assert.Equal(entry.ChallengeId, completed.GetChallengeEntry().ChallengeId);
		// Forfeited: the receiver's score stays 0.
		Assert.Equal(0, completed.GetChallengeEntry().ReceiverScore);

		// The next match deals its reels (the lobby's preloader, through the loading screen, unloaded the match's pools).
		PlayRandom();
		// Five reels made again from the pools the loading screen emptied.
		Engine.RunUntil(() => UnityEngine.Object.FindObjectOfType<MatchController>().m_ReelController.GetComponentsInChildren<Reel>().Length == 5);
	}
}

public class MatchRetryTests : MatchEndSession
{
	[Fact]
	public void LostReceivedChallengeIsRetriedOnceAndExtendedNearItsTimeout()
	{
		ChallengeEntry entry = PlayReceived(OpenMainMenu());
		EndMatch(false);
		MatchResultView result = Screen<MatchResultView>();
		bool counted = false;
		result.OnRewardSequenceComplete += () => counted = true;
		Engine.RunUntil(() => counted);
		Engine.Frames(60);
		// Lost the first time, the result offers a retry.
		Assert.True(result.m_RetryButton.gameObject.activeSelf);

		// Ten minutes or less before its timeout, the retry first extends the challenge on the server, then pays for it.
		ChallengeEntry held = ChallengeModule.Instance.GetChallengeById(entry.ChallengeId);
		// Five minutes from server time: inside the ten-minute window, on the entry the module
		// holds.
		held.TimeoutDate = TimeModule.Instance.ServerTime.AddMinutes(5);
		DateTime timeout = held.TimeoutDate;
		int ringos = InventoryModule.Instance.UserCoins.Quantity;
		Click(result.m_RetryButton);
		PlayFromSettings();
		// Extended by ten minutes: a timeout five minutes away becomes fifteen.
		Assert.Equal(timeout.AddMinutes(10), held.TimeoutDate);
		int cost = allalor.common.patterns.Singleton<com.garrarel.snowstorm.template.TemplateManager>.Instance.GetFirstTemplate<com.garrarel.slingo.templates.RetryConfiguration>().cost;
		int response = allalor.common.patterns.Singleton<com.garrarel.snowstorm.template.TemplateManager>.Instance.GetFirstTemplate<com.garrarel.slingo.templates.ChallengeConfig>().randomMatchResponseCost;
		// The retry costs both: the retry price and a random match's response price, each from the
		// templates.
		Assert.Equal(ringos - cost - response, InventoryModule.Instance.UserCoins.Quantity);

		// Played again, and lost again: no second retry asked for, Continue completes it on the server.
		EndMatch(false);
		result = Screen<MatchResultView>();
		counted = false;
		result.OnRewardSequenceComplete += () => counted = true;
		Engine.RunUntil(() => counted);
		Engine.Frames(60);
		Click(result.m_NextButton);
		MainMenuView lobby = MainMenu();
		ChallengeCompletedListItem completed = (ChallengeCompletedListItem)Assert.Single(lobby.m_CompletedChallengesScrollList.Children).m_Model;
		Assert.Equal(entry.ChallengeId, completed.GetChallengeEntry().ChallengeId);
		// A lost match still completes with a receiver score of 0.
		Assert.Equal(0, completed.GetChallengeEntry().ReceiverScore);
	}
}

public class LevelUpTests : MatchEndSession
{
	// The game's templates, levels a tenth as far apart: the experience of one match reaches level 2.
	public LevelUpTests() : base(ShortLevels()) { }

	private static string ShortLevels()
	{
		// A new folder per test class, so the game's template files stay untouched.
		string folder = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "templates-" + System.IO.Path.GetRandomFileName());
		System.IO.Directory.CreateDirectory(folder);
		foreach (string file in System.IO.Directory.GetFiles(System.IO.Path.Combine(UnityStubs.Assets.Root, "Templates")))
			System.IO.File.Copy(file, System.IO.Path.Combine(folder, System.IO.Path.GetFileName(file)));
		string levels = System.IO.Path.Combine(folder, "LevelConfig.json");
		// The text must match exactly, spacing included; otherwise the file is copied as it was.
		System.IO.File.WriteAllText(levels, System.IO.File.ReadAllText(levels).Replace("\"stepPerLevel\": 1000", "\"stepPerLevel\": 100"));
		return folder;
	}

	[Fact]
	public void LevelReachedShowsItsRewardPopupAndTheServerGivesTheReward()
	{
		PlayReceived(OpenMainMenu());
		EndMatch(false);
		int ringos = InventoryModule.Instance.UserCoins.Quantity;
		// Still level 1: the level and its reward only come once the challenge completes.
		Assert.Equal(1, InventoryModule.Instance.GetUserLevel());

		// The level reached and its reward (LevelConfig: 200 ringos at level 2).
		RewardPopupView popup = Screen<RewardPopupView>();
		Engine.Frames(60);
		Assert.Equal("2", popup.m_LevelLabel[1].text);
		Assert.True(popup.m_RewardScreenPanel[1].gameObject.activeSelf);
		Assert.Equal("x200", popup.m_RewardContainer[1].GetComponentInChildren<UILabel>().text);

		// Continue: the challenge is completed, the server gives the level's reward.
		Click(popup.m_ContinueButton[1]);
		MainMenu();
		Assert.Equal(2, InventoryModule.Instance.GetUserLevel());
		// The 200 ringos of level 2 on top of those held before Continue.
		Assert.Equal(ringos + 200, InventoryModule.Instance.UserCoins.Quantity);
	}
}

public class MatchClaimTests : MatchEndSession
{
	[Fact]
	public void SentChallengeResultIsClaimedFromTheLobbyThenDeleted()
	{
		// A random challenge played from the lobby and sent: the house player answers it at once.
		PlayRandom();
		EndMatch(false);
		MatchSendView sent = Screen<MatchSendView>();
		// The score of the sent match, which the claimed result shows later.
		int score = ChallengeModule.Instance.ChallengeFlowController.ActiveChallenge.UserScore;
		Engine.Frames(60);
		Click(sent.m_NextButton);
		Screen<LobbyView>();

		// The next match, the received one, deals its reels and ends (the send screen's preloader left the match's pools
		// to be made again).
		PlayReceived(OpenMainMenu());
		Engine.RunUntil(() => UnityEngine.Object.FindObjectOfType<MatchController>().m_ReelController.GetComponentsInChildren<Reel>().Length == 5);
		EndMatch(false);
		MatchResultView received = Screen<MatchResultView>();
		bool shown = false;
		received.OnRewardSequenceComplete += () => shown = true;
		Engine.RunUntil(() => shown);
		Engine.Frames(60);
		Click(received.m_NextButton);

		// Claimed from the lobby's completed list: the result screen, then the experience and ringos the server gives.
		ChallengeCompletedListItem item = MainMenu().m_CompletedChallengesScrollList.Children.Select(aChild => (ChallengeCompletedListItem)aChild.m_Model).Single(aItem => aItem.m_ClaimRewardsButton.gameObject.activeSelf);
		int id = item.GetChallengeEntry().ChallengeId;
		// Totals before the claim, compared after the result screen.
		int experience = InventoryModule.Instance.UserExperience.Quantity, ringos = InventoryModule.Instance.UserCoins.Quantity;
		int gained = -1, won = -1;
		ChallengeModule.Instance.OnChallengeResultsFetched += (aCode, aExperience, aRingos) => { gained = aExperience; won = aRingos; };
		Click(item.m_ClaimRewardsButton);
		MatchResultView result = Screen<MatchResultView>();
		bool counted = false;
		result.OnRewardSequenceComplete += () => counted = true;
		Engine.RunUntil(() => counted);
		Engine.Frames(60);
		Assert.Equal(score.Format(), result.m_UserScoreLabel.text);
		Assert.Equal(gained.ToString(), result.m_XPBadgeLabel.text);
		Click(result.m_NextButton);
		MainMenuView menu = MainMenu();
		Assert.Equal(experience + gained, InventoryModule.Instance.UserExperience.Quantity);
		Assert.Equal(ringos + won, InventoryModule.Instance.UserCoins.Quantity);

		// Claimed, then deleted from the list.
		item = menu.m_CompletedChallengesScrollList.Children.Select(aChild => (ChallengeCompletedListItem)aChild.m_Model).Single(aItem => aItem.GetChallengeEntry().ChallengeId == id);
		// The server marks it claimed before it can be deleted.
		Assert.True(item.GetChallengeEntry().SenderClaimedReward);
		Click(item.m_DeleteHideButton);
		// One item left: the received challenge, completed earlier.
		Engine.RunUntil(() => menu.m_CompletedChallengesScrollList.Children.Count == 1);
		// Reopened, the lobby's lists come from the server again and still lack it.
		Assert.DoesNotContain(OpenMainMenu().m_CompletedChallengesScrollList.Children, aChild => ((ChallengeCompletedListItem)aChild.m_Model).GetChallengeEntry().ChallengeId == id);
	}
}

public class MatchCancelTests : MatchEndSession
{
	[Fact]
	public void CancelledBoughtMatchLeavesTheRingosAsTheServerHasThem()
	{
		// A random match bought from the lobby, paused, quit and its cancel confirmed: cancelled on the server.
		PlayRandom();
		Click(UnityEngine.Object.FindObjectOfType<MatchController>().GetComponentInChildren<TopNavigationView>().m_ContextualButton);
		Engine.Frames(30);
		Click(Screen<PausePopupView>().m_QuitButton);
		ConfirmationPopupView confirmation = Screen<ConfirmationPopupView>();
		Engine.Frames(30);
		EChallengeErrorCode? cancelled = null;
		// Subscribed before the OK click so the cancel answer is caught.
		ChallengeModule.Instance.OnChallengeCanceled += aCode => cancelled = aCode;
		Click(confirmation.m_OkayButton);
		Engine.RunUntil(() => cancelled != null);
		Assert.Equal(EChallengeErrorCode.Success, cancelled);
		Screen<LobbyView>();

		// The ringos the game shows are those the server holds.
		int shown = InventoryModule.Instance.UserCoins.Quantity;
		EInventoryErrorCode? fetched = null;
		InventoryModule.Instance.OnUserInventoryFetched += aCode => fetched = aCode;
		InventoryModule.Instance.FetchUserInventory();
		Engine.RunUntil(() => fetched != null);
		Assert.Equal(shown, InventoryModule.Instance.UserCoins.Quantity);
	}
}
