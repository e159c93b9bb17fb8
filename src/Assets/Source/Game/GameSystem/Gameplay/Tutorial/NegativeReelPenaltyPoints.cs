/*
 * A NegativeReelTutorial set to the points step; all other layout values come from the base
 * constructor.
 */
using UnityEngine;

public class NegativeReelPenaltyPoints : NegativeReelTutorial
{
	public NegativeReelPenaltyPoints(Rect target) : base(target) 
	{
		mHoleTarget = target;
		mPopupShown = false;
		mTutorialCanBeQueued = false;
		tutorialType = ETutorial.NegativeReel_Points;
		bubbleTextID = EFtueStringId.FTUE_STEP_NEGPOINTS;
	}
}
