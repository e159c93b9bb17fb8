/*
 * Guides the player to tap one of three reels on the match settings screen. A press in the blocker
 * hole is resolved by OnReelClick: it casts a ray from the camera through the mouse position and
 * compares collider names with the three reel constants. The first match is forwarded to the
 * matching MatchSettingsController handler, and then the action and the tutorial are completed.
 * SetController, SetCamera and SetPowerupName must be called before the bubble is shown or a press
 * arrives, since those paths read the fields they set.
 */
using UnityEngine;

public class MatchModifierTutorial : AbstractTutorial 
{
	private Rect mHoleTarget;
	#region Connections
	private MatchSettingsController mController;
	private Camera mCamera;
	#endregion
	private string mPowerupName;
	
	/// <summary>
	/// These are the collider names compared in OnReelClick; a reel object whose name differs from
	/// these makes its taps do nothing.
	/// </summary>
	public const string MATCH_REEL = "Reel1";
	public const string BONUS_REEL = "Reel2";
	public const string MALUS_REEL = "Reel3";
	
	/// <summary>
	/// Token in the localized bubble text that SetTextBubble replaces with mPowerupName.
	/// </summary>
	private const string POWERUP_NAME_REPLACEMENT_STRING = "[powerup]";
	public MatchModifierTutorial(Rect aTarget)
	{
		mHoleTarget = aTarget;
		mTutorialCanBeQueued = false;
	}
	
	public override void Dispose ()
	{
		mController = null;
		base.Dispose ();
	}
	
	public override void Init ()
	{
		base.Init ();
	}
	
	public override ETutorial TutorialType 
	{
		get {return ETutorial.MatchModifier;}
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
			actionList.Add (mHoleTarget, OnReelClick);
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
	
	public void SetController(MatchSettingsController aController)
	{
		mController = aController;
	}
	
	public override void SetCharacter(GameObject aCharacter)
	{
		aCharacter.transform.localPosition = new Vector3(387.4f,-678f,0);
	}
	
	public override void SetTutorialHand(GameObject aHand)
	{
		aHand.transform.localPosition = new Vector3(0,-90,0);
		aHand.transform.eulerAngles = new Vector3(0,0,0);
	}
	
	public override void SetTextBubble(TutorialBubble aBubble)
	{
		aBubble.SetBubbleSize(697,335);
		string bubbleText = EFtueStringId.GetString(EFtueStringId.FTUE_STEP_MATCHSETTINGSMODIFIERS);
		// If SetPowerupName was never called, the name is null and String.Replace removes the
		// token rather than throwing.
		bubbleText = bubbleText.Replace (POWERUP_NAME_REPLACEMENT_STRING, mPowerupName);
		aBubble.m_BubbleLabel.text = bubbleText;
		aBubble.transform.localPosition = new Vector3(-200.4f,-662f,0);
	}
	
	#region Input
	public void SetCamera(Camera aCamera)
	{
		mCamera = aCamera;
	}
	
	public void SetPowerupName (string name)
	{
		mPowerupName = name;
	}
	
	public void OnReelClick (GameObject aTarget, bool aIsPressed)
	{	
		if(!aIsPressed) {return;}
		if(!mActionCanBeDone) {return;}
		
		
		Ray ray = mCamera.ScreenPointToRay(Input.mousePosition);
		// 1024 is 1 << 10, so only colliders on layer 10 are hit, with no distance limit.
		RaycastHit[] hitArray = Physics.RaycastAll(ray,float.PositiveInfinity,1024); 
		// The first hit whose collider name matches a reel wins and returns at once; if no hit
		// matches, the press is ignored and the tutorial stays open.
		for(int i = 0, count = hitArray.Length; i < count; ++i) 
		{
			switch(hitArray[i].collider.name) 
			{
			case MATCH_REEL:
				mController.OnMatchModifierReelClickedInTutorial (aTarget);
				CompleteAction ();
				CompleteTutorial ();
				return;
			case BONUS_REEL:
				mController.OnBonusModifierReelClickedInTutorial (aTarget);
				CompleteAction ();
				CompleteTutorial ();
				return;
			case MALUS_REEL:
				mController.OnMalusModifierReelClickedInTutorial (aTarget);
				CompleteAction ();
				CompleteTutorial ();
				return;
			}
		}
	}
	#endregion
}
