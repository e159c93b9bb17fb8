/*
 * Runs the game's main menu screen. It turns a MainMenuModel into four collapsible lists
 * (challenges received, sent and completed, plus a daily reward), a ranking and leaderboard-prize
 * panel, and a two-page area that changes page on horizontal swipes. The model arrives through
 * OnModelInitialized, then OnModelReady and OnModelUpdated; both of the latter run UpdateDisplay,
 * which rebuilds every list, refreshes ranks and prizes, picks the tab to open, and may chain a
 * weekly-stats popup into a leaderboard-reward popup. Only one list is expanded at a time: the
 * open tab's delimiter sprite, arrow and camera sit in shared fields, and the static mTabToOpen
 * remembers the tab number. Clicks and challenge actions go to MainMenuController, and touch input
 * is polled through the UpdateManager registration made in OnAwake and removed in Destroy.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using allalor.localization.driver;
using allalor.common.patterns;
using com.garrarel.slingo.templates;
using com.garrarel.snowstorm.template;

using BelmeZa;
using ObreVik;

public class MainMenuView: BaseGameView, IChallengeScrollListHandler, IUpdatable
{
    /// <summary>
    /// Horizontal step applied to the page container per swipe. SwipeLeft subtracts it from
    /// mCurrentPosition and SwipeRight adds it, so page n is reached at a local x of -1500 * n
    /// (page 1 at -1500).
    /// </summary>
    public static float DISTANCE_BETWEEN_PAGE = 1500f;
    /// <summary>
    /// Upper bound for page swipes: the swipe handlers stop at index NUMBER_PAGE - 1, and
    /// OnSwipeComplete and UpdatePageIndicator use it to find neighbours. m_ListPage and
    /// m_ListPageIndicator need at least this many entries.
    /// </summary>
    public static int NUMBER_PAGE = 2;

    /// <summary>
    /// Filled by SetCrossPromo from the object handed in, then reparented under _crossPromoAnchor
    /// and kept hidden.
    /// </summary>
    [Header("Cross Promo")]
    CrossPromoHandler _crossPromo;
    [SerializeField]
    private Transform _crossPromoAnchor;


    /// <summary>
    /// Tab that UpdateDisplay opens: 1 received, 2 sent, 3 completed, 4 daily reward, 0 none. It is
    /// static, so the value outlives this instance and a later main menu view reopens the same tab.
    /// The DisplayTab methods write it, and they reset it to 0 when the user closes the open tab.
    /// </summary>
    public static int mTabToOpen;

    [Header("Inspector Members")]
    /// <summary>
    /// The whole interface.
    /// </summary>
    public GameObject m_ContentContainer;

    /// <summary>
    /// The image we use to cover the game screen.
    /// </summary>
    public GameBlocker m_GameScreenBlocker;  
    
    /// Ringo waiter
    public UIWidget m_RingoWaiter;

    /// <summary>
    /// The new game button.
    /// </summary>
    public LabelButton m_NewGameButton;
    
    /// <summary>
    /// The label encouraging the player to play the next turn.
    /// </summary>
    public UILabel m_MatchReceivedTitleLabel;
    /// <summary>
    /// Shows the received-challenge count formatted by LocalizationUtil. Its container is hidden by
    /// UpdateChallengeList whenever the list is empty.
    /// </summary>
    public UILabel m_MatchReceivedQuantityLabel;
    /// <summary>
    /// Filler text that UpdateCountLabelTexts sets only when there are no received challenges, and
    /// blanks otherwise.
    /// </summary>
    public UILabel m_NoMatchReceivedLabel;
    public UISprite m_MatchReceivedQuantityContainer;
    /// <summary>
    /// The label explaining that it is the adversary turn.
    /// </summary>
    public UILabel m_MatchSentTitleLabel;
    /// <summary>
    /// Filler text that UpdateCountLabelTexts sets only when the sent list is empty.
    /// </summary>
    public UILabel m_NoMatchSentLabel;

    
    /// <summary>
    /// The label informing the player that the following turn results are available.
    /// </summary>
    public UILabel m_MatchCompletedTitleLabel;
    /// <summary>
    /// Completed-challenge count, shown or hidden together with its container in the same way as
    /// the received count.
    /// </summary>
    public UILabel m_MatchCompletedQuantityLabel;
    /// <summary>
    /// Filler text that UpdateCountLabelTexts sets only when the completed list is empty.
    /// </summary>
    public UILabel m_NoMatchCompletedLabel;
    public UISprite m_MatchCompletedQuantityContainer;
    
    /// <summary>
    /// Title of the daily reward tab, filled by Localize.
    /// </summary>
    public UILabel m_DailyRewardTitleLabel;
    /// <summary>
    /// UpdateDailyRewardContent enables this label and its container only while a daily reward is
    /// ready.
    /// </summary>
    public UILabel m_DailyRewardQuantityLabel;
    public UISprite m_DailyRewardQuantityContainer;

    /// <summary>
    /// The "Your turn!" scroll list
    /// </summary>
    public SlingoUIScrollList m_ReceivedChallengesScrollList;

    /// <summary>
    /// The data to use when creating the content of the "Your turn!" scroll list
    /// </summary>
    public RData m_ChallengeReceivedItemRData;

    /// <summary>
    /// The "Waiting for" scroll list
    /// </summary>
    public SlingoUIScrollList m_SentChallengesScrollList;

    /// <summary>
    /// The data to use when creating the content of the "Waiting for" scroll list
    /// </summary>
    public RData m_ChallengeSentItemRData;

    /// <summary>
    /// The "Result" scroll list
    /// </summary>
    public SlingoUIScrollList m_CompletedChallengesScrollList;

    /// <summary>
    /// The data to use when creating the content of the "Result" scroll list
    /// </summary>
    public RData m_ChallengeCompletedItemRData;

    /// <summary>
    /// The "Daily reward" scroll list
    /// </summary>
    public SlingoUIScrollList m_DailyRewardScrollList;

    /// <summary>
    /// The data to use when creating the content of the "Daily reward" scroll list
    /// </summary>
    public RData m_DailyRewardItemRData;

    public UISprite m_MatchSentHeader;
    public UISprite m_MatchReceivedHeader;
    public UISprite m_MatchCompletedHeader;
    public UISprite m_DailyRewardHeader;

    /// <summary>
    /// Each tab's delimiter sprite. Its bottomAnchor.absolute is tweened to open or close that
    /// tab's list, and the sprite also identifies the open tab in mCurrentScrollList. The
    /// leaderboard container is anchored to D's delimiter while the daily reward tab shows, and to
    /// C's otherwise.
    /// </summary>
    public UISprite m_ScrollListADelimiter;
    public UISprite m_ScrollListBDelimiter;
    public UISprite m_ScrollListCDelimiter;
    public UISprite m_ScrollListDDelimiter;

    /// <summary>
    /// Click target for tab A (wired in RegisterEvents). The arrow is turned to -90 degrees when
    /// the tab opens, back to 0 when it closes, and hidden while the received list is empty.
    /// </summary>
    public UIWidget m_HitZoneTabA;
    public UIWidget m_ArrowTabA;

    public UIWidget m_HitZoneTabB;
    public UIWidget m_ArrowTabB;

    public UIWidget m_HitZoneTabC;
    public UIWidget m_ArrowTabC;

    public UIWidget m_HitZoneTabD;
    public UIWidget m_ArrowTabD;

    /// <summary>
    /// Shared viewport corners given to the three challenge lists before InitScrollList. Each
    /// list's ready callback then swaps in its own corner pair declared below.
    /// </summary>
    public Transform m_TargetTopLeftTransform;
    public Transform m_TargetBottomRightTransform;

    public Transform m_ReceivedTopLeftTransform;
    public Transform m_ReceivedBottomRightTransform;

    public Transform m_SentTopLeftTransform;
    public Transform m_SentBottomRightTransform;

    public Transform m_CompletedTopLeftTransform;
    public Transform m_CompletedBottomRightTransform;

    /// <summary>
    /// Viewport corners for the daily reward list during InitScrollList.
    /// OnDailyRewardScrollListReady replaces them with the pair that follows.
    /// </summary>
    public Transform m_DailyRewardTargetTopLeftTransform;
    public Transform m_DailyRewardTargetBottomRightTransform;

    public Transform m_DailyRewardTopLeftTransform;
    public Transform m_DailyRewardBottomRightTransform;

    /// <summary>
    /// Re-anchored by UpdateDailyRewardContent and RemoveDailyRewardMenu so that it follows the
    /// lowest visible delimiter.
    /// </summary>
    public UIWidget m_LeaderboardContainer;

    public UILabel m_ThisWeekTitle;
    public UILabel m_LastWeekTitle;

    public UILabel m_ThisWeekLeaderboardName;
    public UILabel m_LastWeekLeaderboardName;

    public UILabel m_ThisWeekPosition;
    public UILabel m_LastWeekPosition;

    public UILabel m_ThisWeekTotalPlayer;
    public UILabel m_LastWeekTotalPlayer;

    public UILabel m_AllTimeHighscoreTitle;
    public UILabel m_AllTimeHighscore;

    public UILabel m_ThisWeekHighScoreTitle;
    public UILabel m_ThisWeekHighScore;

    public UILabel m_LastWeekHighScoreTitle;
    public UILabel m_LastWeekHighScore;

    /// <summary>
    /// UpdateRanking shows exactly one of these arrows, and only when both this week's and last
    /// week's world rank are known.
    /// </summary>
    public GameObject m_ArrowUpAnimation;
    public GameObject m_ArrowDownAnimation;

    public UILabel m_TitleLabel;
    /// <summary>
    /// Filled by GetDaysLeft from the localized template in mDayLeftLabelText.
    /// </summary>
    public UILabel m_DaysLeft;

    public UILabel m_ChampionLabel;
    public UILabel m_ChampionTrophyLabel;
    public UILabel m_ChampionPrice;

    public UILabel m_GoldLabel;
    public UILabel m_GoldPrice;

    public UILabel m_SilverLabel;
    public UILabel m_SilverPrice;

    public UILabel m_BronzeLabel;
    public UILabel m_BronzePrice;

    public UILabel m_UserRanking;
    public UISprite m_UserRankBackground;
    /// <summary>
    /// Shows the player's picture, with the user level passed in as formatted text by
    /// UpdateOpenLeaderboard.
    /// </summary>
    public ProfilePicture m_UserPicture;
    public UILabel m_UserName;
    public UILabel m_UserScore;

    /// <summary>
    /// Container moved by the swipe tweens. Pages in m_ListPage are active only while they are
    /// shown or sliding in. m_ListPageIndicator holds one sprite per page, restyled by
    /// UpdatePageIndicator.
    /// </summary>
    public Transform m_Pages;
    public List<UIWidget> m_ListPage;
    public List<UISprite> m_ListPageIndicator;

    /// <summary>
    /// Background collider whose press starts a swipe through OnBackgroundPressed.
    /// </summary>
    public UnityEngine.BoxCollider m_Collider;



    /// <summary>
    /// Set by OnModelInitialized with an "as" cast, so it is null if the model has another type.
    /// UpdateDisplay and the tab methods dereference it without checking.
    /// </summary>
    private MainMenuModel mModel = null;
    /// <summary>
    /// True only from OnModelReady until UpdateDisplay has chosen a tab. While true,
    /// ExpandScrollList jumps straight to the final size with no tween or sound, so only the first
    /// display appears already open.
    /// </summary>
    private bool mIsInitialExpand;

    private const string UNKNOWN_RANK_STRING = "";

    /// <summary>
    /// Delimiter sprite of the currently expanded tab, or null when none is open. The DisplayTab
    /// methods compare it to decide whether a click opens or closes a tab. mCurrentArrow and
    /// mCurrentCamera always belong to the same tab.
    /// </summary>
    private UISprite mCurrentScrollList;
    private UIWidget mCurrentArrow;
    /// <summary>
    /// Camera of the expanded list. The scroll-list ready callbacks disable any list camera that is
    /// not this one, so only the open list renders.
    /// </summary>
    private Camera mCurrentCamera;
    /// <summary>
    /// UpdateRanking assigns World to this just before its switch.
    /// </summary>
    private ELeaderboardType mCurrentLeaderboard;

    /// <summary>
    /// Placeholder inside the localized days-left text. GetDaysLeft replaces it with the day count.
    /// </summary>
    private const string DAY_LEFT_REPLACEMENT_STRING = "[timelefttillreset]";
    /// <summary>
    /// Template filled by Localize. GetDaysLeft calls Replace on it, so Localize must have run
    /// before UpdateOpenLeaderboard.
    /// </summary>
    private string mDayLeftLabelText;

    private const string REWARDS_PREFABS_PATH = "Prefabs/Common/Rewards";
    private const string REWARDS_COINS_NAME = "CoinsReward";

    /// <summary>
    /// Set once the weekly-stats or leaderboard-reward popup is shown. While it is set,
    /// UpdateDisplay opens neither popup again.
    /// </summary>
    private bool mIsPopupOpen;

    /// <summary>
    /// Last sampled pointer position. Each new sample is compared against it, so the swipe delta is
    /// measured per sample rather than from the start of the drag.
    /// </summary>
    protected Vector3 mTouchPosition;
    /// <summary>
    /// True from a background press until one page change or the release. Clearing it on a page
    /// change limits each drag to at most one page turn.
    /// </summary>
    protected bool mIsSwiping;
    /// <summary>
    /// True while the page tween runs, from SwipeLeft or SwipeRight until OnSwipeComplete.
    /// OnBackgroundPressed ignores presses during that time.
    /// </summary>
    protected bool mIsSwipeInProgress;
    /// <summary>
    /// Target local position of m_Pages. It is updated as soon as a tween starts, so the next swipe
    /// builds on the final position rather than the position in mid-tween.
    /// </summary>
    protected Vector3 mCurrentPosition;
    /// <summary>
    /// Index of the shown page, kept between 0 and NUMBER_PAGE - 1 by the swipe checks.
    /// </summary>
    protected int mCurrentPage;

    /// <summary>
    /// Sprite names UpdatePageIndicator swaps between the current page's indicator and its
    /// neighbours.
    /// </summary>
    private const string PAGE_INDICATOR_ON = "img_currentPageNav";
    private const string PAGE_INDICATOR_OFF = "img_otherPageNav";

    /// <summary>
    /// When true, DisplayLeaderboardReward shows its popup even when the player has no reward, and
    /// with a prize amount of 100.
    /// </summary>
    public bool mCheatAllowRewardPopup;

    /// <summary>
    /// Payload attached to each scroll-list row. It pairs the challenge with the view that handles
    /// its actions; the daily reward row passes a null ChallengeEntry.
    /// </summary>
    public class ScrollListItemData
    {
        public readonly ChallengeEntry ChallengeEntry;
        public readonly IChallengeScrollListHandler Handler; 

        public ScrollListItemData(ChallengeEntry aChallengeEntry, IChallengeScrollListHandler aHandler)
        {
            ChallengeEntry = aChallengeEntry;
            Handler = aHandler;
        }
    }

    /// <summary>
    /// Undoes OnAwake, then empties every list and releases the scene references so the view holds
    /// nothing after teardown.
    /// </summary>
    protected override void Destroy()
    {
        // Each removal mirrors one subscription in OnAwake, across four lists and two events.
        // Without them, the lists would keep calling into this destroyed view.
        m_SentChallengesScrollList.OnDraggingStarted -= OnScrollListDraggingStarted;
        m_ReceivedChallengesScrollList.OnDraggingStarted -= OnScrollListDraggingStarted;
        m_CompletedChallengesScrollList.OnDraggingStarted -= OnScrollListDraggingStarted;
        m_DailyRewardScrollList.OnDraggingStarted -= OnScrollListDraggingStarted;

        m_SentChallengesScrollList.OnDraggingStopped -= OnScrollListDraggingStopped;
        m_ReceivedChallengesScrollList.OnDraggingStopped -= OnScrollListDraggingStopped;
        m_CompletedChallengesScrollList.OnDraggingStopped -= OnScrollListDraggingStopped;
        m_DailyRewardScrollList.OnDraggingStopped -= OnScrollListDraggingStopped;

        // Clear on all four lists removes the rows built by UpdateChallengeList and
        // UpdateDailyReward.
        m_SentChallengesScrollList.Clear();
        m_ReceivedChallengesScrollList.Clear();
        m_CompletedChallengesScrollList.Clear();
        m_DailyRewardScrollList.Clear();

        m_ThisWeekTitle = null;
        m_LastWeekTitle = null;

        m_ThisWeekLeaderboardName = null;
        m_LastWeekLeaderboardName = null;

        m_ThisWeekPosition = null;
        m_LastWeekPosition = null;

        m_ThisWeekTotalPlayer = null;
        m_LastWeekTotalPlayer = null;

        m_AllTimeHighscoreTitle = null;
        m_AllTimeHighscore = null;

        m_ThisWeekHighScoreTitle = null;
        m_ThisWeekHighScore = null;

        m_LastWeekHighScoreTitle = null;
        m_LastWeekHighScore = null;

        m_ArrowUpAnimation = null;
        m_ArrowDownAnimation = null;

        m_TitleLabel = null;
        m_DaysLeft = null;

        m_ChampionLabel = null;
        m_ChampionTrophyLabel = null;
        m_ChampionPrice = null;

        m_GoldLabel = null;
        m_GoldPrice = null;

        m_SilverLabel = null;
        m_SilverPrice = null;

        m_BronzeLabel = null;
        m_BronzePrice = null;

        m_UserRanking = null;
        m_UserRankBackground = null;
        m_UserPicture = null;
        m_UserName = null;
        m_UserScore = null;

        m_Pages = null;

        // The lists are emptied before the fields are nulled, so anything else holding the same
        // list instance also sees it empty.
        m_ListPage.Clear();
        m_ListPage = null;

        m_ListPageIndicator.Clear();
        m_ListPageIndicator = null;

        m_Collider = null;

        // Matches the Register call in OnAwake; after this, the UpdateManager no longer calls
        // OnUpdate.
        MonoSingleton<UpdateManager>.Instance.Unregister(this);
    }

    /// <summary>
    /// Initializes the view.
    /// Called before Start(). Used to for example activate/desactivate gameObjects.
    /// </summary>
    protected override void OnAwake()
    {
        // Base initialization runs before the scroll-list events are attached.
        base.OnAwake();

        // Every list reports the start and end of a drag, so a row's swipe gesture can be blocked
        // while its list is being scrolled.
        m_SentChallengesScrollList.OnDraggingStarted += OnScrollListDraggingStarted;
        m_ReceivedChallengesScrollList.OnDraggingStarted += OnScrollListDraggingStarted;
        m_CompletedChallengesScrollList.OnDraggingStarted += OnScrollListDraggingStarted;
        m_DailyRewardScrollList.OnDraggingStarted += OnScrollListDraggingStarted;

        m_SentChallengesScrollList.OnDraggingStopped += OnScrollListDraggingStopped;
        m_ReceivedChallengesScrollList.OnDraggingStopped += OnScrollListDraggingStopped;
        m_CompletedChallengesScrollList.OnDraggingStopped += OnScrollListDraggingStopped;
        m_DailyRewardScrollList.OnDraggingStopped += OnScrollListDraggingStopped;

        // Registration with the UpdateManager is what causes OnUpdate, and therefore swipe
        // polling, to be called.
        MonoSingleton<UpdateManager>.Instance.Register(this);
    }


    public override void OnModelInitialized(BaseModel aModel)
    {
        // Only stores the model; nothing is displayed until OnModelReady.
        mModel = aModel as MainMenuModel;
    }

    public override void OnModelReady(BaseModel aModel)
    {
        // Makes the first UpdateDisplay open its tab without animation; UpdateDisplay clears the
        // flag again.
        mIsInitialExpand = true;
        UpdateDisplay();
    }

    public override void OnModelUpdated(BaseModel aModel)
    {
        UpdateDisplay();

        // Every model change also sends an interruption to the controller's lobby slide-in panel,
        // after the display is refreshed.
        TypedController.m_LobbySlideInPanel.OnInterruption();

    }

    /// <summary>
    /// Polls only the touch-based swipe handler.
    /// </summary>
    public void OnUpdate()
    {
        ManageSwipeTouches();
    }

    /// <summary>
    /// Mouse counterpart of ManageSwipeTouches, using the same 15-pixel threshold and page bounds.
    /// It reads the mouse button and position instead of the first touch.
    /// </summary>
    private void ManageSwipeClicks()
    {
        if (Input.GetMouseButton(0))
        {
            if (mIsSwiping)
            {
                Vector3 touchDelta = Input.mousePosition - mTouchPosition;
                mTouchPosition = Input.mousePosition;

                // A leftward move of more than 15 pixels since the last sample turns to the next
                // page, unless this is already the last page. For example, x going from 400 to 380
                // gives a delta of -20, which triggers SwipeLeft on page 0.
                if (touchDelta.x < -15f && mCurrentPage != NUMBER_PAGE - 1)
                {
                    mIsSwiping = false;
                    SwipeLeft();
                }
                else if (touchDelta.x > 15f && mCurrentPage != 0)
                {
                    mIsSwiping = false;
                    SwipeRight();
                }
            }
        }
        else if (Input.GetMouseButtonUp(0))
        {
            // Releasing the button ends the gesture even if no page change occurred.
            mIsSwiping = false;
        }
    }

    private void ManageSwipeTouches()
    {
        // With no touches nothing happens, and only the first touch is ever considered.
        if (Input.touches.Length == 0) { return; }

        Touch touch = Input.touches[0];

        // Only Moved samples update the reference position, so the delta covers the movement since
        // the previous moved sample.
        if (touch.phase == TouchPhase.Moved)
        {
            if (mIsSwiping)
            {
                Vector3 touchPosition = new Vector3(touch.position.x, touch.position.y, 0);

                Vector3 touchDelta = touchPosition - mTouchPosition;
                mTouchPosition = touchPosition;

                // Same rule as the mouse path: dragging left by more than 15 pixels goes to the
                // next page, dragging right goes to the previous one, and reaching either end
                // stops it.
                if (touchDelta.x < -15f && mCurrentPage != NUMBER_PAGE - 1)
                {
                    mIsSwiping = false;
                    SwipeLeft();
                }
                else if (touchDelta.x > 15f && mCurrentPage != 0)
                {
                    mIsSwiping = false;
                    SwipeRight();
                }
            }
        }
        else if (touch.phase == TouchPhase.Ended)
        {
            // Lifting the finger ends the gesture.
            mIsSwiping = false;
        }
    }

    /// <summary>
    /// Casts the base controller to this screen's controller. Every button, challenge action and
    /// ready callback below goes through it.
    /// </summary>
    private MainMenuController TypedController
    {
        get { return this.mController as MainMenuController; }
    }

    /// <summary>
    /// The UI is localized
    /// </summary>
    protected override void Localize()
    {
        // The first five texts go through the localizer with a localization id; the remaining ones
        // use EMainmenuStringId.GetString directly.
        m_NewGameButton.Label.text = ((ILocalizerManager)mLocalizer).GetString(EMainmenuStringId.GetLocalizationId(EMainmenuStringId.MAINMENU_BTN_NEWGAME));
        m_MatchSentTitleLabel.text = ((ILocalizerManager)mLocalizer).GetString(EMainmenuStringId.GetLocalizationId(EMainmenuStringId.MAINMENU_LABEL_MATCHSENT));
        m_MatchReceivedTitleLabel.text = ((ILocalizerManager)mLocalizer).GetString(EMainmenuStringId.GetLocalizationId(EMainmenuStringId.MAINMENU_LABEL_YOURTURN));
        m_MatchCompletedTitleLabel.text = ((ILocalizerManager)mLocalizer).GetString(EMainmenuStringId.GetLocalizationId(EMainmenuStringId.MAINMENU_LABEL_MATCHRESULT));
        m_DailyRewardTitleLabel.text = ((ILocalizerManager)mLocalizer).GetString(EMainmenuStringId.GetLocalizationId(EMainmenuStringId.MAINMENU_LABEL_DAILYREWARD));

        m_ThisWeekTitle.text = EMainmenuStringId.GetString(EMainmenuStringId.MAINMENU_THIS_WEEK_TITLE);
        m_LastWeekTitle.text = EMainmenuStringId.GetString(EMainmenuStringId.MAINMENU_LAST_WEEK_TITLE);

        m_AllTimeHighscoreTitle.text = EMainmenuStringId.GetString(EMainmenuStringId.MAINMENU_HIGHSCORE_TITLE);       
        m_ThisWeekHighScoreTitle.text = EMainmenuStringId.GetString(EMainmenuStringId.MAINMENU_THIS_WEEK_HIGHSCORE_TITLE);
        m_LastWeekHighScoreTitle.text = EMainmenuStringId.GetString(EMainmenuStringId.MAINMENU_LAST_WEEK_HIGHSCORE_TITLE);

        m_TitleLabel.text = EMainmenuStringId.GetString(EMainmenuStringId.MAINMENU_WORLD_PRIZE_TITLE);
        // Stored as a template rather than put in a label, because the day count is substituted
        // later by GetDaysLeft.
        mDayLeftLabelText = EMainmenuStringId.GetString(EMainmenuStringId.MAINMENU_WORLD_DAYS_LEFT);

        m_ChampionLabel.text = EMainmenuStringId.GetString(EMainmenuStringId.MAINMENU_WORLD_1ST_PLACE);
        // The trophy label shows first place, formatted as a rank.
        m_ChampionTrophyLabel.text = LocalizationUtil.FormatRank(1);

        m_ThisWeekLeaderboardName.text = EMainmenuStringId.GetString(EMainmenuStringId.MAINMENU_WORLD);
        m_LastWeekLeaderboardName.text = EMainmenuStringId.GetString(EMainmenuStringId.MAINMENU_WORLD);
    }

    /// <summary>
    /// Updates the UI
    /// </summary>
    private void UpdateDisplay()
    {
        // Update main menu display.
        Logger.Log(ELogCategory.UI, "Update main menu display", ELogLevel.Info);

        // Check whether the player is able to access the gameplay or leaderboard.
        if (!mModel.IsContentAccessible)
        {
            // When content is not accessible, an error popup with a retry button is shown and the
            // method returns. The content container stays hidden and the waiter set by OnStart
            // stays visible; the retry goes to OnContentNotAccessiblePopupClosed.
            GenericMessagePopupData genericMessagePopupData = new GenericMessagePopupData();

            genericMessagePopupData.TitleLocalizationId = EPopupStringId.GetLocalizationId(EPopupStringId.POPUP_TITLE_ERROR);
            genericMessagePopupData.MessageLocalizationId = EPopupStringId.GetLocalizationId(EPopupStringId.POPUP_LABEL_INTERRUPTMESSAGE1);
            genericMessagePopupData.ButtonLocalizationId = EPopupStringId.GetLocalizationId(EPopupStringId.POPUP_BTN_RETRY);
            genericMessagePopupData.PopupClosedCallback = OnContentNotAccessiblePopupClosed;

            MonoSingleton<PopupManager>.Instance.ShowPopup(genericMessagePopupData);

            return;
        }
        else
        {
            // Swaps the waiter shown since OnStart for the real content.
            m_ContentContainer.gameObject.SetActive(true);
            m_RingoWaiter.gameObject.SetActive(false);

            var profile = MonoSingleton<ProfileModule>.Instance.UserProfile;

            bool isFirstPlay = profile.IsInFirstPlay;

            // Only open daily reward tab if not in first play
            if (MonoSingleton<ProfileModule>.Instance.IsDailyRewardReady() && !isFirstPlay)
            {
                // The tab choices that follow run in order and later ones overwrite earlier ones,
                // so the daily reward tab has the lowest priority.
                mTabToOpen = 4;
            }

            // Tab 1 is forced when the app was opened from a challenge-received notification, or
            // when a first-time player already has received matches. The notification flag is
            // reset so that it is consumed only once.
            if (MonoSingleton<NotificationModule>.Instance.m_OpenFromChallengeReceiveNotification || (isFirstPlay && profile.MatchesReceived > 0))
            {
                Logger.Log(ELogCategory.Notification, "Force display tab 1", ELogLevel.Info);
                mTabToOpen = 1;
                MonoSingleton<NotificationModule>.Instance.m_OpenFromChallengeReceiveNotification = false;
            }

            // Checked last, so a result-ready notification wins over both earlier choices. For
            // example, with both notification flags set and a daily reward ready, tab 3 opens.
            if (MonoSingleton<NotificationModule>.Instance.m_OpenFromResultReadyNotification)
            {
                Logger.Log(ELogCategory.Notification, "Force display tab 3", ELogLevel.Info);
                mTabToOpen = 3;
                MonoSingleton<NotificationModule>.Instance.m_OpenFromResultReadyNotification = false;
            }

            // Only the challenge tabs (1 to 3) close every slide-in tab and fold the lobby panel;
            // opening the daily reward tab leaves them as they are.
            if (mTabToOpen > 0 && mTabToOpen <= 3)
            {
                MonoSingleton<SlideInManager>.Instance.CloseAllSlideTabs();

                if (TypedController.m_LobbySlideInPanel.IsOpened)
                {
                    TypedController.m_LobbySlideInPanel.Toggle();
                }
            }
            // Tabs are force-opened, so a tab that is already open stays open instead of toggling
            // shut. A value of 0 leaves the tabs untouched.
            switch (mTabToOpen)
            {
                case 1:
                    DisplayTabA(true);
                    break;
                case 2:
                    DisplayTabB(true);
                    break;
                case 3:
                    DisplayTabC(true);
                    break;
                case 4:
                    DisplayTabD(true);
                    break;
            }

            // From now on, expanding a tab animates.
            mIsInitialExpand = false;

            MonoSingleton<AudioManager>.Instance.PlaySound(ESoundId.MenuSlide);

            m_SentChallengesScrollList.Clear();

            // Rebuilds all four lists; any empty list is collapsed along the way.
            UpdateChallengeList();
            UpdateRanking();
            UpdateOpenLeaderboard();

            // The weekly-stats popup takes precedence, and its close callback is
            // DisplayLeaderboardReward, so the reward popup follows it. Returning because a
            // tutorial is in progress also skips the badge-count update at the end.
            if (MonoSingleton<ProfileModule>.Instance.WeeklyResults != null && !mIsPopupOpen)
            {
                if(MonoSingleton<FtueModule>.Instance.IsTutorialInProgress)
                {
                    return;
                }

                // Tutorials are blocked before the popup is shown.
                MonoSingleton<FtueModule>.Instance.BlockTutorial = true;
                DisplayWeeklyStatsPopup();
            }
            else if (MonoSingleton<ProfileModule>.Instance.UserProfile.LeaderboardRingoReward > 0 && !mIsPopupOpen)
            {
                if (MonoSingleton<FtueModule>.Instance.IsTutorialInProgress)
                {
                    return;
                }

                MonoSingleton<FtueModule>.Instance.BlockTutorial = true;
                DisplayLeaderboardReward(EPopupResult.Okay);
            }

            // Badge count is the number of received challenges, plus one if a daily reward is
            // ready. For example, 3 received challenges with a reward ready gives 4.
            int count = 0;

            if (MonoSingleton<ProfileModule>.Instance.IsDailyRewardReady())
            {
                count++;
            }

            MonoSingleton<NotificationModule>.Instance.UpdateBadgeCount(mModel.ReceivedChallengeList.Count + count);
        }
    }

    /// <summary>
    /// Only an Okay result retries the pending actions; any other result leaves the screen as it
    /// is.
    /// </summary>
    private void OnContentNotAccessiblePopupClosed(EPopupResult aPopupResult)
    {
        if (aPopupResult == EPopupResult.Okay)
        {
            mModel.RetryPendingActions();
        }
    }

    //! [LIFE CYCLE]
    protected override void OnStart()
    {
        // The content starts hidden behind the waiter until UpdateDisplay finds it accessible.
        m_ContentContainer.gameObject.SetActive(false);
        m_RingoWaiter.gameObject.SetActive(true);

        // The daily reward tab and its delimiter start hidden. UpdateDailyRewardContent shows them
        // once its list is ready and a reward can be claimed.
        m_HitZoneTabD.gameObject.SetActive(false);
        m_ScrollListDDelimiter.gameObject.SetActive(false);

        // The HUD's contextual drawer button calls the controller's slide-in panel handler.
        HUDOptions aHudOptions = new HUDOptions(TypedController.OnSlideInPanelButtonClicked, string.Empty, HUDOptions.EContextualButtonType.DrawerButton);
        InstantiateDefaultHUD(aHudOptions);

        Logger.Log(ELogCategory.Server, "JDOE:: CampaignModule.Instance.CurrentUnclaimedCampaignId: " + MonoSingleton<CampaignModule>.Instance.CurrentUnclaimedCampaignId, ELogLevel.Info);

        // An unclaimed campaign id triggers a claim. The completion handler is attached before the
        // claim starts, so a completion that arrives quickly is still caught.
        if (!string.IsNullOrEmpty(MonoSingleton<CampaignModule>.Instance.CurrentUnclaimedCampaignId))
        {
            MonoSingleton<CampaignModule>.Instance.OnCampaignClaimComplete += OnCampaignClaimComplete;
            MonoSingleton<CampaignModule>.Instance.ClaimCampaignReward(MonoSingleton<CampaignModule>.Instance.CurrentUnclaimedCampaignId, ESwrveDeeplinks.campaignid);
        }
    }
    //! [LIFE CYCLE]
    private void OnCampaignClaimComplete(bool aSuccess)
    {
        // The id is cleared whether aSuccess is true or false, so a later OnStart will not claim
        // it again. The handler also detaches itself, so it runs once per claim.
        MonoSingleton<CampaignModule>.Instance.CurrentUnclaimedCampaignId = string.Empty;

        Logger.Log(ELogCategory.Server, "JDOE:: OnCampaignClaimComplete", ELogLevel.Info);

        MonoSingleton<CampaignModule>.Instance.OnCampaignClaimComplete -= OnCampaignClaimComplete;
    }

    /// <summary>
    /// Set new texts and display data
    /// </summary>
    protected override void OnActiveLanguageChanged()
    {
        // Localize runs first because UpdateOpenLeaderboard reads the days-left template it sets.
        // The other calls re-format numbers and ranks for the new language.
        Localize();
        UpdateCountLabelTexts();
        UpdateRanking();
        UpdateOpenLeaderboard();
    }

    /// <summary>
    /// The challenge actions below only forward to the controller. The view passes itself as the
    /// handler inside each ScrollListItemData, so code holding that data can reach them.
    /// </summary>
    public void LaunchChallenge(ChallengeEntry aChallengeEntry)
    {
        TypedController.LaunchChallenge(aChallengeEntry);
    }

    public void ClaimChallengeRewards(ChallengeEntry aChallengeEntry)
    {
        TypedController.ClaimChallengeRewards(aChallengeEntry);
    }

    public void ForfeitChallenge(ChallengeEntry aChallengeEntry)
    {
        TypedController.ForfeitChallenge(aChallengeEntry);
    }

    public void SendRematchChallenge(ChallengeEntry aChallengeEntry)
    {
        TypedController.SendRematchChallenge(aChallengeEntry);
    }

    public void DeleteChallenge(ChallengeEntry aChallengeEntry)
    {
        TypedController.DeleteChallenge(aChallengeEntry);
    }
    
    /// <summary>
    /// Returns the static tab number: 0 for none, 1 to 4 for the open tab.
    /// </summary>
    public int GetCurrentOpenTab
    {
        get { return mTabToOpen; }
    }
        
    /// <summary>
    /// Re-enables input on all four list cameras; RemoveDailyRewardMenu calls this when it
    /// finishes.
    /// </summary>
    public void EnableCameraClicks()
    {
        m_ReceivedChallengesScrollList.m_Cam.GetComponent<UICamera>().AllowInputs = true;
        m_SentChallengesScrollList.m_Cam.GetComponent<UICamera>().AllowInputs = true;
        m_CompletedChallengesScrollList.m_Cam.GetComponent<UICamera>().AllowInputs = true;
        m_DailyRewardScrollList.m_Cam.GetComponent<UICamera>().AllowInputs = true;
    }
    /// <summary>
    /// Turns off input on the UICamera of every list, so no row can be clicked until
    /// EnableCameraClicks runs.
    /// </summary>
    public void DisableCameraClicks()
    {
        m_ReceivedChallengesScrollList.m_Cam.GetComponent<UICamera>().AllowInputs = false;
        m_SentChallengesScrollList.m_Cam.GetComponent<UICamera>().AllowInputs = false;
        m_CompletedChallengesScrollList.m_Cam.GetComponent<UICamera>().AllowInputs = false;
        m_DailyRewardScrollList.m_Cam.GetComponent<UICamera>().AllowInputs = false;
    }

    /// <summary>
    /// Searches only the sent list, comparing each row's info model by reference with the deleted
    /// entry, and removes the first match. If nothing matches, the index stays -1 and no row is
    /// removed.
    /// </summary>
    public void DeleteChallengeEntry(ChallengeEntry aDeletedChallengeEntry)
    {
        int DeletedChallengeEntryIndex = -1;

        List<UIScrollList.ChildData> childrenList = m_SentChallengesScrollList.Children;
        int aNumberOfChildren = childrenList.Count;

        for (int index = 0; index < aNumberOfChildren; index++)
        {
            if (childrenList[index].m_DataModel.m_InfoModel == aDeletedChallengeEntry)
            {
                DeletedChallengeEntryIndex = index;
                break;
            }
        }

        if (DeletedChallengeEntryIndex >= 0)
        {
            m_SentChallengesScrollList.RemoveEntry(DeletedChallengeEntryIndex);
        }
    }

    public void AddCompletedChallengeEntry(ChallengeEntry aAddedChallengeEntry)
    {
    }

    /// <summary>
    /// If the object has no CrossPromoHandler, any handler stored earlier is kept and placed under
    /// the anchor again.
    /// </summary>
    public void SetCrossPromo(GameObject go)
    {
        if (go.GetComponent<CrossPromoHandler>() != null)
        {
            _crossPromo = go.GetComponent<CrossPromoHandler>();
        }

        if (_crossPromo != null)
        {
            // Moves the handler under the anchor, puts it at the anchor's world position and hides
            // it; the NotificationModule then receives it for its promo button.
            _crossPromo.gameObject.ChangeParent(_crossPromoAnchor, false);
            _crossPromo.gameObject.transform.position = _crossPromoAnchor.position;
            _crossPromo.gameObject.SetActive(false);

            MonoSingleton<NotificationModule>.Instance.InitializeXPromoButton(_crossPromo);
        }
    }


    #region Challenge Scroll List

    /// <summary>
    /// Updates the challenge list.
    /// </summary>
    public void UpdateChallengeList()
    {
        // Set each scroll list viewport.
        m_ReceivedChallengesScrollList.ViewPort.topLeft = m_TargetTopLeftTransform;
        // Every challenge list first gets the shared target viewport. Its ready callback replaces
        // this with the list's own corners.
        m_ReceivedChallengesScrollList.ViewPort.bottomRight = m_TargetBottomRightTransform;

        m_SentChallengesScrollList.ViewPort.topLeft = m_TargetTopLeftTransform;
        m_SentChallengesScrollList.ViewPort.bottomRight = m_TargetBottomRightTransform;

        m_CompletedChallengesScrollList.ViewPort.topLeft = m_TargetTopLeftTransform;
        m_CompletedChallengesScrollList.ViewPort.bottomRight = m_TargetBottomRightTransform;

        List<DataModelScroll> dataModelsList = new List<DataModelScroll>();

        // Print all received challenges.
        List<ChallengeEntry> receivedChallengeList = mModel.ReceivedChallengeList;

        int numberOfReceivedChallenges = receivedChallengeList.Count;

        // A non-empty list shows its arrow and count. An empty one hides both and animates its
        // delimiter shut.
        if (numberOfReceivedChallenges > 0)
        {
            m_ArrowTabA.gameObject.SetActive(true);
            m_MatchReceivedQuantityContainer.gameObject.SetActive(true);
        }
        else
        {
            m_ArrowTabA.gameObject.SetActive(false);
            m_MatchReceivedQuantityContainer.gameObject.SetActive(false);

            // The collapse disables the list camera when its tween ends, and it plays the slide
            // sound.
            CollapseScrollList(m_ScrollListADelimiter, m_ReceivedChallengesScrollList.m_Cam);
        }

        // The count label is written even when it is zero, although its container is hidden in
        // that case.
        m_MatchReceivedQuantityLabel.text = LocalizationUtil.Format(numberOfReceivedChallenges);

        for (int challengeIndex = 0; challengeIndex < numberOfReceivedChallenges; challengeIndex++)
        {
            // Each challenge becomes one row built from the received-row data, carrying this view
            // as its action handler.
            dataModelsList.Add(new DataModelScroll(m_ChallengeReceivedItemRData, new ScrollListItemData(receivedChallengeList[challengeIndex], this)));
        }

        m_ReceivedChallengesScrollList.Clear();
        // Clearing first keeps rows from a previous update out of the new list.
        // OnReceivedScrollListReady runs once the list reports it is ready.
        m_ReceivedChallengesScrollList.InitScrollList(0, 8, dataModelsList, OnReceivedScrollListReady);

        // The same buffer is reused for the next list.
        dataModelsList.Clear();

        // Print all sent challenges.

        List<ChallengeEntry> sentChallengeList = mModel.SentChallengeList;

        int numberOfSentChallenges = sentChallengeList.Count;

        // The sent tab has no count container; only its arrow follows the count.
        if (numberOfSentChallenges > 0)
        {
            m_ArrowTabB.gameObject.SetActive(true);
        }
        else
        {
            m_ArrowTabB.gameObject.SetActive(false);
            CollapseScrollList(m_ScrollListBDelimiter, m_SentChallengesScrollList.m_Cam);
        }

        for (int challengeIndex = 0; challengeIndex < numberOfSentChallenges; challengeIndex++)
        {
            dataModelsList.Add(new DataModelScroll(m_ChallengeSentItemRData, new ScrollListItemData(sentChallengeList[challengeIndex], this)));
        }

        m_SentChallengesScrollList.Clear();
        // OnSentScrollListReady runs when this list is ready.
        m_SentChallengesScrollList.InitScrollList(0, 8, dataModelsList, OnSentScrollListReady);

        dataModelsList.Clear();

        // Print all complete challenges.
        List<ChallengeEntry> completedChallengeList = mModel.CompleteChallengeList;

        int numberOfCompleteChallenges = completedChallengeList.Count;

        // Set visibility of the completed match header.
        if (numberOfCompleteChallenges > 0)
        {
            // The completed tab shows its arrow and count only when there are results.
            m_ArrowTabC.gameObject.SetActive(true);
            m_MatchCompletedQuantityContainer.gameObject.SetActive(true);
        }
        else
        {
            m_ArrowTabC.gameObject.SetActive(false);
            m_MatchCompletedQuantityContainer.gameObject.SetActive(false);

            CollapseScrollList(m_ScrollListCDelimiter, m_CompletedChallengesScrollList.m_Cam);
        }

        m_MatchCompletedQuantityLabel.text = LocalizationUtil.Format(numberOfCompleteChallenges);

        for (int challengeIndex = 0; challengeIndex < numberOfCompleteChallenges; challengeIndex++)
        {
            dataModelsList.Add(new DataModelScroll(m_ChallengeCompletedItemRData, new ScrollListItemData(completedChallengeList[challengeIndex], this)));
        }

        m_CompletedChallengesScrollList.Clear();
        // OnCompletedScrollListReady runs when this list is ready.
        m_CompletedChallengesScrollList.InitScrollList(0, 8, dataModelsList, OnCompletedScrollListReady);

        // Daily reward
        UpdateDailyReward();

        // Filler texts follow the same three counts as the lists just built.
        UpdateCountLabelTexts();
    }

    /// <summary>
    /// Builds a one-row daily reward list whose row carries no challenge. Whether the tab is shown
    /// is decided later, in OnDailyRewardScrollListReady.
    /// </summary>
    private void UpdateDailyReward()
    {
        m_DailyRewardScrollList.ViewPort.topLeft = m_DailyRewardTargetTopLeftTransform;
        m_DailyRewardScrollList.ViewPort.bottomRight = m_DailyRewardTargetBottomRightTransform;

        List<DataModelScroll> dataModelsList = new List<DataModelScroll>();

        DataModelScroll dataModelsScroll = new DataModelScroll(m_DailyRewardItemRData, new ScrollListItemData(null, this));
        dataModelsList.Add(dataModelsScroll);

        m_DailyRewardScrollList.Clear();
        m_DailyRewardScrollList.InitScrollList(0, 1, dataModelsList, OnDailyRewardScrollListReady);
    }
    #endregion

    #region Update Ranking and Leaderboard
    /// <summary>
    /// Fills the three high scores, then this week's and last week's position and player total,
    /// then the up or down arrow.
    /// </summary>
    private void UpdateRanking()
    {
        m_AllTimeHighscore.text = LocalizationUtil.Format(MonoSingleton<ProfileModule>.Instance.UserProfile.AllTimeHighScore);
        m_LastWeekHighScore.text = LocalizationUtil.Format(MonoSingleton<ProfileModule>.Instance.UserProfile.LastWeekHighScore);
        m_ThisWeekHighScore.text = LocalizationUtil.Format(MonoSingleton<ProfileModule>.Instance.UserProfile.WeeklyHighScore);
        
        // The switch below therefore takes the World branch.
        mCurrentLeaderboard = ELeaderboardType.World;

        long? userRank;
        long totalPlayers;
        long? lastWeekUserRank;
        long lastWeekTotalPlayers;

        switch (mCurrentLeaderboard)
        {
            // For friends, both totals are TotalFriendsPlayers plus one.
            case ELeaderboardType.Friends:
                {
                    m_ThisWeekLeaderboardName.text = EMainmenuStringId.GetString(EMainmenuStringId.MAINMENU_FRIENDS);
                    m_LastWeekLeaderboardName.text = EMainmenuStringId.GetString(EMainmenuStringId.MAINMENU_FRIENDS);

                    userRank = mModel.UserFriendsRank;
                    totalPlayers = mModel.TotalFriendsPlayers + 1;

                    lastWeekUserRank = mModel.UserFriendsLastWeekRank;
                    lastWeekTotalPlayers = mModel.TotalFriendsPlayers + 1;
                    break;
                }
            case ELeaderboardType.World:
                {
                    m_ThisWeekLeaderboardName.text = EMainmenuStringId.GetString(EMainmenuStringId.MAINMENU_WORLD);
                    m_LastWeekLeaderboardName.text = EMainmenuStringId.GetString(EMainmenuStringId.MAINMENU_WORLD);

                    // World ranks come from the profile as nullable zero-based positions,
                    // alongside plain totals.
                    userRank = MonoSingleton<ProfileModule>.Instance.UserProfile.WorldRanking;
                    totalPlayers = MonoSingleton<ProfileModule>.Instance.UserProfile.WorldTotal;

                    lastWeekUserRank = MonoSingleton<ProfileModule>.Instance.UserProfile.LastWeekWorldRanking;
                    lastWeekTotalPlayers = MonoSingleton<ProfileModule>.Instance.UserProfile.LastWeekWorldTotal; 
                    break;
                }
            case ELeaderboardType.Country:
                {
                    string countryCode = MonoSingleton<ProfileModule>.Instance.UserProfile.CountryName;
                    m_ThisWeekLeaderboardName.text = FormatCountryName(countryCode);

                    countryCode = MonoSingleton<ProfileModule>.Instance.UserProfile.LastWeekCountryName;
                    m_LastWeekLeaderboardName.text = FormatCountryName(countryCode);

                    userRank = MonoSingleton<ProfileModule>.Instance.UserProfile.CountryRanking;
                    totalPlayers = MonoSingleton<ProfileModule>.Instance.UserProfile.CountryTotal;

                    lastWeekUserRank = MonoSingleton<ProfileModule>.Instance.UserProfile.LastWeekCountryRanking;
                    lastWeekTotalPlayers = MonoSingleton<ProfileModule>.Instance.UserProfile.LastWeekCountryTotal;
                    break;
                }
            default:
                {
                    string regionCode = MonoSingleton<ProfileModule>.Instance.UserProfile.RegionName;
                    m_ThisWeekLeaderboardName.text = FormatRegionName(regionCode);

                    regionCode = MonoSingleton<ProfileModule>.Instance.UserProfile.LastWeekRegionName;
                    m_LastWeekLeaderboardName.text = FormatRegionName(regionCode);

                    userRank = MonoSingleton<ProfileModule>.Instance.UserProfile.RegionRanking;
                    totalPlayers = MonoSingleton<ProfileModule>.Instance.UserProfile.RegionTotal;

                    lastWeekUserRank = MonoSingleton<ProfileModule>.Instance.UserProfile.LastWeekRegionRanking;
                    lastWeekTotalPlayers = MonoSingleton<ProfileModule>.Instance.UserProfile.LastWeekRegionTotal;                
                    break;
                }
        }

        // A position is shown only when the total is positive and the rank is known; otherwise
        // both labels are blanked. For example, a rank of 41 with 5000 players shows
        // FormatRank(42) and "/" followed by 5000 formatted.
        if (totalPlayers > 0 && userRank.HasValue)
        {
            m_ThisWeekPosition.text = LocalizationUtil.FormatRank(((int)userRank.Value) + 1);
            m_ThisWeekTotalPlayer.text = "/" + LocalizationUtil.Format(totalPlayers);
        }
        else
        {
            m_ThisWeekPosition.text = string.Empty;
            m_ThisWeekTotalPlayer.text = string.Empty;
        }
        if (lastWeekTotalPlayers > 0 && lastWeekUserRank.HasValue)
        {
            m_LastWeekPosition.text = LocalizationUtil.FormatRank(((int)lastWeekUserRank.Value) + 1);
            m_LastWeekTotalPlayer.text = "/" + LocalizationUtil.Format(lastWeekTotalPlayers);
        }
        else
        {
            m_LastWeekPosition.text = string.Empty;
            m_LastWeekTotalPlayer.text = string.Empty;
        }

        // The arrows change only when both ranks are known; otherwise they keep their previous
        // state. A larger rank number this week than last week (for example 9 against 4) means the
        // player dropped and shows the down arrow; an equal or smaller number shows the up arrow.
        if (userRank.HasValue && lastWeekUserRank.HasValue)
        {
            if (userRank.HasValue && lastWeekUserRank.HasValue && userRank > lastWeekUserRank)
            {
                m_ArrowDownAnimation.SetActive(true);
                m_ArrowUpAnimation.SetActive(false);
            }
            else
            {
                m_ArrowUpAnimation.SetActive(true);
                m_ArrowDownAnimation.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Uses the French country name when the localizer language is "fr" and the English name
    /// otherwise. A null or empty code falls back to the generic country label.
    /// </summary>
    private string FormatCountryName(string aCountryCode)
    {
        if (!string.IsNullOrEmpty(aCountryCode))
        {
            return ((ILocalizerManager)LocalizerManager.Instance).Language == "fr" ? ECountry.GetCountryFrench(aCountryCode) : ECountry.GetCountryEnglish(aCountryCode);
        }
        else
        {
            return EMainmenuStringId.GetString(EMainmenuStringId.MAINMENU_COUNTRY);
        }
    }

    /// <summary>
    /// Same rule as FormatCountryName, applied to region codes, with the generic region label as
    /// the fallback.
    /// </summary>
    private string FormatRegionName(string aRegionCode)
    {
        if (!string.IsNullOrEmpty(aRegionCode))
        {
            return ((ILocalizerManager)LocalizerManager.Instance).Language == "fr" ? ERegion.GetRegionFrench(aRegionCode) : ERegion.GetRegionEnglish(aRegionCode);
        }
        else
        {
            return EMainmenuStringId.GetString(EMainmenuStringId.MAINMENU_REGION);
        }
    }
    #endregion

    #region Update Open Leaderboard
    /// <summary>
    /// To be called when the user score is updated.
    /// </summary>
    private void UpdateOpenLeaderboard()
    {
        // Days-left text first, then the prize tiers read from the first LeaderboardConfig
        // template.
        m_DaysLeft.text = GetDaysLeft();

        // Champion shows only its reward, while gold, silver and bronze show each tier's lower
        // bound next to its reward.
        m_ChampionPrice.text = LocalizationUtil.Format(Singleton<TemplateManager>.Instance.GetFirstTemplate<com.garrarel.slingo.templates.LeaderboardConfig>().tier1RingoReward);

        m_GoldLabel.text = LocalizationUtil.Format(Singleton<TemplateManager>.Instance.GetFirstTemplate<com.garrarel.slingo.templates.LeaderboardConfig>().tier2LowerBound);
        m_GoldPrice.text = LocalizationUtil.Format(Singleton<TemplateManager>.Instance.GetFirstTemplate<com.garrarel.slingo.templates.LeaderboardConfig>().tier2RingoReward);

        m_SilverLabel.text = LocalizationUtil.Format(Singleton<TemplateManager>.Instance.GetFirstTemplate<com.garrarel.slingo.templates.LeaderboardConfig>().tier3LowerBound);
        m_SilverPrice.text = LocalizationUtil.Format(Singleton<TemplateManager>.Instance.GetFirstTemplate<com.garrarel.slingo.templates.LeaderboardConfig>().tier3RingoReward);

        m_BronzeLabel.text = LocalizationUtil.Format(Singleton<TemplateManager>.Instance.GetFirstTemplate<com.garrarel.slingo.templates.LeaderboardConfig>().tier4LowerBound);
        m_BronzePrice.text = LocalizationUtil.Format(Singleton<TemplateManager>.Instance.GetFirstTemplate<com.garrarel.slingo.templates.LeaderboardConfig>().tier4RingoReward);

        // WorldRanking is zero-based and nullable, so "#" plus rank + 1 shows "#1" for rank 0.
        // When it is null the label is hidden, and nothing in this method shows it again.
        if (MonoSingleton<ProfileModule>.Instance.UserProfile.WorldRanking != null)
        {
            m_UserRanking.text = "#" + (MonoSingleton<ProfileModule>.Instance.UserProfile.WorldRanking + 1);
        }
        else
        {
            m_UserRanking.gameObject.SetActive(false);
        }

        // The user level goes to the picture as formatted text.
        m_UserPicture.Display(MonoSingleton<FacebookModule>.Instance.UserFacebookId, MonoSingleton<AuthenticationModule>.Instance.UserDatabaseId, LocalizationUtil.Format(MonoSingleton<InventoryModule>.Instance.GetUserLevel()));
        m_UserName.text = MonoSingleton<ProfileModule>.Instance.UserName;
        m_UserScore.text = LocalizationUtil.Format(MonoSingleton<ProfileModule>.Instance.UserProfile.WeeklyHighScore);
        
        ELeaderboardReward aUserLeaderboardReward;

        // The tier is looked up from the one-based rank. With no rank, GetTier() uses its default
        // of 0, which returns Unranked.
        if (MonoSingleton<ProfileModule>.Instance.UserProfile.WorldRanking != null)
        {
            aUserLeaderboardReward = GetTier((int)MonoSingleton<ProfileModule>.Instance.UserProfile.WorldRanking.Value + 1);
        }
        else
        {
            aUserLeaderboardReward = GetTier();
        }

        // The background sprite name comes from the attribute on the tier's enum value. The
        // background is then hidden when the tier is Unranked.
        LeaderboardRewardAttribute attribute = aUserLeaderboardReward.GetAttribute<LeaderboardRewardAttribute>();
        m_UserRankBackground.spriteName = attribute.mSpriteName;

        if (aUserLeaderboardReward == ELeaderboardReward.Unranked)
        {
            m_UserRankBackground.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Builds the days-left text from the model's next reset date and the server time.
    /// DateTime.Parse uses the current culture and throws FormatException if the date cannot be
    /// parsed.
    /// </summary>
    private string GetDaysLeft()
    {
        string endDate = mModel.NextResetDate;
        if (!string.IsNullOrEmpty(endDate))
        {
            DateTime aEndDate = DateTime.Parse(endDate);
            TimeSpan timeLeft = aEndDate - MonoSingleton<TimeModule>.Instance.ServerTime;
            // Whole days are truncated and one is added, so a reset 2 days and 5 hours away shows
            // 3, and one 10 hours away shows 1.
            string daysLeft = string.Format("{0}", ((timeLeft.Days + 1).ToString()));

            return mDayLeftLabelText.Replace(DAY_LEFT_REPLACEMENT_STRING, daysLeft);
        }
        else
        {
            // A null or empty reset date is returned as it is, leaving the label blank or null.
            return endDate;
        }
    }

    /// <summary>
    /// Expects a one-based rank and checks the tier bounds from best to worst, returning the first
    /// tier whose bound the rank does not exceed. With bounds of 1, 10, 50 and 100, rank 7 gives
    /// Gold and rank 150 gives Unranked; rank 0 always gives Unranked.
    /// </summary>
    private ELeaderboardReward GetTier(int aRank = 0)
    {
        if (aRank == 0)
        {
            return ELeaderboardReward.Unranked;
        }

        if (aRank <= Singleton<TemplateManager>.Instance.GetFirstTemplate<com.garrarel.slingo.templates.LeaderboardConfig>().tier1LowerBound)
        {
            return ELeaderboardReward.Champion;
        }

        if (aRank <= Singleton<TemplateManager>.Instance.GetFirstTemplate<com.garrarel.slingo.templates.LeaderboardConfig>().tier2LowerBound)
        {
            return ELeaderboardReward.Gold;
        }

        if (aRank <= Singleton<TemplateManager>.Instance.GetFirstTemplate<com.garrarel.slingo.templates.LeaderboardConfig>().tier3LowerBound)
        {
            return ELeaderboardReward.Silver;
        }

        if (aRank <= Singleton<TemplateManager>.Instance.GetFirstTemplate<com.garrarel.slingo.templates.LeaderboardConfig>().tier4LowerBound)
        {
            return ELeaderboardReward.Bronze;
        }

        return ELeaderboardReward.Unranked;
    }

    #endregion

    #region Popups
    /// <summary>
    /// Copies the stored weekly results into popup data and shows the popup. It reads WeeklyResults
    /// without a null check, which UpdateDisplay performs before calling it.
    /// </summary>
    public void DisplayWeeklyStatsPopup()
    {
        ProfileModule profileModule = MonoSingleton<ProfileModule>.Instance;

        PlayerProfile profile = profileModule.UserProfile;
        WeeklyResultsData data = profileModule.WeeklyResults;

        WeeklyStatsPopupData weeklyStatsPopupData = new WeeklyStatsPopupData();
        
        weeklyStatsPopupData.PlayerName = profileModule.UserName;
        weeklyStatsPopupData.GamesPlayed = data.GamesPlayed;
        weeklyStatsPopupData.GamesWon = data.GamesWon;
        weeklyStatsPopupData.HighScore = data.HighScore;
        weeklyStatsPopupData.HighScoreRanking = profile.LastWeekWorldRanking;
        weeklyStatsPopupData.FavouritePupItemId = data.FavouritePupItemId;
        weeklyStatsPopupData.TotalSingleSlingos = data.TotalSingleSlingos;
        weeklyStatsPopupData.TotalDoubleSlingos = data.TotalDoubleSlingos;
        weeklyStatsPopupData.TotalTripleSlingos = data.TotalTripleSlingos;
        weeklyStatsPopupData.TotalQuadSlingos = data.TotalQuadSlingos;
        weeklyStatsPopupData.TotalSlingos = data.TotalSlingos;
        weeklyStatsPopupData.TotalBlastTiles = data.TotalBlastTiles;
        weeklyStatsPopupData.TotalBlastChains = data.TotalBlastChains;
        weeklyStatsPopupData.BestMatch = data.BestMatch;
        weeklyStatsPopupData.WorstMatch = data.WorstMatch;

        // Closing the weekly popup calls DisplayLeaderboardReward with the popup result, which
        // chains the reward popup after it.
        weeklyStatsPopupData.PopupClosedCallback = DisplayLeaderboardReward;

        MonoSingleton<PopupManager>.Instance.ShowPopup(weeklyStatsPopupData);

        // The popup flag stops UpdateDisplay from opening the popups again. The results are
        // cleared after showing, so the next update does not find them.
        mIsPopupOpen = true;

        profileModule.ClearWeeklyResultsData();
    }

    /// <summary>
    /// The EPopupResult parameter, with its default, lets this serve both as the weekly popup's
    /// close callback and as a direct call. It does nothing without a reward unless the cheat flag
    /// is set, and it also returns while a tutorial is in progress.
    /// </summary>
    public void DisplayLeaderboardReward(EPopupResult result = EPopupResult.Okay)
    {
        if (MonoSingleton<ProfileModule>.Instance.UserProfile.LeaderboardRingoReward > 0 || mCheatAllowRewardPopup)
        {
            if (MonoSingleton<FtueModule>.Instance.IsTutorialInProgress)
            {
                return;
            }

            MonoSingleton<FtueModule>.Instance.BlockTutorial = true;

            // The user's rank is last week's zero-based world ranking plus one, and the prize is
            // the stored reward, or 100 when the cheat flag is set.
            LeaderboardRewardPopupData leaderboardRewardPopupData = new LeaderboardRewardPopupData
            {
                userFacebookId = MonoSingleton<FacebookModule>.Instance.UserFacebookId,
                userUserId = MonoSingleton<AuthenticationModule>.Instance.UserDatabaseId,
                userLevel = MonoSingleton<InventoryModule>.Instance.GetUserLevel(),
                userName = MonoSingleton<ProfileModule>.Instance.UserName,
                userRank = MonoSingleton<ProfileModule>.Instance.UserProfile.LastWeekWorldRanking + 1,
                userScore = MonoSingleton<ProfileModule>.Instance.UserProfile.LastWeekHighScore,
                userPriceAmount = mCheatAllowRewardPopup? 100 : MonoSingleton<ProfileModule>.Instance.UserProfile.LeaderboardRingoReward,
                userCategoryTrophy = MonoSingleton<ProfileModule>.Instance.UserProfile.LeaderboardTier
            };

            // The winner block is filled from FirstPlayer when it is present, or with empty and
            // zero values when it is not. The winner's prize is the tier-1 reward in both cases.
            if (MonoSingleton<ProfileModule>.Instance.UserProfile.FirstPlayer != null)
            {
                leaderboardRewardPopupData.winnerFacebookId = MonoSingleton<ProfileModule>.Instance.UserProfile.FirstPlayer.FacebookId;
                leaderboardRewardPopupData.winnerUserId = MonoSingleton<ProfileModule>.Instance.UserProfile.FirstPlayer.UserId;
                leaderboardRewardPopupData.winnerLevel = LevelUtil.FormatUserLevelFromExperience(MonoSingleton<ProfileModule>.Instance.UserProfile.FirstPlayer.Experience);
                leaderboardRewardPopupData.winnerName = UsernameUtil.FormatUsername(MonoSingleton<ProfileModule>.Instance.UserProfile.FirstPlayer.FirstName, MonoSingleton<ProfileModule>.Instance.UserProfile.FirstPlayer.LastName);
                leaderboardRewardPopupData.winnerScore = MonoSingleton<ProfileModule>.Instance.UserProfile.FirstPlayer.Score;
                leaderboardRewardPopupData.winnerPriceAmount = Singleton<TemplateManager>.Instance.GetFirstTemplate<com.garrarel.slingo.templates.LeaderboardConfig>().tier1RingoReward;
            }
            else //should never be the case, but just in case...
            {
                leaderboardRewardPopupData.winnerFacebookId = string.Empty;
                leaderboardRewardPopupData.winnerUserId = 0;
                leaderboardRewardPopupData.winnerLevel = string.Empty;
                leaderboardRewardPopupData.winnerName = string.Empty;
                leaderboardRewardPopupData.winnerScore = 0;
                leaderboardRewardPopupData.winnerPriceAmount = Singleton<TemplateManager>.Instance.GetFirstTemplate<com.garrarel.slingo.templates.LeaderboardConfig>().tier1RingoReward;
            }            

            MonoSingleton<PopupManager>.Instance.ShowPopup(leaderboardRewardPopupData);

            mIsPopupOpen = true;
        }
    }
    
    #endregion

    /// <summary>
    /// Each filler label is blank when its list has items and shows a localized placeholder when
    /// the list is empty.
    /// </summary>
    private void UpdateCountLabelTexts()
    {
        //received challenges
        int count = mModel.ReceivedChallengeList.Count;
        m_NoMatchReceivedLabel.text = count > 0 ? string.Empty : EMainmenuStringId.GetString(EMainmenuStringId.MAINMENU_FILLER_MATCHESRECEIVED);
        //sent challenges
        count = mModel.SentChallengeList.Count;
        m_NoMatchSentLabel.text = count > 0 ? string.Empty : EMainmenuStringId.GetString(EMainmenuStringId.MAINMENU_FILLER_MATCHESSENT);
        //completed challenges
        count = mModel.CompleteChallengeList.Count;
        m_NoMatchCompletedLabel.text = count > 0 ? string.Empty : EMainmenuStringId.GetString(EMainmenuStringId.MAINMENU_FILLER_MATCHRESULTS);
    }

    #region Scroll list events
    /// <summary>
    /// Once the list is built, it switches to its own viewport. Its camera is turned off unless
    /// this list is the open tab, and then the controller is told a list is ready.
    /// </summary>
    private void OnReceivedScrollListReady()
    {
        m_ReceivedChallengesScrollList.ViewPort.topLeft = m_ReceivedTopLeftTransform;
        m_ReceivedChallengesScrollList.ViewPort.bottomRight = m_ReceivedBottomRightTransform;

        if (mCurrentCamera != m_ReceivedChallengesScrollList.m_Cam)
        {
            m_ReceivedChallengesScrollList.m_Cam.enabled = false;
        }

        // Each of the four lists makes this call once per initialization.
        TypedController.ScrollListReady();

    }

    private void OnSentScrollListReady()
    {
        // Logs whether the sent list's camera is enabled at the moment the list becomes ready.
        Logger.Log(ELogCategory.Server, "[MAINMENUVIEW] OnSentScrollListReady :: camera enabled = " + m_SentChallengesScrollList.m_Cam.enabled, ELogLevel.Info);

        m_SentChallengesScrollList.ViewPort.topLeft = m_SentTopLeftTransform;
        m_SentChallengesScrollList.ViewPort.bottomRight = m_SentBottomRightTransform;

        if (mCurrentCamera != m_SentChallengesScrollList.m_Cam)
        {
            m_SentChallengesScrollList.m_Cam.enabled = false;
        }

        TypedController.ScrollListReady();
    }

    private void OnCompletedScrollListReady()
    {
        m_CompletedChallengesScrollList.ViewPort.topLeft = m_CompletedTopLeftTransform;
        m_CompletedChallengesScrollList.ViewPort.bottomRight = m_CompletedBottomRightTransform;

        if (mCurrentCamera != m_CompletedChallengesScrollList.m_Cam)
        {
            m_CompletedChallengesScrollList.m_Cam.enabled = false;
        }

        TypedController.ScrollListReady();
    }

    /// <summary>
    /// Same steps as the other ready callbacks, followed by a check of whether the daily reward tab
    /// should show.
    /// </summary>
    private void OnDailyRewardScrollListReady()
    {
        m_DailyRewardScrollList.ViewPort.topLeft = m_DailyRewardTopLeftTransform;
        m_DailyRewardScrollList.ViewPort.bottomRight = m_DailyRewardBottomRightTransform;

        if (mCurrentCamera != m_DailyRewardScrollList.m_Cam)
        {
            m_DailyRewardScrollList.m_Cam.enabled = false;
        }

        TypedController.ScrollListReady();

        UpdateDailyRewardContent();
    }

    /// <summary>
    /// Shows or hides the daily reward tab from IsDailyRewardReady. If the reward is gone while the
    /// row is still animating, hiding is left to the claim-finished handler.
    /// </summary>
    public void UpdateDailyRewardContent()
    {
        bool isVisible = MonoSingleton<ProfileModule>.Instance.IsDailyRewardReady();
        // Set visibility of the daily reward header and list
        if (isVisible)
        {
            m_HitZoneTabD.gameObject.SetActive(true);
            m_ScrollListDDelimiter.gameObject.SetActive(true);

            // The leaderboard container is anchored below the daily reward delimiter while that
            // tab is visible.
            m_LeaderboardContainer.SetAnchor(m_ScrollListDDelimiter.gameObject);
            m_DailyRewardQuantityLabel.enabled = isVisible;
            m_DailyRewardQuantityContainer.enabled = isVisible;

            // The row model is read from the list's first renderer. Removing the handler before
            // adding it leaves exactly one subscription, however many times this runs.
            DailyRewardListItem item = m_DailyRewardScrollList.FirstRenderer.m_Model as DailyRewardListItem;
            item.OnDailyRewardClaimFinished -= OnDailyRewardClaimFinished;
            item.OnDailyRewardClaimFinished += OnDailyRewardClaimFinished;
        }
        else 
        {
            DailyRewardListItem item = m_DailyRewardScrollList.FirstRenderer.m_Model as DailyRewardListItem;
            // A row that is no longer animating is hidden at once, and the leaderboard moves back
            // under tab C's delimiter.
            if (!item.IsAnimating)
            {
                m_HitZoneTabD.gameObject.SetActive(false);
                m_ScrollListDDelimiter.gameObject.SetActive(false);
                m_LeaderboardContainer.SetAnchor(m_ScrollListCDelimiter.gameObject);

                // The list camera is turned off only when the daily reward list is the open tab.
                if (mCurrentCamera == m_DailyRewardScrollList.m_Cam)
                {
                    m_DailyRewardScrollList.m_Cam.enabled = false;
                }
            }
            else
            {
                // While the claim animation plays, the tab stays and the claim-finished handler is
                // attached once, so that it removes the tab later.
                item.OnDailyRewardClaimFinished -= OnDailyRewardClaimFinished;
                item.OnDailyRewardClaimFinished += OnDailyRewardClaimFinished;
            }
        }
    }

    void OnDailyRewardClaimFinished()
    {
        // Ends the suppression started in ClaimDailyReward, then removes the tab two seconds
        // later.
        UnsuppressRingoUpdates(true);
        StartCoroutine(RemoveDailyRewardMenu(2f));
    }

    /// <summary>
    /// After the delay, hides the tab, its delimiter and the row, detaches the handler and
    /// re-anchors the leaderboard under tab C. It then informs the controller and re-enables list
    /// input.
    /// </summary>
    IEnumerator RemoveDailyRewardMenu(float delay)
    {
        yield return new WaitForSeconds(delay);

        m_HitZoneTabD.gameObject.SetActive(false);
        m_ScrollListDDelimiter.gameObject.SetActive(false);

        DailyRewardListItem item = m_DailyRewardScrollList.FirstRenderer.m_Model as DailyRewardListItem;
        item.gameObject.SetActive(false);
        item.OnDailyRewardClaimFinished -= OnDailyRewardClaimFinished;

        m_LeaderboardContainer.SetAnchor(m_ScrollListCDelimiter.gameObject);

        TypedController.OnDailyRewardClaimFinished();

        EnableCameraClicks();
    }

    #endregion


    /// <summary>
    /// Each subscription requires both Unity's overloaded null check on the component and a
    /// non-null GameObject reference.
    /// </summary>
    protected override void RegisterEvents()
    {
        //get events from our components
        if
        (
            m_NewGameButton != null &&
            !ReferenceEquals(m_NewGameButton.gameObject, null)
        )
        {
            // The new-game click goes straight to the controller.
            UIEventListener.Get(m_NewGameButton.gameObject).onClick += TypedController.OnNewGameButtonClicked;
        }
        if
        (
            m_HitZoneTabA != null &&
            !ReferenceEquals(m_HitZoneTabA.gameObject, null)
        )
        {
            UIEventListener.Get(m_HitZoneTabA.gameObject).onClick += OnDisplayTabA;
        }
        if
        (
            m_HitZoneTabB != null &&
            !ReferenceEquals(m_HitZoneTabB.gameObject, null)
        )
        {
            UIEventListener.Get(m_HitZoneTabB.gameObject).onClick += OnDisplayTabB;
        }
        if
        (
            m_HitZoneTabC != null &&
            !ReferenceEquals(m_HitZoneTabC.gameObject, null)
        )
        {
            UIEventListener.Get(m_HitZoneTabC.gameObject).onClick += OnDisplayTabC;
        }
        if
        (
            m_HitZoneTabD != null &&
            !ReferenceEquals(m_HitZoneTabD.gameObject, null)
        )
        {
            UIEventListener.Get(m_HitZoneTabD.gameObject).onClick += OnDisplayTabD;
        }
        if
        (
            m_Collider != null &&
            !ReferenceEquals(m_Collider.gameObject, null)
        )
        {
            // A press on the background collider may start a page swipe.
            UIEventListener.Get(m_Collider.gameObject).onPress += OnBackgroundPressed;
        }
    }

    /// <summary>
    /// Mirrors RegisterEvents one for one, under the same null guards, so every handler added there
    /// is removed here.
    /// </summary>
    protected override void UnregisterEvents()
    {
        //get events from our components
        if
        (
            m_NewGameButton != null &&
            !ReferenceEquals(m_NewGameButton.gameObject, null)
        )
        {
            UIEventListener.Get(m_NewGameButton.gameObject).onClick -= TypedController.OnNewGameButtonClicked;
        }
        if
        (
            m_HitZoneTabA != null &&
            !ReferenceEquals(m_HitZoneTabA.gameObject, null)
        )
        {
            UIEventListener.Get(m_HitZoneTabA.gameObject).onClick -= OnDisplayTabA;
        }
        if
        (
            m_HitZoneTabB != null &&
            !ReferenceEquals(m_HitZoneTabB.gameObject, null)
        )
        {
            UIEventListener.Get(m_HitZoneTabB.gameObject).onClick -= OnDisplayTabB;
        }
        if
        (
            m_HitZoneTabC != null &&
            !ReferenceEquals(m_HitZoneTabC.gameObject, null)
        )
        {
            UIEventListener.Get(m_HitZoneTabC.gameObject).onClick -= OnDisplayTabC;
        }
        if
        (
            m_HitZoneTabD != null &&
            !ReferenceEquals(m_HitZoneTabD.gameObject, null)
        )
        {
            UIEventListener.Get(m_HitZoneTabD.gameObject).onClick -= OnDisplayTabD;
        }
        if
        (
            m_Collider != null &&
            !ReferenceEquals(m_Collider.gameObject, null)
        )
        {
            UIEventListener.Get(m_Collider.gameObject).onPress -= OnBackgroundPressed;
        }
    }

    /// <summary>
    /// A click on the tab does nothing while the received list is empty. When it does open or close
    /// the tab, it also clears the tutorial-in-progress flag.
    /// </summary>
    private void OnDisplayTabA(GameObject aGameObject)
    {
        List<ChallengeEntry> receivedChallengeList = mModel.ReceivedChallengeList;
        if (receivedChallengeList.Count > 0)
        {
            DisplayTabA(false);

            MonoSingleton<FtueModule>.Instance.IsTutorialInProgress = false;
        }
    }

    /// <summary>
    /// Toggles tab A. If another tab is open, it is collapsed and its arrow reset. A user click on
    /// A while A is already open closes it and sets mTabToOpen to 0. A forced open on A while A is
    /// open skips the collapse and expands it again.
    /// </summary>
    private void DisplayTabA(bool aForceOpen)
    {
        if (mCurrentScrollList != null)
        {
            if (!aForceOpen || mCurrentScrollList != m_ScrollListADelimiter)
            {
                mCurrentArrow.transform.localRotation = Quaternion.Euler(0f, 0f, 0f);
                CollapseScrollList(mCurrentScrollList, mCurrentCamera);
            }
        }

        if (!aForceOpen && mCurrentScrollList == m_ScrollListADelimiter)
        {
            mCurrentScrollList = null;
            mTabToOpen = 0;
            return;
        }

        mCurrentScrollList = m_ScrollListADelimiter;
        mCurrentArrow = m_ArrowTabA;
        mCurrentArrow.transform.localRotation = Quaternion.Euler(0f, 0f, -90);
        mCurrentCamera = m_ReceivedChallengesScrollList.m_Cam;

        // Derived size of -224 per row, with -224 for an empty list and -895 from four rows on.
        // For example, 2 rows give -448. It is passed as aHeight, while the delimiter is moved to
        // the -895 target.
        int targetSize = -224;
        if (mModel.ReceivedChallengeList.Count >= 4)
        {
            targetSize = -895;
        }
        else if (mModel.ReceivedChallengeList.Count > 0)
        {
            targetSize = -(mModel.ReceivedChallengeList.Count * 224);
        }

        mTabToOpen = 1;
        // The tab number is recorded before the expansion starts.
        ExpandScrollList(m_ScrollListADelimiter, m_ReceivedChallengesScrollList.m_Cam, targetSize, -895);
    }

    /// <summary>
    /// Same as OnDisplayTabA, for the sent list.
    /// </summary>
    public void OnDisplayTabB(GameObject aGameObject)
    {
        List<ChallengeEntry> sentChallengeList = mModel.SentChallengeList;
        if (sentChallengeList.Count > 0)
        {
            DisplayTabB(false);

            MonoSingleton<FtueModule>.Instance.IsTutorialInProgress = false;
        }
    }

    /// <summary>
    /// Same toggle rules as DisplayTabA, applied to tab B and the sent list.
    /// </summary>
    private void DisplayTabB(bool aForceOpen)
    {
        if (mCurrentScrollList != null)
        {
            if (!aForceOpen || mCurrentScrollList != m_ScrollListBDelimiter)
            {
                mCurrentArrow.transform.localRotation = Quaternion.Euler(0f, 0f, 0f);
                CollapseScrollList(mCurrentScrollList, mCurrentCamera);
            }
        }

        if (!aForceOpen && mCurrentScrollList == m_ScrollListBDelimiter)
        {
            mCurrentScrollList = null;
            mTabToOpen = 0;
            return;
        }

        mCurrentScrollList = m_ScrollListBDelimiter;
        mCurrentArrow = m_ArrowTabB;
        mCurrentArrow.transform.localRotation = Quaternion.Euler(0f, 0f, -90);
        mCurrentCamera = m_SentChallengesScrollList.m_Cam;

        int targetSize = -224;
        if (mModel.SentChallengeList.Count >= 4)
        {
            targetSize = -895;
        }
        else if (mModel.SentChallengeList.Count > 0)
        {
            targetSize = -(mModel.SentChallengeList.Count * 224);
        }

        mTabToOpen = 2;
        ExpandScrollList(m_ScrollListBDelimiter, m_SentChallengesScrollList.m_Cam, targetSize, -895);
    }
    
    /// <summary>
    /// Same as OnDisplayTabA, for the completed list.
    /// </summary>
    public void OnDisplayTabC(GameObject aGameObject)
    {
        List<ChallengeEntry> completeChallengeList = mModel.CompleteChallengeList;
        if (completeChallengeList.Count > 0)
        {
            DisplayTabC(false);

            MonoSingleton<FtueModule>.Instance.IsTutorialInProgress = false;
        }
    }

    /// <summary>
    /// Same toggle rules as DisplayTabA, applied to tab C and the completed list.
    /// </summary>
    private void DisplayTabC(bool aForceOpen)
    {
        if (mCurrentScrollList != null)
        {
            if (!aForceOpen || mCurrentScrollList != m_ScrollListCDelimiter)
            {
                mCurrentArrow.transform.localRotation = Quaternion.Euler(0f, 0f, 0f);
                CollapseScrollList(mCurrentScrollList, mCurrentCamera);
            }
        }

        if (!aForceOpen && mCurrentScrollList == m_ScrollListCDelimiter)
        {
            mCurrentScrollList = null;
            mTabToOpen = 0;
            return;
        }

        mCurrentScrollList = m_ScrollListCDelimiter;
        mCurrentArrow = m_ArrowTabC;
        mCurrentArrow.transform.localRotation = Quaternion.Euler(0f, 0f, -90);
        mCurrentCamera = m_CompletedChallengesScrollList.m_Cam;

        int targetSize = -224;
        if (mModel.CompleteChallengeList.Count >= 4)
        {
            targetSize = -895;
        }
        else if (mModel.CompleteChallengeList.Count > 0)
        {
            targetSize = -(mModel.CompleteChallengeList.Count * 224);
        }

        mTabToOpen = 3;
        ExpandScrollList(m_ScrollListCDelimiter, m_CompletedChallengesScrollList.m_Cam, targetSize, -895);

        // After the results tab opens, the controller checks whether to run its rematch tutorial.
        TypedController.CheckRematchTutorial();
    }

    /// <summary>
    /// Unlike the other tabs, this one opens without checking any count.
    /// </summary>
    public void OnDisplayTabD(GameObject aGameObject)
    {
        DisplayTabD(false);

        MonoSingleton<FtueModule>.Instance.IsTutorialInProgress = false;
    }

    private void DisplayTabD(bool aForceOpen)
    {
        if (mCurrentScrollList != null)
        {
            if (!aForceOpen || mCurrentScrollList != m_ScrollListDDelimiter)
            {
                mCurrentArrow.transform.localRotation = Quaternion.Euler(0f, 0f, 0f);
                CollapseScrollList(mCurrentScrollList, mCurrentCamera);
            }
        }

        if (!aForceOpen && mCurrentScrollList == m_ScrollListDDelimiter)
        {
            mCurrentScrollList = null;
            mTabToOpen = 0;
            return;
        }

        mCurrentScrollList = m_ScrollListDDelimiter;
        mCurrentArrow = m_ArrowTabD;
        mCurrentArrow.transform.localRotation = Quaternion.Euler(0f, 0f, -90);
        mCurrentCamera = m_DailyRewardScrollList.m_Cam;

        mTabToOpen = 4;
        // The daily reward tab expands to -960, further than the -895 of the challenge tabs, and
        // passes 0 as aHeight.
        ExpandScrollList(m_ScrollListDDelimiter, m_DailyRewardScrollList.m_Cam, 0, -960);
    }

    /// <summary>
    /// Animates a tab's delimiter shut and disables the given camera when the animation ends. A
    /// null camera is skipped.
    /// </summary>
    private void CollapseScrollList(UISprite aSprite, Camera aTargetCamera)
    {
        MonoSingleton<AudioManager>.Instance.PlaySound(ESoundId.MenuSlide);

        // Any tween still running on this anchor is killed first, so an expand and a collapse
        // never fight over the same value.
        Holoville.HOTween.HOTween.Kill(aSprite.bottomAnchor);

        TweenParms tweenParms = new TweenParms();
        tweenParms.AutoKill(true);
        // Moves the bottom anchor to an absolute offset of -2 over 0.35 seconds, linearly,
        // updating in LateUpdate.
        tweenParms.Prop("absolute", -2);
        tweenParms.Ease(EaseType.Linear);
        tweenParms.UpdateType(UpdateType.LateUpdate);
        tweenParms.OnComplete(() =>
        {
            if (aTargetCamera != null)
            {
                aTargetCamera.enabled = false;
            }
        });

        Holoville.HOTween.HOTween.To(aSprite.bottomAnchor, 0.35f, tweenParms);
    }

    /// <summary>
    /// Enables the camera and moves the delimiter's bottom anchor to aTargetHeight. During the
    /// first display it jumps there; later it tweens over 0.35 seconds with the slide sound.
    /// </summary>
    private void ExpandScrollList(UISprite aSprite, Camera aTargetCamera, int aHeight, int aTargetHeight = -895)
    {
        // The camera is turned on before the move so the list is visible while it grows.
        aTargetCamera.enabled = true;

        if (mIsInitialExpand)
        {
            aSprite.bottomAnchor.absolute = aTargetHeight;
        }
        else
        {
            // Any earlier tween on this anchor is killed, as in CollapseScrollList.
            Holoville.HOTween.HOTween.Kill(aSprite.bottomAnchor);

            TweenParms tweenParms = new TweenParms();
            tweenParms.AutoKill(true);
            tweenParms.Prop("absolute", aTargetHeight);
            tweenParms.Ease(EaseType.Linear);
            tweenParms.UpdateType(UpdateType.LateUpdate);

            Holoville.HOTween.HOTween.To(aSprite.bottomAnchor, 0.35f, tweenParms);
            
            MonoSingleton<AudioManager>.Instance.PlaySound(ESoundId.MenuSlide);
        }
    }

    /// <summary>
    /// Pauses ringo display updates before the claim. OnDailyRewardClaimFinished resumes them.
    /// </summary>
    public void ClaimDailyReward()
    {
        SuppressRingoUpdates();
        TypedController.ClaimDailyReward();
    }

    /// <summary>
    /// While a list is being dragged, row swipes are blocked; they are released when the drag
    /// stops.
    /// </summary>
    private void OnScrollListDraggingStarted()
    {
        AbstractChallengeListItem.BlockSwipe();
    }

    private void OnScrollListDraggingStopped()
    {
        AbstractChallengeListItem.UnblockSwipe();
    }

    /// <summary>
    /// Only the press-down starts a swipe, and not while a page tween is still running. The
    /// starting point is the current mouse position.
    /// </summary>
    private void OnBackgroundPressed(GameObject aGameObject, bool aIsPressed)
    {
        if (!aIsPressed)
        {
            return;
        }
        if (mIsSwipeInProgress)
        {
            return;
        }
        mIsSwiping = true;
        mTouchPosition = Input.mousePosition;
    }

    /// <summary>
    /// Tweens the page container one page width left over 0.35 seconds with an ease-in curve. The
    /// target is stored right away, and the next page is activated so it is visible while it slides
    /// in.
    /// </summary>
    private void SwipeLeft()
    {
        mIsSwipeInProgress = true;

        TweenParms tweenParms = new TweenParms();
        tweenParms.AutoKill(true);
        tweenParms.Prop("localPosition", mCurrentPosition - new Vector3(DISTANCE_BETWEEN_PAGE, 0f, 0f));
        tweenParms.Ease(EaseType.EaseInExpo);
        tweenParms.OnComplete(OnSwipeComplete);
        Holoville.HOTween.HOTween.To(m_Pages, 0.35f, tweenParms);

        mCurrentPosition -= new Vector3(DISTANCE_BETWEEN_PAGE, 0f, 0f);

        m_ListPage[mCurrentPage + 1].gameObject.SetActive(true);

        // For example, on page 0 with the default position, the target becomes x = -1500 and
        // mCurrentPage becomes 1.
        mCurrentPage++;
    }

    /// <summary>
    /// Mirror of SwipeLeft: the container moves one page width right, and the previous page is
    /// activated before the tween.
    /// </summary>
    private void SwipeRight()
    {
        mIsSwipeInProgress = true;

        TweenParms tweenParms = new TweenParms();
        tweenParms.AutoKill(true);
        tweenParms.Prop("localPosition", mCurrentPosition + new Vector3(DISTANCE_BETWEEN_PAGE, 0f, 0f));
        tweenParms.Ease(EaseType.EaseInExpo);
        tweenParms.OnComplete(OnSwipeComplete);
        Holoville.HOTween.HOTween.To(m_Pages, 0.35f, tweenParms);

        mCurrentPosition += new Vector3(DISTANCE_BETWEEN_PAGE, 0f, 0f);

        m_ListPage[mCurrentPage - 1].gameObject.SetActive(true);

        mCurrentPage--;
    }

    /// <summary>
    /// Allows new swipes again and deactivates the pages on either side of the current one, so only
    /// the shown page stays active. It then updates the indicators.
    /// </summary>
    private void OnSwipeComplete()
    {
        mIsSwipeInProgress = false;

        if (mCurrentPage > 0)
        {
            m_ListPage[mCurrentPage - 1].gameObject.SetActive(false);
        }

        if (mCurrentPage < NUMBER_PAGE - 1)
        {
            m_ListPage[mCurrentPage + 1].gameObject.SetActive(false);
        }

        UpdatePageIndicator(mCurrentPage);
    }

    /// <summary>
    /// The current page's indicator becomes the large 38 by 38 "on" sprite with its tweener
    /// running; its neighbours become 22 by 22 "off" sprites with their tweeners stopped. It reads
    /// mCurrentPage for the bounds, which matches aPage because OnSwipeComplete passes
    /// mCurrentPage.
    /// </summary>
    private void UpdatePageIndicator(int aPage)
    {
        m_ListPageIndicator[aPage].spriteName = PAGE_INDICATOR_ON;
        m_ListPageIndicator[aPage].SetDimensions(38, 38);
        m_ListPageIndicator[aPage].GetComponent<UITweener>().enabled = true;

        if (mCurrentPage > 0)
        {
            m_ListPageIndicator[aPage - 1].spriteName = PAGE_INDICATOR_OFF;
            m_ListPageIndicator[aPage - 1].SetDimensions(22, 22);
            m_ListPageIndicator[aPage - 1].GetComponent<UITweener>().enabled = false;
        }

        if (mCurrentPage < NUMBER_PAGE - 1)
        {
            m_ListPageIndicator[aPage + 1].spriteName = PAGE_INDICATOR_OFF;
            m_ListPageIndicator[aPage + 1].SetDimensions(22, 22);
            m_ListPageIndicator[aPage + 1].GetComponent<UITweener>().enabled = false;
        }
    }
}
