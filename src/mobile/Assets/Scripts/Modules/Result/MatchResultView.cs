/*
 * Drives the post-match result screen: it fills in both players' cards and the experience bar,
 * counts both scores up, reveals the winner, plays the XP and Ringo badge animations, and finally
 * shows the buttons. OnModelInitialized works out the outcome flags and fills the static view. A
 * later call to UpdateXP starts the PlayResultsAnimations coroutine, which builds DOTween
 * sequences from the model scores and the ChallengeConfig payouts. When the winner sequence
 * completes, OnSequenceComplete fades in buttons and raises either OnPlayerLevelUp or
 * OnRewardSequenceComplete. The outcome flags and the winner/loser element fields are set before
 * the sequences are built and are read later by their callbacks.
 */
using DG.Tweening;
using BelmeZa;
using System.Collections;
using UnityEngine;

using com.garrarel.slingo.templates;

using allalor.common.patterns;
using com.garrarel.snowstorm.template;
using System.Collections.Generic;

public class MatchResultView : BaseGameView
{
    /// <summary>
    /// Seconds each score label takes to count from 0 to the loser's score, and how long the score
    /// widgets take to grow while counting.
    /// </summary>
    private const float ANIMATION_SCORE_TIME = 3.0f;
	/// <summary>
	/// Duration shared by the XP bar fill and the button fade-ins, split into NUMBER_STEP steps:
	/// 0.25 / 60 gives about 0.0042 s per step.
	/// </summary>
	public static float ANIMATION_TIME = 0.25f;
	public static float TOTAL_TRANSLATION = 15f;
	public static int NUMBER_STEP = 60;
	public static string BACKGROUND_WIN = "glassContainer_gold";
	public static string PICTURE_BACKGROUND_WIN = "frame_profile_gold";
	public static Color COLOR_WIN = new Color(191f / 255f, 119f / 255f, 49f / 255f);
    private const float ANIMATION_SCORE_SCALE = 1.15f;
    private const float BONUS_LOOP_TIME = 0.1f;
    /// <summary>
    /// Formats a floored percentage with no decimals, so 73.0 is shown as "73%".
    /// </summary>
    private const string EXPERIENCE_RATIO_FORMAT = "{0:0}%";

    /// <summary>
    /// Overshoot passed to Ease.OutBack when the badges settle back to 0.75 scale; larger values
    /// make a stronger bounce past the target.
    /// </summary>
    public static float EASE_OVERSHOOT = 5f;

	#region Unity Scene - Animation parameters
	public UILabel m_VS;
    
    public UIWidget m_UserWidget;
    public ProfileIcon m_UserProfileIcon;
	public OpponentProfileIcon m_OpponentProfileIcon;
	public UILabel m_UsernameLabel;
	public UICounterLabel m_UserScoreLabel;
    public UISprite m_UserBackground;
    public UISprite m_UserProfileBackground;
    public UnityEngine.Transform m_UserPointBurstPosition;

	public UIWidget m_OpponentWidget;
	public UILabel m_OpponentUsernameLabel;
	public UICounterLabel m_OpponentScoreLabel;
    public UISprite m_OpponentBackground;
    public UISprite m_OpponentProfileBackground;
    public UnityEngine.Transform m_OpponentPointBurstPosition;
    
    public UIWidget m_ExpWidget;
    public UIProgressBar m_ExpBar;
    public UILabel m_ExpLabel;
    public UILabel m_ExpNextLevelLabel;
    
    public LabelButton m_RetryButton;
	public LabelButton m_RetryButtonPrice;
	public LabelButton m_NextButton;

    public GameObject m_BigWinContainer;
    public UILabel m_BigWinLabel;
    public UISprite m_BigWinBackground;

    public UIWidget m_RingoBadgeWidget;
    public UIWidget m_XPBadgeWidget;
    public UISprite m_RingoBadgeIcon;
    public UISprite m_RingoBadgeOverlay;
    public UILabel m_RingoBadgeLabel;
    public UISprite m_XPBadgeIcon;
    public UISprite m_XPBadgeOverlay;
    public UILabel m_XPBadgeLabel;

    public UnityEngine.Transform m_XPParticleSpawnPoint;
    public UnityEngine.Transform m_XPParticleSinkPoint;

    public UnityEngine.Transform m_RingoParticleSpawnPoint;
    
    public UIWidget m_UserWinBG;
    #endregion

    private EndGameRewardConfig mEndGameRewardConfig;
    private ChallengeConfig mChallengeConfig;
	private MatchResultModel mModel;
    
    /// <summary>
    /// Experience still needed for the next level, read once in UpdateView; DisplayXP and
    /// OnSequenceComplete compare the gained experience against it to decide on a level-up.
    /// </summary>
    private int mMissingExperience;
    private bool mIsIntroCompleted = false;
    private int mExperience;
    
    /// <summary>
    /// True when the opponent scored more or the user scored zero. This flag alone picks which side
    /// gets the winner animations.
    /// </summary>
    private bool mIsUserLose = false;
    private bool mIsUserReceiveChallenge = false;
    /// <summary>
    /// Set together with mIsUserLose: a 0–0 result sets both flags, so the opponent takes the
    /// winner slot while both cards still turn gold.
    /// </summary>
    private bool mIsDraw = false;

