/*
 * Shows an eight-page how-to-play carousel with horizontal swipe paging. All pages sit in one
 * container, m_Pages, spaced DISTANCE_BETWEEN_PAGE apart. A press on the background collider arms
 * a swipe, and the per-frame touch handler turns a large enough horizontal move into SwipeLeft or
 * SwipeRight, which tween the container one page over and log a page view. Between swipes only the
 * current page stays active: the page being entered is switched on before the tween, and
 * OnSwipeComplete switches off the pages beside the new one. The state set through SetScreenState
 * decides the HUD button, the bottom button's label and its click handler.
 */
using System.Collections.Generic;
using Holoville.HOTween;
using Holoville.HOTween.Core;

[ UnityEngine.RequireComponent( typeof( HowToPlaySlideInController ) ) ]
public class HowToPlaySlideInView : SlideInContentView, IUpdatable {

    /// <summary>
    /// Container moved by the tweens; its local x drops by DISTANCE_BETWEEN_PAGE for each page
    /// forward.
    /// </summary>
    public UnityEngine.Transform m_Pages;
    /// <summary>
    /// Indexed by zero-based page number, so it needs at least NUMBER_PAGE entries; SwipeLeft and
    /// SwipeRight index one page beyond the current one.
    /// </summary>
    public List< UIPanel > m_ListPage;
    /// <summary>
    /// Background collider whose press arms a swipe through OnBackgroundPressed.
    /// </summary>
    public UnityEngine.BoxCollider m_Collider;
    /// <summary>
    /// In DEFAULT state this button calls the controller's OnResetTutorial; in TUTORIAL state it
    /// reads Next or Play and advances pages through OnBottomButtonClicked.
    /// </summary>
    public LabelButton m_ResetTutorialButton;

    public UILabel m_TitlePage1;
    public UILabel m_SubTitlePage1;
    public UILabel m_DescriptionPage1;

    public UILabel m_TitlePage2;
    public UILabel m_DescriptionPage2;

    public UILabel m_TitlePage3;
    public UILabel m_DescriptionPage3;

    public UILabel m_TitlePage4;
    public UILabel m_DescriptionPage4;

    public UILabel m_TitlePage5;
    public UILabel m_DescriptionPage5;

    public UILabel m_TitlePage6;
    public UILabel m_DescriptionPage6;

    public UILabel m_TitlePage7;
    public UILabel m_DescriptionPage7;

    public UILabel m_TitlePage8;
    public UILabel m_DescriptionPage8;

    /// <summary>
    /// Each page's picture source; OnStart converts it and assigns the result to the matching
    /// texture, and Destroy clears those textures again.
    /// </summary>
    [UnityEngine.SerializeField] private BelmeZa.RData m_PictureRDataPage1;
    [UnityEngine.SerializeField] private UITexture m_PicturePage1;

    [UnityEngine.SerializeField] private BelmeZa.RData m_PictureRDataPage2;
    [UnityEngine.SerializeField] private UITexture m_PicturePage2;

    [UnityEngine.SerializeField] private BelmeZa.RData m_PictureRDataPage3;
    [UnityEngine.SerializeField] private UITexture m_PicturePage3;

    [UnityEngine.SerializeField] private BelmeZa.RData m_PictureRDataPage4;
    [UnityEngine.SerializeField] private UITexture m_PicturePage4;

    [UnityEngine.SerializeField] private BelmeZa.RData m_PictureRDataPage5;
    [UnityEngine.SerializeField] private UITexture m_PicturePage5;

    [UnityEngine.SerializeField] private BelmeZa.RData m_PictureRDataPage6;
    [UnityEngine.SerializeField] private UITexture m_PicturePage6;

    [UnityEngine.SerializeField] private BelmeZa.RData m_PictureRDataPage7;
    [UnityEngine.SerializeField] private UITexture m_PicturePage7;

    [UnityEngine.SerializeField] private BelmeZa.RData m_PictureRDataPage8;
    [UnityEngine.SerializeField] private UITexture m_PicturePage8;

    /// <summary>
    /// Screen position of the last sampled press or touch; each frame's horizontal delta is
    /// measured from it.
    /// </summary>
    protected UnityEngine.Vector3 mTouchPosition;
    /// <summary>
    /// Set by a background press and cleared after one swipe or when the touch ends, so one press
    /// turns at most one page.
    /// </summary>
    protected bool mIsSwiping = false;
    /// <summary>
    /// True from the start of a page tween until OnSwipeComplete; while set, background presses do
    /// not arm a new swipe.
    /// </summary>
    protected bool mIsSwipeInProgress = false;
    /// <summary>
    /// Target local position of m_Pages, updated as soon as a tween starts, so it holds where the
    /// container will land rather than where it is mid-tween.
    /// </summary>
    protected UnityEngine.Vector3 mCurrentPosition;
    /// <summary>
    /// Zero-based index of the shown page, kept between 0 and NUMBER_PAGE - 1.
    /// </summary>
    protected int mCurrentPage;

