/*
 * Drives the pre-match settings screen. It turns button clicks into model calls, listens to the
 * model's spin and purchase events and the view's reel-animation events, and launches a match once
 * a challenge purchase succeeds. A spin flag blocks the back action and further spins until every
 * reel reports that its animation is finished; then the buttons come back and a modifier tutorial
 * may start. A rewarded-video path lets the player start for free: ad events update a cached
 * status and either show the video or claim the reward without one, and a successful claim
 * re-enters the same purchase call as the paid button. Tutorial steps are tracked through one
 * current-tutorial field so only one runs at a time, and several handlers pass through a gate that
 * refuses input while a tutorial is in progress.
 */
using UnityEngine;

using System;
using System.Collections.Generic;
using com.garrarel.slingo.templates;
using Thanos.Core;
using BelmeZa;
using ObreVik;
using Debug = BelmeZa.Debug;

/// <summary>
/// Every TypedView access casts mView with as, so the view that component supplies is the one all
/// view calls go through.
/// </summary>
[RequireComponent(typeof(MatchSettingsView))]
public class MatchSettingsController : BaseController
{
    #region Private Properties
    /// <summary>
    /// True from the model's spin-start event until the last reel reports its animation done; while
    /// true, spin clicks and the back button are dropped.
    /// </summary>
    private bool mIsSpinning;
    /// <summary>
    /// Counts reel-stop callbacks in the current spin and goes back to zero once it reaches the
    /// model's reel count.
    /// </summary>
    private int mStoppedReelCount;
    /// <summary>
    /// The tutorial step this screen is showing, or null; IsTutorialAvailable refuses a new one
    /// while it is set, and each action handler casts it back to its own type to unsubscribe.
    /// </summary>
    private AbstractTutorial mCurrentTutorial;
    /// <summary>
    /// Last known rewarded-video state, set by the ad handlers: DEFAULT at start, then READY,
    /// FAILED_TO_LOAD or COMPLETE; OnPlayFreeButtonClicked branches on it.
    /// </summary>
    private EAdStatusCode mRewardVideoStatus;
    /// <summary>
    /// Cleared before each show and set by the reward event, so the closed handler logs "1" only if
    /// the reward arrived for the video just shown.
    /// </summary>
    private bool mRewardVideoRewarded;
    /// <summary>
    /// Set when the player asks for a free match, so a ready or failed-to-load event that arrives
    /// after the click can still serve the request.
    /// </summary>
    private bool mRewardVideoRequired;
    /// <summary>
    /// Counts spins after the first one, sent as "respins" in the round-start log.
    /// </summary>
    private int mRespinCount;
    #endregion

    #region Overriden Methods
    /// <summary>
    /// Removes the seven handlers OnStart added, so the model, view and ad module stop calling this
    /// controller; the retry flag is cleared so it does not carry over into a later round-start
    /// log.
    /// </summary>
    protected override void Destroy()
    {
        TypedModel.OnSpinStarted -= OnSpinStarted;
        TypedView.OnReelSpinAnimationComplete -= OnReelSpinAnimationComplete;
        TypedModel.OnChallengePurchased -= OnChallengePurchased;

        MonoSingleton<AdModule>.Instance.AdMob.OnRewardedVideoReady -= OnRewardedVideoReadyEvent;
        MonoSingleton<AdModule>.Instance.AdMob.OnRewardedVideoClosed -= OnRewardedVideoClosedEvent;
        MonoSingleton<AdModule>.Instance.AdMob.OnRewardedVideoRewarded -= OnRewardedVideoRewardedEvent;
        MonoSingleton<AdModule>.Instance.AdMob.OnRewardedVideoFailedToLoad -= OnRewardedVideoFailedToLoadEvent;

        MatchLauncher.IsFromRetry = false;
    }

