/*
 * Owns the match's GameTimer and tracks two independent pause reasons, a menu pause and a
 * time-only pause, and resumes the timer only once both are cleared. A menu pause also freezes a
 * separate real-time count of match duration, which StartDurationMonitoring starts.
 */
using BelmeZa;
using UnityEngine;

public class GameTimerController : AbstractSingleton<GameTimerController>
{
	private GameTimer mGameTimer;

	private bool mIsGamePaused;
	private bool mIsTimePaused;

	private float mDurationTimestamp;
	private float mMatchElapsedDuration;

	public GameTimerController()
	{
	}
	
	protected override void Init()
	{
        mGameTimer = new GameTimer();
	}
	
	protected override void Destroy()
	{
		if (mGameTimer != null)
		{
			mGameTimer.Destroy();
			mGameTimer = null;
		}
	}

	public bool IsGamePaused
	{
		get
		{
			return mIsGamePaused;
		}
	}

	public IGameTimer GameTimer
	{
		get
		{
			return mGameTimer;
		}
	}

	public void Pause(bool aIsFromMenu = true)
	{
		if (aIsFromMenu)
		{
			mIsGamePaused = true;
			PauseDurationMonitoring();
		}
		else
		{
			mIsTimePaused = true;
		}

		mGameTimer.Pause();
	}
	
	public void Resume(bool aIsFromMenu = true)
	{
		if (aIsFromMenu)
		{
			mIsGamePaused = false;
			ResumeDurationMonitoring();
		}
		else
		{
			mIsTimePaused = false;
		}

		// Example: a time-pause tile pauses with false, then the menu pauses with true.
		// Resume(true) clears the menu flag, but the timer stays stopped until Resume(false).
		if (!mIsGamePaused && !mIsTimePaused)
		{
	    	mGameTimer.Resume();
		}
	}

    public void Reset(long aDuration)
    {
    	mGameTimer.Reset(aDuration);
    }

	public int ElapsedMatchDuration
	{
		get
		{
			// Seconds from realtimeSinceStartup: started at 10, paused at 40 (30 stored), resumed
			// at 100 and read at 110 gives 30 + 10 = 40.
			float lRunning = mIsGamePaused ? 0f : (Time.realtimeSinceStartup - mDurationTimestamp);
			return ((int)(mMatchElapsedDuration + lRunning));
		}
	}

	public void StartDurationMonitoring()
	{
		mMatchElapsedDuration = 0f;
		mDurationTimestamp = Time.realtimeSinceStartup;
	}

	private void PauseDurationMonitoring()
	{
		float lTimestamp = UnityEngine.Time.realtimeSinceStartup;

		mMatchElapsedDuration += (lTimestamp - mDurationTimestamp);
	}
	
	private void ResumeDurationMonitoring()
	{
		mDurationTimestamp = UnityEngine.Time.realtimeSinceStartup;
	}
}
