/*
 * A NegativeReelTutorial for the time-subtract penalty step, changing only the tutorial type and
 * bubble text id from the base.
 */
using UnityEngine;

public class NegativeReelPenaltyTimeSubtract : NegativeReelTutorial
{
	public NegativeReelPenaltyTimeSubtract(Rect target) : base(target) 
	{
		mHoleTarget = target;
		mPopupShown = false;
		mTutorialCanBeQueued = false;
		tutorialType = ETutorial.NegativeReel_PenaltyTimeSubtract;
		bubbleTextID = EFtueStringId.FTUE_STEP_NEGTIMEADD;
	}
}
