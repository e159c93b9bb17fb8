/*
 * A PositiveReelTutorial for the bonus-joker step; after the base constructor runs, it sets the
 * type and bubble text.
 */
using UnityEngine;

public class PositiveReelBonusJoker : PositiveReelTutorial
{
	public PositiveReelBonusJoker(Rect target) : base(target) 
	{
		mHoleTarget = target;
		mPopupShown = false;
		mTutorialCanBeQueued = false;
		tutorialType = ETutorial.PositiveReel_BonusJoker;
		bubbleTextID = EFtueStringId.FTUE_STEP_POSJOKER;
	}
}
