/*
 * Challenge-reel tutorial for the reel-respin step, replacing the base constructor's placeholder
 * type and bubble text.
 */
using UnityEngine;

public class ChallengeReelRespin : ChallengeReelTutorial
{
	public ChallengeReelRespin(Rect target)
		: base(target)
	{
		mHoleTarget = target;
		mPopupShown = false;
		mTutorialCanBeQueued = false;
		tutorialType = ETutorial.ChallengeReel_ReelRespin;
		bubbleTextID = EFtueStringId.FTUE_STEP_CHALLENGERESPIN;
	}
}
