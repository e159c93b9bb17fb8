/*
 * Fills in the layout and presentation fields inherited from ReelTutorial for the challenge-reel
 * steps. The type None and the empty-title text are placeholders that the subclass constructors
 * overwrite.
 */
using UnityEngine;

public class ChallengeReelTutorial : ReelTutorial
{
	public ChallengeReelTutorial(Rect target)
	{
		mHoleTarget = target;
		mTutorialCanBeQueued = false;
		mPopupShown = false;
		characterPosition = new Vector3(390f, -250f, 0f);
		handPosition = new Vector3(-380f, 0f, 0f);
		bubbleSize = new Vector2(700f, 335f);
		bubblePosition = new Vector3(-200f, -250f, 0f);
		bubbleTextID = EFtueStringId.FTUE_TITLE_NOTHING;
		tutorialType = ETutorial.None;
		tutorialCharacter = ETutorialCharacter.Joker;
		tutorialPointer = ETutorialPointer.Touch;
		tutorialBubble = ETutorialBubble.RightPoint;
	}
}
