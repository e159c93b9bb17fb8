/*
 * Shows the leaderboard explanation as a timed message with no blocker hole and no click regions.
 * The hand is left untouched, and the character and bubble go to fixed positions. Init starts a
 * completion coroutine on the app manager and registers for updates. The tutorial ends after
 * mCloseTimerValue seconds, or earlier on a left mouse press made while the action flag is set.
 * Dispose unregisters from updates.
 */
using System.Collections;
using System.Collections.Generic;
using BelmeZa;
using UnityEngine;

public class LeaderboardTutorial : AbstractTutorial, IUpdatable
{
	private Rect mHoleTarget;

	public override ETutorial TutorialType
	{
		get
		{
			return ETutorial.Leaderboard;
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
			return ETutorialPointer.None;
		}
	}

	public override ETutorialBubble GetBubbleType
	{
		get
		{
			return ETutorialBubble.RightPoint;
		}
	}

	public LeaderboardTutorial(Rect aTarget)
	{
		mHoleTarget = aTarget;
		// No hole is cut for this step, though the rect is still stored and exposed through
		// BlockerHoleTarget.
		mBlockerWithHole = false;
	}

	public override void Init()
	{
		base.Init();
		MonoSingleton<AppManager>.Instance.StartCoroutine(CompletionTimer());
		MonoSingleton<UpdateManager>.Instance.Register(this);
	}

	public override void Dispose()
	{
		MonoSingleton<UpdateManager>.Instance.Unregister(this);
		base.Dispose();
	}

	public override void SetCharacter(GameObject aCharacter)
	{
		aCharacter.transform.localPosition = new Vector3(387.4f, -600f, 0f);
	}

	public override void SetTutorialHand(GameObject aHand)
	{
	}

	public override void SetTextBubble(TutorialBubble aBubble)
	{
		aBubble.SetBubbleSize(697, 335);
		aBubble.m_BubbleLabel.text = EFtueStringId.GetString(EFtueStringId.FTUE_STEP_LEADERBOARDS);
		aBubble.transform.localPosition = new Vector3(-222f, -600f, 0f);
	}

	private IEnumerator CompletionTimer()
	{
		// This path completes whatever the action flag's value.
		yield return new WaitForSeconds(mCloseTimerValue);
		CompleteAction();
		CompleteTutorial();
	}

	public void OnUpdate()
	{
		// True only on the frame the left button goes down, so a held button completes the
		// tutorial once.
		if (Input.GetMouseButtonDown(0) && mActionCanBeDone)
		{
			CompleteAction();
			CompleteTutorial();
		}
	}
}
