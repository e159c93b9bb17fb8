/*
 * Runs one timed match. OnStart resets the flags, reseeds the shared random generator from any
 * active challenge, and wires the grid, reel, boost meter, shop, notification, app-pause and ad
 * events. It then either shows a power-up tutorial first or shows a countdown and calls InitGame
 * after 2.5 seconds; InitGame starts the timer, the layered music and the first spin. OnUpdate
 * polls the model each frame: when the timer ends it shows the time-out once, then ends the
 * challenge after animations and score updates finish. After spins and slingos, first-use
 * tutorials may open over grid cases or reels, and Destroy unregisters handlers and destroys the
 * per-match singletons.
 */
using UnityEngine;
using BelmeZa;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Match controller.
/// </summary>
[RequireComponent(typeof(MatchView))]
public class MatchController : BaseController, IUpdatable
{
	#region Const & Readonly

	/// <summary>
	/// Width and height passed to InitTutorialFromScreen when a tutorial highlights a single reel
	/// slot (ReelLock, TimeAdd, TimeSubtract and TimePause).
	/// </summary>
	private const int REEL_SIZE = 225;

	/// <summary>
	/// Size of one grid case highlight. Daub uses it on both axes, Joker uses it as the width, and
	/// a slingo highlight uses it for the short side.
	/// </summary>
	private const int CASE_SIZE = 215;

	/// <summary>
	/// Length of a full grid line highlight. SuperJoker uses it on both axes, Joker uses it as the
	/// height, and a slingo highlight uses it for the long side.
	/// </summary>
	private const int LINE_SIZE = 1025;

	/// <summary>
	/// Share of the 46 tutorials that must be completed before CheckPowerUpTutorial offers a
	/// power-up tutorial at match start. For example, 30 of 46 is about 0.652 and passes, while 29
	/// of 46 is about 0.630 and does not.
	/// </summary>
	private const float MIN_TUTO_COMPLETION_FOR_PU_TUTO = 0.65f;

	/// <summary>
	/// Seconds DelayedStart waits between the countdown and intro sound and the call to InitGame.
	/// </summary>
	private const float DELAYED_INIT_TIME = 2.5f;

	#endregion

	#region Variables

	/// <summary>
	/// The m_ grid controller.
	/// </summary>
	public GridController m_GridController;

	/// <summary>
	/// The m_ reel controller.
	/// </summary>
	public ReelController m_ReelController;

	/// <summary>
	/// Handle returned by CheatModule.AddCheat in OnStart, kept so Destroy can remove this exact
	/// cheat.
	/// </summary>
	private AbstractCheat mAddTimeCheat;

	private AbstractCheat mRemoveTimeCheat;

	/// <summary>
	/// Reset to false in OnStart and set to true by OnGridInitializationComplete.
	/// </summary>
	private bool mIsGridInitialized;

	/// <summary>
	/// Reset to false in OnStart and set to true by OnReelInitializationComplete.
	/// </summary>
	private bool mIsReelInitialized;

	/// <summary>
	/// Becomes true on the first OnUpdate after the timer ends. After that, OnUpdate only waits for
	/// animations to finish, and OnPauseButtonClicked refuses to open the pause popup.
	/// </summary>
	private bool mIsTimeOutDisplayed;

	/// <summary>
	/// True while the pause popup is open. While set, it suppresses spin and slingo tutorials and
	/// the Swrve pause and resume. It also lets PlayMusic drop to layer 1.
	/// </summary>
	private bool mIsPausePopupDisplayed;

	/// <summary>
	/// Set only in InitGame. Until then, power-up clicks and pausing are refused, and OnUpdate
	/// ignores a finished timer.
	/// </summary>
	private bool mIsGameStarted;

	/// <summary>
	/// The power-up tutorial currently shown. Each of its closed or canceled handlers unsubscribes
	/// both events from it and sets it back to null.
	/// </summary>
	private AbstractTutorial mPUTutorial;

	#endregion

	#region BaseController implementation

	/// <summary>
	/// Destroy this instance.
	/// </summary>
	protected override void Destroy()
	{
		// Unregisters first so OnUpdate cannot run while the controllers it reads are being torn
		// down and nulled below.
		MonoSingleton<UpdateManager>.Instance.Unregister(this);

		// The pause popup is closed only if a PopupManager instance already exists.
		if(MonoSingleton<PopupManager>.IsInstantiated)
		{
			MonoSingleton<PopupManager>.Instance.ClosePopupByType(EScreens.Popup.PausePopupScreen);
		}

		// These per-match singletons are created and used during the match, so they are destroyed
		// with this controller.
		AbstractSingleton<GameTimerController>.DestroyInstance();
		AbstractSingleton<GameScoreController>.DestroyInstance();
		AbstractSingleton<BoostMeterController>.DestroyInstance();
		AbstractSingleton<GamePowerUpController>.DestroyInstance();

		// Destroy the grid
		m_GridController.OnInitializationComplete -= OnGridInitializationComplete;
		// Removes the slingo handler that OnGridInitializationComplete added to the grid model.
		m_GridController.TypedModel.OnSlingoDectected -= OnSlingoDetected;

		// Destroy the reel
		m_ReelController.OnInitializationComplete -= OnReelInitializationComplete;
		// Removes the spin-completed handler, which is what triggers the tutorial checks.
		m_ReelController.OnSpinCompleted -= OnSpinCompleted;

		// Destroy Boost Meter
		AbstractSingleton<BoostMeterController>.Instance.OnBoostMeterCompleted -= OnBoostMeterCompleted;
		AbstractSingleton<BoostMeterController>.Instance.OnBoostMeterReset -= OnBoostMeterReset;

		// Drops the references so nothing else reaches the grid, reel or tutorial through this
		// controller after teardown.
		m_ReelController = null;
		m_GridController = null;
		mPUTutorial = null;

		// Remove cheat
		MonoSingleton<CheatModule>.Instance.RemoveCheat(mAddTimeCheat);
		// Removes the two cheats by the handles stored in OnStart, then clears those handles.
		MonoSingleton<CheatModule>.Instance.RemoveCheat(mRemoveTimeCheat);
		mAddTimeCheat = null;
		mRemoveTimeCheat = null;

		// Stops all audio, including the music layers that PlayMusic started.
		BelmeZa.AudioController.StopAll();

		// Unsubscribes from the static shop events, which would otherwise keep calling this
		// controller.
		ShopCurrencyUtil.OnShopOpened  -= OnCurrencyShopOpened;
		ShopCurrencyUtil.OnShopClosed  -= OnCurrencyShopClosed;

		MonoSingleton<NotificationModule>.Instance.SwrveShowMessage -= OnSwrveMessageShown;
		MonoSingleton<NotificationModule>.Instance.SwrveDismissMessage -= OnSwrveMessageDismiss;
		MonoSingleton<AppManager>.Instance.OnApplicationPaused -= OnApplicationPaused;
		MonoSingleton<AdModule>.Instance.AdMob.OnBannerReady -= OnBannerReadyHandler;
		// The banner shown by OnBannerReadyHandler is hidden when the match is torn down.
		MonoSingleton<AdModule>.Instance.AdMob.HideBanner();

	}

