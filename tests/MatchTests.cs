using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// Matches played on the match screen: the game's managers (Boot.prefab's list) and an email account signed in with
// what the login loads; then a random challenge opened from its match settings. The game's timer counts real time: a
// test ends its match by taking the time left off it, as a time-substract tile takes time.
public class MatchTests : IDisposable
{
	/// <summary>
	/// One server per test instance, disposed in Dispose, or early by a test that needs it gone.
	/// </summary>
	private readonly GameServer.GameServerHost mServer = Engine.StartServer();

	static MatchTests()
	{
		// Runs once for the class; the log file is only written when MATCH_LOG is set.
		if (Environment.GetEnvironmentVariable("MATCH_LOG") != null) Application.logMessageReceived += (aText, aStack, aType) => System.IO.File.AppendAllText("/tmp/match_log.txt", aType + " " + aText + "\n" + (aType == LogType.Exception ? aStack + "\n" : ""));
	}

	/// <summary>
	/// One email per instance, kept across Start calls so a later Start(false) signs back into the
	/// same account.
	/// </summary>
	private readonly string mEmail = "player" + DateTime.Now.Ticks + "@example.com";

	public MatchTests()
	{
		Start(true);
	}

	// A run of the app on a new device: no local save, no save file registered by an earlier run; the player signs up (or
	// in) and what the login loads is loaded.
	private void Start(bool aSignUp)
	{
		// Destroys what an earlier Start left, then two frames so the destroys take effect.
		foreach (GameObject left in UnityStubs.EngineLoop.Roots()) UnityEngine.Object.Destroy(left);
		Engine.Frames(2);
		Application.SetPersistentDataPath(System.IO.Path.Combine(System.IO.Path.GetTempPath(), "match-" + System.IO.Path.GetRandomFileName()));
		// Both statics cleared by reflection; a renamed field makes GetField return null and
		// SetValue throw.
		foreach (string saves in new[] { "s_SaveMethodQuick", "s_SaveMethodAdvanced" })
			typeof(BelmeZa.ProfileManager).GetField(saves, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
		// Nor the match singletons of an earlier run.
		foreach (Type singleton in new[] { typeof(GameTimerController), typeof(GameScoreController), typeof(BoostMeterController), typeof(GamePowerUpController) })
			typeof(AbstractSingleton<>).MakeGenericType(singleton).GetField("mInstance", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
		Engine.BootScene(new List<GameObject>());
		Engine.Frames(2);
		// The configuration assets Unity preloads, as the player loads them.
		foreach (string asset in new[] { "Config/PopupGameConfiguration", "Config/ProfileGameConfiguration", "Config/PowerUpGameConfiguration" })
			((ScriptableConfiguration)Resources.Load<ScriptableObject>(asset)).Initialize();
		// Templates fetched before sign-in here.
		Engine.FetchTemplates();

		SignIn(mEmail, aSignUp);
		// What the login shows and loads: its background, then profile, inventory, store, pictures, the FX pools, friends.
		BackgroundManager.Instance.DisplayBackground(EScreens.Background.MainBackgroundScreen);
		BelmeZa.MonoSingleton<NGUIRetinaManager>.Instance.ToString();
		bool? fetched = null;
		RequiredAccountDataFetcher fetcher = new RequiredAccountDataFetcher();
		fetcher.OnProcessCompleted += (aSuccess, aError) => fetched = aSuccess;
		fetcher.StartProcess();
		RunUntil(() => fetched != null);
		Assert.True(fetched);
		// A player past the first-time tutorials: the match starts with its countdown, not a power-up tutorial.
		FtueModule.Instance.m_TutorialNotCompleted = false;
		FtueModule.Instance.m_TutorialEnabled = false;
	}

	// Everything the test made goes, kept-across-loads objects too.
	public void Dispose()
	{
		foreach (GameObject left in UnityStubs.EngineLoop.Roots()) UnityEngine.Object.Destroy(left);
		Engine.Frames(2);
		mServer.Dispose();
	}

	private static void RunUntil(Func<bool> aDone, int aFrames = 3000)
	{
		Engine.RunUntil(aDone, aFrames);
	}

	private static void SignIn(string aEmail, bool aSignUp)
	{
		// Signing in only: starts at Success, so the wait below ends at once.
		EAuthenticationErrorCode? created = aSignUp ? null : (EAuthenticationErrorCode?)EAuthenticationErrorCode.Success;
		Action<EAuthenticationErrorCode, CreateEmailUserAccountResponse> onCreated = (aCode, aResponse) => created = aCode;
		AuthenticationModule.Instance.OnEmailUserAccountCreated += onCreated;
		if (aSignUp) AuthenticationModule.Instance.CreateEmailUserAccount(aEmail, "secret12");
		RunUntil(() => created != null);
		// Removed so later Start calls don't leave handlers writing to old locals.
		AuthenticationModule.Instance.OnEmailUserAccountCreated -= onCreated;
		Assert.Equal(EAuthenticationErrorCode.Success, created);

		EConnectionErrorCode? connected = null;
		Action<EConnectionErrorCode> onConnected = aCode => connected = aCode;
		AuthenticationModule.Instance.OnConnectionComplete += onConnected;
		AuthenticateEmailRequest request = new AuthenticateEmailRequest();
		request.Email = aEmail;
		request.Password = "secret12";
		AuthenticationModule.Instance.AuthenticateAsEmailUser(request);
		RunUntil(() => connected != null);
		AuthenticationModule.Instance.OnConnectionComplete -= onConnected;
		Assert.Equal(EConnectionErrorCode.Success, connected);
	}

	// Creates a random challenge, shows its match settings as the lobby does and opens the match with their button
	// (the Play button, paid in ringos, unless another is named).
	private static MatchController StartMatch(Func<MatchSettingsView, LabelButton> aButton = null)
	{
		EChallengeErrorCode? ready = null;
		Action<EChallengeErrorCode> onReady = aCode => ready = aCode;
		ChallengeModule.Instance.ChallengeFlowController.OnChallengeReady += onReady;
		ChallengeModule.Instance.ChallengeFlowController.CreateRandomChallenge();
		RunUntil(() => ready != null);
		ChallengeModule.Instance.ChallengeFlowController.OnChallengeReady -= onReady;
		Assert.Equal(EChallengeErrorCode.Success, ready);

		ChallengeModule.Instance.ChallengeFlowController.LaunchChallenge(EScreens.Game.LobbyScreen);
		MatchSettingsView settings = null;
		RunUntil(() => (settings = UnityEngine.Object.FindObjectOfType<MatchSettingsView>()) != null);
		// Sixty frames for the settings to be shown before the spin click.
		Engine.Frames(60);
		// The player's challenge: its match modifiers are spun first.
		UnityStubs.PlayerInput.Run("click", UnityStubs.ScreenDump.PathOf(settings.m_SpinButton.gameObject));
		RunUntil(() => settings.m_PurchaseButton.IsEnabled);
		Engine.Frames(60);
		// The purchase button unless the caller picks another.
		UnityStubs.PlayerInput.Run("click", UnityStubs.ScreenDump.PathOf((aButton ?? (aView => aView.m_PurchaseButton))(settings).gameObject));
		RunUntil(() => UnityEngine.Object.FindObjectOfType<MatchController>() != null);
		return UnityEngine.Object.FindObjectOfType<MatchController>();
	}

	// The reels once the spin is over (a reel a lock has just left shows nothing until the next spin).
	private static ReelModel Stopped(MatchController aMatch)
	{
		ReelModel reels = null;
		// Checks the controller and each reel; 1500 frames at most.
		RunUntil(() => (reels = aMatch.m_ReelController.TypedModel) != null && !aMatch.m_ReelController.IsSpinning && Enumerable.Range(0, 5).All(i => !reels.GetReelSpinning(i)), 1500);
		return reels;
	}

	// The exceptions and errors logged from now on (text and stack), but for the closing of the pause popup in
	// MatchController.Destroy (PopupManager.ClosePopupByType, line 67), whose popup is not in the popup list yet, and for
	// the asset bundles the title screen downloads (not here).
	private static List<string> Errors()
	{
		List<string> errors = new List<string>();
		Application.logMessageReceived += (aText, aStack, aType) =>
		{
			// Errors count as well as exceptions; only the three known cases are skipped.
			if ((aType == LogType.Exception || aType == LogType.Error) && !aStack.Contains("ClosePopupByType") && !aStack.Contains("MatchController.cs:line 67") && !aText.Contains("This Bundle does not exist")) errors.Add(aText + "\n" + aStack);
		};
		return errors;
	}

	// Time runs out as a time-substract tile takes time; the match ends when no animation plays, on the send screen.
	private static void TimeOut()
	{
		// A second more than is left, so the timer goes past zero: with 42000 left, 43000 is
		// removed.
		GameTimerController.Instance.GameTimer.RemoveTime(GameTimerController.Instance.GameTimer.RemainingMilliseconds + 1000);
		// The send screen's controller marks the match over.
		RunUntil(() => UnityEngine.Object.FindObjectOfType<MatchSendController>() != null, 1500);
	}

	[Fact]
	public void DaubedBombExplodesAndTheMatchEnds()
	{
		MatchController match = StartMatch();
		List<string> errors = Errors();
		List<string> sounds = new List<string>();
		// Every log line is kept, sounds included; the explosion is found by its name in this log.
		Application.logMessageReceived += (aText, aStack, aType) => sounds.Add(aText);
		// Spun as the spin button does until a reel shows a bomb free to daub with (the other tiles' effects played).
		MatchView view = match.GetComponent<MatchView>();
		ReelModel reels = Stopped(match);
		GridController grid = match.m_GridController;
		// A case can be daubed when clear and not a void cell.
		Func<int, int, bool> clear = (aColumn, aLine) => grid.GetCase(aColumn, aLine).Status == EGridCaseStatus.Clear && !grid.GetCaseProperty(aColumn, aLine).IsVoidCell;
		// Reel i's bomb can daub column i only if the reel is available and that column has a
		// clear case.
		Func<int, bool> bomb = i => reels.GetReelTypeValueAt(i) == ReelController.SPECIAL_NAME && reels.GetReelValueAt(i) == (int)EReelSpecialTile.Bomb && reels.GetIsReelAvailable(i) && Enumerable.Range(0, 5).Any(l => clear(i, l));
		// At most 100 spins; with no bomb by then, First below throws.
		for (int spin = 0; spin < 100 && !Enumerable.Range(0, 5).Any(bomb); spin++)
		{
			match.m_ReelController.OnSpin();
			reels = Stopped(match);
			RunUntil(() => !view.IsInAnimation, 600);
		}
		int column = Enumerable.Range(0, 5).First(bomb);
		int line = Enumerable.Range(0, 5).First(l => clear(column, l));

		// The bomb's animation passes its explosion frame: the sound, the four neighbours daubed, then it leaves the grid.
		List<GridCase> near = new[] { new[] { column, line - 1 }, new[] { column + 1, line }, new[] { column, line + 1 }, new[] { column - 1, line } }
			.Where(p => p[0] >= 0 && p[0] < 5 && p[1] >= 0 && p[1] < 5 && clear(p[0], p[1]))
			.Select(p => grid.GetCase(p[0], p[1])).ToList();
		grid.ProcessGridClick(column, line);
		// Daubed at once, before its animation plays.
		Assert.Equal(EGridCaseStatus.Daubed, grid.GetCase(column, line).Status);
		RunUntil(() => sounds.Any(t => t.Contains("'BombExplosion'")), 600);
		Assert.All(near, aCase => Assert.Equal(EGridCaseStatus.Daubed, aCase.Status));
		RunUntil(() => !view.IsInAnimation, 600);

		// The match ends with no exception.
		TimeOut();
		Assert.Empty(errors);
	}

	// Every case a reel lets the player daub is daubed, as a player tapping the whole grid does.
	private static void DaubAll(MatchController aMatch)
	{
		GridController grid = aMatch.m_GridController;
		for (int column = 0; column < 5; column++)
			for (int line = 0; line < 5; line++)
				if (grid.GetCase(column, line).Status != EGridCaseStatus.Daubed && !grid.GetCaseProperty(column, line).IsVoidCell)
					grid.ProcessGridClick(column, line);
		MatchView view = aMatch.GetComponent<MatchView>();
		RunUntil(() => !view.IsInAnimation, 600);
	}

	[Fact]
	public void FullBoostMeterAddsItsTimeToTheTimer()
	{
		MatchController match = StartMatch();
		List<string> errors = Errors();
		BoostMeter meter = match.GetComponent<MatchView>().m_BonusMeter;
		IGameTimer timer = GameTimerController.Instance.GameTimer;
		Stopped(match);
		// Spins with nothing left to daub fill the meter; its full animation gives the reward it showed.
		string reward = null;
		long before = 0, after = 0;
		// Until the tracker records the meter's time, at most 40 spins.
		for (int spin = 0; spin < 40 && MatchLauncher.StatsTracker.BoostMeterAddition == 0; spin++)
		{
			// Every daubable case done first, so the spin leaves nothing to daub and the meter
			// fills.
			DaubAll(match);
			match.m_ReelController.OnSpin();
			// Frames run while the reels spin or the meter stands full, until its time is added.
			for (int frame = 0; frame < 1500 && (match.m_ReelController.IsSpinning || BoostMeterController.Instance.Step == BoostMeterController.Instance.TotalStep) && MatchLauncher.StatsTracker.BoostMeterAddition == 0; frame++)
			{
				// The reward text is read while the meter is full, before it resets.
				if (BoostMeterController.Instance.Step == BoostMeterController.Instance.TotalStep) reward = meter.m_Reward.text;
				// Read around each single frame, so the last pair spans the frame the time was
				// added.
				before = timer.RemainingMilliseconds;
				Engine.Frames(1);
				after = timer.RemainingMilliseconds;
			}
			Stopped(match);
		}
		Assert.Equal("+" + MatchLauncher.StatsTracker.BoostMeterAddition, reward);
		// The addition is in seconds: with 10, the frame's jump must pass 9500 ms; 500 ms is left
		// for the frame's own time.
		Assert.True(after - before > MatchLauncher.StatsTracker.BoostMeterAddition * 1000 - 500);
		TimeOut();
		Assert.Empty(errors);
	}

	// Matches against the computer-held players, each sent as the send screen's Next button does, until one is won; then
	// the app starts again (one match a run: the pause popup MatchController.Destroy closes is not in the popup list yet).
	private void WinAMatch()
	{
		// At most eight matches; IsInFirstPlay turns false once one is won.
		for (int match = 0; match < 8 && ProfileModule.Instance.UserProfile.IsInFirstPlay; match++)
		{
			MatchController played = StartMatch();
			Stopped(played);
			DaubAll(played);
			// Up to 20 more spins until the match scores.
			for (int spin = 0; spin < 20 && played.TypedModel.ScoreValue == 0; spin++)
			{
				played.m_ReelController.OnSpin();
				Stopped(played);
				DaubAll(played);
			}
			TimeOut();
			MatchSendController send = UnityEngine.Object.FindObjectOfType<MatchSendController>();
			// Called as the Next button calls it, with no argument.
			send.OnNextButtonClicked(null);
			RunUntil(() => send == null, 600);
			// A new run on the same account, for the next match.
			Start(false);
		}
		Assert.False(ProfileModule.Instance.UserProfile.IsInFirstPlay);
	}

	[Fact]
	public void AfterAWonMatchEachPowerUpIsUsedFromItsButton()
	{
		WinAMatch();
		MatchController match = StartMatch();
		List<string> errors = Errors();
		Stopped(match);
		MatchView view = match.GetComponent<MatchView>();
		GridController grid = match.m_GridController;
		// Case i of 25 is column i / 5, line i % 5: 7 is (1, 2).
		Func<Func<GridCase, GridCaseProperty, bool>, bool> anyCase = aTest => Enumerable.Range(0, 25).Any(i => aTest(grid.GetCase(i / 5, i % 5), grid.GetCaseProperty(i / 5, i % 5)));
		Action<LabelButton, EPowerUpType> use = (aButton, aType) =>
		{
			// Each power-up button shows one left.
			Assert.Equal("1", aButton.Label.text);
			UnityStubs.PlayerInput.Run("click", UnityStubs.ScreenDump.PathOf(aButton.gameObject));
			RunUntil(() => GamePowerUpController.Instance.IsPowerUpActive(aType), 300);
		};

		// Slingo Vision (once a reel shows a number of the grid): the cases the reels' numbers daub glow.
		ReelModel reels = Stopped(match);
		Func<bool> onGrid = () => Enumerable.Range(0, 5).Any(i => reels.GetReelTypeValueAt(i) == ReelController.NUMBER_NAME && reels.GetIsReelAvailable(i) && Enumerable.Range(0, 5).Any(l => grid.GetCase(i, l).Value == reels.GetReelValueAt(i)));
		// At most 30 spins for a reel number that is on the grid.
		for (int spin = 0; spin < 30 && !onGrid(); spin++)
		{
			match.m_ReelController.OnSpin();
			reels = Stopped(match);
		}
		use(view.m_PowerUp1Button, EPowerUpType.SlingoVision);
		RunUntil(() => anyCase((aCase, aProperty) => aCase.CurrentGlowType == EGlowType.PowerUpSlingoVision), 300);
		// Cherub's arrows: blast tiles land on the grid.
		use(view.m_PowerUp2Button, EPowerUpType.BlastTile);
		Func<GridCaseProperty, bool> blast = aProperty => aProperty.IsSet(EBlastTile.Horizontal) || aProperty.IsSet(EBlastTile.Vertical) || aProperty.IsSet(EBlastTile.Left) || aProperty.IsSet(EBlastTile.Right);
		RunUntil(() => anyCase((aCase, aProperty) => blast(aProperty)), 600);
		// Devil's luck: a daub scores more.
		int daub = GameScoreController.Instance.GetScoreActionValue(EScoreAction.Daub);
		use(view.m_PowerUp3Button, EPowerUpType.PointMultiplier);
		RunUntil(() => GameScoreController.Instance.GetScoreActionValue(EScoreAction.Daub) > daub, 300);
		// Instant Slingo: a case tapped (not a blast tile, which blasts) shows its line, tapped again the line is a slingo.
		bool slingo = false;
		grid.TypedModel.OnSlingoDectected += (aCount, aLines, aBlast) => slingo = true;
		use(view.m_PowerUp4Button, EPowerUpType.InstaSlingo);
		RunUntil(() => !view.IsInAnimation, 600);
		GridCell cell = match.GetComponentsInChildren<GridCell>().Where(aCell => grid.GetCase(aCell.Column, aCell.Line).Status == EGridCaseStatus.Clear && !grid.GetCaseProperty(aCell.Column, aCell.Line).IsVoidCell && !blast(grid.GetCaseProperty(aCell.Column, aCell.Line)))
			.OrderBy(aCell => Math.Abs(aCell.Column - 2) + Math.Abs(aCell.Line - 2)).First();
		UnityStubs.PlayerInput.Run("click", UnityStubs.ScreenDump.PathOf(cell.gameObject));
		// Ten frames between the two taps.
		Engine.Frames(10);
		UnityStubs.PlayerInput.Run("click", UnityStubs.ScreenDump.PathOf(cell.gameObject));
		RunUntil(() => slingo, 600);

		// All used: none of any type left.
		foreach (EPowerUpType type in Enum.GetValues(typeof(EPowerUpType))) Assert.Equal(0, GamePowerUpController.Instance.GetRemainingQuantity(type));
		TimeOut();
		Assert.Empty(errors);
	}

	[Fact]
	public void WithoutTheRingosOfAMatchARewardedVideoPaysForIt()
	{
		// The ringos spent on power-up bundles (300, 300 and 400 of the 1000 a new player has).
		foreach (int bundle in new[] { 1, 2, 3 })
		{
			EPurchaseErrorCode? bought = null;
			Action<EPurchaseErrorCode> onBought = aCode => bought = aCode;
			PurchaseModule.Instance.OnPurchaseComplete += onBought;
			PurchaseModule.Instance.PurchaseInGameBundle(bundle);
			RunUntil(() => bought != null);
			PurchaseModule.Instance.OnPurchaseComplete -= onBought;
			Assert.Equal(EPurchaseErrorCode.Success, bought);
		}
		Assert.Equal(0, InventoryModule.Instance.UserCoins.Quantity);

		// Play free: the rewarded video is shown, its reward (the ringos of a random match) claimed, and they open the match.
		bool rewarded = false;
		AdModule.Instance.AdMob.OnRewardedVideoRewarded += () => rewarded = true;
		MatchController match = StartMatch(aView =>
		{
			Assert.True(aView.m_PlayFreeButton.gameObject.activeInHierarchy);
			return aView.m_PlayFreeButton;
		});
		List<string> errors = Errors();
		Assert.True(rewarded);
		Assert.Equal(1, ProfileModule.Instance.UserProfile.RewardAdsConsumed);
		// The video's ringos opened the match, leaving 0 again.
		Assert.Equal(0, InventoryModule.Instance.UserCoins.Quantity);
		Stopped(match);
		TimeOut();
		Assert.Empty(errors);

		// Five videos a day: the sixth is refused with its message.
		bool? claimed = null;
		RewardAdModule.Instance.OnAdRewardClaimComplete += aSuccess => claimed = aSuccess;
		// The match's video was the first; the second to fifth succeed, the sixth is refused.
		for (int video = 2; video <= 6; video++)
		{
			claimed = null;
			RewardAdModule.Instance.ClaimAdReward(EAdMobRewardedVideoRequestType.RewardedGameStart);
			RunUntil(() => claimed != null);
			Assert.Equal(video <= 5, claimed);
		}
		GenericMessagePopupView message = null;
		RunUntil(() => (message = UnityEngine.Object.FindObjectOfType<GenericMessagePopupView>()) != null);
		Engine.Frames(30);
		Assert.Equal(ERewardAdStringId.GetString(ERewardAdStringId.REWARDAD_LIMITREACHED), message.m_MessageLabel.text);
		// Four claims paid 400: 100 ringos each.
		Assert.Equal(400, InventoryModule.Instance.UserCoins.Quantity);
	}

	// A score rise smaller than the score's count-up frames (the first tier's bonus of a daub, a tenth of its points, as a
	// daubed tier cell gives it) is counted up to the end, so the match ends when the time runs out.
	[Fact]
	public void SmallScoreRiseIsCountedUpAndTheMatchEnds()
	{
		MatchController match = StartMatch();
		Stopped(match);
		// Tier bonus on case 0.
		GameScoreController.Instance.ProcessScoreAction(EScoreAction.TierBonus, 0);
		TimeOut();
	}

	[Fact]
	public void FirstSpinStopsEveryReel()
	{
		MatchController match = StartMatch();
		// Ready, set, go: the first spin runs by itself and every reel stops on a number or a special tile.
		ReelModel reels = null;
		// Both stopped and showing a type, so no reel is left blank.
		RunUntil(() => (reels = match.m_ReelController.TypedModel) != null && Enumerable.Range(0, 5).All(i => !reels.GetReelSpinning(i) && !string.IsNullOrEmpty(reels.GetReelTypeValueAt(i))), 1500);
		TimeOut();
	}

	// The server is out of reach when the match settings ask for their stage: they fall back to the default stage and get
	// ready (the spin paid in ringos goes until a spin).
	[Fact]
	public void MatchSettingsWithoutTheServerGetReady()
	{
		EChallengeErrorCode? ready = null;
		Action<EChallengeErrorCode> onReady = aCode => ready = aCode;
		ChallengeModule.Instance.ChallengeFlowController.OnChallengeReady += onReady;
		ChallengeModule.Instance.ChallengeFlowController.CreateRandomChallenge();
		RunUntil(() => ready != null);
		ChallengeModule.Instance.ChallengeFlowController.OnChallengeReady -= onReady;
		// Gone after the challenge exists, before the settings ask for their stage.
		mServer.Dispose();

		ChallengeModule.Instance.ChallengeFlowController.LaunchChallenge(EScreens.Game.LobbyScreen);
		MatchSettingsView settings = null;
		RunUntil(() => (settings = UnityEngine.Object.FindObjectOfType<MatchSettingsView>()) != null);
		// Ready once the spin-for-ringos button is hidden.
		RunUntil(() => !settings.m_SpinRingosButton.gameObject.activeSelf);
	}
}