    protected override void OnStart()
    {
        // These subscriptions must exist before any spin or ad event, since the spin flag and the
        // video status are only updated from these handlers.
        TypedModel.OnSpinStarted += OnSpinStarted;
        TypedView.OnReelSpinAnimationComplete += OnReelSpinAnimationComplete;

        TypedModel.OnChallengePurchased += OnChallengePurchased;

        // Modifiers left from an earlier match are cleared; the three stored after a successful
        // purchase are the ones the launcher gets.
        MatchLauncher.ClearMatchModifiers();

        // Both flags start false so CheckTutorialStatusAndBlock admits the first click.
        MonoSingleton<FtueModule>.Instance.BlockTutorial = false;
        MonoSingleton<FtueModule>.Instance.IsTutorialInProgress = false;

        mRewardVideoStatus = EAdStatusCode.DEFAULT;

        MonoSingleton<AdModule>.Instance.AdMob.OnRewardedVideoReady += OnRewardedVideoReadyEvent;
        MonoSingleton<AdModule>.Instance.AdMob.OnRewardedVideoClosed += OnRewardedVideoClosedEvent;
        MonoSingleton<AdModule>.Instance.AdMob.OnRewardedVideoRewarded += OnRewardedVideoRewardedEvent;
        MonoSingleton<AdModule>.Instance.AdMob.OnRewardedVideoFailedToLoad += OnRewardedVideoFailedToLoadEvent;

        // Preloading starts once the handlers are attached; its outcome arrives through
        // OnRewardedVideoReadyEvent or OnRewardedVideoFailedToLoadEvent.
        MonoSingleton<AdModule>.Instance.AdMob.PreloadRewardedVideo(EAdMobRewardedVideoRequestType.RewardedGameStart);
    }

    public override bool ExecuteBackAction()
    {
        // The device back action goes through the same checks as the on-screen button and is
        // always reported as handled, even when those checks drop it.
        OnBackButtonClicked();
        return true;
    }

    // Creates an object and sets the mModel variable
    protected override void CreateModel()
    {
        mModel = new MatchSettingsModel();
    }

    private MatchSettingsModel TypedModel
    {
        get { return mModel as MatchSettingsModel; }
    }

    private MatchSettingsView TypedView
    {
        get { return mView as MatchSettingsView; }
    }

    protected override void OnAwake()
    {
        base.OnAwake();
        // No matches sent yet selects the first-play layout: MatchesSent 0 gives FIRST_PLAY, 3
        // gives DEFAULT.
        EMatchSettingsScreenState lCurrentMatchSettingsScreenState =
           MonoSingleton<ProfileModule>.Instance.UserProfile.MatchesSent == 0 ?
           EMatchSettingsScreenState.FIRST_PLAY : EMatchSettingsScreenState.DEFAULT;

        TypedView.SetScreenState(lCurrentMatchSettingsScreenState);
    }
    #endregion

    #region Model/View Events
    public void OnBackButtonClicked()
    {
        // Passing this gate already sets BlockTutorial, even if the spin check below then returns.
        if (!CheckTutorialStatusAndBlock())
        {
            return;
        }

        if (mIsSpinning)
        {
            return;
        }

        // When the model asks for a warning, leaving goes through the challenge controller's
        // cancel-or-forfeit flow instead of a direct screen change.
        if (TypedModel.IsBackButtonTriggeringWarning)
        {
            ChallengeModule.Instance.ChallengeFlowController.CancelOrForfeitWithPermission();
        }
        else
        {
            // Otherwise the screen manager's stored back target is used, with the main menu passed
            // as the second argument.
            EScreens.Game lNextScreen = SlingoScreenManager.Instance.BackButtonNextContext;
            SlingoScreenManager.Instance.ChangeScreen(lNextScreen, EScreens.Game.MainMenuScreen);
        }
    }

    public void OnSpinButtonClicked(GameObject aGameObject)
    {
        // The spin flag itself is set later by OnSpinStarted, when the model raises its event.
        if (!mIsSpinning)
        {
            // Only the first spin starts a new match on the launcher; each later one counts as a
            // respin.
            if (!TypedModel.IsFirstSpin)
            {
                mRespinCount++;
            }
            else
            {
                MatchLauncher.NewMatch();
            }
            
            MonoSingleton<AudioManager>.Instance.PlaySound(ESoundId.GenericClick);

            TypedModel.Spin();
        }
    }