    /// <summary>
    /// Read by OnStart, Localize, RegisterEvents, UnregisterEvents and OnSwipeComplete, so it has
    /// to be set before the view starts. It must not change before UnregisterEvents runs, or the
    /// handler removed would not be the one that was added.
    /// </summary>
    private EHowToPlayScreenState mScreenState = EHowToPlayScreenState.DEFAULT;

    /// <summary>
    /// Page pitch in local units: the page at index 3 is in view when the container's x is 4500
    /// below its starting x.
    /// </summary>
    public static float DISTANCE_BETWEEN_PAGE = 1500.0f;
    public static int NUMBER_PAGE = 8;
    /// <summary>
    /// Drops the page texture references, detaches the UI handlers and stops the per-frame updates
    /// registered at the end of OnStart.
    /// </summary>
    protected override void Destroy()
    {
        m_PicturePage1.mainTexture = null;
        m_PicturePage2.mainTexture = null;
        m_PicturePage3.mainTexture = null;
        m_PicturePage4.mainTexture = null;
        m_PicturePage5.mainTexture = null;
        m_PicturePage6.mainTexture = null;
        m_PicturePage7.mainTexture = null;
        m_PicturePage8.mainTexture = null;

        UnregisterEvents();
        BelmeZa.MonoSingleton<UpdateManager>.Instance.Unregister( this );
    }

    protected override void OnStart()
    {
        // DEFAULT shows a HUD back button wired to the controller; TUTORIAL shows the same title
        // with no contextual button.
        switch (mScreenState)
        {
            case EHowToPlayScreenState.DEFAULT:
                HUDOptions defaultOptions = new HUDOptions(TypedController.OnBackButtonClicked, EHowtoplayStringId.GetString(EHowtoplayStringId.HOWTOPLAY_TITLE_HOWTOPLAY), HUDOptions.EContextualButtonType.BackButton);
                InstantiateDefaultHUD(defaultOptions);
                break;
            case EHowToPlayScreenState.TUTORIAL:
                HUDOptions tutorialOptions = new HUDOptions(null, EHowtoplayStringId.GetString(EHowtoplayStringId.HOWTOPLAY_TITLE_HOWTOPLAY), HUDOptions.EContextualButtonType.None);
                InstantiateDefaultHUD(tutorialOptions);
                break;
        }

        BelmeZa.RData rData = null;

        // Each picture goes through NGUIRetinaManager.ConvertRDataToCurrenDef and its target
        // becomes the texture; a target that is not a Texture leaves mainTexture null through the
        // as cast.
        rData = NGUIRetinaManager.ConvertRDataToCurrenDef(m_PictureRDataPage1);
        m_PicturePage1.mainTexture = rData.target as UnityEngine.Texture;

        rData = NGUIRetinaManager.ConvertRDataToCurrenDef(m_PictureRDataPage2);
        m_PicturePage2.mainTexture = rData.target as UnityEngine.Texture;

        rData = NGUIRetinaManager.ConvertRDataToCurrenDef(m_PictureRDataPage3);
        m_PicturePage3.mainTexture = rData.target as UnityEngine.Texture;

        rData = NGUIRetinaManager.ConvertRDataToCurrenDef(m_PictureRDataPage4);
        m_PicturePage4.mainTexture = rData.target as UnityEngine.Texture;

        rData = NGUIRetinaManager.ConvertRDataToCurrenDef(m_PictureRDataPage5);
        m_PicturePage5.mainTexture = rData.target as UnityEngine.Texture;

        rData = NGUIRetinaManager.ConvertRDataToCurrenDef(m_PictureRDataPage6);
        m_PicturePage6.mainTexture = rData.target as UnityEngine.Texture;

        rData = NGUIRetinaManager.ConvertRDataToCurrenDef(m_PictureRDataPage7);
        m_PicturePage7.mainTexture = rData.target as UnityEngine.Texture;

        rData = NGUIRetinaManager.ConvertRDataToCurrenDef(m_PictureRDataPage8);
        m_PicturePage8.mainTexture = rData.target as UnityEngine.Texture;

        // Every later swipe target is offset from this starting position, and page 0 is activated
        // here because the carousel opens on it.
        mCurrentPosition = m_Pages.transform.localPosition;
        mCurrentPage = 0;
        m_ListPage[mCurrentPage].gameObject.SetActive(true);

        Dictionary<string, object> sharedExtensionData = VELNOROHandler.GetSharedExtensionData();
        string screenName = EScreens.SlideInContent.HowToPlaySlideInScreen.ToString();
        // Logs the opening page view. Analytics page numbers are one-based, so the first page is
        // logged as the screen name followed by -1.
        BelmeZa.MonoSingleton<AdModule>.Instance.PellaNoBI.LogEvent(EGHBIEvent.UiView, screenName, screenName + "-" + (mCurrentPage + 1), "-", sharedExtensionData);

        // Registering last means OnUpdate runs only once the textures, position and page index are
        // set.
        BelmeZa.MonoSingleton< UpdateManager >.Instance.Register( this );
    }

