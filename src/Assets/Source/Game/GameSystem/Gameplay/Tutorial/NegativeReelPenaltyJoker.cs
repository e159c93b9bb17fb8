/*
 * A NegativeReelTutorial whose tutorial type and bubble text id are switched to the penalty-joker
 * step.
 */
using UnityEngine;

public class NegativeReelPenaltyJoker : NegativeReelTutorial
{
	public NegativeReelPenaltyJoker(Rect target) : base(target) 
	{
		mHoleTarget = target;
		mPopupShown = false;
		mTutorialCanBeQueued = false;
		tutorialType = ETutorial.NegativeReel_PenaltyJoker;
		bubbleTextID = EFtueStringId.FTUE_STEP_NEGJOKER;
	}
}