	/// <summary>
	/// Raises the start event.
	/// </summary>
	protected override void OnStart()
	{
		// Reset the game
		mIsGridInitialized = false;
		// Resets the match flags so a fresh start begins with no time-out shown.
		mIsReelInitialized = false;
		mIsTimeOutDisplayed = false;

		// Clears any tutorial block left over, for example one set by OnPauseButtonClicked, so
		// tutorials can start in this match.
		MonoSingleton<FtueModule>.Instance.BlockTutorial = false;
		MonoSingleton<FtueModule>.Instance.IsTutorialInProgress = false;
		
		// Create cheat
		mAddTimeCheat = MonoSingleton<CheatModule>.Instance.AddCheat(ECheatSection.Game,
			                CheatInput.Create("Add second to the game timer", 
				                                              (aValue) => { OnAddTime(aValue); }, "30"));
		// Both cheats default to "30". OnAddTime and OnRemoveTime parse the value as whole seconds
		// and pass it on in milliseconds.
		mRemoveTimeCheat = MonoSingleton<CheatModule>.Instance.AddCheat(ECheatSection.Game,
			                 CheatInput.Create("Remove second from the game timer", 
				                                               (aValue) => { OnRemoveTime(aValue); }, "30"));

		// Reseeding with the challenge's RandomSeed makes the CentralizedRandom sequence depend on
		// that seed.
		if (ChallengeModule.Instance.ChallengeFlowController.ActiveChallenge != null)
		{
			CentralizedRandom.Reset(ChallengeModule.Instance.ChallengeFlowController.ActiveChallenge.RandomSeed);	
		}

		// The power-up controller receives the grid and reel before any spin or power-up use can
		// happen.
		AbstractSingleton<GamePowerUpController>.Instance.Initialize(m_GridController, m_ReelController);
		
		// Subscribe to grid listeners
		m_GridController.OnInitializationComplete += OnGridInitializationComplete;

		// Subscribe to reel listeners
		m_ReelController.OnInitializationComplete += OnReelInitializationComplete;
		// OnSpinCompleted is where the per-spin tutorial checks start.
		m_ReelController.OnSpinCompleted += OnSpinCompleted;

		// Boost Meter
		AbstractSingleton<BoostMeterController>.Instance.OnBoostMeterCompleted += OnBoostMeterCompleted;
		AbstractSingleton<BoostMeterController>.Instance.OnBoostMeterReset += OnBoostMeterReset;

		// Opening and closing the currency shop shows and hides the grid pause overlay.
		ShopCurrencyUtil.OnShopOpened += OnCurrencyShopOpened;
		ShopCurrencyUtil.OnShopClosed  += OnCurrencyShopClosed;

		MonoSingleton<NotificationModule>.Instance.SwrveShowMessage += OnSwrveMessageShown;
		MonoSingleton<NotificationModule>.Instance.SwrveDismissMessage += OnSwrveMessageDismiss;
		// The app being paused opens the in-game pause popup through OnApplicationPaused.
		MonoSingleton<AppManager>.Instance.OnApplicationPaused += OnApplicationPaused;

		// Register to updater
		MonoSingleton<UpdateManager>.Instance.Register(this);

		// Set to true when a power-up tutorial is shown at start. In that case the countdown is
		// deferred to OnPowerUpTutorialClosed, which also runs on cancel.
		bool powerUpTuto = false;

		// Initialize tutorials

		if (MonoSingleton<FtueModule>.Instance.IsTutorialEnabled)
		{
			// A start-of-match power-up tutorial is only offered when the pause popup is not open.
			if(mIsPausePopupDisplayed == false)
				powerUpTuto = CheckPowerUpTutorial();
		}

		if(!powerUpTuto)
		{
			// Without a start tutorial, the countdown shows now and InitGame runs after
			// DELAYED_INIT_TIME.
			TypedView.DisplayStartCountdown();
			StartCoroutine(DelayedStart());
		}
		
		// The interstitial type depends on whether this player created the active challenge. With
		// no active challenge, ChallengeReceive is preloaded.
		if( ChallengeModule.Instance.ChallengeFlowController.ActiveChallenge != null && ChallengeModule.Instance.ChallengeFlowController.ActiveChallenge.IsChallengeCreatedByUser){

			MonoSingleton<AdModule>.Instance.AdMob.PreloadInterstitial(EAdMobRequestType.ChallengeSent);
		}
		else {
			MonoSingleton<AdModule>.Instance.AdMob.PreloadInterstitial(EAdMobRequestType.ChallengeReceive);
		}

		// The handler is subscribed before RequestBanner so a ready event cannot be missed.
		// OnBannerReadyHandler shows the banner once and then unsubscribes.
		MonoSingleton<AdModule>.Instance.AdMob.OnBannerReady += OnBannerReadyHandler;
		MonoSingleton<AdModule>.Instance.AdMob.RequestBanner();
	}

	#endregion

	#region Delayed start

	/// <summary>
	/// Stops the current music and plays the intro sound. It then waits DELAYED_INIT_TIME (2.5 s)
	/// of Unity scaled time before InitGame runs.
	/// </summary>
	private IEnumerator DelayedStart()
	{
		AudioController.StopMusic();
		AudioManagerExtensions.PlaySound(MonoSingleton<AudioManager>.Instance, ESoundId.InGameIntro, 1, 0, 0);

		yield return new WaitForSeconds(DELAYED_INIT_TIME);

		InitGame();
	}

	/// <summary>
	/// The timer must start before PlayMusic, because PlayMusic's loop runs only while the timer is
	/// not over.
	/// </summary>
	private void InitGame()
	{
		// Init timer
		TypedModel.StartTimer();
		
		// Init view
		TypedView.InitUpdate();

		// From here on, power-up clicks, pausing and the time-out check in OnUpdate are allowed.
		mIsGameStarted = true;
		
		StartCoroutine(PlayMusic());
		
		// Start initialization of reel values
		m_ReelController.DoFirstSpin();
		
		// ScoreAnimation's static pool and prefab data are set for this match after the first spin
		// is requested.
		ScoreAnimation.AnimationPoolGroup = SlingoPoolManager.Instance.GetPoolGroup("GameGrid");
		ScoreAnimation.AnimationRData = new RData("Prefabs/Game/Animation", "ScoreAnimation", typeof(GameObject));
	}

	#endregion

	#region Update
	
	/// <summary>
	/// Raises the update event.
	/// </summary>
	public void OnUpdate()
	{
		// Runs in two phases after the timer ends: the first frame shows the time-out, and later
		// frames wait to end the challenge.
		if(TypedModel.IsTimerOver && mIsGameStarted)
		{
			if(mIsTimeOutDisplayed == true)
			{
				// The challenge ends only when the view has no animation running and the score has
				// stopped updating, so pending score changes are counted first.
				if(TypedView.IsInAnimation == false && TypedModel.IsScoreUpdating == false)
				{
					ChallengeModule.Instance.ChallengeFlowController.EndChallenge();
					
					// Unregistering right after EndChallenge keeps it from being called again on
					// later frames.
					MonoSingleton<UpdateManager>.Instance.Unregister(this);
				}
			}
			else
			{
				mIsTimeOutDisplayed = true;
				
				// First time-out frame: the spin button is disabled, the time-out is shown, and
				// the timer is paused so the elapsed duration stops growing.
				m_ReelController.DisableSpinButton();
				
				TypedView.DisplayTimeOut();
				
				AbstractSingleton<GameTimerController>.Instance.Pause(true);

				// Records the exit type, score and match length at the moment of time-out.
				MatchLauncher.StatsTracker.ExitType = EGHBIString.ExitTypeTimeOut;
				MatchLauncher.StatsTracker.Score = TypedModel.ScoreValue;
				MatchLauncher.StatsTracker.MatchLength = AbstractSingleton<GameTimerController>.Instance.ElapsedMatchDuration;
			}
		}
	}

	#endregion
	
	#region Model & View
	
	/// <summary>
	/// TypedModel and TypedView below cast the base fields with "as", so they return null if the
	/// model or view is of another type.
	/// </summary>
	protected override void CreateModel()
	{
		mModel = new MatchModel();
	}
	
	public MatchModel TypedModel
	{
		get
		{
			return mModel as MatchModel;
		}
	}
	
	private MatchView TypedView
	{
		get
		{
			return mView as MatchView;
		}
	}
	#endregion

	#region SpinController implementations

