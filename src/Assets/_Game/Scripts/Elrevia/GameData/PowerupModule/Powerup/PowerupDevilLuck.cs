using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using static GameData;

/// <summary>
/// Devil's Luck applies a score multiplier for a number of spins or a duration.
/// </summary>
public class PowerupDevilLuck : AbstractPowerUp
{
    // Property.
    public override int DurationRemaining { get { return mSpinDuration <= 0 ? mData.SpinsDuration : mSpinDuration; } }
    protected override EPowerUpType PowerupType { get { return EPowerUpType.PointMultiplier; } }

    // Fields.
    private int                                 mSpinDuration;
    private IEnumerator                         mTimeRoutine;
    private DevilsLuckData                      mData;

    // Constructor.
    public PowerupDevilLuck(GridController aGridController, ReelController aReelController)
        : base(EPowerUpType.PointMultiplier, aGridController, aReelController)
    {
        mData = ScriptableConfiguration<PowerUpGameConfiguration>.Instance.GetPowerUpByType<DevilsLuckData>(EPowerUpType.PointMultiplier);
    }

    public override void Destroy()
    {
        // Stopping the routine here means its ResetScoreMutiplier call does not run.
        if (mTimeRoutine != null) 
		{
            AppManager.Instance.StopCoroutine(mTimeRoutine);
            mTimeRoutine = null;
        }
        mData = null;
        base.Destroy();
    }

	//////////////////////////////////////////////////////////////////////////

	/// <summary>
	/// Called when the powerup has been consumed and is activated.
	/// </summary>
	protected override void OnPowerupActivationComplete()
	{
		// A positive SpinsDuration counts spins. Otherwise the multiplier lasts TimeDuration
		// seconds.
		if (mData.SpinsDuration > 0)
		{
			mSpinDuration = mData.SpinsDuration;
		}
		else
		{
			mTimeRoutine = CompleteProcess(mData.TimeDuration);
			AppManager.Instance.StartCoroutine(mTimeRoutine);
		}
		// The multiplier is added once. Both end paths call ResetScoreMutiplier: the spin counter
		// reaching 0 or the timer expiring.
		GameScoreController.Instance.AddScoreMultiplier(mData.PointsMultiplicator);
	}

	/// <summary>
	/// Ends the current score multiplier.
	/// </summary>
	/// <returns></returns>
	/// <param name="aTimeDuration">duration in sec.</param>
	private IEnumerator CompleteProcess(float aTimeDuration)
    {
        yield return new WaitForSeconds(aTimeDuration);
        mIsActive = false;
        GameScoreController.Instance.ResetScoreMutiplier();
        mTimeRoutine = null;
    }

	/// <summary>
	/// Called at the beginning of a new spin.
	/// </summary>
	public override void Spin()
    {
        if (mSpinDuration > 0)
        {
            mSpinDuration--;
            // With SpinsDuration 2 the multiplier covers activation and the first spin, and is
            // reset on the second spin.
            if (mSpinDuration == 0)
            {
                mIsActive = false;
                GameScoreController.Instance.ResetScoreMutiplier();
            }
        }
    }
}
