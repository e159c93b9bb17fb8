/*
 * A NegativeReelTutorial for the super-joker penalty step, keeping the base layout but changing
 * the type and bubble text.
 */
using UnityEngine;

public class NegativeReelPenaltySuperJoker : NegativeReelTutorial
{
	public NegativeReelPenaltySuperJoker(Rect target) : base(target) 
	{
		mHoleTarget = target;
		mPopupShown = false;
		mTutorialCanBeQueued = false;
		tutorialType = ETutorial.NegativeReel_PenaltySuperJoker;
		bubbleTextID = EFtueStringId.FTUE_STEP_NEGSUPERJOKER;
	}
}
