/*
 * Shows the Joker character with a right-pointing bubble for the new-game step and a touch hand at
 * a fixed point near the top. A press inside the blocker hole completes the action and then the
 * tutorial.
 */
using UnityEngine;

public class NewGameTutorial : AbstractTutorial 
{
	private Rect mHoleTarget;
	public NewGameTutorial(Rect aTarget)
	{
		mHoleTarget = aTarget;
		mTutorialCanBeQueued = false;
		// Set explicitly to false, unlike the match settings steps, which flag a pressable button.
		mHasPressableButton = false;
	}
	
	public override void Init ()
	{
		base.Init ();
	}
	
	public override ETutorial TutorialType 
	{
		get {return ETutorial.NewGame;}
	}
	
	public override Rect BlockerHoleTarget
    {
        get { return mHoleTarget; }
        set { mHoleTarget = value; }
    }
	public override System.Collections.Generic.Dictionary<Rect, UIEventListener.BoolDelegate> GetActionList
    {
        get 
        {
			System.Collections.Generic.Dictionary<Rect, UIEventListener.BoolDelegate> actionList = new System.Collections.Generic.Dictionary<Rect, UIEventListener.BoolDelegate>();
			actionList.Add (mHoleTarget, OnClickNewGame);
			return actionList;
        }
    }
	
	public override ETutorialCharacter GetCharacterType
	{
		get
		{
			return ETutorialCharacter.Joker;
		}
	}
	
	public override ETutorialPointer GetPointerType
	{
		get{return ETutorialPointer.Touch;}
	}

	public override ETutorialBubble GetBubbleType
	{
		get{return ETutorialBubble.RightPoint;}
	}
	
	public override void SetCharacter(GameObject aCharacter)
	{
		aCharacter.transform.localPosition = new Vector3(387.4f,245f,0);
		aCharacter.transform.localScale = new Vector3(1,1,1);
	}
	
	public override void SetTutorialHand(GameObject aHand)
	{
		// The hand sits at y 619 with zero rotation, unlike the 180-degree hands in the match
		// tutorials.
		aHand.transform.localPosition = new Vector3(0f,619f,0);
		aHand.transform.eulerAngles = new Vector3(0f,0f,0f);
	}
	
	public override void SetTextBubble(TutorialBubble aBubble)
	{
		aBubble.SetBubbleSize(697,335);
		aBubble.m_BubbleLabel.text = EFtueStringId.GetString(EFtueStringId.FTUE_STEP_NEWGAME);
		aBubble.transform.localPosition = new Vector3(-227.65f,245f,0);
	}
	public void OnClickNewGame(GameObject aTarget, bool aIsPressed)
	{
		// Releases are ignored, and a press does nothing until mActionCanBeDone is true.
		if(!aIsPressed) {return;}
		if(!mActionCanBeDone) {return;}
		CompleteAction();
		CompleteTutorial();
	}
}
