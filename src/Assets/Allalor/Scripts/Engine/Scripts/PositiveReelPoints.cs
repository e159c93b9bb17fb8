/*
 * Points step of the positive reel tutorial: it keeps the parent layout and sets only the tutorial
 * type and bubble text.
 */
using UnityEngine;

public class PositiveReelPoints : PositiveReelTutorial
{
    public PositiveReelPoints(Rect target): base(target)
    {
        mHoleTarget = target;
        mPopupShown = false;
        mTutorialCanBeQueued = false;
        
        tutorialType = ETutorial.PositiveReel_Points;
        bubbleTextID = EFtueStringId.FTUE_STEP_POSPOINTS;
    }
}
