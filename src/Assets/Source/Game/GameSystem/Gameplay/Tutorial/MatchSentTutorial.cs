/*
 * Shows the Devil character with a left-pointing bubble for the matches-sent step and a touch hand
 * above the blocker hole. A press inside the hole completes the action and then the tutorial.
 */
using UnityEngine;

public class MatchSentTutorial : AbstractTutorial 
{
	private Rect mHoleTarget;
	
#region Connections
#endregion
	
	public MatchSentTutorial(Rect aTarget)
	{
		mHoleTarget = aTarget;
		// Only the queue flag is set here; unlike MatchReceived, the hole is not flagged as a
		// pressable button.
		mTutorialCanBeQueued = false;
	}
	
	public override void Init ()
	{
		base.Init ();
	}
	
	public override ETutorial TutorialType 
	{
		get {return ETutorial.MatchSent;}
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
			actionList.Add (mHoleTarget, OnClickMatchSent);
			return actionList;
        }
    }
	
	public override ETutorialCharacter GetCharacterType
	{
		get
		{
			return ETutorialCharacter.Devil;
		}
	}
	
	public override ETutorialPointer GetPointerType
	{
		get{return ETutorialPointer.Touch;}
	}
	
	public override ETutorialBubble GetBubbleType
	{
		get{return ETutorialBubble.LeftPoint;}
	}
	
	public override void SetCharacter(GameObject aCharacter)
	{
		aCharacter.transform.localPosition = new Vector3(-367.3f,-784.05f,0);
	}
	
	public override void SetTutorialHand(GameObject aHand)
	{
		// Uses the same offset as MatchCompleted, 200 units above the hole's local y, but rotates
		// by +180 instead of -180 degrees, which gives the same orientation about z.
		aHand.transform.localPosition = new Vector3(0f,mHoleTargetLocalPosition.position.y + 200,0);
		aHand.transform.eulerAngles = new Vector3(0f,0f,180f);
	}
	
	public override void SetTextBubble(TutorialBubble aBubble)
	{
		aBubble.SetBubbleSize(697,335);
		aBubble.m_BubbleLabel.text = EFtueStringId.GetString(EFtueStringId.FTUE_STEP_MATYCHESSENT);
		aBubble.transform.localPosition = new Vector3(221.4008f,-786.9f,0);
	}
	public void OnClickMatchSent(GameObject aTarget, bool aIsPressed)
	{
		// Releases, and presses while mActionCanBeDone is false, are ignored.
		if(!aIsPressed) {return;}
		if(!mActionCanBeDone) {return;}
		CompleteAction();
		CompleteTutorial();
	}
}
