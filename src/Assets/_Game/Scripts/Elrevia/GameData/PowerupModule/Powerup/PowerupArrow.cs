/*
 * Once activated, this powerup fires random arrow blast tiles onto the 5x5 grid, either over a
 * configured number of spins or, when that count is zero or less, for a configured time run as a
 * coroutine on AppManager. Activation copies the config values into counters and fires one volley
 * right away. After that, each Spin counts down and fires again. ShootArrow gathers every
 * direction a non-daubed, non-void cell does not yet have, picks some at random without repeats,
 * and passes them to GridController.OnCherubArrow. Destroy stops any running timer.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using static GameData;

/// <summary>
/// Cherub's Arrow adds a number of random arrows each spin.
/// </summary>
public class PowerupCherubArrow : AbstractPowerUp
{
    // Property.
    public override int DurationRemaining { get { return mSpinDuration <= 0 ? mData.SpinsDuration : mSpinDuration; } }
    protected override EPowerUpType PowerupType { get { return EPowerUpType.BlastTile; } }

    // Fields.
    private int                                 mArrowPerSpin;
    private int                                 mArrowLimit;
    private int                                 mTotalArrowShot;
    private int                                 mSpinDuration;

    private IEnumerator                         mTimeRoutine;
    private CherubsArrowsData                   mData;

    // Constructor.
    public PowerupCherubArrow(GridController aGridController, ReelController aReelController)
        : base(EPowerUpType.BlastTile, aGridController, aReelController)
    {
        // The config is read once here and every later method relies on mData, so nothing that
        // reads it may run after Destroy sets it to null.
        mData = ScriptableConfiguration<PowerUpGameConfiguration>.Instance.GetPowerUpByType<CherubsArrowsData>(EPowerUpType.BlastTile);
    }

    public override void Destroy()
    {
        if (mTimeRoutine != null)
        {
            // The timer is stopped here so it cannot later clear mIsActive on a destroyed powerup.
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
		// A spin count takes priority; TimeDuration is used only when SpinsDuration is zero or
		// less.
		if (mData.SpinsDuration > 0)
		{
			mSpinDuration = mData.SpinsDuration;
		}
		else
		{
			mTimeRoutine = CompleteProcess(mData.TimeDuration);
			AppManager.Instance.StartCoroutine(mTimeRoutine);
		}
		mArrowPerSpin = mData.ArrowsPerSpin;
		mArrowLimit = mData.MaxArrows;
		mTotalArrowShot = 0;
		// With SpinsDuration 3, this call fires the first volley and the next two Spins fire
		// again. The third Spin drops the count to 0 and returns without firing, so three volleys
		// in all.
		ShootArrow();
	}

	/// <summary>
	/// Ends the current blast of arrows.
	/// </summary>
	/// <returns></returns>
	/// <param name="aTimeDuration">duration in sec.</param>
	private IEnumerator CompleteProcess(float aTimeDuration)
    {
        yield return new WaitForSeconds(aTimeDuration);
        mIsActive = false;
        mTimeRoutine = null;
    }

	/// <summary>
	/// Called at the beginning of a new spin.
	/// </summary>
	public override void Spin()
    {
        // In timed mode mSpinDuration stays 0, so this block is skipped and only the timer or the
        // arrow limit ends firing.
        if (mSpinDuration > 0)
        {
            mSpinDuration--;
            if (mSpinDuration <= 0)
            {
                mIsActive = false;
                return;
            }
        }
        ShootArrow();
    }

	/// <summary>
	/// Shoot a random number of random arrows
	/// </summary>
    private void ShootArrow()
    {
        // Populate the candidates for the next arrow blast.
        GridCase aCase = null;
        GridCaseProperty aCaseProp = null;
		List<GameData.BlastTile> aCandidates = new List<GameData.BlastTile>();
        for (int i = 0; i < 5; ++i)
        {
            for (int j = 0; j < 5; ++j)
            {
                aCase = mGridController.GetCase(i, j);
                aCaseProp = mGridController.GetCaseProperty(i, j);
                // Daubed and void cases are not valid candidates.
                if (aCase.Status == EGridCaseStatus.Daubed || aCaseProp.IsVoidCell)
                {
                    continue;
                }

				// A single BlastTile has its Value overwritten for each direction, and each
				// candidate is added as a Clone of it.
				GameData.BlastTile aArrow = new GameData.BlastTile();
                aArrow.Position = new GameData.Pos(i, j);
                if (!aCaseProp.IsSet(EBlastTile.Horizontal))
                {
                    aArrow.Value = EBlastTile.Horizontal;
                    aCandidates.Add(aArrow.Clone());
                }
                if (!aCaseProp.IsSet(EBlastTile.Vertical))
                {
                    aArrow.Value = EBlastTile.Vertical;
                    aCandidates.Add(aArrow.Clone());
                }
                // The Left diagonal is offered only on the main diagonal, for example (2,2).
                if ((i == j) && !aCaseProp.IsSet(EBlastTile.Left))
                {
                    aArrow.Value = EBlastTile.Left;
                    aCandidates.Add(aArrow.Clone());
                }
                // The Right diagonal is offered only where i equals 4 - j, for example (1,3).
                if ((i == (4 - j)) && !aCaseProp.IsSet(EBlastTile.Right))
                {
                    aArrow.Value = EBlastTile.Right;
                    aCandidates.Add(aArrow.Clone());
                }
            }
        }

        // Pick the arrows to shoot.
		List<GameData.BlastTile> aArrows = new List<GameData.BlastTile>();
        int lRange = 0;
        int lRand = 0;
        // Each picked candidate is removed, so a volley never repeats a position and direction. If
        // fewer candidates remain than mArrowPerSpin, fewer arrows fire, and OnCherubArrow may get
        // an empty list.
        for (int i = 0; i < mArrowPerSpin; i++)
        {
            lRange = aCandidates.Count;
            if (lRange <= 0)
            {
                // There is no more candidate.
                break;
            }
            lRand = CentralizedRandom.Next(lRange);

            GameData.BlastTile aCandidate = aCandidates[lRand];
            aCandidates.RemoveAt(lRand);
            aArrows.Add(aCandidate);
            mTotalArrowShot++;
            // The limit counts across all volleys and applies only in timed mode with MaxArrows
            // nonzero. With MaxArrows 5 and ArrowsPerSpin 2, volleys fire 2, then 2, then 1, and
            // that last arrow is still shot after the timer stops.
            if ((mTimeRoutine != null) && (mArrowLimit != 0) && (mTotalArrowShot >= mArrowLimit))
            {
                AppManager.Instance.StopCoroutine(mTimeRoutine);
                mTimeRoutine = null;
                mIsActive = false;
                break;
            }
        }

        // Shoot them.
        mGridController.OnCherubArrow(aArrows);
    }
}