    public void OnPlayFreeButtonClicked(GameObject aGameObject)
    {

        // In the editor no ad is shown: the claim handler is attached and the reward is claimed on
        // the main thread, which on success runs the same purchase as the paid button.
        if (Application.isEditor)
        {
            MonoSingleton<RewardAdModule>.Instance.OnAdRewardClaimComplete += OnRewardVideoClaimComplete;
            ThanosManager.Instance.QueueActionOnMainThread(() =>
            {
                MonoSingleton<RewardAdModule>.Instance.ClaimAdReward(EAdMobRewardedVideoRequestType.RewardedGameStart);
            });
        }
        else
        {
            // Remembered so the ready or failed handler can act if the status is still undecided
            // now.
            mRewardVideoRequired = true;

            Debug.Log("[MatchSettingsController] OnPlayFreeButtonClicked :: " + mRewardVideoStatus.ToString());
            switch (mRewardVideoStatus)
            {
                // The video is shown at once; the rewarded flag is reset so the closed handler
                // logs this viewing only.
                case EAdStatusCode.READY:
                    {
                        mRewardVideoRewarded = false;
                        MonoSingleton<AdModule>.Instance.AdMob.ShowRewardedVideo(EAdMobRewardedVideoRequestType.RewardedGameStart);
                        break;
                    }
                case EAdStatusCode.FAILED_TO_LOAD:
                    {
                        // The ad could not load, so an unwatched video ("0") is logged and the
                        // reward is claimed without one.
                        MonoSingleton<RewardAdModule>.Instance.OnAdRewardClaimComplete += OnRewardVideoClaimComplete;

                        MonoSingleton<AdModule>.Instance.PellaNoBI.LogEvent(EGHBIEvent.RewardedVideo, "0", "-", "-", VELNOROHandler.GetSharedExtensionData());
                        MonoSingleton<RewardAdModule>.Instance.ClaimAdReward(EAdMobRewardedVideoRequestType.RewardedGameStart);

                        break;
                    }
                // Nothing happens now; the flag set above lets the later ready or failed event
                // finish the request. DEFAULT and COMPLETE match no case and also do nothing here.
                case EAdStatusCode.PRELOADING:
                    {
                        break;
                    }
            }

            // Logged on every device click, whichever branch ran.
            MonoSingleton<AdModule>.Instance.PellaNoBI.LogEvent(EGHBIEvent.UiAction, VELNOROActions.FreeMatchButton, "-", "-", VELNOROHandler.GetSharedExtensionData());
        }
    }

    public void OnPurchaseButtonClicked(GameObject aGameObject)
    {
        // The result comes back through OnChallengePurchased.
        TypedModel.ChallengePurchase();
    }

    private void OnChallengePurchased(EChallengeErrorCode aError)
    {
        // Acts only when the challenge flow controller's ExtendsChallenge returns true; otherwise
        // the purchase result is ignored here.
        if (ChallengeModule.Instance.ChallengeFlowController.ExtendsChallenge())
        {
            if (!CheckTutorialStatusAndBlock())
            {
                return;
            }

            if (aError == EChallengeErrorCode.Success)
            {
                // The local challenge record is saved and the three modifiers are handed to the
                // launcher before the round start is logged and LaunchMatch is called.
                MonoSingleton<AudioManager>.Instance.PlaySound(ESoundId.ClickPlay);
                SaveChallengeLocally();
                StoreUpcomingMatchModifiers();

                LogRoundStartEvent();

                MatchLauncher.LaunchMatch();
            }
            else
            {
                // On any error code, templates and inventory are refreshed so cost and buttons can
                // be rebuilt after the error.
                MonoSingleton<PopupManager>.Instance.DisplayGenericError();
                UpdateTemplates();
                MonoSingleton<InventoryModule>.Instance.FetchUserInventory();
            }
        }
    }

    private void UpdateTemplates()
    {
        // The waiter shown here is hidden in OnTemplateUpdateComplete, whether or not the update
        // succeeds.
        MonoSingleton<WaiterManager>.Instance.DisplayWaiter(EScreens.Waiter.BasicWaiter);

        TemplateUpdater lTemplateUpdater = new TemplateUpdater();
        lTemplateUpdater.OnUpdateComplete += OnTemplateUpdateComplete;

        lTemplateUpdater.CheckForUpdates();
    }

    private void OnTemplateUpdateComplete(TemplateUpdater aTemplateUpdater)
    {
        // Unsubscribing first means each updater reports back once.
        aTemplateUpdater.OnUpdateComplete -= OnTemplateUpdateComplete;
        MonoSingleton<WaiterManager>.Instance.HideWaiter(EScreens.Waiter.BasicWaiter);

        if (aTemplateUpdater.IsUpdateSuccessful)
        {
            // Challenge management is rebuilt from the new templates before the view reads the
            // cost and refreshes its buttons.
            TypedModel.InitializeChallengeManagement();
            TypedView.UpdateChallengeCost(TypedModel.ChallengeCost);
            TypedView.UpdateButtons();
        }
        else
        {
            MonoSingleton<PopupManager>.Instance.DisplayGenericError();
        }
    }