    /// <summary>
    /// Called each frame by UpdateManager; only touch input is polled here.
    /// </summary>
    public void OnUpdate()
    {
        ManageSwipeTouches();
    }

    private void ManageSwipeClicks()
    {
        if (UnityEngine.Input.GetMouseButton(0))
        {
            if (mIsSwiping)
            {
                UnityEngine.Vector3 delta = (UnityEngine.Input.mousePosition - mTouchPosition);

                mTouchPosition = UnityEngine.Input.mousePosition;

                if (delta.x < -15.0f && mCurrentPage != NUMBER_PAGE - 1)
                {
                    mIsSwiping = false;
                    SwipeLeft(); ;
                }
                else if (delta.x > 15.0f && mCurrentPage != 0)
                {
                    mIsSwiping = false;
                    SwipeRight(); ;
                }
            }
        }
        else if (UnityEngine.Input.GetMouseButtonUp(0))
        {
            mIsSwiping = false;
        }
    }

    private void ManageSwipeTouches()
    {
        // Only the first touch is read, and nothing happens while no touch is present.
        if (UnityEngine.Input.touches.Length == 0) return;
        UnityEngine.Touch currentTouch = UnityEngine.Input.touches[0];
        if (currentTouch.phase == UnityEngine.TouchPhase.Moved)
        {
            if (mIsSwiping)
            {
                // mTouchPosition is updated on every Moved frame, so each delta covers a single
                // frame. A swipe fires only when one frame moves more than 15 pixels horizontally,
                // for example 20 to the left, and slower drags never turn a page. The first delta
                // is taken from the mouse position stored at the press.
                UnityEngine.Vector3 tmpPos = new UnityEngine.Vector3(currentTouch.position.x, currentTouch.position.y, 0.0f);

                UnityEngine.Vector3 delta = (tmpPos - mTouchPosition);

                mTouchPosition = tmpPos;

                // Moving left goes forward a page and moving right goes back. The edge checks keep
                // the index within 0 to NUMBER_PAGE - 1, and the flag is cleared before the tween
                // so the same press cannot turn a second page.
                if (delta.x < -15.0f && mCurrentPage != NUMBER_PAGE - 1)
                {
                    mIsSwiping = false;
                    SwipeLeft(); ;
                }
                else if (delta.x > 15.0f && mCurrentPage != 0)
                {
                    mIsSwiping = false;
                    SwipeRight(); ;
                }
            }
        }
        else if (currentTouch.phase == UnityEngine.TouchPhase.Ended)
        {
            // Lifting the finger disarms the swipe even if no page turned.
            mIsSwiping = false;
        }
    }
    private HowToPlaySlideInController TypedController
    {
        get { return mController as HowToPlaySlideInController; }
    }
    /// <summary>
    /// Fills the titles and descriptions of all eight pages; only page 1 has a subtitle.
    /// </summary>
    protected override void Localize()
    {
        //Page1
        m_TitlePage1.text = EHowtoplayStringId.GetString(EHowtoplayStringId.HOWTOPLAY_TITLE_1);
        m_SubTitlePage1.text = EHowtoplayStringId.GetString(EHowtoplayStringId.HOWTOPLAY_SUBTITLE_1);
        m_DescriptionPage1.text = EHowtoplayStringId.GetString(EHowtoplayStringId.HOWTOPLAY_SCREEN_1);

        ///////////////////////////////////////////////////////////////////
        //Page2
        m_TitlePage2.text = EHowtoplayStringId.GetString(EHowtoplayStringId.HOWTOPLAY_TITLE_2);
        m_DescriptionPage2.text = EHowtoplayStringId.GetString(EHowtoplayStringId.HOWTOPLAY_SCREEN_2);

        ///////////////////////////////////////////////////////////////////
        //Page3
        m_TitlePage3.text = EHowtoplayStringId.GetString(EHowtoplayStringId.HOWTOPLAY_TITLE_3);
        m_DescriptionPage3.text = EHowtoplayStringId.GetString(EHowtoplayStringId.HOWTOPLAY_SCREEN_3);

        ///////////////////////////////////////////////////////////////////
        //Page4
        m_TitlePage4.text = EHowtoplayStringId.GetString(EHowtoplayStringId.HOWTOPLAY_TITLE_4);
        m_DescriptionPage4.text = EHowtoplayStringId.GetString(EHowtoplayStringId.HOWTOPLAY_SCREEN_4);

        ///////////////////////////////////////////////////////////////////
        //Page5
        m_TitlePage5.text = EHowtoplayStringId.GetString(EHowtoplayStringId.HOWTOPLAY_TITLE_5);
        m_DescriptionPage5.text = EHowtoplayStringId.GetString(EHowtoplayStringId.HOWTOPLAY_SCREEN_5);

        ///////////////////////////////////////////////////////////////////
        //Page6
        m_TitlePage6.text = EHowtoplayStringId.GetString(EHowtoplayStringId.HOWTOPLAY_TITLE_6);
        m_DescriptionPage6.text = EHowtoplayStringId.GetString(EHowtoplayStringId.HOWTOPLAY_SCREEN_6);

        ///////////////////////////////////////////////////////////////////
        //Page7
        m_TitlePage7.text = EHowtoplayStringId.GetString(EHowtoplayStringId.HOWTOPLAY_TITLE_7);
        m_DescriptionPage7.text = EHowtoplayStringId.GetString(EHowtoplayStringId.HOWTOPLAY_SCREEN_7);

        ///////////////////////////////////////////////////////////////////
        //Page8
        m_TitlePage8.text = EHowtoplayStringId.GetString(EHowtoplayStringId.HOWTOPLAY_TITLE_8);
        m_DescriptionPage8.text = EHowtoplayStringId.GetString(EHowtoplayStringId.HOWTOPLAY_SCREEN_8);


        //Button 
        switch (mScreenState)
        {
            // The bottom button starts as Reset in DEFAULT state and as Next in TUTORIAL state;
            // OnSwipeComplete later switches it to Play on the last page.
            case EHowToPlayScreenState.DEFAULT:
                m_ResetTutorialButton.Label.text = EHowtoplayStringId.GetString(EHowtoplayStringId.HOWTOPLAY_BUTTON_RESET);
                break;
            case EHowToPlayScreenState.TUTORIAL:
                m_ResetTutorialButton.Label.text = EHowtoplayStringId.GetString(EHowtoplayStringId.HOWTOPLAY_BUTTON_NEXT);
                break;
        }
    }
    /// <summary>
    /// Has to run before OnStart, Localize and RegisterEvents read the state.
    /// </summary>
    public void SetScreenState(EHowToPlayScreenState state)
    {
        mScreenState = state;
    }
    private void OnBackgroundPressed(UnityEngine.GameObject aGameObject, bool aIsPressed)
    {
        // Only the press-down edge arms a swipe; the release is handled by the touch phase check
        // in ManageSwipeTouches.
        if (!aIsPressed)
        {
            return;
        }

        if (mIsSwipeInProgress)
        {
            return;
        }

        mIsSwiping = true;
        // The start point comes from the mouse position, while the deltas that follow use touch
        // positions.
        mTouchPosition = UnityEngine.Input.mousePosition;
    }