	/// <summary>
	/// Tutorials are considered only when they are enabled, no pause popup is open, and at least 5
	/// seconds remain on the timer.
	/// </summary>
	private void OnSpinCompleted()
	{
		if (MonoSingleton<FtueModule>.Instance.IsTutorialEnabled && mIsPausePopupDisplayed == false && AbstractSingleton<GameTimerController>.Instance.GameTimer.RemainingSeconds >= 5)
		{
			CheckAvailableTutorial();
		}
	}

	/// <summary>
	/// Find the tutorial that are available after generate a new reel value
	/// </summary>
	private void CheckAvailableTutorial()
	{
		// Checks run in this fixed order, and each returns at once while a tutorial step is in
		// progress. So if starting one marks a step in progress, the entries after it do nothing
		// for this spin.
		if (MonoSingleton<FtueModule>.Instance.IsTutorialCompleted(ETutorial.Daub) == false)
		{
			CheckDaubTutorial();
		}

		if (MonoSingleton<FtueModule>.Instance.IsTutorialCompleted(ETutorial.SuperJoker) == false)
		{
			CheckSuperJokerTutorial();
		}

		if (MonoSingleton<FtueModule>.Instance.IsTutorialCompleted(ETutorial.Joker) == false)
		{
			CheckJokerTutorial();
		}

		if (MonoSingleton<FtueModule>.Instance.IsTutorialCompleted(ETutorial.ReelLock) == false)
		{
			CheckReelLockTutorial();
		}

		if (MonoSingleton<FtueModule>.Instance.IsTutorialCompleted(ETutorial.TimeAdd) == false)
		{
			CheckTimeAddTutorial();
		}
		
		if (MonoSingleton<FtueModule>.Instance.IsTutorialCompleted(ETutorial.TimeSubtract) == false)
		{
			CheckTimeSubtractTutorial();
		}
		
		if (MonoSingleton<FtueModule>.Instance.IsTutorialCompleted(ETutorial.TimePause) == false)
		{
			CheckTimePauseTutorial();
		}

		if(MonoSingleton<FtueModule>.Instance.IsTutorialCompleted(ETutorial.BoostMeter) == false)
		{
			CheckBoostMeterTutorial();
		}
	}
	
	/// <summary>
	/// Handle the detecting of a slingo
	/// </summary>
	/// <param name="aSlingoCount">the slingo count</param>
	/// <param name="aSlingoStep">the list of cases implies in the slingo</param>
	/// <param name="aIsForcedSlingo">the slingo detected is the result of a forced slingo pu</param>
	private void OnSlingoDetected(int aSlingoCount, List<GameData.Pos>[] aSlingoStep, bool aIsForcedSlingo)
	{
		if (MonoSingleton<FtueModule>.Instance.IsTutorialEnabled && mIsPausePopupDisplayed == false && AbstractSingleton<GameTimerController>.Instance.GameTimer.RemainingSeconds >= 5)
		{
			if (MonoSingleton<FtueModule>.Instance.IsTutorialCompleted(ETutorial.Slingo) == false)
			{
				CheckSlingoTutorial(aSlingoCount, aSlingoStep, aIsForcedSlingo);
			}
		}

		// Only counts 2, 3 and 4 add to a combo stat; a count of 1 or more than 4 adds none. For
		// example, a triple adds 1 to ELREVIA_TRIPLE and 3 to ELREVIA.
		switch (aSlingoCount)
		{
			case 2:
				AbstractSingleton<GameStatsController>.Instance.AddStat(GameStatsController.EGameStat.ELREVIA_DOUBLE, 1);
				break;
			case 3:
				AbstractSingleton<GameStatsController>.Instance.AddStat(GameStatsController.EGameStat.ELREVIA_TRIPLE, 1);
				break;
			case 4:
				AbstractSingleton<GameStatsController>.Instance.AddStat(GameStatsController.EGameStat.ELREVIA_QUAD, 1);
				break;
			default:
				break;
		}

		AbstractSingleton<GameStatsController>.Instance.AddStat(GameStatsController.EGameStat.ELREVIA, aSlingoCount);
		TypedView.ShowSlingoTextAnimation(aSlingoCount);
	}

	/// <summary>
	/// Handle the detecting of a blast
	/// </summary>
	/// <param name="aBlastCount">the slingo count</param>
	/// <param name="aBlastStep">the list of cases implies in the slingo</param>
	private void OnBlastDetected(int aBlastCount, List<GameData.BlastSlingo> aBlastStep)
	{
		// BLAST_CHAIN gains one per event with more than one blast, while BLAST_TILE gains exactly
		// one per event whatever the count.
		if (aBlastCount > 1)
		{
			AbstractSingleton<GameStatsController>.Instance.AddStat(GameStatsController.EGameStat.BLAST_CHAIN, 1);
		}

		AbstractSingleton<GameStatsController>.Instance.AddStat(GameStatsController.EGameStat.BLAST_TILE, 1);
		TypedView.ShowBlastAnimation(aBlastCount);
	}

	/// <summary>
	/// Check if a Reel CURRENTLY CONTAINS contains the supoplied special tile type
	/// </summary>
	/// <returns><c>true</c>, if reel special tile was checked, <c>false</c> otherwise.</returns>
	/// <param name="aSpecialTile">the special tile type.</param>
	private int CheckReelSpecialTile(EReelSpecialTile aSpecialTile, bool aAvailableReel = true)
	{
		// Look for the special tile in the reels
		for (int index = 0; index < 5; ++index)
		{
			// Scans reel slots 0 to 4 from left to right, skipping number slots and keeping only
			// those whose availability equals aAvailableReel. It returns the first slot holding
			// aSpecialTile, or -1 if none does. ReelLock passes false, so it only looks at
			// unavailable reels.
			if (m_ReelController.IsReelNumberAt(index) == false && m_ReelController.IsReelAvailable(index) == aAvailableReel)
			{
				int value = m_ReelController.TypedModel.GetReelValueAt(index);
				if (value == (int)aSpecialTile)
				{
					return index;
				}
			}
		}

		return -1;
	}
	
