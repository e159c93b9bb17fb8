using System;
using allalor.common.time;

namespace allalor.common.time
{
	/// <summary>
	/// A clock set to a given time (the server's), that goes on ticking with the game's real time once started.
	/// </summary>
	public class Clock
	{
		private DateTime mBaseTime;
		private float mTickingSince;
		private bool mIsTicking;

		public Clock()
		{
			mBaseTime = DateTime.UtcNow;
		}

		public DateTime CurrentTime
		{
			get { return mIsTicking ? mBaseTime.AddSeconds(UnityEngine.Time.realtimeSinceStartup - mTickingSince) : mBaseTime; }
			set
			{
				mBaseTime = value;
				mTickingSince = UnityEngine.Time.realtimeSinceStartup;
			}
		}

		public void StartTicking()
		{
			mBaseTime = CurrentTime;
			mTickingSince = UnityEngine.Time.realtimeSinceStartup;
			mIsTicking = true;
		}
	}
}

/// <summary>
/// Lets an action through once per interval of a clock's time (the interval in milliseconds, as its callers give it).
/// </summary>
public class TimeGate
{
	private readonly Clock mClock;
	private readonly int mIntervalMilliseconds;
	private DateTime? mUnlockedAt;

	public TimeGate(Clock aClock, int aIntervalMilliseconds)
	{
		mClock = aClock;
		mIntervalMilliseconds = aIntervalMilliseconds;
	}

	public bool IsAvailable
	{
		get { return RemainingSeconds <= 0; }
	}

	public int RemainingSeconds
	{
		get
		{
			if (!mUnlockedAt.HasValue) return 0;
			double remaining = (mUnlockedAt.Value.AddMilliseconds(mIntervalMilliseconds) - mClock.CurrentTime).TotalSeconds;
			return remaining > 0 ? (int)Math.Ceiling(remaining) : 0;
		}
	}

	public void Unlock()
	{
		mUnlockedAt = mClock.CurrentTime;
	}

	public void Reset()
	{
		mUnlockedAt = null;
	}
}
