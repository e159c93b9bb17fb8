/*
 * A NegativeReelTutorial for the time step, overriding the base's tutorial type and bubble text
 * id.
 */
using UnityEngine;

public class NegativeReelPenaltyTime : NegativeReelTutorial
{
	public NegativeReelPenaltyTime(Rect target) : base(target) 
	{
		mHoleTarget = target;
		mPopupShown = false;
		mTutorialCanBeQueued = false;
		tutorialType = ETutorial.NegativeReel_Time;
		bubbleTextID = EFtueStringId.FTUE_STEP_NEGTIME;
	}
}