    public void OnTooltipBlockerClicked(GameObject aGameObject)
    {
        // Releases the block set by the gate and forgets the current tutorial, so
        // IsTutorialAvailable can start another.
        MonoSingleton<FtueModule>.Instance.BlockTutorial = false;
        mCurrentTutorial = null;
        TypedView.HideTooltip();
    }

    public void OnMatchModifierReelClicked(GameObject aGameObject)
    {
        if (!CheckTutorialStatusAndBlock()) 
        {
            return;
        }

        // If no tooltip is shown, the block set by the gate is released at once, since no tooltip
        // blocker click will come to release it.
        if (TypedModel.IsTooltipAvailable)
        {
            ShowMatchModifierTooltip();
        }
        else
        {
            MonoSingleton<FtueModule>.Instance.BlockTutorial = false;
        }
    }

    public void OnMatchModifierReelClickedInTutorial(GameObject aGameObject)
    {
        // The tutorial variants skip the gate and the availability check and always show the
        // tooltip.
        ShowMatchModifierTooltip();
    }

    public void OnBonusModifierReelClicked(GameObject aGameObject)
    {
        if (!CheckTutorialStatusAndBlock()) 
        {
            return;
        }

        if (TypedModel.IsTooltipAvailable)
        {
            ShowBonusModifierTooltip();
        }
        else
        {
            MonoSingleton<FtueModule>.Instance.BlockTutorial = false;
        }
    }

    public void OnBonusModifierReelClickedInTutorial(GameObject aGameObject)
    {
        ShowBonusModifierTooltip();
    }

    public void OnMalusModifierReelClicked(GameObject aGameObject)
    {
        if (!CheckTutorialStatusAndBlock()) 
        {
            return;
        }

        if (TypedModel.IsTooltipAvailable)
        {
            ShowMalusModifierTooltip();
        }
        else
        {
            MonoSingleton<FtueModule>.Instance.BlockTutorial = false;
        }
    }

    public void OnMalusModifierReelClickedInTutorial(GameObject aGameObject)
    {
        ShowMalusModifierTooltip();
    }

    private void OnSpinStarted()
    {
        // Stays true until OnReelSpinAnimationComplete has counted every reel.
        mIsSpinning = true;
        MonoSingleton<AudioManager>.Instance.PlaySound(ESoundId.MenuChallengeSpinClick);
        TypedView.DisplaySpinAnimation();
    }

    private void OnReelSpinAnimationComplete(int aReelIndex)
    {
        // Each reel's stop counts regardless of its index; with three reels, the third callback
        // resets the count, clears the spin flag, re-enables buttons and offers a modifier
        // tutorial.
        mStoppedReelCount++;
        if (mStoppedReelCount == TypedModel.ReelsCount)
        {
            mStoppedReelCount = 0;
            mIsSpinning = false;

            TypedModel.EnableButtons();

            OnMatchModifiersReadyForTutorial();
        }
    }

    private void ShowMatchModifierTooltip()
    {
        // Tooltip indices 0, 1 and 2 are the match, bonus and malus modifiers, the same order
        // StoreUpcomingMatchModifiers uses.
        TypedView.ShowMatchModifierTooltip(TypedModel.GetTooltipHeaderAtIndex(0), TypedModel.GetTooltipDescriptionAtIndex(0));
    }

    private void ShowBonusModifierTooltip()
    {
        TypedView.ShowBonusTooltip(TypedModel.GetTooltipHeaderAtIndex(1), TypedModel.GetTooltipDescriptionAtIndex(1));
    }

    private void ShowMalusModifierTooltip()
    {
        TypedView.ShowMalusTooltip(TypedModel.GetTooltipHeaderAtIndex(2), TypedModel.GetTooltipDescriptionAtIndex(2));
    }

    public void OnSlingoVisionButtonClicked(GameObject aGameObject)
    {
        if (!CheckTutorialStatusAndBlock())
        {
            return;
        }

        // The four power-up buttons differ only in the power-up type they pass.
        OpenShopPowerUpPopup(EPowerUpType.SlingoVision, aGameObject);
    }

