/*
 * A PositiveReelTutorial for the bonus super-joker step, assigning its tutorial type and bubble
 * text id after the base constructor.
 */
using UnityEngine;

public class PositiveReelBonusSuperJoker : PositiveReelTutorial
{
	public PositiveReelBonusSuperJoker(Rect target) : base(target) 
	{
		mHoleTarget = target;
		mPopupShown = false;
		mTutorialCanBeQueued = false;
		tutorialType = ETutorial.PositiveReel_BonusSuperJoker;
		bubbleTextID = EFtueStringId.FTUE_STEP_POSSUPJOKER;
	}
}
