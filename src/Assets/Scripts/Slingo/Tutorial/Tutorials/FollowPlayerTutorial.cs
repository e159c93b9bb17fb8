/*
 * Asks the player to follow a friend. The blocker's hole maps to OnFriendFollowed, which completes
 * the action and the tutorial on a press made while the action flag is set. The character, an
 * upright hand and a sized bubble are placed at fixed local positions, and the character's scale
 * is set back to 1.
 */
using System.Collections.Generic;
using UnityEngine;

public class FollowPlayerTutorial : AbstractTutorial
{
	private Rect mHoleTarget;

	public override ETutorial TutorialType
	{
		get
		{
			return ETutorial.FollowPlayer;
		}
	}

	public override Rect BlockerHoleTarget
	{
		get
		{
			return mHoleTarget;
		}
		set
		{
			mHoleTarget = value;
		}
	}

	public override Dictionary<Rect, UIEventListener.BoolDelegate> GetActionList
	{
		get
		{
            Dictionary<Rect, UIEventListener.BoolDelegate> dictionary = new Dictionary<Rect, UIEventListener.BoolDelegate>();
            // Rebuilt on each read and keyed by the current hole rect.
            dictionary.Add(mHoleTarget, OnFriendFollowed);
			return dictionary;
		}
	}

	public override ETutorialCharacter GetCharacterType
	{
		get
		{
			return ETutorialCharacter.Cherub;
		}
	}

	public override ETutorialPointer GetPointerType
	{
		get
		{
			return ETutorialPointer.Touch;
		}
	}

	public override ETutorialBubble GetBubbleType
	{
		get
		{
			return ETutorialBubble.RightPoint;
		}
	}

	public FollowPlayerTutorial(Rect aTarget)
	{
		mHoleTarget = aTarget;
		mTutorialCanBeQueued = false;
		mHasPressableButton = true;
	}

	public override void Init()
	{
		base.Init();
	}

	public override void SetCharacter(GameObject aCharacter)
	{
		aCharacter.transform.localPosition = new Vector3(387.4f, -592f, 0f);
		// Sets unit scale explicitly instead of keeping whatever scale the object already has.
		aCharacter.transform.localScale = new Vector3(1f, 1f, 1f);
	}

	public override void SetTutorialHand(GameObject aHand)
	{
		aHand.transform.localPosition = new Vector3(-389f, -90f, 0f);
		aHand.transform.eulerAngles = new Vector3(0f, 0f, 0f);
	}

	public override void SetTextBubble(TutorialBubble aBubble)
	{
		aBubble.SetBubbleSize(697, 335);
		aBubble.m_BubbleLabel.text = EFtueStringId.GetString(EFtueStringId.FTUE_STEP_FOLLOWPLAYER);
		aBubble.transform.localPosition = new Vector3(-200.4f, -586f, 0f);
	}

	public void OnFriendFollowed(GameObject aTarget, bool aIsPressed)
	{
		// Only a press counts, not a release, and only once the action flag allows it.
		if (!aIsPressed || !mActionCanBeDone)
		{
			return;
		}
		CompleteAction();
		CompleteTutorial();
	}
}
