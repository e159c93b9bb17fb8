/*
 * Configures a NegativeReelTutorial for the penalty-bomb step by replacing its tutorial type and
 * bubble text id.
 */
using UnityEngine;

public class NegativeReelPenaltyBomb : NegativeReelTutorial
{
	public NegativeReelPenaltyBomb(Rect target) : base(target) 
	{
		mHoleTarget = target;
		mPopupShown = false;
		mTutorialCanBeQueued = false;
		tutorialType = ETutorial.NegativeReel_PenaltyBomb;
		bubbleTextID = EFtueStringId.FTUE_STEP_NEGBOMBS;
	}
}