    private List<AbstractCheat> mCheats;

    /// <summary>
    /// Built in PlayResultsAnimations before any sequence exists, because callbacks in
    /// DoPlayerWinSequence and DoBigWinSequence read these fields rather than parameters.
    /// </summary>
    private ScoreWidgetElements winnerScoreElements;
    private ScoreWidgetElements loserScoreElements;

    /// <summary>
    /// Raised from OnSequenceComplete instead of OnRewardSequenceComplete when the gained
    /// experience reaches the next level and the user is not at the highest level.
    /// </summary>
    public event System.Action OnPlayerLevelUp;
    public event System.Action OnRewardSequenceComplete;

    protected override void Destroy()
    {
    }

	/// <summary>
	/// Caches the reward and challenge configs. PlayResultsAnimations waits until
	/// mEndGameRewardConfig is set here, so an early UpdateXP call stays paused until Start has
	/// run.
	/// </summary>
	protected void Start()
	{
        m_RingoBadgeWidget.gameObject.SetActive(false);
        m_BigWinContainer.gameObject.SetActive(false);
        mEndGameRewardConfig = Singleton<TemplateManager>.Instance.GetFirstTemplate<EndGameRewardConfig>();
        mChallengeConfig = Singleton<TemplateManager>.Instance.GetFirstTemplate<ChallengeConfig>();

        m_NextButton.GetComponent<SlingoUIButton>().SetCustomClickSoundId(ESoundId.MenuChallengeSendMsg);

        // A HUD with no title and no contextual button.
        HUDOptions hudOptions = new HUDOptions(null, string.Empty, HUDOptions.EContextualButtonType.None);
        this.InstantiateDefaultHUD(hudOptions);

        // We need to suppress updates on the Ringos HUD element since we
        // handle the Ringo updates immediately when our Ringo ball
        // flies to the screen
        SuppressRingoUpdates();

        // The user win background stays hidden until DoPlayerWinSequence turns it on, so it never
        // appears when the user loses.
        m_UserWinBG.gameObject.SetActive(false);
    }
	
	/// <summary>
	/// Null when the attached controller is not a MatchResultController, and every use below would
	/// then throw.
	/// </summary>
	private MatchResultController TypedController
	{
		get
		{
			return this.mController as MatchResultController;
		}
	}
    
	protected override void Localize()
	{
        m_VS.text = EResultscreenStringId.GetString(EResultscreenStringId.RESULTSCREEN_LABEL_VS);
		m_RetryButton.Label.text = EResultscreenStringId.GetString(EResultscreenStringId.RESULTSCREEN_BUTTON_RETRY);
		m_NextButton.Label.text = EResultscreenStringId.GetString(EResultscreenStringId.RESULTSCREEN_BUTTON_CONTINUE);
        
		// The retry price label shows the cost from the first RetryConfiguration template as a
		// plain integer.
		var retryConfig = TemplateManagerExtensions.GetFirstTemplate<RetryConfiguration>(Singleton<TemplateManager>.Instance);
		int retryPrice = retryConfig.cost;
        m_RetryButtonPrice.Label.text = retryPrice.ToString();
    }

	/// <summary>
	/// Sets the outcome flags before UpdateView, because later methods read them. Example: user 40,
	/// opponent 25 gives a win; user 0, opponent 0 gives a loss that is also a draw.
	/// </summary>
	public override void OnModelInitialized(BaseModel aModel)
	{
		mModel = aModel as MatchResultModel;
        // The user is treated as the receiver whenever the model says the user did not create the
        // challenge; only a receiver who lost is offered Retry.
        mIsUserReceiveChallenge = !mModel.IsChallengeCreatedByUser;

        // The score may be zero but the opponent is allowed to have a null score.
        mIsUserLose = mModel.OpponentScore > mModel.UserScore || mModel.UserScore == 0;
        // An equal non-zero score leaves mIsUserLose false, so the user takes the winner slot and
        // RevealWinner turns both cards gold.
        mIsDraw = mModel.OpponentScore == mModel.UserScore;

		this.UpdateView();
    }

	/// <summary>
	/// Asks the controller for the challenge result once the model is ready.
	/// </summary>
	public override void OnModelReady(BaseModel aModel)
	{
		this.TypedController.RetrieveChallengeResult();
    }

	public override void OnModelUpdated(BaseModel aModel)
	{
	}

    /// <summary>
    /// The drum roll started here keeps playing until RevealWinner stops it.
    /// </summary>
    protected override void OnStart()
    {
        AudioController.StopMusic();
        AudioController.Play(ESoundId.DrumRoll.ToString()); 
    }

	public void SetActiveRetryButton(bool aValue)
	{
		m_RetryButton.gameObject.SetActive(aValue);
		m_RetryButtonPrice.gameObject.SetActive(aValue);
	}

    /// <summary>
    /// Entry point for the animated part of the screen; the experience value is stored so the XP
    /// badge, the bar and the level-up check can all use it.
    /// </summary>
    public void UpdateXP(int aExperience)
    {
        mExperience = aExperience;
        
        StartCoroutine(PlayResultsAnimations());
    }

