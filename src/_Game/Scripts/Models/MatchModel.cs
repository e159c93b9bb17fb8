/*
 * Backs the match screen with timer and score values read from the shared timer and score
 * controllers. Initialize must run first, because it fetches the general config and the timer that
 * everything else reads. StartTimer resets the timer to the configured base time and applies the
 * modifiers stored in MatchLauncher. The score getter moves a displayed value toward the real
 * score on each read, and the timer formatter caches its string between changes.
 */
using UnityEngine;

public class MatchModel : BaseModel
{
    com.garrarel.slingo.templates.GameGeneralConfig mConfig;

    int mStartingScore;
    int mDisplayedScore;
    int mTargetScore;
    IGameTimer mGameTimer;
    string mCachedTimer;
    int mCachedMinutes;
    int mCachedSeconds;

    #region Initialization
    public MatchModel() : base() { }

    public override void Initialize()
    {
        mConfig = allalor.common.patterns.Singleton<com.garrarel.snowstorm.template.TemplateManager>.Instance.GetFirstTemplate<com.garrarel.slingo.templates.GameGeneralConfig>();
        mGameTimer = AbstractSingleton<GameTimerController>.Instance.GameTimer;
    }

    public void StartTimer()
    {
        // Base time is in seconds and the timer takes milliseconds. The reset comes before the
        // modifiers so that their time changes apply on top of the fresh base time.
        AbstractSingleton<GameTimerController>.Instance.Reset(mConfig.gameBaseTime * 1000);
        ProcessBonus();
        ProcessMalus();
    }

    protected override void Destroy()
    {
        mConfig = null;
    }
    #endregion

    #region timer
    public bool IsTimerRunning { get { return mGameTimer.IsRunning; } }

    public bool IsTimeLeftLessThan(int aTimeleft)
    {
        // Compares with less-or-equal and reports false while the timer is stopped.
        return mGameTimer.IsRunning && mGameTimer.RemainingSeconds <= aTimeleft;
    }
    public bool IsTimerOver { get { return mGameTimer.RemainingMilliseconds <= 0; } }

    public void AddTimeToTimer(long aDuration)
    {
        mGameTimer.AddTime(aDuration);
    }

    public void RemoveTimeFromTimer(long aDuration)
    {
        mGameTimer.RemoveTime(aDuration);
    }
    #endregion

    #region score
    public bool IsScoreUpdating { get { return mDisplayedScore != AbstractSingleton<GameScoreController>.Instance.GameScore; } }

    public int ScoreValue
    {
        get
        {
            int gameScore = AbstractSingleton<GameScoreController>.Instance.GameScore;
            if (mDisplayedScore != gameScore)
            {
                if (mTargetScore != gameScore)
                {
                    mStartingScore = mDisplayedScore;
                    mTargetScore = gameScore;
                }
                // Each read moves the displayed score by one frame's share of the gap, measured
                // from where the current target began, and by at least 1. From 0 toward 300 with a
                // frame count of 10 the step is 30. A lower new score snaps at once, since the
                // step is then 1 and the check below passes.
                mDisplayedScore += Mathf.Max(1, (gameScore - mStartingScore) / mConfig.scoreIncrementFrameCount);
                if (mDisplayedScore + 1 >= gameScore)
                {
                    mDisplayedScore = gameScore;
                }
            }
            return mDisplayedScore;
        }
    }

    public int TimerValue
    {
        get
        {
            if (mGameTimer == null)
            {
                return -1;
            }

            return (int)mGameTimer.RemainingSeconds;
        }
    }

    public string FormatTimerValue
    {
        get
        {
            if (mGameTimer == null)
            {
                return string.Empty;
            }

            int timerValue = (int)mGameTimer.RemainingSeconds;
            int timerMinutes = timerValue / 60;
            int timerSeconds = timerValue % 60;

            // The string is rebuilt only when the minute or second changes; 125 seconds gives
            // "2:05".
            if (timerMinutes != mCachedMinutes || timerSeconds != mCachedSeconds)
            {
                mCachedMinutes = timerMinutes;
                mCachedSeconds = timerSeconds;
                mCachedTimer = timerMinutes + ":" + timerSeconds.ToString("00");
                return mCachedTimer;
            }
            return mCachedTimer;
        }
    }
    #endregion

    void ProcessBonus()
    {
        // An explicit cast: a modifier of another type throws here instead of being skipped.
        var bonus = (NumericMatchModifier)MatchLauncher.BonusModifier;
        if (bonus == null)
        {
            return;
        }

        switch (bonus.MatchModifierType)
        {
            case EMatchModifierType.BonusPoint:
                // A value of 20 gives a score multiplier of 1.2; in ProcessMalus the same value
                // gives 0.8.
                float multiplier = 1f + bonus.Value / 100f;
                AbstractSingleton<GameScoreController>.Instance.SetDefaultMultiplier(multiplier);
                break;
            case EMatchModifierType.BonusTime:
                // A percentage of the base time in milliseconds: 60 seconds at 10 gives 6000 ms.
                long startingTimeUp = (long)(mConfig.gameBaseTime * 1000 * (bonus.Value / 100f));
                mGameTimer.AddTime(startingTimeUp);
                break;
        }
    }

    void ProcessMalus()
    {
        var malus = (NumericMatchModifier)MatchLauncher.MalusModifier;
        if (malus == null)
        {
            return;
        }

        switch (malus.MatchModifierType)
        {
            case EMatchModifierType.PenaltyPoint:
                float multiplier = 1f - malus.Value / 100f;
                // Runs after the bonus call in StartTimer, so when both are point modifiers this
                // call is the later one.
                AbstractSingleton<GameScoreController>.Instance.SetDefaultMultiplier(multiplier);
                break;
            case EMatchModifierType.PenaltyTime:
                long startingTimeDown = (long)(mConfig.gameBaseTime * 1000 * (malus.Value / 100f));
                mGameTimer.RemoveTime(startingTimeDown);
                break;
        }
    }
}
