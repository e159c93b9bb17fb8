/*
 * Runs the match screen view. OnStart builds the HUD, the animation queue and, outside the first
 * play, the four power-up buttons and their child lookups. OnUpdate, once InitUpdate has
 * registered the view, refreshes the timer, score, boost meter and power-up buttons each frame
 * from the MatchModel set in OnModelInitialized and from GamePowerUpController. The overlay
 * messages follow a fixed precedence: pattern completed hides the others, slingo hides blast, and
 * blast yields to all of them. Power-up buttons move from idle to press to active sprite
 * animations through last-frame callbacks, and the point multiplier also starts a trail that ends
 * in the devil's luck feedback.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using BelmeZa;
using Holoville.HOTween;
using DG.Tweening;

public class MatchView : BaseGameView, IUpdatable
{
    /// <summary>
    /// Resource folder for every multi-sprite animation TextAsset that SlingoPoolManager.GetRData
    /// loads in this class.
    /// </summary>
    private const string MULTI_SPRITE_PATH = "MultiSprite/Slingo_Anim_VFX/Anims";
    /// <summary>
    /// Button frame animations. Idle plays at rest, press plays on use, and active follows press
    /// from its last-frame callback.
    /// </summary>
    private const string POWER_UP_PRESS = "POWERUP_BLAST_PRESS";
    private const string POWER_UP_ACTIVE = "POWERUP_BLAST_ACTIVE";
    private const string POWER_UP_IDLE = "POWERUP_BLAST_IDLE";
    /// <summary>
    /// Per-type icon animations attached to the button by GetAnimRDataByPowerUpType.
    /// </summary>
    private const string POWER_UP_OVERSEE = "POWERUP_OVERSEE";
    private const string POWER_UP_BLAST = "POWERUP_BLAST";
    private const string POWER_UP_DEVIL = "POWERUP_DEVIL";
    private const string POWER_UP_CHERUB = "POWERUP_CHERUB";
    /// <summary>
    /// Attachment name on the button's MultiSpriteBehavior. It is detached before each attach, so a
    /// button carries one icon at a time.
    /// </summary>
    private const string POWER_UP_ICON_ATTACH = "attach_powerup";
    /// <summary>
    /// Badge sprite names for 2, 3 and 4 simultaneous slingos. A single slingo sets an empty sprite
    /// name instead.
    /// </summary>
    private const string SLINGO_DOUBLE_SPRITE_NAME = "slingo_double";
    private const string SLINGO_TRIPLE_SPRITE_NAME = "slingo_triple";
    private const string SLINGO_QUADRUPLE_SPRITE_NAME = "slingo_quadruple";

    #region Unity Members

    /// <summary>
    /// Buttons 1 to 4 are paired with SlingoVision, BlastTile, PointMultiplier and InstaSlingo
    /// everywhere in this class.
    /// </summary>
    public LabelButton m_PowerUp1Button;
    public LabelButton m_PowerUp2Button;
    public LabelButton m_PowerUp3Button;
    public LabelButton m_PowerUp4Button;
    /// <summary>
    /// Shown only during the first play and hidden otherwise. See OnStart.
    /// </summary>
    public List<Transform> m_LockedPowerupIcon;
    /// <summary>
    /// Indexed by button position, found through mPowerupButton in UpdatePowerup.
    /// </summary>
    public List<UISprite> m_PurchasePowerupIcon;
    /// <summary>
    /// Indexed by button position like the purchase icons. Shown when the remaining quantity is
    /// above zero.
    /// </summary>
    public List<UISprite> m_PowerupButtonQuantityIcon;
    /// <summary>
    /// Shown and hidden per type key by OnBlockerTrigger, which is fed by the animation queue and
    /// SpecialTileController.
    /// </summary>
    public GameBlocker m_GameScreenBlocker;
    public GridView m_GridView;
    public ReelView m_ReelView;
    public BoostMeter m_BonusMeter;
    public UILabel m_ScoreLabel;
    public UILabel m_TimerLabel;
    public GameObject m_TimeOutDisplay;
    public GameObject m_SlingoDisplay;
    public GameObject m_ReadySetGoDisplay;
    public GameObject m_PatternCompletedDisplay;
    public GameObject m_BlastDisplay;
    public Transform m_AnimationContainer;
    /// <summary>
    /// Driven by the "DisplayCountdown" bool while the timer is at 10 or below.
    /// </summary>
    public Animator m_CountdownAnimation;

    #endregion

    #region Fields

    /// <summary>
    /// Set in OnModelInitialized. OnUpdate dereferences it every frame.
    /// </summary>
    private MatchModel mModel;

    /// <summary>
    /// Created in OnStart. RegisterEvents, UnregisterEvents, Destroy and IsInAnimation all
    /// dereference it.
    /// </summary>
    private AnimationQueue mAnimationQueue;
    
    /// <summary>
    /// Read once in OnStart. When true, the power-up lists below stay null and every power-up path
    /// is skipped.
    /// </summary>
    private bool mIsInFirstPlay;

    /// <summary>
    /// UpdatePowerup reads these three lists at index (byte)type - 2, while the quantity and
    /// purchase lists are read by button position. The two orders must agree.
    /// </summary>
    private List<UISprite> mPowerupButtonIcon;
    private List<GameObject> mPowerupDurationContainer;
    private List<UILabel> mPowerupRemainingDuration;
    /// <summary>
    /// Light gray tint applied to a button icon while its power-up is active.
    /// </summary>
    private Color mDisabledColor;
    /// <summary>
    /// Fetched lazily on the first slingo display and reused afterwards.
    /// </summary>
    private Animator mSlingoTextAnimator;

    /// <summary>
    /// Pooled explosion that is currently playing. Null means none is playing, which lets
    /// OnTrailComplete start a new one.
    /// </summary>
    private MultiSpriteBehavior mExplosion;
    /// <summary>
    /// Plays the devil's luck feedback in three steps: intro once, loop, then outro once before it
    /// is deactivated.
    /// </summary>
    public MultiSpriteBehavior m_DevilsLuckFX;

    /// <summary>
    /// Timer value seen on the previous frame. The countdown sound plays only when the value
    /// changes.
    /// </summary>
    private int mCurrentTimeValue;

    /// <summary>
    /// Button order used by UpdatePowerup to turn a button into an index for the quantity and
    /// purchase icon lists.
    /// </summary>
    private List<LabelButton> mPowerupButton;

    #endregion

    #region Methods

    /// <summary>
    /// Stops the queue and removes the view from UpdateManager so OnUpdate no longer runs. It then
    /// clears the cached lists; the null checks cover the first-play case where they were never
    /// built.
    /// </summary>
    protected override void Destroy()
    {
        mAnimationQueue.Destroy();

        MonoSingleton<UpdateManager>.Instance.Unregister(this);

        if(mPowerupRemainingDuration != null)
        {
            mPowerupRemainingDuration.Clear();
        }
        
        if(mPowerupDurationContainer != null)
        {
            mPowerupDurationContainer.Clear();
        }
        
        if(mPowerupButtonIcon != null)
        {
            mPowerupButtonIcon.Clear();
        }

        if(mPowerupButton != null)
        {
            mPowerupButton.Clear();
        }

        if(m_LockedPowerupIcon != null)
        {
            m_LockedPowerupIcon.Clear();
        }

        if(m_PurchasePowerupIcon != null)
        {
            m_PurchasePowerupIcon.Clear();
        }

        mSlingoTextAnimator = null;

        mExplosion = null;
    }
    
    /// <summary>
    /// Per-frame refresh called by UpdateManager after InitUpdate has registered the view.
    /// </summary>
    public void OnUpdate()
    {
        // The power-up lists only exist outside the first play, so UpdatePowerup must be skipped
        // during it.
        if(!mIsInFirstPlay)
        {
            UpdatePowerup(m_PowerUp1Button, EPowerUpType.SlingoVision);
            UpdatePowerup(m_PowerUp2Button, EPowerUpType.BlastTile);
            UpdatePowerup(m_PowerUp3Button, EPowerUpType.PointMultiplier);
            UpdatePowerup(m_PowerUp4Button, EPowerUpType.InstaSlingo);
        }

        m_BonusMeter.SetReward(BoostMeterController.Instance.CurrentTimeReward);
        m_BonusMeter.SetTick(BoostMeterController.Instance.Step);

        m_TimerLabel.text = mModel.FormatTimerValue;
        // At 10 or below the countdown animation is shown. The sound plays only when the value
        // differs from last frame: going from 10 to 9 plays it once, while staying at 9 stays
        // silent.
        if (mModel.TimerValue <= 10)
        {
            m_CountdownAnimation.SetBool("DisplayCountdown", true);
            if (mCurrentTimeValue != mModel.TimerValue)
            {
                MonoSingleton<AudioManager>.Instance.PlaySound(ESoundId.Countdown);
            }
        }
        else
        {
            m_CountdownAnimation.SetBool("DisplayCountdown", false);
        }

        // Stored after the comparison above so the next frame compares against this frame's value.
        mCurrentTimeValue = mModel.TimerValue;

        // The score text is re-formatted only while the model reports that the score is changing.
        if (mModel.IsScoreUpdating)
        {
            m_ScoreLabel.text = LocalizationUtil.Format(mModel.ScoreValue);
        }
    }

    /// <summary>
    /// Returns null if the controller is not a MatchController, and every caller dereferences it.
    /// </summary>
    private MatchController TypedController
    {
        get
        {
            return mController as MatchController;
        }
    }
    
    protected override void Localize()
    {}

    public override void OnModelInitialized(BaseModel aModel)
    {
        // Keeps the model for OnUpdate and shows the starting score immediately.
        mModel = aModel as MatchModel;

        m_ScoreLabel.text = LocalizationUtil.Format(mModel.ScoreValue);
    }

    public override void OnModelReady(BaseModel aModel)
    {
    }

    public override void OnModelUpdated(BaseModel aModel)
    {
    }

    protected override void OnStart()
    {
        // HUD whose pause button calls the controller. The title is a single space rather than
        // empty.
        var hudOptions = new HUDOptions(TypedController.OnPauseButtonClicked, string.Empty, HUDOptions.EContextualButtonType.PauseButton) 
        { 
            Title = " "
        };
        InstantiateDefaultHUD(hudOptions);

        // Must exist before RegisterEvents assigns its blocker callback and before any
        // AddAnimation call.
        mAnimationQueue = new AnimationQueue();
        mAnimationQueue.Initialize(m_AnimationContainer);

        // All overlay messages start hidden, so the Is...Displayed checks begin false.
        m_TimeOutDisplay.SetActive(false);
        m_SlingoDisplay.SetActive(false);
        m_BlastDisplay.SetActive(false);
        m_PatternCompletedDisplay.SetActive(false);

        mDisabledColor = new Color(0.8f,0.8f,0.8f,1f);
        
        mIsInFirstPlay = MonoSingleton<ProfileModule>.Instance.UserProfile.IsInFirstPlay;

        // Outside the first play, the buttons and their children are collected in button order for
        // UpdatePowerup.
        if(!mIsInFirstPlay)
        {
            mPowerupButton = new List<LabelButton>()
            {
                m_PowerUp1Button,
                m_PowerUp2Button,
                m_PowerUp3Button,
                m_PowerUp4Button
            };

            mPowerupButtonIcon = new List<UISprite>();
            mPowerupButtonIcon.Add(m_PowerUp1Button.GetChild("Icon", false).GetComponent<UISprite>());
            mPowerupButtonIcon.Add(m_PowerUp2Button.GetChild("Icon", false).GetComponent<UISprite>());
            mPowerupButtonIcon.Add(m_PowerUp3Button.GetChild("Icon", false).GetComponent<UISprite>());
            mPowerupButtonIcon.Add(m_PowerUp4Button.GetChild("Icon", false).GetComponent<UISprite>());

            mPowerupDurationContainer = new List<GameObject>();
            mPowerupDurationContainer.Add(m_PowerUp1Button.GetChild("Duration", true));
            mPowerupDurationContainer.Add(m_PowerUp2Button.GetChild("Duration", true));
            mPowerupDurationContainer.Add(m_PowerUp3Button.GetChild("Duration", true));
            mPowerupDurationContainer.Add(m_PowerUp4Button.GetChild("Duration", true));

            mPowerupRemainingDuration = new List<UILabel>();
            mPowerupRemainingDuration.Add(m_PowerUp1Button.GetChild("DurationLabel", true).GetComponent<UILabel>());
            mPowerupRemainingDuration.Add(m_PowerUp2Button.GetChild("DurationLabel", true).GetComponent<UILabel>());
            mPowerupRemainingDuration.Add(m_PowerUp3Button.GetChild("DurationLabel", true).GetComponent<UILabel>());
            mPowerupRemainingDuration.Add(m_PowerUp4Button.GetChild("DurationLabel", true).GetComponent<UILabel>());

            
            // Each button starts in the idle animation with its type icon attached. For
            // PointMultiplier this also plays the devil's luck outro.
            SetPowerUpIdleState(EPowerUpType.SlingoVision, m_PowerUp1Button.gameObject);
            SetPowerUpIdleState(EPowerUpType.BlastTile, m_PowerUp2Button.gameObject);
            SetPowerUpIdleState(EPowerUpType.PointMultiplier, m_PowerUp3Button.gameObject);
            SetPowerUpIdleState(EPowerUpType.InstaSlingo, m_PowerUp4Button.gameObject);
        }
        else
        {
            // During the first play the buttons are hidden and none of the power-up lists are
            // built.
            m_PowerUp1Button.gameObject.SetActive(false);
            m_PowerUp2Button.gameObject.SetActive(false);
            m_PowerUp3Button.gameObject.SetActive(false);
            m_PowerUp4Button.gameObject.SetActive(false);
        }

        // The locked icons are visible exactly when the buttons are hidden.
        for(int i = 0; i < m_LockedPowerupIcon.Count; ++i)
        {
            m_LockedPowerupIcon[i].gameObject.SetActive(mIsInFirstPlay);
        }

    }

    /// <summary>
    /// Kept separate from OnStart, so per-frame updates begin only when the caller asks. Destroy
    /// unregisters the view.
    /// </summary>
    public void InitUpdate()
    {
        MonoSingleton<UpdateManager>.Instance.Register(this);
    }

    public bool IsInAnimation
    {
        get
        {
            return mAnimationQueue.IsInAnimation();
        }
    }

    /// <summary>
    /// The overlay active flags are what decide the precedence between the slingo, blast and
    /// pattern-completed messages.
    /// </summary>
    public bool IsSlingoDisplayed
    {
        get
        {
            return m_SlingoDisplay.gameObject.activeSelf;
        }
    }

    public bool IsBlastDisplayed
    {
        get
        {
            return m_BlastDisplay.gameObject.activeSelf;
        }
    }

    public bool IsPatternCompletedDisplayed
    {
        get
        {
            return m_PatternCompletedDisplay.gameObject.activeSelf;
        }
    }

    /// <summary>
    /// Highest-precedence overlay. It hides the slingo and blast messages, shows the localized
    /// text, restarts the animator and hides itself after 1.5 seconds.
    /// </summary>
    public void DisplayPatternCompleted()
    {
        if(IsSlingoDisplayed)
        {
            m_SlingoDisplay.SetActive(false);
        }

        if(IsBlastDisplayed)
        {
            m_BlastDisplay.SetActive(false);
        }

        m_PatternCompletedDisplay.SetActive(true);
        UILabel patternCompletedLabel = m_PatternCompletedDisplay.GetComponentInChildren<UILabel>();
        patternCompletedLabel.text = EIngameStringId.GetString(EIngameStringId.INGAME_FX_PATTERNCOMPLETE);
        Animator patternCompletedAnimator = m_PatternCompletedDisplay.GetComponent<Animator>();
        patternCompletedAnimator.Play(0);

        StartCoroutine(DeactivateAnimation(m_PatternCompletedDisplay));
    }

    /// <summary>
    /// Localizes the ready, set and go labels by their child names; labels with other names are
    /// left unchanged. It then restarts the animator and hides the display after 3 seconds.
    /// </summary>
    public void DisplayStartCountdown()
    {
        m_ReadySetGoDisplay.SetActive(true);

        UILabel[] readySetGoLabels = m_ReadySetGoDisplay.GetComponentsInChildren<UILabel>();
        for (int i = 0; i < readySetGoLabels.Length; ++i)
        {
            if (readySetGoLabels[i].name == "Label_Ready")
            {
                readySetGoLabels[i].text = EIngameStringId.GetString(EIngameStringId.INGAME_FX_READY);
            }
            else if (readySetGoLabels[i].name == "Label_Set")
            {
                readySetGoLabels[i].text = EIngameStringId.GetString(EIngameStringId.INGAME_FX_SET);
            }
            else if (readySetGoLabels[i].name == "Label_Go")
            {
                readySetGoLabels[i].text = EIngameStringId.GetString(EIngameStringId.INGAME_FX_GO);
            }
        }

        Animator readySetGoAnimator = m_ReadySetGoDisplay.GetComponent<Animator>();
        readySetGoAnimator.Play(0);

        StartCoroutine(OnCountDownDisplayed());
    }

    /// <summary>
    /// Waits the same 3 seconds that DisplayStartCountdown relies on, then hides the countdown.
    /// </summary>
    private IEnumerator OnCountDownDisplayed()
    {
        yield return new WaitForSeconds(3.0f);
        m_ReadySetGoDisplay.SetActive(false);
    }

    /// <summary>
    /// The time-out display is never hidden from here: no deactivation coroutine is started.
    /// </summary>
    public void DisplayTimeOut()
    {
        m_TimeOutDisplay.SetActive(true);
        UILabel timeOutLabel = m_TimeOutDisplay.GetComponentInChildren<UILabel>();
        timeOutLabel.text = EIngameStringId.GetString(EIngameStringId.INGAME_FX_TIMEUP);
        Animator timeOutAnimator = m_TimeOutDisplay.GetComponent<Animator>();
        timeOutAnimator.Play(0);
    }

    /// <summary>
    /// Also subscribed to the new-animation events of SpecialTileController and
    /// GamePowerUpController in RegisterEvents.
    /// </summary>
    public void AddAnimation(AbstractAnimation aQueuedAnimation)
    {
        mAnimationQueue.QueueAnimation(aQueuedAnimation);
    }

    public Transform GetTimerTransform()
    {
        return m_TimerLabel.transform;
    }

    /// <summary>
    /// Skipped while the pattern-completed message shows. It hides the blast message, then picks
    /// stats, particle count and badge from aSlingoCount. For example, 3 gives TripleSlingos + 1,
    /// 35 particles and the triple badge. A count outside 1 to 4 leaves 5 particles, no stat and
    /// the badge from the previous call.
    /// </summary>
    public void ShowSlingoTextAnimation(int aSlingoCount)
    {
        if (IsPatternCompletedDisplayed)
        {
            return;
        }

        if (IsBlastDisplayed)
        {
            m_BlastDisplay.SetActive(false);
        }

        m_SlingoDisplay.SetActive(true);
        
        if(mSlingoTextAnimator == null)
        {
            mSlingoTextAnimator = m_SlingoDisplay.GetComponent<Animator>();
        }

        mSlingoTextAnimator.Play(0);

        //Explosion VFX
        ParticleSystem explosionParticles = m_SlingoDisplay.GetComponentInChildren<ParticleSystem>();
        

        // Counts 1 to 4 write to the sprite named SpriteQteSlingo, so that child must exist under
        // the slingo display.
        UISprite[] sprites = m_SlingoDisplay.GetComponentsInChildren<UISprite>();
        UISprite slingoSprites = null;

        for (int i = 0; i < sprites.Length; ++i)
        {
            if (sprites[i].name == "SpriteQteSlingo")
            {
                slingoSprites = sprites[i];
                break;
            }
        }

        int particleEmissionCount = 5;
        switch (aSlingoCount)
        {
            case 1:
            {
                MatchLauncher.StatsTracker.Slingos++;
                slingoSprites.spriteName = string.Empty;
                break;
            }
            case 2:
            {
                MatchLauncher.StatsTracker.DoubleSlingos++;
                particleEmissionCount = 20;
                slingoSprites.spriteName = SLINGO_DOUBLE_SPRITE_NAME;
                break;
            }
            case 3:
            {
                MatchLauncher.StatsTracker.TripleSlingos++;
                particleEmissionCount = 35;
                slingoSprites.spriteName = SLINGO_TRIPLE_SPRITE_NAME;
                break;
            }
            case 4:
            {
                MatchLauncher.StatsTracker.QuadrupleSlingos++;
                particleEmissionCount = 50;
                slingoSprites.spriteName = SLINGO_QUADRUPLE_SPRITE_NAME;
                break;
            }
        }
        
        // The emitted burst size grows with the count: 5, 20, 35 or 50.
        explosionParticles.Play();
        explosionParticles.Emit(particleEmissionCount);

        // Each call starts its own 1.5-second hide coroutine, independent of earlier ones still
        // pending.
        StartCoroutine(DeactivateAnimation(m_SlingoDisplay));
    }

    /// <summary>
    /// Lowest-precedence overlay. It returns if any overlay is showing, including another blast, so
    /// blasts never restart mid-animation.
    /// </summary>
    public void ShowBlastAnimation(int aBlastCount)
    {
        if (IsPatternCompletedDisplayed)
        {
            return;
        }

        if (IsSlingoDisplayed)
        {
            return;
        }

        if (IsBlastDisplayed)
        {
            return;
        }

        m_BlastDisplay.SetActive(true);

        Animator slingoTextAnimator = m_BlastDisplay.GetComponent<Animator>();
        slingoTextAnimator.Play(0);

        StartCoroutine(DeactivateAnimation(m_BlastDisplay));
    }
    
    /// <summary>
    /// Shared by the slingo, blast and pattern-completed overlays. The null check covers an object
    /// destroyed during the 1.5-second wait.
    /// </summary>
    private IEnumerator DeactivateAnimation(GameObject anim)
    {
        yield return new WaitForSeconds(1.5f);
        if(anim != null)
        {
            anim.SetActive(false);
        }
    }

    /// <summary>
    /// Button click and activation handlers are added only outside the first play. The blocker and
    /// animation subscriptions are added in every case.
    /// </summary>
    protected override void RegisterEvents()
    {
        if(!mIsInFirstPlay)
        {
            GamePowerUpController.Instance.OnPowerUpActivated += PlayPowerUpButtonAnim;
            UIEventListener.Get(m_PowerUp1Button.gameObject).onClick += OnPowerUp1Clicked;
            UIEventListener.Get(m_PowerUp2Button.gameObject).onClick += OnPowerUp2Clicked;
            UIEventListener.Get(m_PowerUp3Button.gameObject).onClick += OnPowerUp3Clicked;
            UIEventListener.Get(m_PowerUp4Button.gameObject).onClick += OnPowerUp4Clicked;
        }

        mAnimationQueue.OnBlockerTrigger = OnBlockerTrigger;

        SpecialTileController.Instance.OnNewAnimation += AddAnimation;
        SpecialTileController.Instance.OnBlockerTrigger += OnBlockerTrigger;
        GamePowerUpController.Instance.OnNewAnimation += AddAnimation;
    }

    /// <summary>
    /// Uses the same first-play flag as RegisterEvents, so exactly the handlers that were added are
    /// removed.
    /// </summary>
    protected override void UnregisterEvents()
    {
        if(!mIsInFirstPlay)
        {
            GamePowerUpController.Instance.OnPowerUpActivated -= PlayPowerUpButtonAnim;
            UIEventListener.Get(m_PowerUp1Button.gameObject).onClick -= OnPowerUp1Clicked;
            UIEventListener.Get(m_PowerUp2Button.gameObject).onClick -= OnPowerUp2Clicked;
            UIEventListener.Get(m_PowerUp3Button.gameObject).onClick -= OnPowerUp3Clicked;
            UIEventListener.Get(m_PowerUp4Button.gameObject).onClick -= OnPowerUp4Clicked;
        }
        
        mAnimationQueue.OnBlockerTrigger = null;

        SpecialTileController.Instance.OnNewAnimation -= AddAnimation;
        SpecialTileController.Instance.OnBlockerTrigger -= OnBlockerTrigger;
        GamePowerUpController.Instance.OnNewAnimation -= AddAnimation;
    }

    /// <summary>
    /// Reacts to GamePowerUpController activations by playing the matching press animation. Only
    /// PointMultiplier also launches the devil's luck trail.
    /// </summary>
    private void PlayPowerUpButtonAnim(EPowerUpType aPowerUpType)
    {
        switch (aPowerUpType)
        {
            case EPowerUpType.SlingoVision:
                SetPowerUpPressState(EPowerUpType.SlingoVision, m_PowerUp1Button.gameObject, OnPowerUp1AnimDone);
                break;

            case EPowerUpType.BlastTile:
                SetPowerUpPressState(EPowerUpType.BlastTile, m_PowerUp2Button.gameObject, OnPowerUp2AnimDone);
                break;

            case EPowerUpType.PointMultiplier:
                SetPowerUpPressState(EPowerUpType.PointMultiplier, m_PowerUp3Button.gameObject, OnPowerUp3AnimDone);
                PlayDevilsLuckAnimation();
                break;

            case EPowerUpType.InstaSlingo:
                SetPowerUpPressState(EPowerUpType.InstaSlingo, m_PowerUp4Button.gameObject, OnPowerUp4AnimDone);
                break;

            default:
                break;
        }
    }

    /// <summary>
    /// Swaps in the type's icon and plays the idle frames once. For PointMultiplier it also starts
    /// the feedback outro, both at start-up and each time UpdatePowerup sees the power-up end.
    /// </summary>
    private void SetPowerUpIdleState(EPowerUpType aPowerUpType, GameObject aButton)
    {
        RData animRData = SlingoPoolManager.Instance.GetRData(MULTI_SPRITE_PATH, POWER_UP_IDLE, typeof(TextAsset));
        MultiSpriteBehavior multiSpriteBehavior = aButton.GetComponent<MultiSpriteBehavior>();
        multiSpriteBehavior.DetachMultiSprite(POWER_UP_ICON_ATTACH);
        multiSpriteBehavior.AttachMultiSprite(POWER_UP_ICON_ATTACH,
                                              multiSpriteBehavior.AtlasRData,
                                              multiSpriteBehavior.AtlasTextureRData,
                                              GetAnimRDataByPowerUpType(aPowerUpType));
        multiSpriteBehavior.Play(animRData, AnimationController.PlayMode.PLAYMODE_ONCE);
        if(aPowerUpType == EPowerUpType.PointMultiplier)
        {
            HideDevilLuckFeedBack();
        }
    }

    /// <summary>
    /// Public entry that maps a type to its button and done-callback. Unlike PlayPowerUpButtonAnim,
    /// it starts no devil's luck trail.
    /// </summary>
    public void SetPowerUpPressState(EPowerUpType aPowerUpType)
    {
        switch (aPowerUpType)
        {
            case EPowerUpType.SlingoVision:
                SetPowerUpPressState(aPowerUpType, m_PowerUp1Button.gameObject, OnPowerUp1AnimDone);
                break;
            case EPowerUpType.BlastTile:
                SetPowerUpPressState(aPowerUpType, m_PowerUp2Button.gameObject, OnPowerUp2AnimDone);
                break;
            case EPowerUpType.PointMultiplier:
                SetPowerUpPressState(aPowerUpType, m_PowerUp3Button.gameObject, OnPowerUp3AnimDone);
                break;
            case EPowerUpType.InstaSlingo:
                SetPowerUpPressState(aPowerUpType, m_PowerUp4Button.gameObject, OnPowerUp4AnimDone);
                break;
            default:
                break;
        }
    }
    
    /// <summary>
    /// Reattaches the type icon and plays the press frames once. The callback fires on the last
    /// frame and switches the button to the active frames.
    /// </summary>
    private void SetPowerUpPressState(EPowerUpType aPowerUpType, GameObject aButton, Action aCallback)
    {
        RData animRData = SlingoPoolManager.Instance.GetRData(MULTI_SPRITE_PATH, POWER_UP_PRESS, typeof(TextAsset));
        MultiSpriteBehavior multiSpriteBehavior = aButton.GetComponent<MultiSpriteBehavior>();
        multiSpriteBehavior.DetachMultiSprite(POWER_UP_ICON_ATTACH);
        multiSpriteBehavior.AttachMultiSprite(POWER_UP_ICON_ATTACH,
                                              multiSpriteBehavior.AtlasRData,
                                              multiSpriteBehavior.AtlasTextureRData,
                                              GetAnimRDataByPowerUpType(aPowerUpType));
        multiSpriteBehavior.Play(animRData, AnimationController.PlayMode.PLAYMODE_ONCE);
        multiSpriteBehavior.AddLastFrameTriggeredEvent(aCallback);
    }

    /// <summary>
    /// Removes the done-callback before playing the active frames. Without this, the end of the
    /// active animation would fire it again and replay them.
    /// </summary>
    private void OnPowerUpAnimDone(GameObject aGameObject, Action aCallbackToRemove)
    {
        RData animRData = SlingoPoolManager.Instance.GetRData(MULTI_SPRITE_PATH, POWER_UP_ACTIVE, typeof(TextAsset));
        MultiSpriteBehavior multiSpriteBehavior = aGameObject.GetComponent<MultiSpriteBehavior>();
        multiSpriteBehavior.RemoveLastFrameTriggeredEvent(aCallbackToRemove);
        multiSpriteBehavior.Play(animRData, AnimationController.PlayMode.PLAYMODE_ONCE);
    }
    

    /// <summary>
    /// Each click first lets the controller run its tutorial and, if it does, ignores the click.
    /// The press animation plays only when the controller reports the click was accepted.
    /// </summary>
    private void OnPowerUp1Clicked(GameObject aButton)
    {
        if (TypedController.CheckSlingoVisionTutorial())
        {
            return;
        }

        if (TypedController.OnPowerUp1Clicked(aButton))
        {
            SetPowerUpPressState(EPowerUpType.SlingoVision, aButton, OnPowerUp1AnimDone);
        }
    }

    private void OnPowerUp2Clicked(GameObject aButton)
    {
        if (TypedController.CheckCherubsArrowTutorial())
        {
            return;
        }

        if (TypedController.OnPowerUp2Clicked(aButton))
        {
            SetPowerUpPressState(EPowerUpType.BlastTile, aButton, OnPowerUp2AnimDone);
        }
    }

    /// <summary>
    /// Like the other click handlers, but an accepted PointMultiplier click also launches the
    /// devil's luck trail.
    /// </summary>
    private void OnPowerUp3Clicked(GameObject aButton)
    {
        if (TypedController.CheckDevilLuckTutorial())
        {
            return;
        }

        if (TypedController.OnPowerUp3Clicked(aButton))
        {
            SetPowerUpPressState(EPowerUpType.PointMultiplier, aButton, OnPowerUp3AnimDone);
            PlayDevilsLuckAnimation();
        }
    }

    private void OnPowerUp4Clicked(GameObject aButton)
    {
        if (TypedController.CheckInstantSlingoTutorial())
        {
            return;
        }

        if (TypedController.OnPowerUp4Clicked(aButton))
        {
            SetPowerUpPressState(EPowerUpType.InstaSlingo, aButton, OnPowerUp4AnimDone);
        }
    }

    /// <summary>
    /// Each wrapper passes itself, so OnPowerUpAnimDone can remove the delegate that
    /// SetPowerUpPressState registered.
    /// </summary>
    private void OnPowerUp1AnimDone()
    {
        OnPowerUpAnimDone(m_PowerUp1Button.gameObject, OnPowerUp1AnimDone);
    }

    private void OnPowerUp2AnimDone()
    {
        OnPowerUpAnimDone(m_PowerUp2Button.gameObject, OnPowerUp2AnimDone);
    }

    private void OnPowerUp3AnimDone()
    {
        OnPowerUpAnimDone(m_PowerUp3Button.gameObject, OnPowerUp3AnimDone);
    }

    private void OnPowerUp4AnimDone()
    {
        OnPowerUpAnimDone(m_PowerUp4Button.gameObject, OnPowerUp4AnimDone);
    }

    /// <summary>
    /// Converts the PointMultiplier button to screen space with camera index 1 and spawns the
    /// TimerTrail FX there. It then tweens the FX linearly to the score label's position over 1
    /// second; the tween is auto-killed and calls OnTrailComplete.
    /// </summary>
    public void PlayDevilsLuckAnimation()
    {
        Vector3 pos = TypedController.m_ScreenCameras[1].WorldToScreenPoint(m_PowerUp3Button.transform.position);
        GameObject fxPlayGo = GameFXManager.Instance.PlayGameFX(EUIFX.TimerTrail, pos, 2.0f, null);
        fxPlayGo.transform.localScale = Vector3.one;
        TweenParms timerTrailTweenParam = new TweenParms();
        timerTrailTweenParam.AutoKill(true);
        timerTrailTweenParam.Prop("position", m_ScoreLabel.transform.position);
        timerTrailTweenParam.Ease(EaseType.Linear);
        timerTrailTweenParam.OnComplete(OnTrailComplete);
        
        HOTween.To(fxPlayGo.transform, 1.0f, timerTrailTweenParam);
    }

    /// <summary>
    /// Same camera-1 screen conversion as the trail start, applied to the BlastTile button.
    /// </summary>
    public Vector3 GetBlastTilePowerUpButtonPosition()
    {
        return TypedController.m_ScreenCameras[1].WorldToScreenPoint(m_PowerUp2Button.transform.position);
    }
    
    /// <summary>
    /// Starts an explosion only when none is playing, but shows the devil's luck feedback on every
    /// completed trail.
    /// </summary>
    private void OnTrailComplete()
    {
        if(mExplosion == null)
        {
            CreateTrailExplosion();
        }

        ShowDevilLuckFeedBack();
    }

    /// <summary>
    /// Takes a pooled TimerAnimation from the "GameGrid" group, parents it under the animation
    /// container and places it on the score label. It plays once from frame 0 and releases itself
    /// on the last frame.
    /// </summary>
    private void CreateTrailExplosion()
    {
        var RDATA = SlingoPoolManager.Instance.GetRData("Prefabs/Game/Animation", "TimerAnimation", typeof(GameObject));
        mExplosion = SlingoPoolManager.Instance.GetPoolGroup("GameGrid").GetInstance(RDATA, m_AnimationContainer).GetComponent<MultiSpriteBehavior>();
        
        //Explosion is a child of the container that renders the sprite in front of the grid
        mExplosion.transform.position = m_ScoreLabel.transform.position;
        mExplosion.SetFrame(0);
        mExplosion.Play(AnimationController.PlayMode.PLAYMODE_ONCE);
        mExplosion.AddLastFrameTriggeredEvent(OnExplosionComplete);
    }

    /// <summary>
    /// Unhooks the callback before returning the instance to the pool, so a reused instance does
    /// not call back here. Clearing the field allows the next explosion.
    /// </summary>
    private void OnExplosionComplete()
    {
        if(mExplosion != null)
        {
            mExplosion.RemoveLastFrameTriggeredEvent(OnExplosionComplete);
            SlingoPoolManager.Instance.GetPoolGroup("GameGrid").ReleaseInstance(mExplosion.gameObject);
            mExplosion = null;
        }
    }
    
    /// <summary>
    /// Activates the feedback and plays the intro once from frame 0. Its last frame chains into the
    /// looping animation.
    /// </summary>
    private void ShowDevilLuckFeedBack()
    {
        m_DevilsLuckFX.gameObject.SetActive(true);
        RData animRData = SlingoPoolManager.Instance.GetRData(MULTI_SPRITE_PATH, "FEEDBACK_POWERUP_DEVIL_IN", typeof(TextAsset));
        m_DevilsLuckFX.Play(animRData, AnimationController.PlayMode.PLAYMODE_ONCE);
        m_DevilsLuckFX.SetFrame(0);
        m_DevilsLuckFX.AddLastFrameTriggeredEvent(OnDevilsLuckIntroCompleted);
    }

    /// <summary>
    /// Removes the intro callback so the loop does not trigger it, then loops until
    /// HideDevilLuckFeedBack replaces the animation.
    /// </summary>
    private void OnDevilsLuckIntroCompleted()
    {
        m_DevilsLuckFX.RemoveLastFrameTriggeredEvent(OnDevilsLuckIntroCompleted);

        RData animRData = SlingoPoolManager.Instance.GetRData(MULTI_SPRITE_PATH, "FEEDBACK_POWERUP_DEVIL", typeof(TextAsset));
        m_DevilsLuckFX.Play(animRData, AnimationController.PlayMode.PLAYMODE_LOOP);
        m_DevilsLuckFX.SetFrame(0);
    }

    /// <summary>
    /// Plays the outro once and deactivates the feedback on its last frame. It does not activate
    /// the object first.
    /// </summary>
    private void HideDevilLuckFeedBack()
    {
        RData animRData = SlingoPoolManager.Instance.GetRData(MULTI_SPRITE_PATH, "FEEDBACK_POWERUP_DEVIL_OUT", typeof(TextAsset));
        m_DevilsLuckFX.Play(animRData, AnimationController.PlayMode.PLAYMODE_ONCE);
        m_DevilsLuckFX.SetFrame(0);
        m_DevilsLuckFX.AddLastFrameTriggeredEvent(OnDevilLuckFeedBackHidden);
    }

    private void OnDevilLuckFeedBackHidden()
    {
        m_DevilsLuckFX.RemoveLastFrameTriggeredEvent(OnDevilLuckFeedBackHidden);

        m_DevilsLuckFX.gameObject.SetActive(false);
    }

    /// <summary>
    /// Maps a power-up type to its icon animation in the sprite folder. Unlisted types return null.
    /// </summary>
    private RData GetAnimRDataByPowerUpType(EPowerUpType aType)
    {
        switch (aType)
        {
            case EPowerUpType.SlingoVision:
                return SlingoPoolManager.Instance.GetRData(MULTI_SPRITE_PATH, POWER_UP_OVERSEE, typeof(TextAsset));

            case EPowerUpType.BlastTile:
                return SlingoPoolManager.Instance.GetRData(MULTI_SPRITE_PATH, POWER_UP_BLAST, typeof(TextAsset));

            case EPowerUpType.PointMultiplier:
                return SlingoPoolManager.Instance.GetRData(MULTI_SPRITE_PATH, POWER_UP_DEVIL, typeof(TextAsset));

            case EPowerUpType.InstaSlingo:
                return SlingoPoolManager.Instance.GetRData(MULTI_SPRITE_PATH, POWER_UP_CHERUB, typeof(TextAsset));

            default:
                return null;
        }
    }

    /// <summary>
    /// Forwards show and hide requests, keyed by type, to the screen blocker.
    /// </summary>
    private void OnBlockerTrigger(bool aShowBlocker, string aType)
    {
        if (aShowBlocker)
        {
            m_GameScreenBlocker.ShowBlocker(aType);
        }
        else
        {
            m_GameScreenBlocker.HideBlocker(aType);
        }
    }

    /// <summary>
    /// Brings one button in line with the controller's state. While the power-up is active, it
    /// shows the duration box, grays the icon, shows the remaining spins (or "-" at 0 or below) and
    /// hides the quantity label.
    /// </summary>
    private void UpdatePowerup(LabelButton aPowerupButton, EPowerUpType aPowerupType)
    {
        // Index (byte)type - 2 must land on this button's own entries, so each type's byte value
        // must be 2 more than its button position.
        UISprite powerupButtonSprite = mPowerupButtonIcon[(byte)aPowerupType - 2];
        GameObject powerupContainer = mPowerupDurationContainer[(byte)aPowerupType - 2];
        UILabel powerupRemainingDuration = mPowerupRemainingDuration[(byte)aPowerupType - 2];
        if (GamePowerUpController.Instance.IsPowerUpActive(aPowerupType))
        {
            if (powerupContainer != null)
            {
                powerupContainer.SetActive(true);
            }

            if(powerupButtonSprite != null)
            {
                powerupButtonSprite.color = mDisabledColor;
            }

            int remainingDuration = GamePowerUpController.Instance.GetRemainingSpinDuration(aPowerupType);
            if (powerupRemainingDuration != null)
            {
                powerupRemainingDuration.text = remainingDuration > 0 ? remainingDuration.ToString() : "-";
            }

            if(aPowerupButton.Label != null)
            {
                aPowerupButton.Label.gameObject.SetActive(false);
            }
        }
        else if(powerupContainer != null)
        {
            // The activeSelf check makes the return to idle run once, on the first frame after the
            // power-up ends, instead of replaying the idle animation every frame.
            if(powerupContainer != null && powerupContainer.activeSelf)
            {
                if (powerupContainer != null)
                {
                    powerupContainer.SetActive(false);
                }

                if (powerupButtonSprite != null)
                {
                    powerupButtonSprite.color = Color.white;
                }

                SetPowerUpIdleState(aPowerupType, aPowerupButton.gameObject);

                if (aPowerupButton.Label != null)
                {
                    aPowerupButton.Label.gameObject.SetActive(true);
                }
            }
        }

        // Linear search for the button's position. A value of -1 skips the quantity and purchase
        // icon updates.
        int powerupButtonId = -1;
        for (int i = 0, length = mPowerupButton.Count; i < length; ++i)
        {
            if (aPowerupButton == mPowerupButton[i])
            {
                powerupButtonId = i;
                break;
            }
        }

        if (powerupButtonId > -1)
        {
            // With a quantity above zero the count and quantity icon show and the purchase icon
            // hides. At zero the label empties and the purchase icon shows only if the power-up is
            // not active. For example, active with 0 left shows neither icon.
            int count = GamePowerUpController.Instance.GetRemainingQuantity(aPowerupType);

            if (count > 0)
            {
                if (aPowerupButton.Label != null)
                {
                    aPowerupButton.Label.text = count.ToString();
                }

                if (m_PowerupButtonQuantityIcon[powerupButtonId] != null)
                {
                    m_PowerupButtonQuantityIcon[powerupButtonId].gameObject.SetActive(true);
                }

                if (m_PurchasePowerupIcon[powerupButtonId] != null)
                {
                    m_PurchasePowerupIcon[powerupButtonId].gameObject.SetActive(false);
                }
            }
            else
            {
                if (m_PowerupButtonQuantityIcon[powerupButtonId] != null)
                {
                    m_PowerupButtonQuantityIcon[powerupButtonId].gameObject.SetActive(false);
                }

                if (aPowerupButton.Label != null)
                {
                    aPowerupButton.Label.text = string.Empty;
                }

                if (!GamePowerUpController.Instance.IsPowerUpActive(aPowerupType))
                {
                    if (m_PurchasePowerupIcon[powerupButtonId] != null)
                    {
                        m_PurchasePowerupIcon[powerupButtonId].gameObject.SetActive(true);
                    }
                }
                else
                {
                    if (m_PurchasePowerupIcon[powerupButtonId] != null)
                    {
                        m_PurchasePowerupIcon[powerupButtonId].gameObject.SetActive(false);
                    }
                }
            }
        }
    }

    #endregion
}
