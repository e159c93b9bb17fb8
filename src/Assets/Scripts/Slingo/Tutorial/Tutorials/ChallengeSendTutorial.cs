/*
 * Walks the player through sending a challenge. The blocker's hole sits over the target rect, the
 * hand is shown pointing down at it, and the character and bubble are placed beside it. The single
 * entry in GetActionList maps that hole to OnSendClick. OnSendClick finishes the tutorial on a
 * press made while the action flag is set.
 */
using System.Collections.Generic;
using UnityEngine;

public class ChallengeSendTutorial : AbstractTutorial
{
	private Rect mHoleTarget;

	public override ETutorial TutorialType
	{
		get
		{
			return ETutorial.ChallengeSend;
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
            // A new dictionary is built on every read and keyed by the current hole rect, so a
            // later BlockerHoleTarget change takes effect on the next read.
            Dictionary<Rect, UIEventListener.BoolDelegate> dictionary = new Dictionary<Rect, UIEventListener.BoolDelegate>();
            dictionary.Add(mHoleTarget, OnSendClick);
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

	public ChallengeSendTutorial(Rect aTarget)
	{
		mHoleTarget = aTarget;
		mHasPressableButton = true;
		mTutorialCanBeQueued = false;
	}

	public override void Init()
	{
		base.Init();
	}

	public override void Dispose()
	{
		base.Dispose();
	}

	public void SetSendMatchController(MatchSendController aMatchSendController)
	{
	}

	public override void SetCharacter(GameObject aCharacter)
	{
		aCharacter.transform.localPosition = new Vector3(387.4f, -477.9f, 0f);
	}

	public override void SetTutorialHand(GameObject aHand)
	{
		aHand.SetActive(true);
		// Rotated -180 degrees on z so the hand points down at the button below it.
		aHand.transform.localPosition = new Vector3(0f, -813.92f, 0f);
		aHand.transform.eulerAngles = new Vector3(0f, 0f, -180f);
	}

	public override void SetTextBubble(TutorialBubble aBubble)
	{
		aBubble.SetBubbleSize(697, 335);
		aBubble.m_BubbleLabel.text = EFtueStringId.GetString(EFtueStringId.FTUE_STEP_SENDCHALLENGE);
		aBubble.transform.localPosition = new Vector3(-222f, -477.9f, 0f);
	}

	public void OnSendClick(GameObject aTarget, bool aIsPressed)
	{
		// Releases and presses made before the action is allowed are ignored. One accepted press
		// completes both the action and the tutorial.
		if (!aIsPressed || !mActionCanBeDone)
		{
			return;
		}
		CompleteAction();
		CompleteTutorial();
	}
}
