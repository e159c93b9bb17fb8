/*
 * Challenge-reel tutorial for the blocker-penalty step, replacing the base constructor's
 * placeholder type and bubble text.
 */
using UnityEngine;

public class ChallengeReelBlocker : ChallengeReelTutorial
{
	public ChallengeReelBlocker(Rect target)
		: base(target)
	{
		mHoleTarget = target;
		mPopupShown = false;
		mTutorialCanBeQueued = false;
		tutorialType = ETutorial.ChallengeReel_BlockerPenalty;
		bubbleTextID = EFtueStringId.FTUE_STEP_CHALLENGEPENALTIES;
	}
}