    /// <summary>
    /// Static setup before any animation: both cards show a score of "0", both buttons are hidden,
    /// and the XP bar shows the current progress with no gain.
    /// </summary>
    private void UpdateView()
    {
        // A Facebook user's icon is filled from the Facebook profile; otherwise it uses the stored
        // id, name and experience quantity.
        if (MonoSingleton<FacebookModule>.Instance.IsLoggedAsFacebookUser)
        {
            FacebookPlayer facebookPlayer = MonoSingleton<FacebookModule>.Instance.User;
            m_UserProfileIcon.SetData(facebookPlayer, mModel.UserLevel);
        }
        else
        {
            m_UserProfileIcon.SetData(MonoSingleton<AuthenticationModule>.Instance.UserDatabaseId, 
                                       mModel.UserLevel, 
                                       MonoSingleton<ProfileModule>.Instance.UserName, 
                                       MonoSingleton<InventoryModule>.Instance.UserExperience.Quantity);
        }
        
        m_UsernameLabel.text = MonoSingleton<ProfileModule>.Instance.UserName;
        m_UserScoreLabel.text = "0";

        //Opponent
        FacebookPlayer opponentFacebookPlayer = mModel.GetOpponentFacebookPlayer();

        // An opponent with no Facebook player gets the non-Facebook overload, with 0 passed as its
        // last argument.
        if (opponentFacebookPlayer != null)
        {
            m_OpponentProfileIcon.SetData(opponentFacebookPlayer, mModel.Opponent.Level, mModel.Opponent);
        }
        else
        {
            m_OpponentProfileIcon.SetData(mModel.Opponent.Level, mModel.Opponent, 0);
        }

        m_OpponentUsernameLabel.text = mModel.Opponent.Username;
        m_OpponentScoreLabel.text = "0";
        
        //AXP
        SetActiveRetryButton(false);
        // Next stays hidden until OnSequenceComplete fades it in.
        m_NextButton.gameObject.SetActive(false);

        // GetCurrentExperienceRatio(0) is the ratio with no gained experience, which is the
        // starting point the bar fills from in DisplayXP.
        mMissingExperience = MonoSingleton<InventoryModule>.Instance.GetExperienceMissingForLevelUp();
        float currentRatio = MonoSingleton<InventoryModule>.Instance.GetCurrentExperienceRatio(0);

        m_ExpBar.value = currentRatio;

        // At the highest level the percentage label is blanked and the next-level label shows the
        // max-level text instead of a number.
        if(MonoSingleton<InventoryModule>.Instance.IsUserAtHighestLevel)
        {
            m_ExpNextLevelLabel.text = EProfileStringId.GetString(EProfileStringId.PROFILE_LABEL_MAXLEVEL);
            m_ExpLabel.text = string.Empty;
        } else
        {
            m_ExpNextLevelLabel.text = (mModel.UserLevel + 1).ToString();
            // Floored, so 0.996 shows as "99%" and not "100%".
            float ratioInPourcent = Mathf.Floor(100f * currentRatio);
            m_ExpLabel.text = string.Format(EXPERIENCE_RATIO_FORMAT, ratioInPourcent);
        }
    }

    // Fancy, time-varying result screen animations
    private IEnumerator PlayResultsAnimations()
    {
        // Polls once per frame until Start has cached the configs.
        while(mEndGameRewardConfig == null)
        {
            yield return null;
        }

        MonoSingleton<BelmeZa.AudioManager>.Instance.PlaySound(ESoundId.ResultsPlayersSlideIn, 1f, 0f, 0f);
        
        m_XPBadgeLabel.text = mExperience.ToString();
        // The badge starts at the payout for the user's own score; DoRingoBadgeBonusLoopSequence
        // later raises it step by step.
        int baseWinRingos = mChallengeConfig.payouts.GetRingoPayout(mModel.UserScore);
        m_RingoBadgeLabel.text = baseWinRingos.ToString();

        // Both overlays start transparent so their flashes fade in from nothing.
        m_XPBadgeOverlay.alpha = 0;
        m_RingoBadgeOverlay.alpha = 0;

        yield return new WaitForSeconds(1.0f);

        // Must come before building any sequence, since the win sequences read these fields while
        // being built and in their callbacks.
        winnerScoreElements = GetWinnerScoreElements();
        loserScoreElements = GetLoserScoreElements();

        // The XP badge animation runs fully, about 1.1 s, before any score starts counting.
        Sequence xpSequence = DoExperienceSequence();

        yield return xpSequence.WaitForCompletion();

        // Started on its own rather than added to winnerSequence; it is created in the same frame,
        // so the loser's count runs alongside the winner's first count.
        DoLoserScoreSequence(loserScoreElements);

        Sequence winnerSequence = DOTween.Sequence();
        
        // The winner's widget grows over the same 3 s as the loser's.
        winnerSequence.Append(winnerScoreElements.m_Widget.transform.DOScale(ANIMATION_SCORE_SCALE, ANIMATION_SCORE_TIME).SetEase(Ease.Linear));
        // The winner's label first counts only up to the loser's score, so both cards show the
        // same number until the reveal. Example: 25 vs 40 shows both at 25 before the winner goes
        // on.
        winnerSequence.Join(winnerScoreElements.m_ScoreLabel.TweenValue(0, loserScoreElements.m_Score, ANIMATION_SCORE_TIME, Ease.Linear));
        // Runs once both counts have reached the loser's score: gold styling, outcome sound and
        // music, and the winner burst.
        winnerSequence.AppendCallback(()=>
        {
            RevealWinner(winnerScoreElements, loserScoreElements);
        });
        
        // Always zero or more, since the winner slot holds the higher score; a 0–0 draw gives 0.
        int scoreDifference = winnerScoreElements.m_Score - loserScoreElements.m_Score;

        // Only a user win gets the bonus loops and the badge animations; when the opponent wins,
        // their label goes from the loser's score to their own in 0.1 s.
        if(!mIsUserLose)
        {
            winnerSequence.Append(DoPlayerWinSequence(scoreDifference, baseWinRingos));
        } else
        {
            winnerSequence.Append(winnerScoreElements.m_ScoreLabel.TweenValue(loserScoreElements.m_Score,
                                                                              winnerScoreElements.m_Score,
                                                                              BONUS_LOOP_TIME,
                                                                              Ease.Linear));
        }

        // OnSequenceComplete fires only when the whole winner chain ends, including the big-win,
        // half-big-win or basic tail.
        winnerSequence.OnComplete(OnSequenceComplete);
    }

