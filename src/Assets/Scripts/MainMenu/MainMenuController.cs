/*
 * Drives the main menu screen: it starts menu music and ads on start, shows a first-time tutorial
 * once four scroll-list ready calls have arrived, and turns button presses into challenge,
 * rematch, reward and new-game flows. Most user actions pass the same gate: they return early
 * while a tutorial is in progress, block further tutorials, record a pending action and challenge
 * in fields, and run a template update whose completion callback dispatches on that recorded
 * action. Calls to the challenge, time, ad and template services are paired with one-shot event
 * handlers that unsubscribe themselves before acting. Each tutorial is held in a field, and its
 * action handler clears that field after forwarding to the matching user-action method.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using BelmeZa;
using com.garrarel.slingo.templates;

/// <summary>
/// Reads its view and model through the base class fields mView and mModel, cast by TypedView and
/// TypedModel; CreateModel supplies the model instance.
/// </summary>
public class MainMenuController : BaseController {
    //-------------------------------------------------------------------------
    // COMPONENT FIELDS
    //-------------------------------------------------------------------------
    public LobbySlideInPanelController  m_LobbySlideInPanel;

    //-------------------------------------------------------------------------
    // RUNTIME FIELDS
    //-------------------------------------------------------------------------

    private List<AbstractCheat>         mCheats;

    /// <summary>
    /// Set by each user-action method before UpdateTemplates and read only when
    /// OnTemplateUpdateComplete fires, so a second request made before that callback overwrites the
    /// first.
    /// </summary>
    private EPostTemplateUpdateAction   mPostTemplateUpdateAction;
    /// <summary>
    /// Challenge the recorded action applies to; set by LaunchChallenge, ClaimChallengeRewards and
    /// SendRematchChallenge, while the new-game and daily-reward cases never read it.
    /// </summary>
    private ChallengeEntry              mPendingChallenge;

    //-------------------------------------------------------------------------

    private const int   SCROLL_LIST_COUNT   = 4;
    /// <summary>
    /// Counts ScrollListReady calls; it is never reset here, so the equality test lets the tutorial
    /// check run only on the fourth call.
    /// </summary>
    private int         mScrollListReady;

    /// <summary>
    /// Tutorial shown by this controller, or null; the action handlers test its runtime type before
    /// acting, so an event arriving after the field was cleared or replaced does nothing.
    /// </summary>
    private AbstractTutorial mCurrentTutorial;

    /// <summary>
    /// Prefab for the cross-promotion widget, instantiated in OnStart and handed to the view.
    /// </summary>
    [Header("Cross Promo")]
    [SerializeField]
    private GameObject  _crossPromoWidgetPrefab;
    /// <summary>
    /// Live instance made from the prefab; destroyed together with this controller.
    /// </summary>
    private GameObject  _crossPromoWidget;

    //-------------------------------------------------------------------------
    // INTERNAL METHODS
    //-------------------------------------------------------------------------

    protected override void Destroy() {
        // Destroy with an argument resolves to Unity's static Object.Destroy on the widget, not to
        // this parameterless override.
        if (_crossPromoWidget != null) {
            Destroy(_crossPromoWidget);
        }
        // Removes the daily-reward interstitial handler in case OnDailyRewardClaimFinished
        // subscribed it and no ad became ready before the controller went away.
        MonoSingleton<AdModule>.Instance.AdMob.OnInterstitialReady -= OnClaimRewardInterstitialReady;
        this.mCurrentTutorial = null;
    }

    protected override void OnStart() {
        // Music starts only when the menu loop is not already playing, so coming back to this
        // screen does not restart the track.
        if (!AudioController.IsPlaying(ESoundId.MenuLoop.ToString())) {
            AudioController.PlayMusic(ESoundId.MenuLoop.ToString());
        }

        var dailyRewardsData = TemplateManagerExtensions.GetFirstTemplate<DailyRewardConfig>(allalor.common.patterns.Singleton<com.garrarel.snowstorm.template.TemplateManager>.Instance);

        // The view only receives the instance when Instantiate returned a non-null object.
        _crossPromoWidget = Instantiate<GameObject>(_crossPromoWidgetPrefab);
        if (_crossPromoWidget != null) {
            this.TypedView.SetCrossPromo(_crossPromoWidget);
        }

        // Clears both tutorial flags on every start, since several user-action methods below set
        // BlockTutorial to true and only closing the slide-in panel sets it back.
        MonoSingleton<FtueModule>.Instance.BlockTutorial = false;
        MonoSingleton<FtueModule>.Instance.IsTutorialInProgress = false;
        // Each resume refreshes challenge data through the chain OnApplicationResumed,
        // OnServerTimeFetched, OnUserChallengesFetched.
        MonoSingleton<AppManager>.Instance.OnApplicationResumed += OnApplicationResumed;

        // Preloads interstitials for the main menu and both challenge types; the daily-reward
        // interstitial is not preloaded here and is waited for in OnDailyRewardClaimFinished when
        // not ready.
        MonoSingleton<AdModule>.Instance.AdMob.PreloadInterstitial(EAdMobRequestType.MainMenu);
        MonoSingleton<AdModule>.Instance.AdMob.PreloadInterstitial(EAdMobRequestType.ChallengeSent);
        MonoSingleton<AdModule>.Instance.AdMob.PreloadInterstitial(EAdMobRequestType.ChallengeReceive);
    }

    private void OnApplicationResumed() {
        // Subscribes before starting the fetch so a completion raised during the call is still
        // received.
        MonoSingleton<TimeModule>.Instance.OnServerTimeFetched += OnServerTimeFetched;
        MonoSingleton<TimeModule>.Instance.FetchServerTime();
    }

    private void OnServerTimeFetched(ETimeErrorCode aErrorCode) {
        // The time error code is ignored: challenges are fetched whether or not the time request
        // succeeded, and removing the handler keeps one subscription per resume.
        MonoSingleton<TimeModule>.Instance.OnServerTimeFetched -= OnServerTimeFetched;

        ChallengeModule.Instance.OnUserChallengesFetched += OnUserChallengesFetched;
        ChallengeModule.Instance.FetchUserChallenges();
    }

    private void OnUserChallengesFetched(EChallengeErrorCode aErrorCode) {
        ChallengeModule.Instance.OnUserChallengesFetched -= OnUserChallengesFetched;
        // Only a successful fetch updates the model entries; on failure nothing is updated here.
        if (aErrorCode == EChallengeErrorCode.Success) {
            this.TypedModel.UpdateChallengeEntries(false);
        }
    }

    protected override void OnModelReady() {
        base.OnModelReady();
        MonoSingleton<AdModule>.Instance.AdMob.IncreaseMainMenuCount();
        // Passes 2 seconds, overriding the coroutine's 1 second default.
        StartCoroutine(SwrveNotificationDelay(2f));
    }

    IEnumerator SwrveNotificationDelay(float delay = 1f) {

        yield return new WaitForSeconds(delay);

        // The payload holds one entry: the user's coin quantity as a string under the key ringos,
        // read after the delay rather than when the model became ready.
        Dictionary<string, string> ringos = new Dictionary<string, string>(){
            {"ringos", MonoSingleton<InventoryModule>.Instance.UserCoins.Quantity.ToString()}
        };

        MonoSingleton<NotificationModule>.Instance.SendSwrveCustomEvent(ESwrveCustomEvent.MAIN_MENU_ENTERED, ringos);
    }

    private MainMenuView TypedView {
        // The as cast yields null, not an exception, if mView holds some other view type.
        get { return mView as MainMenuView; }
    }

    private MainMenuModel TypedModel {
        // The as cast yields null if mModel holds some other model type.
        get { return mModel as MainMenuModel; }
    }

    //-------------------------------------------------------------------------
    // OVERRIDE METHODS
    //-------------------------------------------------------------------------

    protected override void CreateModel() {
        // Supplies the concrete model that TypedModel casts back to.
        mModel = new MainMenuModel();
    }

    //-------------------------------------------------------------------------
    // TUTORIAL METHODS
    //-------------------------------------------------------------------------

    private void CheckAvailableTutorial()
    {

        // Tutorials are tried in a fixed order, match received, match completed, new game, match
        // sent, and only the first whose conditions hold is started on a call.
        bool isInfirstPlay = MonoSingleton<ProfileModule>.Instance.UserProfile.IsInFirstPlay;

        // The received tutorial needs at least one received challenge plus either first play or
        // the Received tab already open; the completed and sent tutorials instead need their own
        // tab to be closed, since their action opens it.
        if (!MonoSingleton<FtueModule>.Instance.IsTutorialCompleted(ETutorial.MatchReceived)
            && TypedModel.ReceivedChallengeList.Count > 0
            && (isInfirstPlay || TypedView.GetCurrentOpenTab == (int)EUIMatchState.Received))
        {
            SlingoUIScrollList scroller = TypedView.m_ReceivedChallengesScrollList;
            int childrenCount = scroller.Children.Count;
            ChallengeReceivedListItem challengeReceivedItemModel = null;

            // Picks the first item whose sender id is zero or negative; with senders 15, 0, 8 it
            // takes the second item, and with 15, 8 it falls back to the first child.
            for (int i = 0; i < childrenCount; i++)
            {
                ChallengeReceivedListItem model = scroller.Children[i].m_Model as ChallengeReceivedListItem;
                if (model != null && model.GetChallengeEntry().SenderId <= 0)
                {
                    challengeReceivedItemModel = model;
                    break;
                }
            }
            if (challengeReceivedItemModel == null)
            {
                challengeReceivedItemModel = scroller.Children[0].m_Model as ChallengeReceivedListItem;
            }
            // The launch button's Background sprite gives the width and height of the highlighted
            // area.
            GameObject button = challengeReceivedItemModel.m_LaunchChallengeButton.gameObject;
            UISprite buttonBackground = button.GetChild("Background").GetComponent<UISprite>();
            Vector3 buttonPosition = button.transform.position;
            // The focus point is raised 0.06 world units above the button before being passed on.
            buttonPosition.y += 0.06f;

            // Takes the camera at the Received tab's index in m_ScreenCameras, whereas the other
            // list tutorials here use index 0.
            this.mCurrentTutorial = MonoSingleton<FtueModule>.Instance.InitTutorialFromScreen(ETutorial.MatchReceived, buttonPosition, buttonBackground.width,
                buttonBackground.height, this.m_ScreenCameras[(int)EUIMatchState.Received]);

            // When InitTutorialFromScreen returns null no handler is attached and the field stays
            // null.
            if (this.mCurrentTutorial != null) {
                ((MatchReceivedTutorial)this.mCurrentTutorial).SetChallengeEntry(challengeReceivedItemModel.GetChallengeEntry());
                this.mCurrentTutorial.SetButton(button);
                // The tutorial keeps the chosen entry so its action handler launches that same
                // challenge.
                this.mCurrentTutorial.OnActionTriggered += OnChallengeReceivedTutorialAction;
            }
        }
        else if (!MonoSingleton<FtueModule>.Instance.IsTutorialCompleted(ETutorial.MatchCompleted)
            && TypedModel.CompleteChallengeList.Count > 0 && TypedView.GetCurrentOpenTab != (int)EUIMatchState.Completed)
        {
            // Highlights the Completed header at its sprite size; the action handler then opens
            // that tab.
            this.mCurrentTutorial = MonoSingleton<FtueModule>.Instance.InitTutorialFromScreen(ETutorial.MatchCompleted, 
                TypedView.m_MatchCompletedHeader.transform.position, TypedView.m_MatchCompletedHeader.GetComponent<UISprite>().width, 
                TypedView.m_MatchCompletedHeader.GetComponent<UISprite>().height, this.m_ScreenCameras[0]);
            if (this.mCurrentTutorial != null)
            {
                this.mCurrentTutorial.OnActionTriggered += OnChallengeCompletedTutorialAction;
            }
        }
        else if(!MonoSingleton<FtueModule>.Instance.IsTutorialCompleted(ETutorial.NewGame)) {
           // Reached only when the two match-list tutorials are completed or not applicable; its
           // only condition is its own completion.
           this.mCurrentTutorial = MonoSingleton<FtueModule>.Instance.InitTutorialFromScreen(ETutorial.NewGame, TypedView.m_NewGameButton.transform.position, 
               TypedView.m_NewGameButton.GetComponent<UISprite>().width, TypedView.m_NewGameButton.GetComponent<UISprite>().height, 
               this.m_ScreenCameras[0]);
            if(this.mCurrentTutorial != null) {
                this.mCurrentTutorial.SetButton(TypedView.m_NewGameButton.gameObject);
                this.mCurrentTutorial.OnActionTriggered += OnNewGameButtonClick;
            }
        }
        else if (!MonoSingleton<FtueModule>.Instance.IsTutorialCompleted(ETutorial.MatchSent)
            && TypedModel.SentChallengeList.Count > 0 && TypedView.GetCurrentOpenTab != (int)EUIMatchState.Sent)
        {
            // Reached only once the new-game tutorial is completed, because that branch has no
            // other condition.
            this.mCurrentTutorial = MonoSingleton<FtueModule>.Instance.InitTutorialFromScreen(ETutorial.MatchSent,
                TypedView.m_MatchSentHeader.transform.position, TypedView.m_MatchSentHeader.GetComponent<UISprite>().width,
                TypedView.m_MatchSentHeader.GetComponent<UISprite>().height, this.m_ScreenCameras[0]);
            if (this.mCurrentTutorial != null) {
                this.mCurrentTutorial.OnActionTriggered += OnChallengeSentTutorialAction;
            }
        }
    }


    private void OnNewGameButtonClick() {
        // Unsubscribes first, then runs the normal click path, which still returns early if a
        // tutorial is flagged as in progress.
        mCurrentTutorial.OnActionTriggered -= OnNewGameButtonClick;
        AudioManager.Instance.PlaySound(ESoundId.GenericClick);
        OnNewGameButtonClicked(TypedView.m_NewGameButton.gameObject);
        this.mCurrentTutorial = null;
    }

    private void OnChallengeReceivedTutorialAction() {
        // The type check guards the cast below, and the handler removes itself so it runs once.
        if (this.mCurrentTutorial is MatchReceivedTutorial) {
            this.mCurrentTutorial.OnActionTriggered -= OnChallengeReceivedTutorialAction;
            AudioManager.Instance.PlaySound(ESoundId.ClickMatch);
            // Goes through the public LaunchChallenge, so the in-progress gate and template update
            // still apply.
            this.LaunchChallenge(((MatchReceivedTutorial)this.mCurrentTutorial).GetChallengeEntry());
            this.mCurrentTutorial = null;
        }
    }

    private void OnChallengeSentTutorialAction() {
        if (this.mCurrentTutorial is MatchSentTutorial) {
            this.mCurrentTutorial.OnActionTriggered -= OnChallengeSentTutorialAction;
            AudioManager.Instance.PlaySound(ESoundId.MenuSlide);

            this.mCurrentTutorial = null;
            // The Sent tutorial opens tab B, while the Completed tutorial opens tab C.
            TypedView.OnDisplayTabB(this.gameObject);
        }
    }

    private void OnChallengeCompletedTutorialAction() {
        if (this.mCurrentTutorial is MatchCompletedTutorial) {
            this.mCurrentTutorial.OnActionTriggered -= OnChallengeCompletedTutorialAction;
            AudioManager.Instance.PlaySound(ESoundId.MenuSlide);

            this.mCurrentTutorial = null;
            TypedView.OnDisplayTabC(this.gameObject);
        }
    }

    public void CheckRematchTutorial() {
        // The in-progress flag is raised before the coroutine's one-second wait, so the gated user
        // actions return early until the coroutine clears it.
        if (MonoSingleton<FtueModule>.Instance.IsTutorialEnabled && !MonoSingleton<FtueModule>.Instance.IsTutorialCompleted(ETutorial.Rematch)) {
            MonoSingleton<FtueModule>.Instance.IsTutorialInProgress = true;
            StartCoroutine(this.StartRematchTutorial());
        }
    }

    private System.Collections.IEnumerator StartRematchTutorial() {
        yield return new WaitForSeconds(1);

        // TypedView is checked again after the wait; if it is null the setup is skipped and the
        // flag is still cleared at the end.
        if (TypedView != null) {

            int currentOpenedTab = TypedView.GetCurrentOpenTab;
            // Offered only while the Completed tab is open; otherwise the flag is cleared and the
            // coroutine ends.
            if(currentOpenedTab != (int)EUIMatchState.Completed) {
                MonoSingleton<FtueModule>.Instance.IsTutorialInProgress = false;
                yield break;
            }

            Logger.Log(ELogCategory.UI, "StartRematchTutorial", ELogLevel.Info);
            if (TypedView.m_CompletedChallengesScrollList != null) {
                List<UIScrollList.ChildData> challenges = TypedView.m_CompletedChallengesScrollList.Children;
                // At most SCROLL_LIST_COUNT items are scanned: with 10 completed challenges only
                // indices 0 to 3, with 2 only 0 and 1.
                for (int i = 0; i < Mathf.Min(challenges.Count, SCROLL_LIST_COUNT); i++) {
                    ChallengeCompletedListItem childModel = challenges[i].m_Model as ChallengeCompletedListItem;
                    if (childModel != null && childModel.m_RematchChallengeButton != null && childModel.m_RematchChallengeButton.gameObject != null) {
                        GameObject button = childModel.m_RematchChallengeButton.gameObject;
                        UISprite buttonBackground = button.GetChild("Background").GetComponent<UISprite>();
                        // Only an active button with a Background sprite qualifies; the highlight
                        // is 30 larger in each dimension, so a 200 by 80 sprite gives 230 by 110.
                        if (buttonBackground != null && button.activeSelf) {
                            this.mCurrentTutorial = MonoSingleton<FtueModule>.Instance.InitTutorialFromScreen(ETutorial.Rematch, button.transform.position, buttonBackground.width + 30,
                                buttonBackground.height + 30, this.m_ScreenCameras[(int)EUIMatchState.Completed]);
                            // If the tutorial could not be created the scan stops instead of
                            // trying later items.
                            if (this.mCurrentTutorial == null) {
                                break;
                            }
                            ((RematchTutorial)this.mCurrentTutorial).SetMainMenuController(this);
                            ((RematchTutorial)this.mCurrentTutorial).SetChallengeEntry(childModel.GetChallengeEntry());
                            ((RematchTutorial)this.mCurrentTutorial).IsCancellable(true);
                            this.mCurrentTutorial.OnActionTriggered += OnRematchTutorialAction;
                            this.mCurrentTutorial.SetButton(button);
                            // Stops after the first usable item, so at most one rematch tutorial
                            // is set up.
                            break;
                        }
                    }
                }
            }
        }


        // Runs on every path that reaches the end, including a null view or no usable item.
        MonoSingleton<FtueModule>.Instance.IsTutorialInProgress = false;
    }

    private void OnRematchTutorialAction() {
        // Sends through SendRematchChallenge for the entry the coroutine stored; that method's
        // in-progress gate passes because the coroutine cleared the flag after setup.
        if (this.mCurrentTutorial is RematchTutorial) {
            this.mCurrentTutorial.OnActionTriggered -= OnRematchTutorialAction;
            AudioManager.Instance.PlaySound(ESoundId.ClickMatch);
            this.SendRematchChallenge(((RematchTutorial)this.mCurrentTutorial).GetChallengeEntry());
            this.mCurrentTutorial = null;
        }
    }

    //-------------------------------------------------------------------------
    public void ScrollListReady() {
        // Each scroll list calls this once ready; the count goes 1, 2, 3, 4, and only the fourth
        // call runs CheckAvailableTutorial, provided tutorials are enabled at that moment.
        mScrollListReady++;
        if (mScrollListReady == SCROLL_LIST_COUNT && MonoSingleton<FtueModule>.Instance.IsTutorialEnabled) {
            CheckAvailableTutorial();
        }
    }

    public override bool ExecuteBackAction()
    {
        // Returns true when the back action closed the open panel and restored camera clicks,
        // false when the panel was closed and nothing was done here.
        if (m_LobbySlideInPanel.IsOpened)
        {
            m_LobbySlideInPanel.Toggle();
            TypedView.EnableCameraClicks();
            return true;
        }
        return false;
    }

    //-------------------------------------------------------------------------
    // USER INTERACTIONS
    //-------------------------------------------------------------------------

    public void OnSlideInPanelButtonClicked() {
        // Ignored while a tutorial is in progress; otherwise tutorials stay blocked while the
        // panel is open.
        if (MonoSingleton<FtueModule>.Instance.IsTutorialInProgress) {
            return;
        }
        MonoSingleton<FtueModule>.Instance.BlockTutorial = true;
        m_LobbySlideInPanel.Toggle();

        // IsOpened is read after Toggle, so it gives the new state: opening disables camera
        // clicks, closing re-enables them and lifts the tutorial block.
        if (m_LobbySlideInPanel.IsOpened) {
            TypedView.DisableCameraClicks();
        } else {
            TypedView.EnableCameraClicks();
            MonoSingleton<FtueModule>.Instance.BlockTutorial = false;
        }
    }

    public void OnNewGameButtonClicked(GameObject aGameObject) {
        if (MonoSingleton<FtueModule>.Instance.IsTutorialInProgress) {
            return;
        }
        MonoSingleton<FtueModule>.Instance.BlockTutorial = true;
        MonoSingleton<AppManager>.Instance.CustomerService.SendEvent("new_game_started");
        mPostTemplateUpdateAction = EPostTemplateUpdateAction.NewGame;
        UpdateTemplates();
    }

    private void UpdateTemplates() {
        // The basic waiter stays visible until OnTemplateUpdateComplete hides it.
        MonoSingleton<WaiterManager>.Instance.DisplayWaiter(EScreens.Waiter.BasicWaiter);
        // A new updater per request; its handler is attached before CheckForUpdates so a
        // completion raised during the call is still received.
        TemplateUpdater vTemplateUpdater = new TemplateUpdater();
        vTemplateUpdater.OnUpdateComplete += OnTemplateUpdateComplete;
        vTemplateUpdater.CheckForUpdates();
    }

    private void OnTemplateUpdateComplete(TemplateUpdater aTemplateUpdater) {
        aTemplateUpdater.OnUpdateComplete -= OnTemplateUpdateComplete;

        MonoSingleton<WaiterManager>.Instance.HideWaiter(EScreens.Waiter.BasicWaiter);

        // A failed update shows the generic error and performs none of the recorded actions.
        if (aTemplateUpdater.IsUpdateSuccessful) {
            switch (mPostTemplateUpdateAction) {
                case EPostTemplateUpdateAction.NewGame: {
                        // Changes to the lobby screen, passing the main menu screen as the second
                        // argument.
                        SlingoScreenManager.Instance.ChangeScreen(EScreens.Game.LobbyScreen, EScreens.Game.MainMenuScreen);
                        break;
                    }
                case EPostTemplateUpdateAction.LaunchChallenge: {
                        // The waiter was just hidden, so it is shown again while the challenge is
                        // accepted; OnChallengeReady hides it.
                        MonoSingleton<WaiterManager>.Instance.DisplayWaiter(EScreens.Waiter.BasicWaiter);
                        ChallengeModule.Instance.ChallengeFlowController.OnChallengeReady += OnChallengeReady;
                        ChallengeModule.Instance.ChallengeFlowController.AcceptChallenge(mPendingChallenge.ChallengeId);
                        break;
                    }
                case EPostTemplateUpdateAction.ClaimRewards: {
                        MonoSingleton<WaiterManager>.Instance.DisplayWaiter(EScreens.Waiter.BasicWaiter);
                        // Same accept call as the launch case, but completion goes to
                        // OnChallengeReadyToClaim, which opens the match result screen.
                        ChallengeModule.Instance.ChallengeFlowController.OnChallengeReady += OnChallengeReadyToClaim;
                        ChallengeModule.Instance.ChallengeFlowController.AcceptChallenge(mPendingChallenge.ChallengeId);
                        break;
                    }
                case EPostTemplateUpdateAction.Rematch: {
                        MonoSingleton<WaiterManager>.Instance.DisplayWaiter(EScreens.Waiter.BasicWaiter);
                        ChallengeModule.Instance.ChallengeFlowController.OnChallengeReady += OnChallengeReady;
                        // The opponent is the other side of the pending challenge: the receiver
                        // when the user sent it, otherwise the sender.
                        bool isUserSender = mPendingChallenge.IsUserSender(MonoSingleton<AuthenticationModule>.Instance.UserDatabaseId);
                        string opponentFacebookId = isUserSender ?mPendingChallenge.ReceiverFacebookId : mPendingChallenge.SenderFacebookId;
                        // Without an opponent Facebook id a random challenge aimed at the
                        // opponent's user id is created; with one, the player is cached with two
                        // empty strings, given the entry's opponent experience, and challenged as
                        // a friend.
                        if(String.IsNullOrEmpty(opponentFacebookId)) {
                            RandomChallengeFlowData randomChallengeFlowData = new RandomChallengeFlowData();
                            randomChallengeFlowData.SpecificUserId = isUserSender?mPendingChallenge.ReceiverId : mPendingChallenge.SenderId;
                            ChallengeModule.Instance.ChallengeFlowController.CreateRandomChallenge(randomChallengeFlowData);
                        } else {
                            FacebookPlayer opponent = MonoSingleton<FacebookModule>.Instance.CacheFacebookPlayer(opponentFacebookId, string.Empty, string.Empty);
                            opponent.Experience = mPendingChallenge.OpponentExperience;
                            ChallengeModule.Instance.ChallengeFlowController.CreateFriendChallenge(opponentFacebookId);
                        }

                        break;
                    }
                case EPostTemplateUpdateAction.ClaimDailyReward: {

                        // Camera clicks are disabled before the claim, and the result reaches
                        // OnDailyRewardClaimed through a one-shot subscription.
                        TypedView.DisableCameraClicks();
                        TypedModel.OnDailyRewardResult += OnDailyRewardClaimed;
                        TypedModel.ClaimDailyReward();
                        break;
                    }
            }
        } else {
            MonoSingleton<PopupManager>.Instance.DisplayGenericError();
        }
    }

    public void OnDailyRewardClaimFinished() {
        // Shows the daily-reward interstitial at once if loaded; otherwise waits for the next
        // interstitial-ready event, whichever interstitial raised it, and shows the daily-reward
        // one then.
        if (MonoSingleton<AdModule>.Instance.AdMob.IsInterstitialReady(EAdMobRequestType.DailyRewardClaim)) {
            MonoSingleton<AdModule>.Instance.AdMob.ShowInterstitial(EAdMobRequestType.DailyRewardClaim);
        } else {
            MonoSingleton<AdModule>.Instance.AdMob.OnInterstitialReady += OnClaimRewardInterstitialReady;
        }
    }

    private void OnClaimRewardInterstitialReady(Thanos.Ads.Interstitial interstitial) {
        // Unsubscribes first so one claim leads to at most one interstitial from this handler.
        MonoSingleton<AdModule>.Instance.AdMob.OnInterstitialReady -= OnClaimRewardInterstitialReady;
        MonoSingleton<AdModule>.Instance.AdMob.ShowInterstitial(EAdMobRequestType.DailyRewardClaim);
    }

    public void LaunchChallenge(ChallengeEntry aChallengeEntry) {
        if (MonoSingleton<FtueModule>.Instance.IsTutorialInProgress) {
            return;
        }
        // Same gate as the other user actions; the entry is kept until the template update
        // finishes.
        MonoSingleton<FtueModule>.Instance.BlockTutorial = true;
        mPostTemplateUpdateAction = EPostTemplateUpdateAction.LaunchChallenge;
        mPendingChallenge = aChallengeEntry;
        UpdateTemplates();
    }

    /// <summary>
    /// Shared by the launch and rematch cases of OnTemplateUpdateComplete.
    /// </summary>
    private void OnChallengeReady(EChallengeErrorCode aErrorCode) {
        ChallengeModule.Instance.ChallengeFlowController.OnChallengeReady -= OnChallengeReady;
        MonoSingleton<WaiterManager>.Instance.HideWaiter(EScreens.Waiter.BasicWaiter);

        // A cancelled challenge only hides the waiter; any other failure shows the generic error.
        if (aErrorCode == EChallengeErrorCode.Success) {
            ChallengeModule.Instance.ChallengeFlowController.LaunchChallenge(EScreens.Game.MainMenuScreen);
        } else if(aErrorCode != EChallengeErrorCode.Cancelled) {
            MonoSingleton<PopupManager>.Instance.DisplayGenericError();
        } 
    }

    public void ClaimDailyReward() {
        if (MonoSingleton<FtueModule>.Instance.IsTutorialInProgress) {
            return;
        }
        MonoSingleton<FtueModule>.Instance.BlockTutorial = true;
        mPostTemplateUpdateAction = EPostTemplateUpdateAction.ClaimDailyReward;
        UpdateTemplates();
    }

    private void OnDailyRewardClaimed(EProfileErrorCode aResult) {
        this.TypedModel.OnDailyRewardResult -= OnDailyRewardClaimed;

        // Success and already-claimed both refresh the daily-reward content, the latter also
        // disabling camera clicks again; other results change nothing here.
        if (aResult == EProfileErrorCode.Success) {
            TypedView.UpdateDailyRewardContent();
        }

        if (aResult == EProfileErrorCode.DailyRewardAlreadyClaim) {
            TypedView.UpdateDailyRewardContent();
            TypedView.DisableCameraClicks();
        }
    }

    public void ClaimChallengeRewards(ChallengeEntry aChallengeEntry) {
        if (MonoSingleton<FtueModule>.Instance.IsTutorialInProgress) {
            return;
        }
        MonoSingleton<FtueModule>.Instance.BlockTutorial = true;
        mPostTemplateUpdateAction = EPostTemplateUpdateAction.ClaimRewards;
        mPendingChallenge = aChallengeEntry;
        UpdateTemplates();
    }

    private void OnChallengeReadyToClaim(EChallengeErrorCode aErrorCode) {
        MonoSingleton<WaiterManager>.Instance.HideWaiter(EScreens.Waiter.BasicWaiter);
        ChallengeModule.Instance.ChallengeFlowController.OnChallengeReady -= OnChallengeReadyToClaim;

        // Unlike OnChallengeReady, a cancelled result counts as an error here.
        if (aErrorCode == EChallengeErrorCode.Success) {
            SlingoScreenManager.Instance.ChangeScreen(EScreens.Game.MatchResultScreen);
        } else {
            MonoSingleton<PopupManager>.Instance.DisplayGenericError();
        }
    }

    public void ForfeitChallenge(ChallengeEntry aChallengeEntry) {
        // Show confirmation popup.
        ConfirmationPopupData vPopupData = new ConfirmationPopupData();
        vPopupData.ButtonCancelLocalizationId = EGeneralStringId.GetLocalizationId(EGeneralStringId.GENERAL_CANCEL);
        vPopupData.ButtonOkayLocalizationId = EGeneralStringId.GetLocalizationId(EGeneralStringId.GENERAL_OKAY);
        vPopupData.MessageLocalizationId = EPopupStringId.GetLocalizationId(EPopupStringId.POPUP_LABEL_FORFEITTEXT);
        vPopupData.TitleLocalizationId = EPopupStringId.GetLocalizationId(EPopupStringId.POPUP_TITLE_FORFEIT);

        // The lambda captures the entry so the close callback knows which challenge to forfeit.
        vPopupData.PopupClosedCallback = (EPopupResult aPopupResult) => {
            OnForfeitChallengeConfirmationPopupClosed(aPopupResult, aChallengeEntry);
        };

        MonoSingleton<PopupManager>.Instance.ShowPopup(vPopupData);
    }

    private void OnForfeitChallengeConfirmationPopupClosed(EPopupResult aPopupResult, ChallengeEntry aChallengeEntry) {
        // Only the Okay result proceeds; any other close leaves the challenge untouched.
        if (aPopupResult == EPopupResult.Okay) {
            MonoSingleton<WaiterManager>.Instance.DisplayWaiter(EScreens.Waiter.BasicWaiter);
            ChallengeModule.Instance.OnChallengeForfeited += OnChallengeForfeited;
            ChallengeModule.Instance.ForfeitChallenge(aChallengeEntry.ChallengeId);
        }
    }

    /// <summary>
    /// Virtual, so a subclass can change the follow-up; success needs no action here and failure
    /// shows the generic error.
    /// </summary>
    protected virtual void OnChallengeForfeited(EChallengeErrorCode aErrorCode) {
        MonoSingleton<WaiterManager>.Instance.HideWaiter(EScreens.Waiter.BasicWaiter);
        ChallengeModule.Instance.OnChallengeForfeited -= OnChallengeForfeited;

        if (aErrorCode == EChallengeErrorCode.Success) {
        } else {
            MonoSingleton<PopupManager>.Instance.DisplayGenericError();
        }
    }

    /// <summary>
    /// Called by the rematch tutorial and directly; the Rematch case of OnTemplateUpdateComplete
    /// builds the new challenge.
    /// </summary>
    public void SendRematchChallenge(ChallengeEntry aChallengeEntry) {
        if (MonoSingleton<FtueModule>.Instance.IsTutorialInProgress) {
            return;
        }
        MonoSingleton<FtueModule>.Instance.BlockTutorial = true;
        mPostTemplateUpdateAction = EPostTemplateUpdateAction.Rematch;
        mPendingChallenge = aChallengeEntry;
        UpdateTemplates();
    }

    /// <summary>
    /// Unlike the other challenge actions, delete and forfeit skip the in-progress gate and the
    /// template update and call the challenge module directly.
    /// </summary>
    public void DeleteChallenge(ChallengeEntry aChallengeEntry) {
        int challengeId = aChallengeEntry.ChallengeId;

        MonoSingleton<WaiterManager>.Instance.DisplayWaiter(EScreens.Waiter.BasicWaiter);

        ChallengeModule.Instance.OnChallengeDeleted += OnChallengeDeleted;
        // The handler is attached before the call so its completion is not missed.
        ChallengeModule.Instance.DeleteOrHideChallenge(challengeId);
    }

    private void OnChallengeDeleted(EChallengeErrorCode aErrorCode, ChallengeEntry aDeletedChallenge) {
        MonoSingleton<WaiterManager>.Instance.HideWaiter(EScreens.Waiter.BasicWaiter);
        ChallengeModule.Instance.OnChallengeDeleted -= OnChallengeDeleted;

        // On success the model rebuilds its challenge entries with true, whereas the resume
        // refresh passes false.
        if (aErrorCode == EChallengeErrorCode.Success) {
            TypedModel.UpdateChallengeEntries(true);
        } else {
            MonoSingleton<PopupManager>.Instance.DisplayGenericError();
        }
    }

    //-------------------------------------------------------------------------
    // INTERNAL CLASSES
    //-------------------------------------------------------------------------

    private enum EPostTemplateUpdateAction : byte {
        /// <summary>
        /// Each value selects one case of OnTemplateUpdateComplete's switch; a value with no case
        /// would do nothing after a successful update.
        /// </summary>
        NewGame,
        LaunchChallenge,
        ClaimRewards,
        Rematch,
        ClaimDailyReward
    }
}
