using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using static GameData;

/// <summary>
/// Elrevia vision highlights all cells that contain the current visible number on any reel to let player display the pertinent tile with one click.
/// </summary>
public class PowerUpElreviaVision : AbstractPowerUp
{
    // Property.
    public override int DurationRemaining { get { return mSpinDuration <= 0 ? mData.SpinsDuration : mSpinDuration; } }
    protected override EPowerUpType PowerupType { get { return EPowerUpType.SlingoVision; } }

    // Fields.
    private int                                 mSpinDuration;
    private IEnumerator                         mTimeRoutine;
    private int[]                               mGlowPosition;
    private SlingoVisionData                    mData;

    // Constructor.
    public PowerUpElreviaVision(GridController aGridController, ReelController aReelController)
        : base(EPowerUpType.SlingoVision, aGridController, aReelController)
    {
        // Per column, this holds the row that was last glowed, or -1 when there is none.
        mGlowPosition = new int[5];
        for (int i = 0; i < 5; ++i)
        {
            mGlowPosition[i] = -1;
        }
        mData = ScriptableConfiguration<PowerUpGameConfiguration>.Instance.GetPowerUpByType<SlingoVisionData>(EPowerUpType.SlingoVision);
    }

    public override void Destroy()
    {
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
        // Starts the display for the remaining number of spins.
        if (mData.SpinsDuration > 0)
        {
            // Spin-counted mode. The glow is cleared when the counter reaches 0 in Spin.
            mSpinDuration = mData.SpinsDuration;
        }
        // Starts a timer for the time process.
        else
        {
            mTimeRoutine = CompleteProcess(mData.TimeDuration);
            AppManager.Instance.StartCoroutine(mTimeRoutine);
        }
        AddElreviaVisionGlow();
    }

    /// <summary>
    /// Ends the current vision glow.
    /// </summary>
    /// <returns></returns>
    /// <param name="aTimeDuration">duration in sec.</param>
    private IEnumerator CompleteProcess(float aTimeDuration)
    {
        yield return new WaitForSeconds(aTimeDuration);
        mIsActive = false;
        RemoveCurrentGlow();
        mTimeRoutine = null;
    }

    /// <summary>
    /// Called at the beginning of a new spin.
    /// </summary>
    public override void Spin()
    {
        // Stored rows are reset at every spin start, so UpdateReel only removes glows recorded
        // after this point.
        for (int i = 0; i < 5; ++i)
        {
            mGlowPosition[i] = -1;
        }
        if (mSpinDuration > 0)
        {
            mSpinDuration--;
            // Ends exactly when the counter hits 0. In timed mode mSpinDuration stays 0 and this
            // branch is skipped.
            if (mSpinDuration == 0)
            {
                mIsActive = false;
                RemoveCurrentGlow();
            }
        }
    }

	/// <summary>
	/// Called when the reels have stopped spinning and the results are displayed.
	/// </summary>
	public override void SpinCompleted()
    {
        AddElreviaVisionGlow();
    }

	/// <summary>
	/// Called when a column gets updated after a stop or a spin.
	/// </summary>
	/// <param name="aIndex">The column ID.</param>
	public override void UpdateReel(int aIndex)
    {
        // Remove previous glow.
        if (mGlowPosition[aIndex] != -1)
        {
            // Only the single stored row of this column is un-glowed.
            List<GameData.Pos> lOldGlow = new List<GameData.Pos>();
            lOldGlow.Add(new GameData.Pos(aIndex, mGlowPosition[aIndex]));
            mGlowPosition[aIndex] = -1;
            mGridController.SetCaseGlow(EGlowType.PowerUpSlingoVision, lOldGlow, false);
        }

        // A column glows only while its reel shows a number and the reel is available. Special
        // symbols never match.
        if (mReelController.IsReelNumberAt(aIndex) && mReelController.IsReelAvailable(aIndex))
        {
            int lNumber;
            int lReelNumber = mReelController.GetReelValueAt(aIndex);
            List<GameData.Pos> lPositions = new List<GameData.Pos>();
            for (int i = 0; i < 5; ++i)
            {
                // Cases are read as GetCase(column, row), so only this reel's own column is
                // searched.
                lNumber = mGridController.GetCase(aIndex, i).Value;
                if (lReelNumber == lNumber)
                {
                    lPositions.Add(new GameData.Pos(aIndex, i));
                    // When several rows match, the last one overwrites the stored row.
                    mGlowPosition[aIndex] = i;
                }
            }

            if (lPositions.Count > 0)
            {
                mGridController.SetCaseGlow(EGlowType.PowerUpSlingoVision, lPositions, true);
            }
        }
    }

    /// <summary>
    /// Called when the grid collapses (powerup removes, etc).
    /// </summary>
    public override void Collapse()
    {
        // Cell values may move on a collapse, so glows are removed and recomputed from the current
        // grid.
        RemoveCurrentGlow();
        AddElreviaVisionGlow();
    }

    //////////////////////////////////////////////////////////////////////////
    /// <summary>
    /// Checks all the reels for possible glows.
    /// </summary>
    private void AddElreviaVisionGlow()
    {
        int lReelNumber;
        int lNumber;
        List<GameData.Pos> lPositions = new List<GameData.Pos>();
        for (int i = 0; i < 5; ++i)
        {
            if (mReelController.IsReelNumberAt(i) && mReelController.IsReelAvailable(i))
            {
                lReelNumber = mReelController.GetReelValueAt(i);
                for (int j = 0; j < 5; ++j)
                {
                    lNumber = mGridController.GetCase(i, j).Value;
                    if (lReelNumber == lNumber)
                    {
                        lPositions.Add(new GameData.Pos(i, j));
                        mGlowPosition[i] = j;
                    }
                }
            }
        }

        if (lPositions.Count > 0)
        {
            mGridController.SetCaseGlow(EGlowType.PowerUpSlingoVision, lPositions, true);
        }
    }

    /// <summary>
    /// Remove current glows (OnCollapse for example).
    /// </summary>
    private void RemoveCurrentGlow()
    {
        int lReelNumber;
        int lCaseNumber;
        List<GameData.Pos> lPositions = new List<GameData.Pos>();
        for (int i = 0; i < 5; ++i)
        {
            // Matches are recomputed from current values rather than from mGlowPosition. A column
            // whose reel is no longer an available number keeps its stored row.
            if (mReelController.IsReelNumberAt(i) && mReelController.IsReelAvailable(i))
            {
                lReelNumber = mReelController.GetReelValueAt(i);
                for (int j = 0; j < 5; ++j)
                {
                    lCaseNumber = mGridController.GetCase(i, j).Value;
                    if (lReelNumber == lCaseNumber)
                    {
                        lPositions.Add(new GameData.Pos(i, j));
                    }
                }
                mGlowPosition[i] = -1;
            }
        }

        if (lPositions.Count > 0)
        {
            mGridController.SetCaseGlow(EGlowType.PowerUpSlingoVision, lPositions, false);
        }
    }
}