    /// <summary>
    /// Maps the winner slot to the user's widgets when mIsUserLose is false, otherwise to the
    /// opponent's. GetLoserScoreElements returns the other side.
    /// </summary>
    private ScoreWidgetElements GetWinnerScoreElements()
    {
        ScoreWidgetElements winnerScoreElements = null;

        if (!mIsUserLose)
        {   
            winnerScoreElements = new ScoreWidgetElements(
                m_UserWidget, 
                mModel.UserScore, 
                m_UserScoreLabel, 
                m_UsernameLabel, 
                m_UserProfileBackground, 
                m_UserBackground, 
                m_UserPointBurstPosition.position);
        }
        else
        {
            winnerScoreElements = new ScoreWidgetElements(
                m_OpponentWidget, 
                mModel.OpponentScore, 
                m_OpponentScoreLabel, 
                m_OpponentUsernameLabel, 
                m_OpponentProfileBackground, 
                m_OpponentBackground, 
                m_OpponentPointBurstPosition.position);
        }

        return winnerScoreElements;
    }

    private ScoreWidgetElements GetLoserScoreElements()
    {
        ScoreWidgetElements loserScoreElements = null;

        if(!mIsUserLose)
        {
            loserScoreElements = new ScoreWidgetElements(m_OpponentWidget, 
                                                        mModel.OpponentScore, 
                                                        m_OpponentScoreLabel, 
                                                        m_OpponentUsernameLabel, 
                                                        m_OpponentProfileBackground, 
                                                        m_OpponentBackground, 
                                                        m_OpponentPointBurstPosition.position);
        } else
        {
            loserScoreElements = new ScoreWidgetElements(m_UserWidget, 
                                                        mModel.UserScore, 
                                                        m_UserScoreLabel, 
                                                        m_UsernameLabel, 
                                                        m_UserProfileBackground, 
                                                        m_UserBackground, 
                                                        m_UserPointBurstPosition.position);
        }

        
        return loserScoreElements;
    }

    /// <summary>
    /// Pulses the XP badge: it shrinks to 0.9, triggers the bar fill and particles, then flashes
    /// and bounces before settling at 0.75.
    /// </summary>
    private Sequence DoExperienceSequence()
    {
        Sequence xpSequence = DOTween.Sequence();

        // The callback is the parameterless UpdateXP, not the public UpdateXP(int), so it starts
        // DisplayXP and the XP particles without restarting this coroutine.
        xpSequence.Append(m_XPBadgeWidget.transform.DOScale(0.9f, 0.25f))
                  .AppendCallback(UpdateXP);

        // Six yoyo loops of 0.1 s to alpha 0.5: an even count ends back at the starting alpha,
        // giving three flashes in 0.6 s.
        xpSequence.Append(DOTween.ToAlpha(() => { 
                            return m_XPBadgeOverlay.color; 
                        }, x => { 
                            m_XPBadgeOverlay.color = x; 
                        }, 0.5f, BONUS_LOOP_TIME).SetEase(Ease.Linear)
                        .SetLoops(6, LoopType.Yoyo));

        // Joined to the flash, so the badge grows to 1 and shrinks back three times in step with
        // it.
        xpSequence.Join(m_XPBadgeWidget.transform.DOScale(new Vector3(1, 1), BONUS_LOOP_TIME)
                .SetLoops(6, LoopType.Yoyo));

        xpSequence.Append(m_XPBadgeWidget.transform.DOScale(0.75f, 0.25f)
                          .SetEase(Ease.OutBack, EASE_OVERSHOOT));

        return xpSequence;
    }

    /// <summary>
    /// The loser's card counts 0 → its score while growing to 1.15, bursts at its burst position,
    /// then shrinks back to 1 in 0.25 s.
    /// </summary>
    private Sequence DoLoserScoreSequence(ScoreWidgetElements loserScoreElements)
    {
        return DOTween.Sequence()
                .Append(DOTween.Sequence()
                    .Append(loserScoreElements.m_Widget.transform.DOScale(ANIMATION_SCORE_SCALE, ANIMATION_SCORE_TIME)
                        .SetEase(Ease.Linear))
                    .Join(loserScoreElements.m_ScoreLabel.TweenValue(0,
                                                                     loserScoreElements.m_Score,
                                                                     ANIMATION_SCORE_TIME,
                                                                     Ease.Linear)))
                .AppendCallback(()=>
                {
                    MonoSingleton<UIFXManager>.Instance.PlayUIFX(EUIFX.PointBurstLoser, loserScoreElements.m_PointBurstPosition);
                })
                .Append(loserScoreElements.m_Widget.transform.DOScale(1, 0.25f));
    }

