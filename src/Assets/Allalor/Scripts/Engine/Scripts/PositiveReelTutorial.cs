/*
 * Gives ReelTutorial a fixed layout and default enum values for the points and time steps to build
 * on. Base constructors run first, so those subclasses replace the type and text after this
 * constructor has set them.
 */
using BelmeZa;
using UnityEngine;

public class PositiveReelTutorial : ReelTutorial
{
    public PositiveReelTutorial(Rect target)
    {
        mHoleTarget = target;
        mTutorialCanBeQueued = false;
        mPopupShown = false;
        
        // layout
        characterPosition = new Vector3(390, -250, 0);
        // Puts the hand at the origin, replacing the ReelTutorial default of (-380, 0, 0).
        handPosition      = new Vector3(0, 0, 0);
        bubbleSize        = new Vector2(700, 335);
        bubblePosition    = new Vector3(-200, -250, 0);
        
        // default settings are:
        bubbleTextID      = EFtueStringId.FTUE_TITLE_NOTHING;
        tutorialType      = ETutorial.None;
        tutorialCharacter = ETutorialCharacter.Cherub;
        tutorialPointer   = ETutorialPointer.Touch;
        tutorialBubble    = ETutorialBubble.RightPoint;
    }
}
