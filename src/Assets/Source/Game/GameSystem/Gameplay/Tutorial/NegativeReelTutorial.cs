/*
 * Fills the ReelTutorial layout fields shared by every negative-reel step: Devil character,
 * left-pointing bubble, touch hand, and fixed positions and size. The type stays None until a
 * subclass sets it and its text.
 */
using UnityEngine;

public class NegativeReelTutorial : ReelTutorial 
{
	public NegativeReelTutorial(Rect target) 
 	{
		mHoleTarget = target;
		mTutorialCanBeQueued = false;
		mPopupShown = false;
		characterPosition = new Vector3(-390f,-275f,0);
		handPosition = new Vector3(380f,0,0);
		bubbleSize = new Vector2(700f,335f);
		bubblePosition = new Vector3(200f,-275f,0);
		bubbleTextID = EFtueStringId.FTUE_TITLE_NOTHING;
		tutorialType = ETutorial.None;
		tutorialCharacter = ETutorialCharacter.Devil;
		tutorialPointer = ETutorialPointer.Touch;
		tutorialBubble = ETutorialBubble.LeftPoint;
	}
}