    /// <summary>
    /// The gold sprite and colour always go to the winner side; in a draw they go to both cards, so
    /// neither looks like the loser.
    /// </summary>
    private void RevealWinner(ScoreWidgetElements winnerScoreElements, ScoreWidgetElements loserScoreElements)
    {
        winnerScoreElements.m_Background.spriteName = BACKGROUND_WIN;
        winnerScoreElements.m_ProfileBackground.spriteName = PICTURE_BACKGROUND_WIN;
        winnerScoreElements.m_ScoreLabel.color = COLOR_WIN;
        winnerScoreElements.m_NameLabel.color = COLOR_WIN;

        if (mIsDraw)
        {
            loserScoreElements.m_Background.spriteName = BACKGROUND_WIN;
            loserScoreElements.m_ProfileBackground.spriteName = PICTURE_BACKGROUND_WIN;
            loserScoreElements.m_ScoreLabel.color = COLOR_WIN;
            loserScoreElements.m_NameLabel.color = COLOR_WIN;
        }

        // Outcome audio follows mIsUserLose, not the draw flag, so a 0–0 draw plays the losing
        // sound and a non-zero draw plays the winning one.
        if (!mIsUserLose)
        {
            AudioController.Play(ESoundId.InGameOutroWin.ToString());
            AudioController.PlayMusic(ESoundId.InGameOutroWinTailLoop.ToString());
            
        }
        else
        {
            AudioController.Play(ESoundId.InGameOutroLost.ToString());
            AudioController.PlayMusic(ESoundId.MenuLoop.ToString());
        }

        MonoSingleton<UIFXManager>.Instance.PlayUIFX(EUIFX.PointBurstWinner, winnerScoreElements.m_PointBurstPosition);
        // The drum roll from OnStart ends here, at the moment the winner is revealed.
        AudioController.Stop(ESoundId.DrumRoll.ToString());
    }

    /// <summary>
    /// Builds the user-win tail: show the Ringo badge and win background, slide the two badges
    /// apart, count the winner's score up while the Ringo bonus loops run, then finish with the
    /// big-win, half-big-win or basic animation.
    /// </summary>
    private Sequence DoPlayerWinSequence(int scoreDifference, int baseWinRingos)
    {
        float loopTime = 0.5f;
        Sequence sequence = DOTween.Sequence();

        sequence.AppendCallback(()=>
        {
            m_RingoBadgeWidget.gameObject.SetActive(true);
        });

        sequence.AppendCallback(()=>
        {
            m_UserWinBG.gameObject.SetActive(true);
        });
        
        // The two badges move to x −250 and +250 while each stretches and squashes over the same
        // 0.5 s.
        sequence.Append(m_RingoBadgeWidget.transform.DOLocalMoveX(-250, loopTime));
        sequence.Join(StretchAndSquash(m_RingoBadgeWidget.transform, 1.5f, loopTime));

        sequence.Join(m_XPBadgeWidget.transform.DOLocalMoveX(250, loopTime));
        sequence.Join(StretchAndSquash(m_XPBadgeWidget.transform, 1.5f, loopTime));

        // The extra bursts play for both big and half-big wins; only a big win adds the banner
        // later.
        sequence.AppendCallback(()=>
        {
            if(IsBigWin() || IsHalfBigWin())
            {
                MonoSingleton<UIFXManager>.Instance.PlayUIFX(EUIFX.PointBurstWinner, m_RingoParticleSpawnPoint.position);
                MonoSingleton<UIFXManager>.Instance.PlayUIFX(EUIFX.PointBurstWinner, m_XPParticleSpawnPoint.position);
            }
        });

        // Most loops the payout allows. Example: max 50, base 20, 10 per increment gives 30 / 10 +
        // 1 = 4.
        int maxNumLoops = (int)((float)(mChallengeConfig.payouts.maxRingoPayout - baseWinRingos) / (float)mChallengeConfig.payouts.ringosPerIncrement) + 1;
        
        int numBonusLoops = 0;

        // Bonus loops scale with the margin only if a threshold is set and the loser reached
        // minScoreToScale.
        bool scoreIsFiveOrMore = mChallengeConfig.payouts.scoreIncrementThreshold > 0
                                    && loserScoreElements.m_Score >= mChallengeConfig.payouts.minScoreToScale;

        if(scoreIsFiveOrMore)
        {
            // Example: threshold 5, difference 12 gives 12 / 5 + 1 = 3, clamped to at most
            // maxNumLoops.
            numBonusLoops = Mathf.Clamp(scoreDifference / mChallengeConfig.payouts.scoreIncrementThreshold + 1, 0, maxNumLoops);
        }

        float winnerScoreAnimationTime = 0;

        // With loops, the count lasts 0.2 s per loop, the same as one Ringo loop, so 3 loops give
        // 0.6 s and both end together.
        if(numBonusLoops > 0)
        {
            winnerScoreAnimationTime = BONUS_LOOP_TIME * numBonusLoops * 2.0f;
        } else 
        {
            // With no scaling there is still one Ringo loop, paying the base amount, while the
            // score counts slowly over a fixed 2 s.
            numBonusLoops = 1;
            winnerScoreAnimationTime = 2.0f;
        }

        sequence.Append(winnerScoreElements.m_ScoreLabel.TweenValue(
            loserScoreElements.m_Score,
            winnerScoreElements.m_Score,
            winnerScoreAnimationTime,
            Ease.Linear
        ));

        // Joined, so the Ringo loops start with the winner's count from the loser's score to its
        // own.
        sequence.Join(DoRingoBadgeBonusLoopSequence(scoreDifference, numBonusLoops, baseWinRingos));

        if (IsBigWin())
        {
            sequence.Append(DoBigWinSequence());
        }
        else if (IsHalfBigWin())
        {
            sequence.Append(DoHalfBigWinSequence());
        }
        else
        {
            sequence.Append(DoBasicWinSequence());
        }

        return sequence;
    }

