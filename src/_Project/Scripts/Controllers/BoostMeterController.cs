/*
 * Tracks boost meter progress and the time reward for the next completion. Init reads the tick
 * target and weighted rewards from the first BoostMeterConfig template and rolls a reward. Perfect
 * spins advance progress and a missed daub resets it. OnCompleteAnimationDone, called by the meter
 * once its fill animation ends, resets progress and rolls again.
 */
using System;
using System.Collections.Generic;
using com.garrarel.slingo.templates;
using com.garrarel.snowstorm.template;
using BelmeZa;
using ObreVik;
using allalor.common.patterns;

public class BoostMeterController : AbstractSingleton<BoostMeterController>
{
	#region events

	public event Action<int> OnBoostMeterCompleted;

	public event Action OnBoostMeterReset;

	#endregion

	#region instance variables

	// ── Native instance variables ─────────────────────────────────────
	int mTickTarget;

	List<BoostMeterReward> mBonusReward;

	float mRewardTotalWeight;

	int mTickProgress;

	int mNextReward;

	#endregion

	#region unity methods

	protected override void Init ()
	{
		BoostMeterConfig boostMeterConfig = Singleton<TemplateManager>.Instance.GetFirstTemplate<BoostMeterConfig>();

		mTickTarget = boostMeterConfig.numberTicks;
		mBonusReward = boostMeterConfig.reward;
		mRewardTotalWeight = 0;

		for (int i = 0; i < mBonusReward.Count; i++)
		{
			mRewardTotalWeight += (float)mBonusReward[i].rewardPercent;
		}

		mTickProgress = 0;
		GetNewReward();
	}

	protected override void Destroy ()
	{
		mBonusReward = null;
	}

	#endregion

	#region properties

	public int Step
	{
		get
		{
            return mTickProgress;
		}
	}

	public int TotalStep
	{
		get
		{
			return mTickTarget;
		}
	}

	public int CurrentTimeReward
	{
		get
		{
			return mBonusReward[mNextReward].rewardTime;
		}
	}

	#endregion

	#region instance methods

	public void OnPerfectSpin ()
	{
		mTickProgress++;

		// Uses >=, so every perfect spin past the target raises completion again until progress is
		// reset.
		if (mTickProgress >= mTickTarget)
		{
			MonoSingleton<AudioManager>.Instance.PlaySound(ESoundId.BoostMax); 
			RaiseBoostMeterCompleted();
		}
	}

	public void OnCompleteAnimationDone ()
	{
		mTickProgress = 0;
		GetNewReward();
	}

	public void OnMissedDaub()
    {
		MatchLauncher.StatsTracker.MissedDaubs ++;

		mTickProgress = 0;
		GetNewReward();
        AudioManagerExtensions.PlaySound(MonoSingleton<AudioManager>.Instance, ESoundId.BoostReset);
		RaiseBoostMeterReset();
	}

	#endregion

	#region class methods

	void GetNewReward ()
	{
		float  current = 0;
		int count = mBonusReward.Count;

		// Weighted pick: with weights 50, 30 and 20 and a roll of 0.6, proba is 60. The cumulative
		// 50 is below it and 80 reaches it, so index 1 is chosen. An empty list leaves the
		// previous choice in place.
		float proba = (float)(CentralizedRandom.NextDouble()) * mRewardTotalWeight;

		for (int i = 0; i < count; i++)
		{
			current += (float)mBonusReward[i].rewardPercent;
			if (current >= proba)
			{
				mNextReward = i;
				break;
			}
		}

	}

	void RaiseBoostMeterCompleted ()
	{
		if (OnBoostMeterCompleted != null)
		{
			OnBoostMeterCompleted(CurrentTimeReward);
		}
	}

	void RaiseBoostMeterReset()
	{
		if(OnBoostMeterReset != null)
		{
			OnBoostMeterReset();
		}
	}

	#endregion
}
