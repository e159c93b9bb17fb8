/*
 * Handles the start step of the match settings screen with only a hand. GetBubbleType is None,
 * SetTextBubble leaves the bubble untouched, and the character is moved far away instead of being
 * hidden. A press inside the blocker hole completes the action and then the tutorial.
 */
using UnityEngine;

public class MatchSettingStartTutorial : AbstractTutorial 
{
	private Rect mHoleTarget;
	
#region Connections
#endregion
	
	public MatchSettingStartTutorial(Rect aTarget)
	{
		mHoleTarget = aTarget;
		mTutorialCanBeQueued = false;
		mHasPressableButton = true;
	}
	
	public override void Init ()
	{
		base.Init ();
	}
	
	public override ETutorial TutorialType 
	{
		get {return ETutorial.MatchSettingStart;}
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
			actionList.Add (mHoleTarget, OnClickStart);
			return actionList;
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
		get{return ETutorialPointer.Touch;}
	}
	
	public override ETutorialBubble GetBubbleType
	{
		get{return ETutorialBubble.None;}
	}
	
	public override void SetCharacter(GameObject aCharacter)
	{
		// A y of -1000000 moves the character far outside the positions the other tutorials use,
		// while the object stays active.
		aCharacter.transform.localPosition = new Vector3(387.4f,-1000000f,0);
		aCharacter.transform.localScale = new Vector3(1,1,1);
	}
	
	public override void SetTutorialHand(GameObject aHand)
	{
		// The hand sits at y -795, well below the spin and respin hand at -201.41.
		aHand.transform.localPosition = new Vector3(0f,-795f,0);
		aHand.transform.eulerAngles = new Vector3(0f,0f,180f);
	}
	
	public override void SetTextBubble(TutorialBubble aBubble)
	{
	}
	
	public void OnClickStart(GameObject aTarget, bool aIsPressed)
	{
		// Releases, and presses while mActionCanBeDone is false, do nothing.
		if(!aIsPressed) {return;}
		if(!mActionCanBeDone) {return;}
		CompleteAction();
		CompleteTutorial();
	}
}
