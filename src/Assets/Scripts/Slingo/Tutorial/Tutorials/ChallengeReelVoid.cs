/*
 * Challenge-reel tutorial for the void-cells step, replacing the base constructor's placeholder
 * type and bubble text.
 */
using UnityEngine;

public class ChallengeReelVoid : ChallengeReelTutorial
{
	public ChallengeReelVoid(Rect target)
		: base(target)
	{
		mHoleTarget = target;
		mPopupShown = false;
		mTutorialCanBeQueued = false;
		tutorialType = ETutorial.ChallengeReel_VoidCells;
		bubbleTextID = EFtueStringId.FTUE_STEP_CHALLENGEVOID;
	}
}