    public void OnBlastTileButtonClicked(GameObject aGameObject)
    {
        if (!CheckTutorialStatusAndBlock())
        {
            return;
        }

        OpenShopPowerUpPopup(EPowerUpType.BlastTile, aGameObject);
    }

    public void OnPointMultiplierButtonClicked(GameObject aGameObject)
    {
        if (!CheckTutorialStatusAndBlock())
        {
            return;
        }

        OpenShopPowerUpPopup(EPowerUpType.PointMultiplier, aGameObject);
    }

    public void OnInstaSlingoButtonClicked(GameObject aGameObject)
    {
        if (!CheckTutorialStatusAndBlock())
        {
            return;
        }

        OpenShopPowerUpPopup(EPowerUpType.InstaSlingo, aGameObject);
    }

    private void OpenShopPowerUpPopup(EPowerUpType aPowerUpType, GameObject aButtonGameObject)
    {
        MonoSingleton<AudioManager>.Instance.PlaySound(ESoundId.PurchaseRequest);
        // This waiter is hidden by OnShopScreenLoaded once the shop screen reports it has loaded.
        MonoSingleton<WaiterManager>.Instance.DisplayWaiter(EScreens.Waiter.BasicWaiter);


        String storeName = "PowerUpShop";
        Dictionary<String, System.Object> extensionData = VELNOROHandler.GetSharedExtensionData();
        extensionData.Add("store_name", storeName);
        extensionData.Add("round_id", MatchLauncher.CurrentMatchId);
        // Logged as "0" because the shop is opened from a button, not from a failed payment.
        extensionData.Add("lack_of_funds", "0");
        MonoSingleton<AdModule>.Instance.PellaNoBI.LogEvent(EGHBIEvent.StoreOpen, storeName, "-", "-", extensionData);

        ShopPowerUpPopupData lPopupData = new ShopPowerUpPopupData();
        lPopupData.PowerUpType = aPowerUpType;
        lPopupData.ShopLocation = EInGameShopLocation.MatchSettingsScreen;
        // The popup gets the button's position in screen coordinates of the first screen camera.
        lPopupData.IconPosition = m_ScreenCameras[0].WorldToScreenPoint(aButtonGameObject.transform.position);
        lPopupData.ScreenLoadedCallback = OnShopScreenLoaded;
        lPopupData.PopupClosedCallback = OnShopPowerUpPopupClosed;

        MonoSingleton<PopupManager>.Instance.ShowPopup(lPopupData);
    }

    private void OnShopScreenLoaded(UIScreen aUIScreen)
    {
        MonoSingleton<WaiterManager>.Instance.HideWaiter(EScreens.Waiter.BasicWaiter);
    }

    private void OnShopPowerUpPopupClosed(EPopupResult aPopupResult)
    {
        // The block set by the gate is released whatever the result; quantities are refreshed only
        // on Okay.
        MonoSingleton<FtueModule>.Instance.BlockTutorial = false;
        if (aPopupResult == EPopupResult.Okay)
        {
            TypedView.UpdatePowerUpQuantity();
        }
    }
    #endregion

    #region Match Settings Tutorial
    private bool CheckTutorialStatusAndBlock()
    {
        // While a tutorial runs, returns false with no change; otherwise sets BlockTutorial and
        // returns true, and the caller must later release it (tooltip blocker, shop close or the
        // no-tooltip branch).
        if (MonoSingleton<FtueModule>.Instance.IsTutorialInProgress)
        {
            return false;
        }

        MonoSingleton<FtueModule>.Instance.BlockTutorial = true;
        return true;
    }

    public void OnSpinButtonReadyForTutorial()
    {
        if (!IsTutorialAvailable(ETutorial.MatchSettingSpin))
        {
            return;
        }

        LabelButton lButton = TypedView.m_SpinButton;
        UISprite lIcon = lButton.GetComponentInChildren<UISprite>();
        // The highlight is placed on the spin button and sized to its first child sprite; the
        // tutorial's action calls the normal spin handler.
        MatchSettingSpinTutorial lTutorial = MonoSingleton<FtueModule>.Instance.InitTutorialFromScreen(ETutorial.MatchSettingSpin, lButton.transform.position, lIcon.width, lIcon.height, m_ScreenCameras[0]) as MatchSettingSpinTutorial;
        lTutorial.OnActionTriggered += OnSpinTutorialAction;
        lTutorial.SetButton(lButton.gameObject);
        mCurrentTutorial = lTutorial;
    }

