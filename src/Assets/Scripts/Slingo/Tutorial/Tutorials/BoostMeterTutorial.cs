/*
 * Shows the boost-meter explanation as a timed message with no click regions. The character, a
 * hand turned 90 degrees and a sized text bubble go to fixed local positions. Init starts a
 * coroutine on the app manager and registers for per-frame updates. The tutorial then finishes
 * after mCloseTimerValue seconds, or earlier on a left mouse press made while the action flag is
 * set. Dispose unregisters from updates.
 */
using System.Collections;
using System.Collections.Generic;
using BelmeZa;
using UnityEngine;

public class BoostMeterTutorial : AbstractTutorial, IUpdatable
{
	private Rect mHoleTarget;

	public override ETutorial TutorialType
	{
		get
		{
			return ETutorial.BoostMeter;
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
			return ETutorialCharacter.SuperJoker;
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
			return ETutorialBubble.LeftPoint;
		}
	}

	public BoostMeterTutorial(Rect aTarget)
	{
		mHoleTarget = aTarget;
		mTutorialCanBeQueued = false;
	}

	public override void Dispose()
	{
		MonoSingleton<UpdateManager>.Instance.Unregister(this);
		base.Dispose();
	}

	public override void Init()
	{
		base.Init();
		MonoSingleton<AppManager>.Instance.StartCoroutine(CompletionTimer());
		MonoSingleton<UpdateManager>.Instance.Register(this);
	}

	public override void SetCharacter(GameObject aCharacter)
	{
		aCharacter.transform.localPosition = new Vector3(-387.4f, 490.44f, 0f);
	}

	public override void SetTutorialHand(GameObject aHand)
	{
		aHand.transform.localPosition = new Vector3(-115.8f, 800f, 0f);
		aHand.transform.eulerAngles = new Vector3(0f, 0f, 90f);
	}

	public override void SetTextBubble(TutorialBubble aBubble)
	{
		aBubble.SetBubbleSize(697, 335);
		aBubble.m_BubbleLabel.text = EFtueStringId.GetString(EFtueStringId.FTUE_STEP_GAMEBOOSTMETER);
		aBubble.transform.localPosition = new Vector3(221.4008f, 495.2f, 0f);
	}

	private IEnumerator CompletionTimer()
	{
		// The delay is the inherited close-timer value, and this path does not check
		// mActionCanBeDone.
		yield return new WaitForSeconds(mCloseTimerValue);
		CompleteAction();
		CompleteTutorial();
	}

	public void OnUpdate()
	{
		// GetMouseButtonDown is true only on the frame the button goes down, so holding the button
		// does not repeat the completion.
		if (Input.GetMouseButtonDown(0) && mActionCanBeDone)
		{
			CompleteAction();
			CompleteTutorial();
		}
	}
}
