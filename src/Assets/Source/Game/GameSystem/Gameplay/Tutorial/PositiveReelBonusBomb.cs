/*
 * Turns a PositiveReelTutorial into the bonus-bomb step by setting its tutorial type and bubble
 * text id.
 */
using UnityEngine;

public class PositiveReelBonusBomb : PositiveReelTutorial
{
	public PositiveReelBonusBomb(Rect target) : base(target) 
	{
		mHoleTarget = target;
		mPopupShown = false;
		mTutorialCanBeQueued = false;
		tutorialType = ETutorial.PositiveReel_BonusBomb;
		bubbleTextID = EFtueStringId.FTUE_STEP_POSBOMB;
	}
}