    private void SwipeLeft()
    {
        // Callers make sure a next page exists; the flag blocks new presses until OnSwipeComplete.
        mIsSwipeInProgress = true;

        TweenParms parms = new TweenParms();
        parms.AutoKill(true);
        // The target is computed from mCurrentPosition rather than the live position, so the
        // container always lands on an exact page slot, for example from x = -1500 to -3000.
        parms.Prop("localPosition", mCurrentPosition - new UnityEngine.Vector3(DISTANCE_BETWEEN_PAGE, 0.0f, 0.0f));
        parms.Ease(EaseType.EaseOutBack);
        parms.OnComplete(OnSwipeComplete);
        HOTween.To(m_Pages, 0.35f, parms);

        mCurrentPosition -= new UnityEngine.Vector3(DISTANCE_BETWEEN_PAGE, 0.0f, 0.0f);
        // The next page is activated before the index moves so the old and new pages are both
        // visible during the 0.35 second slide.
        m_ListPage[mCurrentPage + 1].gameObject.SetActive(true);
        mCurrentPage++;

        Dictionary<string, object> sharedExtensionData = VELNOROHandler.GetSharedExtensionData();
        EScreens.SlideInContent screenName = EScreens.SlideInContent.HowToPlaySlideInScreen;
        // Swipe views carry the one-based page in the first field and a shared group name in the
        // second, unlike the opening event logged in OnStart.
        BelmeZa.MonoSingleton<AdModule>.Instance.PellaNoBI.LogEvent(EGHBIEvent.UiView, screenName + "-" + (mCurrentPage + 1), screenName + "-group", "-", sharedExtensionData);
    }