	/// <summary>
	/// Checks the tutorial.
	/// </summary>
	private bool CheckPowerUpTutorial()
	{


		int completedTutorialCount = 0;
		// Counts completed tutorials over enum values 0 to 45 and compares the share against
		// MIN_TUTO_COMPLETION_FOR_PU_TUTO. If the share is high enough, the first unfinished
		// tutorial among SlingoVision, BlastTile, PointMultiplier and InstantSlingo is shown. It
		// returns true so OnStart defers the match start.
		for (int aTutorial = 0; aTutorial < 46; aTutorial++) 
		{
			if (MonoSingleton<FtueModule>.Instance.IsTutorialCompleted((ETutorial)aTutorial))
			{
				completedTutorialCount++;
			}
		}

		float completion = completedTutorialCount / 46.0f;
		if (completion >= MIN_TUTO_COMPLETION_FOR_PU_TUTO)
		{
			if (MonoSingleton<FtueModule>.Instance.IsTutorialCompleted(ETutorial.SlingoVisionPowerUp) == false)
			{
				SlingoVisionPUTutorial slingoVisionTuto = MonoSingleton<FtueModule>.Instance.InitTutorialFromScreen(ETutorial.SlingoVisionPowerUp, Vector3.zero, 0, 0, null) as SlingoVisionPUTutorial;
				// Each start tutorial points at its power-up button on the GUI camera. Its close
				// or cancel handler, OnPowerUpTutorialClosed, then starts the countdown.
				slingoVisionTuto.SetCamera(m_ScreenCameras[(int)ECameraDepth.GUI]);
				slingoVisionTuto.SetPowerUpGameObject(TypedView.m_PowerUp1Button.gameObject);
				slingoVisionTuto.OnActionTriggered += OnPowerUpTutorialClosed;
				slingoVisionTuto.OnActionCanceled += OnPowerUpTutorialCanceled;
				mPUTutorial = slingoVisionTuto;

				return true;
			}

			if (MonoSingleton<FtueModule>.Instance.IsTutorialCompleted(ETutorial.BlastTilePowerUp) == false)
			{
				BlastTilePUTutorial blastTileTuto = MonoSingleton<FtueModule>.Instance.InitTutorialFromScreen(ETutorial.BlastTilePowerUp, Vector3.zero, 0, 0, null) as BlastTilePUTutorial;
				blastTileTuto.SetCamera(m_ScreenCameras[(int)ECameraDepth.GUI]);
				blastTileTuto.SetPowerUpGameObject(TypedView.m_PowerUp2Button.gameObject);
				blastTileTuto.OnActionTriggered += OnPowerUpTutorialClosed;
				blastTileTuto.OnActionCanceled += OnPowerUpTutorialCanceled;
				mPUTutorial = blastTileTuto;

				return true;
			}

			if (MonoSingleton<FtueModule>.Instance.IsTutorialCompleted(ETutorial.PointMultiplierPowerUp) == false)
			{
				PointMultiplierPUTutorial pointMultiplierTuto = MonoSingleton<FtueModule>.Instance.InitTutorialFromScreen(ETutorial.PointMultiplierPowerUp, Vector3.zero, 0, 0, null) as PointMultiplierPUTutorial;
				pointMultiplierTuto.SetCamera(m_ScreenCameras[(int)ECameraDepth.GUI]);
				pointMultiplierTuto.SetPowerUpGameObject(TypedView.m_PowerUp3Button.gameObject);
				pointMultiplierTuto.OnActionTriggered += OnPowerUpTutorialClosed;
				pointMultiplierTuto.OnActionCanceled += OnPowerUpTutorialCanceled;
				mPUTutorial = pointMultiplierTuto;
				
				return true;
			}
			
			if (MonoSingleton<FtueModule>.Instance.IsTutorialCompleted(ETutorial.InstantSlingoPowerUp) == false)
			{
				InstantSlingoPUTutorial instantSlingoTuto = MonoSingleton<FtueModule>.Instance.InitTutorialFromScreen(ETutorial.InstantSlingoPowerUp, Vector3.zero, 0, 0, null) as InstantSlingoPUTutorial;
				instantSlingoTuto.SetCamera(m_ScreenCameras[(int)ECameraDepth.GUI]);
				instantSlingoTuto.SetPowerUpGameObject(TypedView.m_PowerUp4Button.gameObject);
				instantSlingoTuto.OnActionTriggered += OnPowerUpTutorialClosed;
				instantSlingoTuto.OnActionCanceled += OnPowerUpTutorialCanceled;
				mPUTutorial = instantSlingoTuto;

				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// Checks the slingo vision tutorial.
	/// </summary>
	/// <returns><c>true</c>, if slingo vision tutorial was checked, <c>false</c> otherwise.</returns>
	public bool CheckSlingoVisionTutorial()
	{
		// Returns true when the timer is over or the tutorial was shown, and false when no
		// tutorial is needed.
		if (TypedModel.IsTimerOver == true)
		{
			return true;
		}
			
		// Shows the grid pause overlay along with the tutorial. OnSlingoVisionTutorialClosed later
		// tries the power-up for the player.
		if (MonoSingleton<FtueModule>.Instance.IsTutorialEnabled && MonoSingleton<FtueModule>.Instance.IsTutorialCompleted(ETutorial.SlingoVisionPowerUp) == false)
		{
			SlingoVisionPUTutorial slingoVisionTuto = MonoSingleton<FtueModule>.Instance.InitTutorialFromScreen(ETutorial.SlingoVisionPowerUp, Vector3.zero, 0, 0, null) as SlingoVisionPUTutorial;
			slingoVisionTuto.SetCamera(m_ScreenCameras[(int)ECameraDepth.GUI]);
			slingoVisionTuto.SetPowerUpGameObject(TypedView.m_PowerUp1Button.gameObject);
			slingoVisionTuto.OnActionTriggered += OnSlingoVisionTutorialClosed;
			slingoVisionTuto.OnActionCanceled += OnSlingoVisionTutorialCanceled;
			mPUTutorial = slingoVisionTuto;
			m_GridController.ShowPauseOverlay();

			return true;
		}

		return false;
	}

	/// <summary>
	/// Raises the powerUp tutorial closed event.
	/// </summary>
	private void OnSlingoVisionTutorialClosed()
	{
		// Cleans up the overlay and subscriptions before using the power-up. The button's press
		// state is set only if UsePowerUp reports success.
		m_GridController.HidePauseOverlay();
		mPUTutorial.OnActionTriggered -= OnSlingoVisionTutorialClosed;
		mPUTutorial.OnActionCanceled  -= OnSlingoVisionTutorialCanceled;
		mPUTutorial = null;

		if (OnPowerUp1Clicked(TypedView.m_PowerUp1Button.gameObject))
		{
			TypedView.SetPowerUpPressState(EPowerUpType.SlingoVision);
		}
	}

	/// <summary>
	/// Raises the slingo vision tutorial canceled event.
	/// </summary>
	private void OnSlingoVisionTutorialCanceled()
	{
		// Cancelling performs the same cleanup but does not use the power-up.
		m_GridController.HidePauseOverlay();
		mPUTutorial.OnActionTriggered -= OnSlingoVisionTutorialClosed;
		mPUTutorial.OnActionCanceled -= OnSlingoVisionTutorialCanceled;
		mPUTutorial = null;
	}

	/// <summary>
	/// Checks the cherubs arrow tutorial.
	/// </summary>
	/// <returns><c>true</c>, if cherubs arrow tutorial was checked, <c>false</c> otherwise.</returns>
	public bool CheckCherubsArrowTutorial()
	{
		// Same pattern as CheckSlingoVisionTutorial, but for the BlastTile power-up on the second
		// button.
		if (TypedModel.IsTimerOver == true)
		{
			return true;
		}
			
		if (MonoSingleton<FtueModule>.Instance.IsTutorialEnabled && MonoSingleton<FtueModule>.Instance.IsTutorialCompleted(ETutorial.BlastTilePowerUp) == false)
		{
			BlastTilePUTutorial blastTileTuto = MonoSingleton<FtueModule>.Instance.InitTutorialFromScreen(ETutorial.BlastTilePowerUp, Vector3.zero, 0, 0, null) as BlastTilePUTutorial;
			blastTileTuto.SetCamera(m_ScreenCameras[(int)ECameraDepth.GUI]);
			blastTileTuto.SetPowerUpGameObject(TypedView.m_PowerUp2Button.gameObject);
			blastTileTuto.OnActionTriggered += OnCherubsArrowTutorialClosed;
			blastTileTuto.OnActionCanceled += OnCherubsArrowTutorialCanceled;
			mPUTutorial = blastTileTuto;
			m_GridController.ShowPauseOverlay();

			return true;
		}

		return false;
	}

	/// <summary>
	/// Raises the cherubs arrow tutorial closed event.
	/// </summary>
	private void OnCherubsArrowTutorialClosed()
	{
		m_GridController.HidePauseOverlay();
		mPUTutorial.OnActionTriggered -= OnCherubsArrowTutorialClosed;
		mPUTutorial.OnActionCanceled -= OnCherubsArrowTutorialCanceled;
		mPUTutorial = null;

		// Uses BlastTile through the normal click path, so the click guards (game started, timer
		// not over) still apply.
		if (OnPowerUp2Clicked(TypedView.m_PowerUp2Button.gameObject))
		{
			TypedView.SetPowerUpPressState(EPowerUpType.BlastTile);
		}
	}

	/// <summary>
	/// Raises the cherubs Arrow tutorial canceled event.
	/// </summary>
	private void OnCherubsArrowTutorialCanceled()
	{
		// Cancel cleanup, without using the power-up.
		m_GridController.HidePauseOverlay();
		mPUTutorial.OnActionTriggered -= OnCherubsArrowTutorialClosed;
		mPUTutorial.OnActionCanceled -= OnCherubsArrowTutorialCanceled;
		mPUTutorial = null;
	}

	/// <summary>
	/// Handlers the devil luck tutorial.
	/// </summary>
	public bool CheckDevilLuckTutorial()
	{
		// Same pattern, but for the PointMultiplier power-up on the third button.
		if (TypedModel.IsTimerOver == true)
		{
			return true;
		}
			
		if (MonoSingleton<FtueModule>.Instance.IsTutorialEnabled && MonoSingleton<FtueModule>.Instance.IsTutorialCompleted(ETutorial.PointMultiplierPowerUp) == false)
		{
			PointMultiplierPUTutorial pointMultiplierTuto = MonoSingleton<FtueModule>.Instance.InitTutorialFromScreen(ETutorial.PointMultiplierPowerUp, Vector3.zero, 0, 0, null) as PointMultiplierPUTutorial;
			pointMultiplierTuto.SetCamera(m_ScreenCameras[(int)ECameraDepth.GUI]);
			pointMultiplierTuto.SetPowerUpGameObject(TypedView.m_PowerUp3Button.gameObject);
			pointMultiplierTuto.OnActionTriggered += OnDevilLuckTutorialClosed;
			pointMultiplierTuto.OnActionCanceled += OnDevilLuckTutorialCanceled;
			mPUTutorial = pointMultiplierTuto;
			m_GridController.ShowPauseOverlay();

			return true;
		}

		return false;
	}

	/// <summary>
	/// Raises the devil luck tutorial closed event.
	/// </summary>
	private void OnDevilLuckTutorialClosed()
	{
		m_GridController.HidePauseOverlay();
		mPUTutorial.OnActionTriggered -= OnDevilLuckTutorialClosed;
		mPUTutorial.OnActionCanceled -= OnDevilLuckTutorialCanceled;
		mPUTutorial = null;
		
		// On success, also plays the DevilsLuck animation in addition to setting the press state.
		if (OnPowerUp3Clicked(TypedView.m_PowerUp3Button.gameObject))
		{
			TypedView.SetPowerUpPressState(EPowerUpType.PointMultiplier);
			TypedView.PlayDevilsLuckAnimation();
		}
	}

	/// <summary>
	/// Raises the devil luck tutorial canceled event.
	/// </summary>
	private void OnDevilLuckTutorialCanceled()
	{
		// Cancel cleanup, without using the power-up.
		m_GridController.HidePauseOverlay();
		mPUTutorial.OnActionTriggered -= OnDevilLuckTutorialClosed;
		mPUTutorial.OnActionCanceled -= OnDevilLuckTutorialCanceled;
		mPUTutorial = null;
	}

	/// <summary>
	/// Checks the instant slingo tutorial.
	/// </summary>
	/// <returns><c>true</c>, if instant slingo tutorial was checked, <c>false</c> otherwise.</returns>
	public bool CheckInstantSlingoTutorial()
	{
		// Same pattern, but for the InstaSlingo power-up on the fourth button.
		if (TypedModel.IsTimerOver == true)
		{
			return true;
		}
			
		if (MonoSingleton<FtueModule>.Instance.IsTutorialEnabled && MonoSingleton<FtueModule>.Instance.IsTutorialCompleted(ETutorial.InstantSlingoPowerUp) == false)
		{
			InstantSlingoPUTutorial instantSlingoTuto = MonoSingleton<FtueModule>.Instance.InitTutorialFromScreen(ETutorial.InstantSlingoPowerUp, Vector3.zero, 0, 0, null) as InstantSlingoPUTutorial;
			instantSlingoTuto.SetCamera(m_ScreenCameras[(int)ECameraDepth.GUI]);
			instantSlingoTuto.SetPowerUpGameObject(TypedView.m_PowerUp4Button.gameObject);
			instantSlingoTuto.OnActionTriggered += OnInstantSlingoTutorialClosed;
			instantSlingoTuto.OnActionCanceled += OnInstantSlingoTutorialCanceled;
			mPUTutorial = instantSlingoTuto;
			m_GridController.ShowPauseOverlay();

			return true;
		}

		return false;
	}

	/// <summary>
	/// Raises the instant slingo tutorial closed event.
	/// </summary>
	private void OnInstantSlingoTutorialClosed()
	{
		m_GridController.HidePauseOverlay();
		mPUTutorial.OnActionTriggered -= OnInstantSlingoTutorialClosed;
		mPUTutorial.OnActionCanceled -= OnInstantSlingoTutorialCanceled;
		mPUTutorial = null;
		
		// Uses InstaSlingo through the normal click path, and the press state is set only on
		// success.
		if (OnPowerUp4Clicked(TypedView.m_PowerUp4Button.gameObject))
		{
			TypedView.SetPowerUpPressState(EPowerUpType.InstaSlingo);
		}
	}

	/// <summary>
	/// Raises the instant slingo tutorial canceled event.
	/// </summary>
	private void OnInstantSlingoTutorialCanceled()
	{
		// Cancel cleanup, without using the power-up.
		m_GridController.HidePauseOverlay();
		mPUTutorial.OnActionTriggered -= OnInstantSlingoTutorialClosed;
		mPUTutorial.OnActionCanceled -= OnInstantSlingoTutorialCanceled;
		mPUTutorial = null;
	}

	/// <summary>
	/// Raises the powerUp tutorial closed event.
	/// </summary>
	private void OnPowerUpTutorialClosed()
	{
		// Only start-of-match power-up tutorials use this handler. The countdown and DelayedStart
		// that OnStart skipped run here.
		mPUTutorial.OnActionTriggered -= OnPowerUpTutorialClosed;
		mPUTutorial.OnActionCanceled  -= OnPowerUpTutorialCanceled;
		mPUTutorial = null;

		TypedView.DisplayStartCountdown();
		StartCoroutine(DelayedStart());
	}

	/// <summary>
	/// Raises the powerUp tutorial canceled event.
	/// </summary>
	private void OnPowerUpTutorialCanceled()
	{
		// Cancelling a start tutorial still starts the match, in the same way as closing it.
		OnPowerUpTutorialClosed();
	}

	/// <summary>
	/// Handlers the super joker tutorial.
	/// </summary>
	private void CheckSuperJokerTutorial()
	{
		if (MonoSingleton<FtueModule>.Instance.IsTutorialStepInProgress)
		{
			return;
		}

		// Any super joker on an available reel opens the tutorial, highlighted at case (2, 2) with
		// a square of LINE_SIZE on each side.
		int reelSuperJoker = CheckReelSpecialTile(EReelSpecialTile.SuperJoker);
		if (reelSuperJoker > -1)
		{
			Vector3 pos = m_GridController.GetCasePosition(2, 2);
			SuperJokerTutorial tuto = MonoSingleton<FtueModule>.Instance.InitTutorialFromScreen(ETutorial.SuperJoker, pos, LINE_SIZE, LINE_SIZE, m_ScreenCameras[(int)ECameraDepth.GUI]) as SuperJokerTutorial;
			if (tuto != null)
			{
				tuto.SetCamera(m_ScreenCameras[(int)ECameraDepth.GUI]);
				tuto.SetGridController(m_GridController);
			}
		}
	}

	/// <summary>
	/// Handlers the joker tutorial.
	/// </summary>
	private void CheckJokerTutorial()
	{
		if (MonoSingleton<FtueModule>.Instance.IsTutorialStepInProgress)
		{
			return;
		}

		int reelJoker = CheckReelSpecialTile(EReelSpecialTile.Joker);
		if (reelJoker > -1)
		{
			// Highlights the column of the joker's reel, centred on case row 2, CASE_SIZE wide and
			// LINE_SIZE tall.
			Vector3 pos = m_GridController.GetCasePosition(reelJoker, 2);
			JokerTutorial tuto = MonoSingleton<FtueModule>.Instance.InitTutorialFromScreen(ETutorial.Joker, pos, CASE_SIZE, LINE_SIZE, m_ScreenCameras[(int)ECameraDepth.GUI]) as JokerTutorial;
			if (tuto != null)
			{
				tuto.SetCamera(m_ScreenCameras[(int)ECameraDepth.GUI]);
				tuto.SetGridController(m_GridController);
			}
		}
	}

	/// <summary>
	/// Handlers the reel lock tutorial.
	/// </summary>
	private void CheckReelLockTutorial()
	{
		if (MonoSingleton<FtueModule>.Instance.IsTutorialStepInProgress)
		{
			return;
		}

		// Passes false so the search covers only reels that are not available.
		int reelLock = CheckReelSpecialTile(EReelSpecialTile.ReelLock, false);
		if (reelLock > -1)
		{
			// Get the relative reel position.
			Vector3 pos = m_ReelController.TypedView.GetReelPositionAt(reelLock);

			// The highlight is placed over the reel slot itself, not the grid.
			MonoSingleton<FtueModule>.Instance.InitTutorialFromScreen(ETutorial.ReelLock, pos, REEL_SIZE, REEL_SIZE, m_ScreenCameras[(int)ECameraDepth.GUI]);
		}
	}

	/// <summary>
	/// Handlers the time add tutorial.
	/// </summary>
	private void CheckTimeAddTutorial()
	{
		if (MonoSingleton<FtueModule>.Instance.IsTutorialStepInProgress)
		{
			return;
		}

		// Highlights the reel slot holding the first TimeAdd tile found on an available reel.
		int timeAdd = CheckReelSpecialTile(EReelSpecialTile.TimeAdd);
		if (timeAdd > -1)
		{
			// Get the relative reel position.
			Vector3 pos = m_ReelController.TypedView.GetReelPositionAt(timeAdd);

			MonoSingleton<FtueModule>.Instance.InitTutorialFromScreen(ETutorial.TimeAdd, pos, REEL_SIZE, REEL_SIZE, m_ScreenCameras[(int)ECameraDepth.GUI]);
		}
	}

	/// <summary>
	/// Handlers the time subtract tutorial.
	/// </summary>
	private void CheckTimeSubtractTutorial()
	{
		if (MonoSingleton<FtueModule>.Instance.IsTutorialStepInProgress)
		{
			return;
		}

		// Highlights the reel slot holding the first TimeSubstract tile found on an available
		// reel.
		int timeSubtract = CheckReelSpecialTile(EReelSpecialTile.TimeSubstract);
		if (timeSubtract > -1)
		{
			// Get the relative reel position.
			Vector3 pos = m_ReelController.TypedView.GetReelPositionAt(timeSubtract);

			MonoSingleton<FtueModule>.Instance.InitTutorialFromScreen(ETutorial.TimeSubtract, pos, REEL_SIZE, REEL_SIZE, m_ScreenCameras[(int)ECameraDepth.GUI]);
		}
	}

	/// <summary>
	/// Handlers the time pause tutorial.
	/// </summary>
	private void CheckTimePauseTutorial()
	{
		if (MonoSingleton<FtueModule>.Instance.IsTutorialStepInProgress)
		{
			return;
		}

		// Highlights the reel slot holding the first TimePause tile found on an available reel.
		int timePause = CheckReelSpecialTile(EReelSpecialTile.TimePause);
		if (timePause > -1)
		{
			// Get the relative reel position.
			Vector3 pos = m_ReelController.TypedView.GetReelPositionAt(timePause);

			MonoSingleton<FtueModule>.Instance.InitTutorialFromScreen(ETutorial.TimePause, pos, REEL_SIZE, REEL_SIZE, m_ScreenCameras[(int)ECameraDepth.GUI]);
		}
	}

	/// <summary>
	/// Handlers the basic reel tutorial.
	/// </summary>
	private void CheckDaubTutorial()
	{
		if (MonoSingleton<FtueModule>.Instance.IsTutorialStepInProgress)
		{
			return;
		}

		// Loop through the reel step to find a daub number
		for (int catchedReelValue = 0; catchedReelValue < 5; catchedReelValue++)
		{
			// For each available number reel, scans the five cases in the grid column with the
			// same index for an undaubed case of equal value. The first match gets the tutorial
			// and the method returns, so each call opens at most one daub tutorial.
			if (m_ReelController.IsReelNumberAt(catchedReelValue) && m_ReelController.IsReelAvailable(catchedReelValue))
			{
				int reelValue = m_ReelController.GetReelValueAt(catchedReelValue);

				// Loop through the column to find the daub number
				for (int catchedCaseIndex = 0; catchedCaseIndex < 5; catchedCaseIndex++)
				{
					GridCase movedCase = m_GridController.GetCase(catchedReelValue, catchedCaseIndex);
				
					if (reelValue == movedCase.Value && movedCase.Status != EGridCaseStatus.Daubed)
					{
						Vector3 pos = m_GridController.GetCasePosition(catchedReelValue, catchedCaseIndex);
						DaubTutorial tuto = MonoSingleton<FtueModule>.Instance.InitTutorialFromScreen(ETutorial.Daub, pos, CASE_SIZE, CASE_SIZE, m_ScreenCameras[(int)ECameraDepth.GUI]) as DaubTutorial;
						if (tuto != null)
						{
							tuto.SetGridController(m_GridController);
							tuto.SetCaseLocation(catchedReelValue, catchedCaseIndex);
						}

						return;
					}
				}
			}
		}
	}

	/// <summary>
	/// Handlers the boost meter tutorial.
	/// </summary>
	private void CheckBoostMeterTutorial()
	{
		if (MonoSingleton<FtueModule>.Instance.IsTutorialStepInProgress)
		{
			return;
		}

		// The tutorial waits until the boost meter's Step is above 2, and it is highlighted over
		// the meter background on the Main camera.
		if (AbstractSingleton<BoostMeterController>.Instance.Step > 2)
		{
			Vector3 pos = TypedView.m_BonusMeter.m_Background.transform.position;
			MonoSingleton<FtueModule>.Instance.InitTutorialFromScreen(ETutorial.BoostMeter, pos, TypedView.m_BonusMeter.m_Background.width, TypedView.m_BonusMeter.m_Background.height, m_ScreenCameras[(int)ECameraDepth.Main]);
		}
	}

	private void CheckSlingoTutorial(int aSlingoCount, List<GameData.Pos>[] aSlingoStep, bool aIsForcedSlingo)
	{
		if (MonoSingleton<FtueModule>.Instance.IsTutorialStepInProgress)
		{
			return;
		}

		// Only a single, non-forced slingo opens this tutorial. The code reads aSlingoStep[1], so
		// it needs at least two steps.
		if (aSlingoCount == 1 && aIsForcedSlingo == false)
		{
			bool isVertical = false;
			bool isHorizontal = false;
			// If the first positions of steps 0 and 1 share a column, the line is taken as
			// isHorizontal; if they share a line, it is taken as isVertical. A diagonal matches
			// neither, and no tutorial is shown.
			if (aSlingoStep[0][0].column == aSlingoStep[1][0].column)
			{
				isHorizontal = true;
			}
			else if (aSlingoStep[0][0].line == aSlingoStep[1][0].line)
			{
				isVertical = true;
			}

			if (!isVertical && !isHorizontal)
			{
				return;
			}

			// Takes the first position of each non-empty step, then sorts them by line and then by
			// column.
			List<GameData.Pos> shortenSlingo = new List<GameData.Pos>(aSlingoStep.Length);
			for (int slingoSize = 0 ; slingoSize < aSlingoStep.Length; slingoSize++)
			{
				if (aSlingoStep[slingoSize] != null && aSlingoStep[slingoSize].Count > 0)
				{
					shortenSlingo.Add(aSlingoStep[slingoSize][0]);
				}
			}

			shortenSlingo.Sort(SortPosition);
			Vector3 pos;
			if (isHorizontal && shortenSlingo.Count == 4)
			{
				if (shortenSlingo[1].line == 1)
				{
					pos = m_GridController.GetCasePosition(shortenSlingo[2].column, shortenSlingo[1].line + 1);
				}
				else
				{
					pos = m_GridController.GetCasePosition(shortenSlingo[2].column, shortenSlingo[2].line);
				}
			}
			else if (isVertical && shortenSlingo.Count == 4)
			{
				if (shortenSlingo[1].column == 1)
				{
					pos = m_GridController.GetCasePosition(shortenSlingo[1].column + 1, shortenSlingo[2].line);
				}
				else
				{
					pos = m_GridController.GetCasePosition(shortenSlingo[2].column, shortenSlingo[2].line);
				}
			}
			else
			{
				pos = m_GridController.GetCasePosition(shortenSlingo[2].column, shortenSlingo[2].line);
			}

			// By default the highlight is LINE_SIZE wide and CASE_SIZE tall; for isHorizontal the
			// two sizes are swapped.
			int sizeX = LINE_SIZE;
			int sizeY = CASE_SIZE;
			if (isHorizontal)
			{
				int temp = sizeX;
				sizeX = sizeY;
				sizeY = temp;
			}

			MonoSingleton<FtueModule>.Instance.InitTutorialFromScreen(ETutorial.Slingo, pos, sizeX, sizeY, m_ScreenCameras[(int)ECameraDepth.GUI]);
		}
	}

	/// <summary>
	/// Orders by line and then by column, both ascending, and returns 0 only for the same cell.
	/// </summary>
	private int SortPosition(GameData.Pos aFirst, GameData.Pos aSecond)
	{
		if (aFirst.line != aSecond.line)
		{
			if(aFirst.line > aSecond.line) 
			{
				return 1;
			}
			return -1;
		}
		else 
		if (aFirst.column != aSecond.column)
		{
			if (aFirst.column > aSecond.column)
			{
				return 1;
			}
			return -1;
		}

		return 0;
	}
	#endregion

	#region Cheats
	
	/// <summary>
	/// With the Conditional attribute, calls to this method, including the one in the OnStart cheat
	/// lambda, are compiled out unless SHOW_CHEATS is defined. int.Parse throws on text that is not
	/// a number; "30" becomes 30000 ms.
	/// </summary>
	[System.Diagnostics.Conditional("SHOW_CHEATS")]
	public void OnAddTime(string aTime)
	{
		int time = int.Parse(aTime);
		TypedModel.AddTimeToTimer(time * 1000);
	}
	
	/// <summary>
	/// Compiled the same way as OnAddTime. The parsed seconds are removed from the timer in
	/// milliseconds.
	/// </summary>
	[System.Diagnostics.Conditional("SHOW_CHEATS")]
	public void OnRemoveTime(string aTime)
	{
		int time = int.Parse(aTime);
		TypedModel.RemoveTimeFromTimer(time * 1000);
	}
	
	#endregion

	#region Music Layer

	private IEnumerator PlayMusic()
	{
		// Start playing at 0 intensity
		int currentIntensity = 0;
		bool isLayer3AlreadyPlay = false;
		
		// Every 0.5 s, picks an intensity. Time left under 32 gives 4 and plays the transition
		// sound once. Under 92 gives 3. Otherwise, with the timer running, it gives 2; otherwise,
		// with the pause popup open, it gives 1. Each branch is skipped while its level is already
		// current.
		while (!TypedModel.IsTimerOver)
		{
			if (TypedModel.IsTimeLeftLessThan(32) && currentIntensity != 4)
			{
				SetMusicLayer(4);
				currentIntensity = 4;

				if (!isLayer3AlreadyPlay)	
				{
					AudioManagerExtensions.PlaySound(MonoSingleton<AudioManager>.Instance, ESoundId.TransitionToLevel3, 1, 0, 0);
					isLayer3AlreadyPlay = true;
				}
			}
			else if (!TypedModel.IsTimeLeftLessThan(32) && TypedModel.IsTimeLeftLessThan(92) && currentIntensity != 3)
			{
				SetMusicLayer(3);
				currentIntensity = 3;
			}
			else if (!TypedModel.IsTimeLeftLessThan(92) && TypedModel.IsTimerRunning && currentIntensity != 2)
			{
				SetMusicLayer(2);
				currentIntensity = 2;
			}
			else if (mIsPausePopupDisplayed && currentIntensity != 1)
			{
				SetMusicLayer(1);
				currentIntensity = 1;
			}
			
			yield return new WaitForSeconds(0.5f);
		}

		// When the timer ends, all sounds stop and the times-up sound plays.
		MonoSingleton<AudioManager>.Instance.StopAll();
		AudioManagerExtensions.PlaySound(MonoSingleton<AudioManager>.Instance, ESoundId.TimesUp, 1, 0, 0);
	}

	/// <summary>
	/// Sets the intensity of the music.
	/// Add or remove layers.
	/// </summary>
	/// <param name="intensity">Intensity.</param>
	private void SetMusicLayer (int intensity)
	{
		// Stops the layers above the intensity, then starts any missing layers at or below it. For
		// example, intensity 3 stops InGameLevel3 and keeps or starts Level2, Level1 and Level0.
		RemoveMusicLayer(GetReverseMusicLayers(intensity));
		AddMusicLayer(ESoundId.InGameLevel0, GetMusicLayers(intensity));
	}

	private void AddMusicLayer(ESoundId aMusicToSyncWith, List<ESoundId> aMusicLayer, float volume = 1, int delay = 0)
	{
		float musicTime = 0f;
		// New layers start at the current playback time of the first playing instance of the sync
		// track, so they stay aligned with it. If that track is not playing, they start at 0.
		if(BelmeZa.AudioController.IsPlaying(aMusicToSyncWith.ToString()))
		{
			musicTime = BelmeZa.AudioController.GetPlayingAudioObjects (aMusicToSyncWith.ToString (), false) [0].audioTime;
		}

		for (int iLayers = 0; iLayers < aMusicLayer.Count; ++iLayers)
		{
			// Layers already playing are left alone, so raising the intensity never restarts them.
			if(!BelmeZa.AudioController.IsPlaying(aMusicLayer[iLayers].ToString()))
			{
				BelmeZa.AudioController.Play(aMusicLayer[iLayers].ToString(), volume, delay, musicTime);		
			}
		}
	}

	private void RemoveMusicLayer(List<ESoundId> aMusicLayer)
	{
		for (int iLayers = 0; iLayers < aMusicLayer.Count; ++iLayers)
		{
			BelmeZa.AudioController.Stop(aMusicLayer[iLayers].ToString());
		}
	}

	/// <summary>
	/// Returns music to add for the current intensity
	/// </summary>
	/// <returns>The music layers.</returns>
	/// <param name="aIntensity">The intensity of the music</param>
	private List<ESoundId> GetMusicLayers (int aIntensity)
	{
		// Returns levels 0 up to intensity minus 1, highest first. For example, intensity 2 gives
		// Level1 and Level0.
		List<ESoundId> musicToAdd = new List<ESoundId>();

		if (aIntensity >= 4)
		{
			musicToAdd.Add(ESoundId.InGameLevel3);
		}

		if (aIntensity >= 3)
		{
			musicToAdd.Add(ESoundId.InGameLevel2);
		}

		if (aIntensity >= 2)
		{
			musicToAdd.Add(ESoundId.InGameLevel1);
		}

		if (aIntensity >= 1)
		{
			musicToAdd.Add(ESoundId.InGameLevel0);
		}

		return musicToAdd;
	}
	
	/// <summary>
	/// Returns the music to remove for the current intensity
	/// </summary>
	/// <returns>The music layers to remove.</returns>
	/// <param name="aIntensity">The intensity of the music</param>
	private List<ESoundId> GetReverseMusicLayers (int aIntensity)
	{
		// Returns exactly the levels missing from GetMusicLayers for the same intensity. For
		// example, intensity 2 gives Level2 and Level3, and intensity 0 gives all four.
		List<ESoundId> musicToRemove = new List<ESoundId>();
		
		if (aIntensity < 1)
		{
			musicToRemove.Add(ESoundId.InGameLevel0);
		}
		
		if (aIntensity < 2)
		{
			musicToRemove.Add(ESoundId.InGameLevel1);
		}
		
		if (aIntensity < 3)
		{
			musicToRemove.Add(ESoundId.InGameLevel2);
		}
		
		if (aIntensity < 4)
		{
			musicToRemove.Add(ESoundId.InGameLevel3);
		}

		return musicToRemove;
	}
	#endregion

	private void OnSwrveMessageShown()
	{
		// Swrve messages pause and resume the game only when the pause popup is not open, which
		// leaves that popup in control of the timer and reel.
		if (!mIsPausePopupDisplayed)
		{
			AbstractSingleton<GameTimerController>.Instance.Pause(true);
			m_ReelController.PauseReel();
			m_GridController.ShowPauseOverlay();
		}
	}
	
	private void OnSwrveMessageDismiss()
	{
		if (!mIsPausePopupDisplayed)
		{
			AbstractSingleton<GameTimerController>.Instance.Resume(true);
			m_ReelController.ResumeReel();
			m_GridController.HidePauseOverlay();
		}
	}
	
	public override bool ExecuteBackAction()
	{
		// Opens the pause popup only while the timer runs, but always returns true.
		if (AbstractSingleton<GameTimerController>.Instance.GameTimer.IsRunning)
		{
			OnPauseButtonClicked();
		}
		
		return true;
	}

	public void OnGridInitializationComplete()
	{
		// A one-shot handler: it removes itself, then listens for slingo and blast detection,
		// which only start once the grid is initialized.
		m_GridController.OnInitializationComplete -= OnGridInitializationComplete;
		m_GridController.TypedModel.OnSlingoDectected += OnSlingoDetected;
		m_GridController.TypedModel.OnBlastDectected += OnBlastDetected;
		mIsGridInitialized = true;
	}

	public void OnReelInitializationComplete()
	{
		// A one-shot handler: it removes itself and marks the reel as ready.
		m_ReelController.OnInitializationComplete -= OnReelInitializationComplete;
		mIsReelInitialized = true;
	}

	#region UI Events

	public void OnPauseButtonClicked()
	{
		// BlockTutorial is set before the remaining guards, so it stays set even when one of them
		// then returns. OnPausePopupClosed clears it.
		if (MonoSingleton<FtueModule>.Instance.IsTutorialInProgress == true)
		{
			return;
		}
		MonoSingleton<FtueModule>.Instance.BlockTutorial = true;

		if (mIsPausePopupDisplayed)
		{
			return;
		}

		if (!mIsGameStarted)
		{
			return;
		}

		if (mIsTimeOutDisplayed)
		{
			return;
		}

		// Pause both timer and reel
		AbstractSingleton<GameTimerController>.Instance.Pause(true);

		// Flag
		mIsPausePopupDisplayed = true;

		// Open popup
		PausePopupData popupData = new PausePopupData();
		// OnPausePopupClosed receives the popup result and decides whether to resume.
		popupData.PopupClosedCallback = OnPausePopupClosed;
		MonoSingleton<PopupManager>.Instance.ShowPopup(popupData);
		m_ReelController.PauseReel();

		m_GridController.ShowPauseOverlay();
	}

	private void OnPausePopupClosed(EPopupResult aPopupResult)
	{
		mIsPausePopupDisplayed = false;

		// Only an Okay result resumes the timer, reel and overlay; any other result leaves the
		// game paused.
		if(aPopupResult == EPopupResult.Okay)
		{
			AbstractSingleton<GameTimerController>.Instance.Resume(true);
			m_ReelController.ResumeReel();
			m_GridController.HidePauseOverlay();
		}

		MonoSingleton<FtueModule>.Instance.BlockTutorial = false;
	}
	
	public bool OnPowerUp1Clicked(GameObject aGameObject)
	{
		// Refused before InitGame and after time-out. The returned UsePowerUp result is what the
		// tutorial close handlers check before setting the press state.
		if (!mIsGameStarted)
		{
			return false;
		}

		if (TypedModel.IsTimerOver == true)
		{
			return false;
		}

		return AbstractSingleton<GamePowerUpController>.Instance.UsePowerUp(EPowerUpType.SlingoVision, aGameObject, m_ScreenCameras[(int)ECameraDepth.GUI]);
	}
	
	public bool OnPowerUp2Clicked(GameObject aGameObject)
	{
		// Same guards as OnPowerUp1Clicked, for BlastTile.
		if (!mIsGameStarted)
		{
			return false;
		}

		if (TypedModel.IsTimerOver == true)
		{
			return false;
		}

		return AbstractSingleton<GamePowerUpController>.Instance.UsePowerUp(EPowerUpType.BlastTile, aGameObject, m_ScreenCameras[(int)ECameraDepth.GUI]);
	}
	
	public bool OnPowerUp3Clicked(GameObject aGameObject)
	{
		// Same guards as OnPowerUp1Clicked, for PointMultiplier.
		if (!mIsGameStarted)
		{
			return false;
		}

		if (TypedModel.IsTimerOver == true)
		{
			return false;
		}

		return AbstractSingleton<GamePowerUpController>.Instance.UsePowerUp(EPowerUpType.PointMultiplier, aGameObject, m_ScreenCameras[(int)ECameraDepth.GUI]);
	}
	
	public bool OnPowerUp4Clicked(GameObject aGameObject)
	{
		// Same guards as OnPowerUp1Clicked, for InstaSlingo.
		if (!mIsGameStarted)
		{
			return false;
		}

		if (TypedModel.IsTimerOver == true)
		{
			return false;
		}

		return AbstractSingleton<GamePowerUpController>.Instance.UsePowerUp(EPowerUpType.InstaSlingo, aGameObject, m_ScreenCameras[(int)ECameraDepth.GUI]);
	}

	private void OnApplicationPaused()
	{
		// No pause popup opens while the currency shop popup screen is present.
		RDataWithLayer popupData = MonoSingleton<PopupManager>.Instance.GetData(EScreens.Popup.ShopCurrencyPopupScreen);

		if (ScreenManager.Instance.ContainsScreen(popupData.RData))
		{
			return;
		}

		OnPauseButtonClicked();
	}
	#endregion

	#region Boost Meter
	/// <summary>
	/// Called when boost meter is completed.
	/// </summary>
	private void OnBoostMeterCompleted(int aTimeReward)
	{

	}

	/// <summary>
	/// Called when boost meter is reset.
	/// </summary>
	private void OnBoostMeterReset()
	{

	}
	#endregion

	#region One Pattern completed

	public void TriggerOnPatternCompletedAnimation()
	{
		TypedView.DisplayPatternCompleted();
	}

	#endregion

	#region Shop Popup

	private void OnCurrencyShopOpened()
	{
		// The grid is covered while the currency shop is open.
		m_GridController.ShowPauseOverlay();
	}

	private void OnCurrencyShopClosed()
	{
		// The overlay is hidden only if the power-up shop popup is not on screen, so it stays up
		// while that screen is still shown.
		RDataWithLayer popupData = MonoSingleton<PopupManager>.Instance.GetData(EScreens.Popup.ShopPowerUpPopupScreen);

		if (SlingoScreenManager.Instance.ContainsScreen(popupData.RData) == false)
		{
			m_GridController.HidePauseOverlay();
		}
	}

	#endregion

	#region Ad

	/// <summary>
	/// Called when banner is ready.
	/// </summary>
	private void OnBannerReadyHandler()
	{
		// Shows the banner once and unsubscribes, so a later ready event does not show it again.
		MonoSingleton<AdModule>.Instance.AdMob.ShowBanner();
		MonoSingleton<AdModule>.Instance.AdMob.OnBannerReady -= OnBannerReadyHandler;
    }

    #endregion
}