    /// <summary>
    /// Runs numBonusLoops cycles of 0.2 s each. Each cycle flashes the overlay, pays the next
    /// payout step into the label, sends Ringo particles to the HUD icon and grows the badge a
    /// little more.
    /// </summary>
    private Sequence DoRingoBadgeBonusLoopSequence(int scoreDifference, int numBonusLoops, int baseWinRingos)
    {
        int numLoopsCounter = 0;
        Sequence sequence = DOTween.Sequence();
        
        // Read when the sequence is built, before the slide and squash play, so the growth starts
        // from the scale the badge has at that moment.
        float startScale = m_RingoBadgeWidget.transform.localScale.x;
        // The share of the big-win margin reached, from 0 to 1. Example: difference 10 with
        // threshold 20 gives 0.5.
        float difference = Mathf.Clamp((float)scoreDifference / (float)mChallengeConfig.payouts.bigWinScoreDeltaThreshold, 0f, 1f);
        float maxScale = Mathf.Lerp(startScale, 1f, difference);

        // Example: start 0.5 and share 0.5 give a maximum of 0.75; with 3 loops each loop adds
        // about 0.083.
        float scaleAmount = (maxScale - startScale) / numBonusLoops;

        // Incremental loops add the same step each time, so the badge ends near maxScale after
        // numBonusLoops steps of 0.2 s.
        sequence.Join(
            m_RingoBadgeWidget.transform.DOScale(startScale + scaleAmount, 0.2f)
                .SetEase(Ease.OutBack, 50f)
                .SetLoops(numBonusLoops, LoopType.Incremental));
                
        // Each cycle fades the overlay to 0.5 in 0.1 s, runs the payout callback at the peak, then
        // fades back to 0 in 0.1 s.
        sequence.Join(DOTween.Sequence()
            .Append(
                DOTween.ToAlpha(() => { 
                    return m_RingoBadgeOverlay.color; 
                }, x => { 
                    m_RingoBadgeOverlay.color = x; 
                }, 0.5f, BONUS_LOOP_TIME)
                .SetEase(Ease.Linear))
            .AppendCallback(() => {
                    // The counter lives in the closure and is shared by every loop, so HUD Ringo
                    // updates are turned back on only once, on the first payout.
                    if (numLoopsCounter == 0)
                    {
                        StartCoroutine(UnsuppressRingoUpdates(true, 0.75f));
                    }
                    
                    // Loop k shows base + k × increment, capped at the maximum. Example: base 20,
                    // 10 per increment gives 20, 30, 40.
                    int ringos = Mathf.Clamp(baseWinRingos + numLoopsCounter * mChallengeConfig.payouts.ringosPerIncrement, 0, mChallengeConfig.payouts.maxRingoPayout);
                    m_RingoBadgeLabel.text = LocalizationUtil.Format(ringos);

                    // The HUD icon found by name is where the Ringo particles fly to.
                    Transform ringosIcon = m_HUDContainerWidget.transform.FindChildByName("RingosIcon");
                    
                    // We need the positions of our particles in Screen space, not world space,
                    // because our HUD uses a screen space camera and not a world space one
                    Vector3 screenSpaceLocalPosition = TypedController.m_ScreenCameras[0].WorldToScreenPoint(m_RingoParticleSpawnPoint.position);
                    Vector3 screenSpaceSinkPosition = TypedController.m_ScreenCameras[0].WorldToScreenPoint(ringosIcon.position);
                    
                    // Both points are converted with the first screen camera, so the effect
                    // travels in the HUD's screen space.
                    MonoSingleton<UIFXManager>.Instance.PlayUIFX(EUIFX.Ringos, screenSpaceLocalPosition, 10f, null, true, screenSpaceSinkPosition);
                    MonoSingleton<BelmeZa.AudioManager>.Instance.PlaySound(ESoundId.PurchaseConfirm, 1f, 0f, 0f);

                    numLoopsCounter++;
                })
                .Append(DOTween.ToAlpha(() => { 
                    return m_RingoBadgeOverlay.color; 
                }, x => { 
                    m_RingoBadgeOverlay.color = x; 
                }, 0f, BONUS_LOOP_TIME)
                .SetEase(Ease.Linear))
                
                .SetLoops(numBonusLoops));

        return sequence;
    }