    private void OnSpinTutorialAction()
    {
        (mCurrentTutorial as MatchSettingSpinTutorial).OnActionTriggered -= OnSpinTutorialAction;
            
        // Unsubscribing goes through mCurrentTutorial, so it must still hold this tutorial; it is
        // cleared before spinning so a later tutorial can start.
        MonoSingleton<AudioManager>.Instance.PlaySound(ESoundId.MenuChallengeSpinClick);
        mCurrentTutorial = null;
        OnSpinButtonClicked(TypedView.m_SpinButton.gameObject);
    }

    public void OnFreeRespinButtonReadyForTutorial()
    {
        if (!IsTutorialAvailable(ETutorial.MatchSettingRespin))
        {
            return;
        }

        LabelButton lButton = TypedView.m_SpinButton;

        // Same flow as the spin tutorial on the same button, but each lookup is checked for null
        // and the tutorial can be cancelled.
        if(lButton == null)
        {
            return;
        }

        UISprite lIcon = lButton.GetComponentInChildren<UISprite>();

        if (lIcon == null)
        {
            return;
        }

        MatchSettingRespinTutorial lTutorial = MonoSingleton<FtueModule>.Instance.InitTutorialFromScreen(ETutorial.MatchSettingRespin, lButton.transform.position, lIcon.width, lIcon.height, m_ScreenCameras[0]) as MatchSettingRespinTutorial;

        if(lTutorial == null)
        {
            return;
        }

        lTutorial.OnActionTriggered += OnRespinTutorialAction;
        lTutorial.SetButton(lButton.gameObject);
        lTutorial.IsCancellable(true);
        mCurrentTutorial = lTutorial;
    }

    private void OnRespinTutorialAction()
    {
        (mCurrentTutorial as MatchSettingRespinTutorial).OnActionTriggered -= OnRespinTutorialAction;
            
        MonoSingleton<AudioManager>.Instance.PlaySound(ESoundId.GenericClick);
        mCurrentTutorial = null;
        OnSpinButtonClicked(TypedView.m_SpinButton.gameObject);
    }

    public void OnMatchModifiersReadyForTutorial()
    {
        // Reels are walked in order and only the first available modifier tutorial starts; e.g. if
        // reel 0 maps to None and reel 1's is completed, reel 2's is tried.
        for (int i = 0; i < TypedModel.NumberOfReels; i++)
        {
            GridResultItem gridResultItem = TypedModel.GetMatchModifierAtIndex(i);
            EMatchModifierType matchModifierType = gridResultItem.MatchModifier.MatchModifierType;

            // Get attribute belonging to the enum
            Type type = typeof(EMatchModifierType);
            System.Reflection.MemberInfo[] memInfo = type.GetMember(matchModifierType.ToString());
            object[] attributes = memInfo[0].GetCustomAttributes(typeof(MatchModifierTypeAttribute), false);

            if (matchModifierType.ToETutorial().Equals(ETutorial.None))
            {
                continue;
            }

            if (IsTutorialAvailable(matchModifierType.ToETutorial()))
            {
                // The highlight is a fixed 300 by 300 area at the reel's position; the break stops
                // further tutorials in this pass.
                MonoSingleton<FtueModule>.Instance.InitTutorialFromScreen(matchModifierType.ToETutorial(), TypedView.m_MatchSettingsReelList[i].transform.position, 300, 300, m_ScreenCameras[0]);
                break;
            }
        }
    }

    public void OnStartButtonReadyForTutorial()
    {
        if (!IsTutorialAvailable(ETutorial.MatchSettingStart))
        {
            return;
        }

        LabelButton lButton = TypedView.m_PurchaseButton;
        UISprite lIcon = lButton.GetComponentInChildren<UISprite>();
        // The highlight sits on the purchase button, and the tutorial's action runs the paid
        // purchase.
        MatchSettingStartTutorial lTutorial = MonoSingleton<FtueModule>.Instance.InitTutorialFromScreen(ETutorial.MatchSettingStart, lButton.transform.position, lIcon.width, lIcon.height, m_ScreenCameras[0]) as MatchSettingStartTutorial;
        lTutorial.OnActionTriggered += OnStartTutorialAction;
        lTutorial.SetButton(lButton.gameObject);
        mCurrentTutorial = lTutorial;
    }

