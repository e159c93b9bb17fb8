/*
 * A NegativeReelTutorial for the reel-blocker penalty step; only the tutorial type and bubble text
 * id differ from the base.
 */
using UnityEngine;

public class NegativeReelPenaltyReelBlocker : NegativeReelTutorial
{
	public NegativeReelPenaltyReelBlocker(Rect target) : base(target) 
	{
		mHoleTarget = target;
		mPopupShown = false;
		mTutorialCanBeQueued = false;
		tutorialType = ETutorial.NegativeReel_PenaltyReelBlocker;
		bubbleTextID = EFtueStringId.FTUE_STEP_NEGREELLOCK;
	}
}
