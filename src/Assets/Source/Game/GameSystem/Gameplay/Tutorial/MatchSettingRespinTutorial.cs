/*
 * Drives the respin step of the match settings screen. It shows the Cherub character with a
 * right-pointing bubble and places a touch hand at a fixed spot. A press inside the hole completes
 * the action and then the tutorial. The positions, sizes and rotations match
 * MatchSettingSpinTutorial; only the tutorial type, the bubble text and the handler name differ.
 */
using UnityEngine;

public class MatchSettingRespinTutorial : AbstractTutorial 
{
	private Rect mHoleTarget;
	
#region Connections
#endregion
	
	public MatchSettingRespinTutorial(Rect aTarget)
	{
		mHoleTarget = aTarget;
		mTutorialCanBeQueued = false;
		// The hole is flagged as a pressable button, as in the spin and start steps.
		mHasPressableButton = true;
	}
	public override void Init ()
	{
		base.Init ();
	}
	
	public override void Dispose ()
	{
		base.Dispose ();
	}
	
	public override ETutorial TutorialType 
	{
		get {return ETutorial.MatchSettingRespin;}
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
			actionList.Add (mHoleTarget, OnRespinClick);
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
		get{return ETutorialBubble.RightPoint;}
	}
	
	public override void SetCharacter(GameObject aCharacter)
	{
		aCharacter.transform.localPosition = new Vector3(387.4f,-641.49f,0);
		// Scale is written along with position, so whatever scale the character object already has
		// is overwritten with one.
		aCharacter.transform.localScale = new Vector3(1,1,1);
	}
	
	public override void SetTutorialHand(GameObject aHand)
	{
		aHand.transform.localPosition = new Vector3(0f,-201.41f,0);
		aHand.transform.eulerAngles = new Vector3(0f,0f,180f);
	}
	
	public override void SetTextBubble(TutorialBubble aBubble)
	{
		aBubble.SetBubbleSize(697,335);
		aBubble.m_BubbleLabel.text = EFtueStringId.GetString(EFtueStringId.FTUE_STEP_MATCHSETTINGSRESPIN);
		aBubble.transform.localPosition = new Vector3(-200.4f,-631.7f,0);
	}
	
	public void SetGridConfigurationController(MatchSettingsController aGridConfigCtrl)
	{
	}
	
	public void SetGameObject(GameObject aGameObject)
	{
	}
	
	/// <summary>
	/// Private, but still reachable through the delegate stored in GetActionList. Releases, and
	/// presses before mActionCanBeDone is set, are ignored.
	/// </summary>
	private void OnRespinClick(GameObject target, bool aIsPressed)
	{
		if (!aIsPressed) { return; }
		if (!mActionCanBeDone) { return; }
		CompleteAction();
		CompleteTutorial();
	}
}
