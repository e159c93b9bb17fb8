/*
 * Points the player at a received match with the Devil character, a left-pointing bubble and a
 * touch hand. The hand is stored so SetHandPosition can move it later. A ChallengeEntry can be
 * attached and read back through SetChallengeEntry and GetChallengeEntry; this class only stores
 * it. A press inside the hole completes the action and then the tutorial.
 */
using UnityEngine;

public class MatchReceivedTutorial : AbstractTutorial 
{
	private Rect mHoleTarget;
#region Connections
	private ChallengeEntry mChallengeEntry;
	private GameObject mHand;
#endregion
	
	public MatchReceivedTutorial(Rect aTarget)
	{
		mHoleTarget = aTarget;
		mTutorialCanBeQueued = false;
		// Unlike MatchCompleted and MatchSent, this tutorial flags the hole as a pressable button.
		mHasPressableButton = true;
	}
	
	public override void Dispose ()
	{
		base.Dispose ();
		mChallengeEntry = null;
	}
	
	public override void Init ()
	{
		base.Init ();
	}
	
	public override ETutorial TutorialType 
	{
		get {return ETutorial.MatchReceived;}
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
			actionList.Add (mHoleTarget, OnClickMatchReceived);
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
		aCharacter.transform.localPosition = new Vector3(-367.3f,-600f,0);
	}
	
	public override void SetTutorialHand(GameObject aHand)
	{
		// Kept so SetHandPosition can move the hand later, which means SetHandPosition must come
		// after this call or mHand is null.
		mHand = aHand;
		aHand.transform.localPosition = new Vector3(421.3f,510f,0);
		aHand.transform.eulerAngles = new Vector3(0f,0f,-180f);
	}

	public override void SetHandPosition(Vector3 aPosition) {
		mHand.transform.localPosition = aPosition;
	}

	public override void SetTextBubble(TutorialBubble aBubble)
	{
		aBubble.SetBubbleSize(697,335);
		aBubble.m_BubbleLabel.text = EFtueStringId.GetString(EFtueStringId.FTUE_STEP_MATCHESRECEIVED);
		aBubble.transform.localPosition = new Vector3(221.4008f,-600f,0);
	}
	public void SetChallengeEntry(ChallengeEntry aChallengeEntry)
	{
		mChallengeEntry = aChallengeEntry;
	}

	public ChallengeEntry GetChallengeEntry () {
		return mChallengeEntry;
	}
	
	public void OnClickMatchReceived(GameObject aTarget, bool aIsPressed)
	{
		// A release, or a press while mActionCanBeDone is false, leaves the tutorial open.
		if (!aIsPressed) { return; }
		if (!mActionCanBeDone) { return; }
		CompleteAction();
		CompleteTutorial();
	}
}
