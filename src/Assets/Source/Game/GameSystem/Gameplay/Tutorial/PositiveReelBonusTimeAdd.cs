/*
 * A PositiveReelTutorial for the time-add bonus step, setting its tutorial type and bubble text id
 * after the base constructor.
 */
using UnityEngine;

public class PositiveReelBonusTimeAdd : PositiveReelTutorial
{
	public PositiveReelBonusTimeAdd(Rect target) : base(target) 
	{
		mHoleTarget = target;
		mPopupShown = false;
		mTutorialCanBeQueued = false;
		tutorialType = ETutorial.PositiveReel_BonusTimeAdd;
		bubbleTextID = EFtueStringId.FTUE_STEP_POSTIMEADD;
	}
}