    private void OnStartTutorialAction()
    {
        (mCurrentTutorial as MatchSettingStartTutorial).OnActionTriggered -= OnStartTutorialAction;
        mCurrentTutorial = null;
        OnPurchaseButtonClicked(TypedView.m_PurchaseButton.gameObject);
    }

    private bool IsTutorialAvailable(ETutorial aTutorial)
    {
        // A tutorial is offered only if tutorials are enabled, this one is not completed, and no
        // other tutorial from this screen is active.
        if (!MonoSingleton<FtueModule>.Instance.IsTutorialEnabled)
        {
            return false;
        }

        if (MonoSingleton<FtueModule>.Instance.IsTutorialCompleted(aTutorial))
        {
            return false;
        }

        if (mCurrentTutorial != null)
        {
            return false;
        }

        return true;
    }
    #endregion

    #region Private Methods
    private void StoreUpcomingMatchModifiers()
    {
        // Hands the modifiers of reels 0, 1 and 2 to the launcher in that order.
        MatchLauncher.SetUpcomingMatchModifiers
            (
                new List<AbstractMatchModifier>
                {
                    TypedModel.GetMatchModifierAtIndex(0).MatchModifier,
                    TypedModel.GetMatchModifierAtIndex(1).MatchModifier,
                    TypedModel.GetMatchModifierAtIndex(2).MatchModifier
                }
            );
    }

    private void SaveChallengeLocally()
    {
        LocalChallengeData lLocalChallengeData = MonoSingleton<LocalSaveManager>.Instance.ChallengeData;

        // Any unstarted challenge with this opponent is cleared, then one record is kept: to
        // cancel if the user created it, or to forfeit by id if accepted.
        lLocalChallengeData.ClearUnstartedChallenge(TypedModel.OpponentUniqueId);

        if (TypedModel.IsChallengeCreatedByUser)
        {
            lLocalChallengeData.SaveChallengeToCancel();
        }
        else
        {
            lLocalChallengeData.SaveChallengeToForfeit(ChallengeModule.Instance.ChallengeFlowController.ActiveChallenge.ChallengeId);
        }
        
        // The save happens after both changes so they persist together.
        lLocalChallengeData.Save();
    }

    private void LogRoundStartEvent()
    {
        // The round id is the launcher's next match id, and the retry field is "1" or "0" from
        // IsFromRetry.
        String currentRoundId = MatchLauncher.NextMatchId.ToString();

        String currentRoundType = TypedModel.ChallengeType.ToString();
        String currentRoundRetry = MatchLauncher.IsFromRetry ? "1" : "0";
        IPowerUpCollection powerUpCollection = MonoSingleton<InventoryModule>.Instance.PowerUps;

        Dictionary<String, System.Object> extensionData = VELNOROHandler.GetSharedExtensionData();
        extensionData.Add("round_id", currentRoundId);
        extensionData.Add("opponent_player_id", TypedModel.OpponentUniqueId);
        extensionData.Add("respins", mRespinCount);
        extensionData.Add("slingo_vision", powerUpCollection.GetPowerUpQuantity(EPowerUpType.SlingoVision));
        extensionData.Add("blast_tiles", powerUpCollection.GetPowerUpQuantity(EPowerUpType.BlastTile));
        extensionData.Add("point_multiplier", powerUpCollection.GetPowerUpQuantity(EPowerUpType.PointMultiplier));
        extensionData.Add("insta_slingos", powerUpCollection.GetPowerUpQuantity(EPowerUpType.InstaSlingo));
        extensionData.Add("spin_rule1", MatchLauncher.GameplayModifier.MatchModifierType);
        extensionData.Add("spin_rule2", MatchLauncher.BonusModifier.MatchModifierType);
        extensionData.Add("spin_rule3", MatchLauncher.MalusModifier.MatchModifierType);
        extensionData.Add("balance", MonoSingleton<InventoryModule>.Instance.UserCoins.Quantity);
        // Sent as 1 when the user accepted someone else's challenge, 0 when the user created it.
        extensionData.Add("challenge_accepted", TypedModel.IsChallengeCreatedByUser ? 0 : 1);

        MonoSingleton<AdModule>.Instance.PellaNoBI.LogEvent(EGHBIEvent.RoundStart, currentRoundId, currentRoundType, currentRoundRetry, extensionData);
    }