    /// <summary>
    /// Mirror of SwipeLeft: moves the container right by one pitch and the index back by one;
    /// callers keep the index above 0.
    /// </summary>
    private void SwipeRight()
    {
        mIsSwipeInProgress = true;

        TweenParms parms = new TweenParms();
        parms.AutoKill(true);
        parms.Prop("localPosition", mCurrentPosition + new UnityEngine.Vector3(DISTANCE_BETWEEN_PAGE, 0.0f, 0.0f));
        parms.Ease(EaseType.EaseOutBack);
        parms.OnComplete(OnSwipeComplete);
        HOTween.To(m_Pages, 0.35f, parms);

        mCurrentPosition += new UnityEngine.Vector3(DISTANCE_BETWEEN_PAGE, 0.0f, 0.0f);
        m_ListPage[mCurrentPage - 1].gameObject.SetActive(true);
        mCurrentPage--;

        Dictionary<string, object> sharedExtensionData = VELNOROHandler.GetSharedExtensionData();
        EScreens.SlideInContent screenName = EScreens.SlideInContent.HowToPlaySlideInScreen;
        BelmeZa.MonoSingleton<AdModule>.Instance.PellaNoBI.LogEvent(EGHBIEvent.UiView, screenName + "-" + (mCurrentPage + 1), screenName + "-group", "-", sharedExtensionData);
    }

    /// <summary>
    /// Leaves only the current page active. Arriving at index 3 deactivates pages 2 and 4, and a
    /// neighbour that would fall outside the list is skipped.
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

        // In the tutorial the bottom button reads Next until the last page (index 7), where it
        // reads Play.
        if (mScreenState == EHowToPlayScreenState.TUTORIAL)
        {
            if (mCurrentPage != NUMBER_PAGE - 1)
            {
                m_ResetTutorialButton.Label.text = EHowtoplayStringId.GetString(EHowtoplayStringId.HOWTOPLAY_BUTTON_NEXT);
            }
            else
            {
                m_ResetTutorialButton.Label.text = EHowtoplayStringId.GetString(EHowtoplayStringId.HOWTOPLAY_BUTTON_PLAY);
            }

        }
    }

    /// <summary>
    /// The button handler depends on the screen state; the background press listener is added in
    /// both states.
    /// </summary>
    protected override void RegisterEvents()
    {
        switch (mScreenState)
        {
            case EHowToPlayScreenState.DEFAULT:
                UIEventListener.Get(m_ResetTutorialButton.gameObject).onClick += TypedController.OnResetTutorial;
                break;
            case EHowToPlayScreenState.TUTORIAL:
                UIEventListener.Get(m_ResetTutorialButton.gameObject).onClick += OnBottomButtonClicked;
                break;
        }
        UIEventListener.Get(m_Collider.gameObject).onPress += OnBackgroundPressed;


    }

    protected override void UnregisterEvents()
    {

        switch (mScreenState)
        {
            case EHowToPlayScreenState.DEFAULT:
                UIEventListener.Get(m_ResetTutorialButton.gameObject).onClick -= TypedController.OnResetTutorial;
                break;
            case EHowToPlayScreenState.TUTORIAL:
                UIEventListener.Get(m_ResetTutorialButton.gameObject).onClick -= OnBottomButtonClicked;
                break;
        }
        UIEventListener.Get(m_Collider.gameObject).onPress -= OnBackgroundPressed;
    }

    /// <summary>
    /// In the tutorial the bottom button pages forward until the last page, then hands the click to
    /// the controller's play handler.
    /// </summary>
    private void OnBottomButtonClicked(UnityEngine.GameObject target)
    {
        if (mCurrentPage != NUMBER_PAGE - 1)
        {
            SwipeLeft();
        }
        else
        {
            TypedController.OnPlayButtonClicked(target);
        }
    }



}
