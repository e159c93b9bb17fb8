/*
 * Time step of the positive reel tutorial: it reuses the parent layout and changes only the
 * tutorial type and bubble text.
 */
using UnityEngine;

public class PositiveReelTime : PositiveReelTutorial
{ 
    public PositiveReelTime(Rect target) : base(target)
    {
        mHoleTarget = target;
        mPopupShown = false;
        mTutorialCanBeQueued = false;
        
        tutorialType = ETutorial.PositiveReel_Time;
        bubbleTextID = EFtueStringId.FTUE_STEP_POSTIME;
    }
}