    private void OnRewardedVideoFailedToLoadEvent()
    {
        BelmeZa.Debug.LogError("[MatchSettingsController]::OnRewardedVideoFailedToLoadEvent");
        // If the player already asked, the reward is claimed without an ad on the main thread,
        // logged as an unwatched video.
        mRewardVideoStatus = EAdStatusCode.FAILED_TO_LOAD;

        if (mRewardVideoRequired)
        {
            MonoSingleton<RewardAdModule>.Instance.OnAdRewardClaimComplete += OnRewardVideoClaimComplete;
            ThanosManager.Instance.QueueActionOnMainThread(() =>
            {
                MonoSingleton<AdModule>.Instance.PellaNoBI.LogEvent(EGHBIEvent.RewardedVideo, "0", "-", "-", VELNOROHandler.GetSharedExtensionData());
                MonoSingleton<RewardAdModule>.Instance.ClaimAdReward(EAdMobRewardedVideoRequestType.RewardedGameStart);
            });
        }
    }

    private void OnRewardedVideoReadyEvent()
    {
        Debug.Log("[MatchSettingsController]::OnRewardedVideoReadyEvent");
        // If the player already asked, the video is shown as soon as it is ready, with the
        // rewarded flag reset first.
        mRewardVideoStatus = EAdStatusCode.READY;

        if (mRewardVideoRequired)
        {
            mRewardVideoRewarded = false;
            MonoSingleton<AdModule>.Instance.AdMob.ShowRewardedVideo(EAdMobRewardedVideoRequestType.RewardedGameStart);
        }
    }

    private void OnRewardedVideoRewardedEvent()
    {
        // Read later by the closed handler to log whether the reward arrived.
        mRewardVideoRewarded = true;
        Debug.Log("[MatchSettingsController]::OnRewardedVideoRewardedEvent");
    }

    private void OnRewardedVideoClosedEvent()
    {
        Debug.Log("[MatchSettingsController]::OnRewardedVideoClosedEvent");
        // The reward is claimed whether or not the reward event arrived; the log records which,
        // plus the item id when a reward template exists.
        mRewardVideoStatus = EAdStatusCode.COMPLETE;

        MonoSingleton<RewardAdModule>.Instance.OnAdRewardClaimComplete += OnRewardVideoClaimComplete;
        ThanosManager.Instance.QueueActionOnMainThread(() =>
        {
            Dictionary<String, System.Object> extensionData = VELNOROHandler.GetSharedExtensionData();

            AdRewardRewardTemplate currentAdRewardRewardTemplate = MonoSingleton<RewardAdModule>.Instance.GetAdReward(EAdMobRewardedVideoRequestType.RewardedGameStart);

            if(currentAdRewardRewardTemplate != null)
            {
                EItemTemplateId lEItemTemplateId = (EItemTemplateId)currentAdRewardRewardTemplate.item;      // For Down Cast (AdRewardItems to EItemTemplateId)

                MonoSingleton<AdModule>.Instance.PellaNoBI.LogEvent(EGHBIEvent.RewardedVideo, mRewardVideoRewarded ? "1" : "0", lEItemTemplateId.ToString(), "-", extensionData);

            }
            else
            {
                MonoSingleton<AdModule>.Instance.PellaNoBI.LogEvent(EGHBIEvent.RewardedVideo, mRewardVideoRewarded ? "1" : "0", "-", "-", extensionData);
            }

            MonoSingleton<RewardAdModule>.Instance.ClaimAdReward(EAdMobRewardedVideoRequestType.RewardedGameStart);
        });
    }

    private void OnRewardVideoClaimComplete(bool aSuccess)
    {
        // Unsubscribing first means each subscription serves one claim; success runs the same
        // purchase as the paid button, and failure does nothing further.
        MonoSingleton<RewardAdModule>.Instance.OnAdRewardClaimComplete -= OnRewardVideoClaimComplete;

        Debug.Log("[MatchSettingsController]::OnRewardVideoClaimComplete:: " + aSuccess);
        if (aSuccess)
        {
            TypedModel.ChallengePurchase();
        }
    }
    #endregion
}
