/*
 * Challenge-reel tutorial for the blocked-pattern step, replacing the base constructor's
 * placeholder type and bubble text.
 */
using UnityEngine;

public class ChallengeReelPattern : ChallengeReelTutorial
{
	public ChallengeReelPattern(Rect target)
		: base(target)
	{
		mHoleTarget = target;
		mPopupShown = false;
		mTutorialCanBeQueued = false;
		tutorialType = ETutorial.ChallengeReel_PatternBlocker;
		bubbleTextID = EFtueStringId.FTUE_STEP_CHALLENGEBLOCKEDPATT;
	}
}
