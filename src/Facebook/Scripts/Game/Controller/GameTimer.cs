/*
 * Countdown timer built on a Stopwatch. Remaining time is the configured duration plus any added
 * or removed time, minus the stopwatch's elapsed milliseconds, floored at zero. Pause and Resume
 * stop and restart the stopwatch without losing elapsed time.
 */
using System.Diagnostics;

public class GameTimer : IGameTimer, IDestroyable
{
    private long mDuration;
    private Stopwatch mStopwatch;

    /// <summary>
    /// Net milliseconds added by AddTime minus those removed by RemoveTime; zeroed on every Reset.
    /// </summary>
    private long mBaseModifier;

    public GameTimer()
    {
        mDuration = -1;
        mStopwatch = new Stopwatch();
    }

    public void Destroy()
	{
		if (mStopwatch != null)
		{
            mStopwatch.Stop();
			// After Destroy the stopwatch is null, so no other member may be called.
			mStopwatch = null;
		}
	}
    
    public void Reset(long aDuration)
    {
        mDuration = aDuration;

        mBaseModifier = 0;

        mStopwatch.Reset();
        mStopwatch.Start();
    }
    
    public void Pause()
    {
    	mStopwatch.Stop();
    }
    
    public void Resume()
    {
        mStopwatch.Start();
    }

    public bool IsRunning
    {
        get { return mStopwatch.IsRunning; }
    }

    public void AddTime(long aDuration)
    {
        if (aDuration <= 0) return;

        mBaseModifier += aDuration;
    }

    public void RemoveTime(long aDuration)
    {
        if (aDuration <= 0) return;

        mBaseModifier -= aDuration;
    }

    public long RemainingMilliseconds
    {
        get
        {
            // Example: Reset(60000), AddTime(5000) and 10000 ms elapsed gives 65000 − 10000 =
            // 55000.
            long lCurrentDuration = mDuration + mBaseModifier;

            long lReturn = lCurrentDuration - mStopwatch.ElapsedMilliseconds;

            if (lReturn < 0) { lReturn = 0; }

            return lReturn;
        }
    }

    public float RemainingSeconds
    {
        get
        {
            return (RemainingMilliseconds / 1000.0f);
        }
    }
}