    /// <summary>
    /// A big win adds a burst and the badge bounce, then shows the banner: its background fades in
    /// from 0 and its label pops in from scale 0. The banner stays up 1.5 s before both fade and
    /// shrink away.
    /// </summary>
    private Sequence DoBigWinSequence()
    {
        return DOTween.Sequence()
                .Append(
                    DOTween.Sequence()
                        .AppendCallback(()=>
                        {
                             MonoSingleton<UIFXManager>.Instance.PlayUIFX(EUIFX.PointBurstWinner, m_RingoParticleSpawnPoint.position);
                        })
                        .Append(
                            m_RingoBadgeWidget.transform.DOScale(.75f, 0.25f)
                                                        .SetEase(Ease.OutBack, EASE_OVERSHOOT)
                        )
                        .AppendCallback(()=>
                        {
                            m_BigWinContainer.SetActive(true);

                        })
                        .Join(
                            DOTween.To(()=>{
                                // From() makes this tween start at alpha 0 and rise to the
                                // background's current alpha, rather than fading it out.
                                return m_BigWinBackground.alpha;
                            }, (x) => {
                                m_BigWinBackground.alpha = x;
                            }, 0.0f, 0.1f)
                            .From()
                        )
                        .Join(
                            m_BigWinLabel.transform.DOScale(0, 0.25f)
                                                    .From()
                                                    .SetEase(Ease.OutBack, EASE_OVERSHOOT)
                        )
                        .AppendCallback(()=>
                        {
                            MonoSingleton<UIFXManager>.Instance.PlayUIFX(EUIFX.PointBurstWinner, winnerScoreElements.m_PointBurstPosition);
                        })
                )
                .AppendInterval(1.5f)
                .Append(
                    DOTween.To(()=>{
                        return m_BigWinBackground.alpha;
                    }, (x) => {
                        m_BigWinBackground.alpha = x;
                    }, 0.0f, 0.1f)
                )
                .Join(
                    m_BigWinLabel.transform.DOScale(0, 0.25f)
                );
    }

    /// <summary>
    /// A half-big win plays the burst and badge bounce but never shows the banner.
    /// </summary>
    private Sequence DoHalfBigWinSequence()
    {
        return DOTween.Sequence()
                .AppendCallback(()=>
                {
                    MonoSingleton<UIFXManager>.Instance.PlayUIFX(EUIFX.PointBurstWinner, m_RingoParticleSpawnPoint.position);
                })
                .Append(
                    m_RingoBadgeWidget.transform.DOScale(.75f, 0.25f)
                                                .SetEase(Ease.OutBack, EASE_OVERSHOOT)
                );
    }

    /// <summary>
    /// The plain win only settles the Ringo badge at 0.75, with the default OutBack overshoot.
    /// </summary>
    private Sequence DoBasicWinSequence()
    {
        return DOTween.Sequence()
                .Append(
                    m_RingoBadgeWidget.transform.DOScale(.75f, 0.25f)
                                                .SetEase(Ease.OutBack)
                );
    }

    /// <summary>
    /// Runs once, when the winner sequence finishes. A receiver who lost gets Retry, its price and
    /// Next. A level-up hands over to OnPlayerLevelUp; otherwise the completion event fires and
    /// Next fades in.
    /// </summary>
    private void OnSequenceComplete()
    {
        if(mIsUserLose && mIsUserReceiveChallenge)
        {
            StartCoroutine(DisplayFadeInButton(m_RetryButton));
            StartCoroutine(DisplayFadeInButton(m_RetryButtonPrice));
            StartCoroutine(DisplayFadeInButton(m_NextButton));
        }

        // Unlike DisplayXP, this also needs the user not to be at the highest level, so a
        // max-level player never raises a level-up.
        bool isLevelUp = mExperience >= mMissingExperience && !MonoSingleton<InventoryModule>.Instance.IsUserAtHighestLevel;

        if(isLevelUp)
        {
            RaisePlayerLevelUp();
        } 
        else 
        {
            RaiseSequenceComplete();
            StartCoroutine(DisplayFadeInButton(m_NextButton));
        }
    }

    /// <summary>
    /// Runs three equal phases: widen X, then X back while Y grows, then Y back. Example: 0.5 s and
    /// 1.5 on a 0.8 scale go to 1.2 and back, about 0.167 s per phase.
    /// </summary>
    private Sequence StretchAndSquash(Transform aTransform, float aAmount, float aDuration)
    {
        float animationTime = aDuration / 3.0f;
        float currentScaleX = aTransform.localScale.x;
        float currentScaleY = aTransform.localScale.y;
        float scaleX = currentScaleX * aAmount;
        float scaleY = currentScaleY * aAmount;

        // The Join pairs the Y stretch with the X return, so the shape shifts from wide to tall,
        // not both at once.
        return DOTween.Sequence()
                .Append(
                    aTransform.DOScaleX(scaleX, animationTime)
                ).Append(
                    aTransform.DOScaleX(currentScaleX, animationTime)
                ).Join(
                    aTransform.DOScaleY(scaleY, animationTime)
                ).Append(
                    aTransform.DOScaleY(currentScaleY, animationTime)
                );
    }
     
