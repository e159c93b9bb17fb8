/*
 * Teaches daubing one grid cell. The hole's click handler passes the stored column and line to the
 * grid controller, then completes the action and the tutorial. The caller supplies the grid
 * controller through SetGridController and the cell through SetCaseLocation. SetTutorialHand only
 * stores the hand, so that SetHandPosition can later place it in world space.
 */
using System.Collections.Generic;
using UnityEngine;

public class DaubTutorial : AbstractTutorial
{
	private Rect mHoleTarget;

	private GameObject mHand;

	private GridController mGridController;

	private int mColumn;

	private int mLine;

	public override ETutorial TutorialType
	{
		get
		{
			return ETutorial.Daub;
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
            // Rebuilt on each read, so the key follows the current hole rect.
            dictionary.Add(mHoleTarget, OnDaubCase);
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
			return ETutorialPointer.Touch;
		}
	}

	public override ETutorialBubble GetBubbleType
	{
		get
		{
			return ETutorialBubble.LeftPoint;
		}
	}

	public DaubTutorial(Rect aTarget)
	{
		mHoleTarget = aTarget;
		mTutorialCanBeQueued = false;
	}

	public override void Dispose()
	{
		mGridController = null;
		mHand = null;
		base.Dispose();
	}

	public override void Init()
	{
		base.Init();
	}

	public void SetGridController(GridController aGridController)
	{
		mGridController = aGridController;
	}

	public void SetCaseLocation(int aColumn, int aLine)
	{
		mColumn = aColumn;
		mLine = aLine;
	}

	public override void SetCharacter(GameObject aCharacter)
	{
		aCharacter.transform.localPosition = new Vector3(-367.3f, -600f, 0f);
	}

	public override void SetTutorialHand(GameObject aHand)
	{
		mHand = aHand;
	}

	public override void SetHandPosition(Vector3 aPosition)
	{
		// mHand is assigned only in SetTutorialHand, so that call must come first.
		Vector3 position = aPosition;
		// Subtracting -0.1 raises the hand 0.1 world units above the given point; for example, y
		// 2.0 becomes 2.1.
		position.y -= -0.1f;
		mHand.transform.position = position;
		mHand.transform.eulerAngles = new Vector3(0f, 0f, -180f);
	}

	public override void SetTextBubble(TutorialBubble aBubble)
	{
		aBubble.SetBubbleSize(697, 335);
		aBubble.m_BubbleLabel.text = EFtueStringId.GetString(EFtueStringId.FTUE_STEP_GAMEDAUB);
		aBubble.transform.localPosition = new Vector3(221.4008f, -600f, 0f);
	}

	public void OnDaubCase(GameObject aTarget, bool aIsPressed)
	{
		if (!aIsPressed || !mActionCanBeDone)
		{
			return;
		}
		// Without a grid controller the cell is not daubed, but the tutorial still completes.
		if (mGridController != null)
		{
			mGridController.ProcessGridClick(mColumn, mLine);
		}
		CompleteAction();
		CompleteTutorial();
	}
}
