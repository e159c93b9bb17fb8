/*
 * A PositiveReelTutorial for the time-pause bonus step; its constructor sets the tutorial type and
 * bubble text id after the base constructor runs.
 */
using UnityEngine;

public class PositiveReelBonusTimePause : PositiveReelTutorial
{
	public PositiveReelBonusTimePause(Rect target) : base(target) 
	{
		mHoleTarget = target;
		mPopupShown = false;
		mTutorialCanBeQueued = false;
		tutorialType = ETutorial.PositiveReel_BonusTimePause;
		bubbleTextID = EFtueStringId.FTUE_STEP_POSTIMESTOP;
	}
}