	/// <summary>
	/// Sends XP particles from the spawn point to the sink point, both converted to screen space
	/// with the first screen camera.
	/// </summary>
	private void ShowXPParticles()
	{
        var screenSpaceLocalPosition = TypedController.m_ScreenCameras[0].WorldToScreenPoint(m_XPParticleSpawnPoint.position);
        var screenSpaceSinkPosition = TypedController.m_ScreenCameras[0].WorldToScreenPoint(m_XPParticleSinkPoint.position);
        
        MonoSingleton<UIFXManager>.Instance.PlayUIFX(EUIFX.XP, screenSpaceLocalPosition, 10f, null, true, screenSpaceSinkPosition);
	}

    /// <summary>
    /// Runs as a callback inside DoExperienceSequence: particles, count-up sound and the bar fill
    /// start together.
    /// </summary>
    private void UpdateXP()
    {
        ShowXPParticles();
        MonoSingleton<BelmeZa.AudioManager>.Instance.PlaySound(ESoundId.ResultsCountup, 1f, 0f, 0f);
        StartCoroutine(DisplayXP(mExperience));
    }

    /// <summary>
    /// Fills the bar in NUMBER_STEP equal steps toward the new ratio. Each wait lasts at least one
    /// frame, so the fill takes about 60 frames, not 0.25 s.
    /// </summary>
    private IEnumerator DisplayXP(int aExperience)
    {
        float animationStepTime = ANIMATION_TIME / NUMBER_STEP;
        float currentRatio = m_ExpBar.value;
        float newRatio = MonoSingleton<InventoryModule>.Instance.GetCurrentExperienceRatio(mExperience);
        bool isLevelUp = aExperience >= mMissingExperience;

        // On a level-up the target goes past 1 so the bar fills completely. Example: 0.6 toward 1
        // + 0.2 = 1.2 gives 0.01 per step and reaches 1 after 40 steps.
        newRatio = isLevelUp ? 1f + newRatio : newRatio;

        float stepRatio = (newRatio - currentRatio) / ((float)NUMBER_STEP);

        // Stops early once the bar is full; the check below clamps the last step so it never goes
        // past 1.
        for (int i = 0; i < NUMBER_STEP && currentRatio < 1f; i++)
        {
            currentRatio += stepRatio;

            if (currentRatio > 1f)
            {
                currentRatio = 1f;
            }

            m_ExpBar.value = currentRatio;

            float ratioInPourcent = Mathf.Floor(100f * currentRatio);
            m_ExpLabel.text = string.Format(EXPERIENCE_RATIO_FORMAT, ratioInPourcent);

            yield return new WaitForSeconds(animationStepTime);
        }

        yield break;
    }

    /// <summary>
    /// Activates the button, then raises its alpha by 1/60 per step over NUMBER_STEP steps, ending
    /// at about 1.
    /// </summary>
    private IEnumerator DisplayFadeInButton(LabelButton aButton)
    {
        aButton.gameObject.SetActive(true);

        float animationStepTime = ANIMATION_TIME / NUMBER_STEP;
        float stepAlpha = 1f / NUMBER_STEP;

        float alpha = 0;

        UIWidget widget = aButton.GetComponent<UIWidget>();

        for (int i = 0; i < NUMBER_STEP; i++)
        {
            alpha += stepAlpha;
            widget.alpha = alpha;

            yield return new WaitForSeconds(animationStepTime);
        }

        yield break;
    }

    /// <summary>
    /// Example: threshold 20 and opponent 10 need a user score of 30 or more; the half test needs
    /// 20 or more. The halving is integer division, so a threshold of 15 gives 7.
    /// </summary>
    private bool IsBigWin()
    {
        return mModel.UserScore >= (mChallengeConfig.payouts.bigWinScoreDeltaThreshold + mModel.OpponentScore);
    }

    private bool IsHalfBigWin()
    {
        return mModel.UserScore >= (mChallengeConfig.payouts.bigWinScoreDeltaThreshold / 2 + mModel.OpponentScore);
    }

    /// <summary>
    /// Both button clicks go straight to the controller's handlers.
    /// </summary>
    protected override void RegisterEvents()
	{
		UIEventListener.Get(m_RetryButton.gameObject).onClick += TypedController.OnRetryButtonClicked;
		UIEventListener.Get(m_NextButton.gameObject).onClick += TypedController.OnNextButtonClicked;
	}

	protected override void UnregisterEvents()
	{
		// The null checks skip buttons that are already destroyed, so teardown does not throw.
		if (m_RetryButton != null)
		{
			UIEventListener.Get(m_RetryButton.gameObject).onClick -= TypedController.OnRetryButtonClicked;
		}
		if (m_NextButton != null)
		{
            UIEventListener.Get(m_NextButton.gameObject).onClick -= TypedController.OnNextButtonClicked;
		}
	}

    /// <summary>
    /// A null check on the event, so nothing happens when no one has subscribed.
    /// </summary>
    private void RaisePlayerLevelUp()
    {
        if(OnPlayerLevelUp != null)
        {
            OnPlayerLevelUp();
        }
    }

    private void RaiseSequenceComplete()
    {
        if(OnRewardSequenceComplete != null)
        {
            OnRewardSequenceComplete();
        }
    }
}
