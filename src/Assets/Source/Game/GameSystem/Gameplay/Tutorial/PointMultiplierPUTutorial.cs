/*
 * Runs the point multiplier power-up step through a popup instead of a blocker hole: the
 * character, hand and bubble are hidden, and the action list is empty. Init registers with
 * UpdateManager. Each OnUpdate opens the popup once the popup pool has loaded and pauses the game
 * timer if it is running. Closing the popup resumes the timer, completes or cancels the action,
 * then completes the tutorial. SetCamera and SetPowerUpGameObject must be called before the pool
 * loads, because ShowPopup reads both.
 */
using System.Collections.Generic;
using BelmeZa;
using UnityEngine;

public class PointMultiplierPUTutorial : AbstractTutorial, IUpdatable 
{
	private Rect mHoleTarget;
	
#region Connections
	private GameObject mGameObject;
	private ShopPowerUpPopupData mPopup;
	private Camera mCamera;
#endregion
	
	/// <summary>
	/// Guards ShowPopup so the popup opens only once, even though OnUpdate keeps firing while
	/// registered.
	/// </summary>
	private bool mPopupShown;
	public PointMultiplierPUTutorial(Rect aTarget)
	{
		mHoleTarget = aTarget;
		mTutorialCanBeQueued = false;
		mPopupShown = false;
	}
	public override void Dispose ()
	{
		MonoSingleton<UpdateManager>.Instance.Unregister (this);
		mGameObject = null;
		mPopup = null;
		mCamera = null;
		base.Dispose ();
	}
	
	public override void Init ()
	{
		MonoSingleton<UpdateManager>.Instance.Register (this);
		// No button gates this step, so the action is allowed as soon as the tutorial starts.
		mActionCanBeDone = true;
	}
	
	public void OnUpdate()
	{
		if(SlingoPoolManager.Instance.PopupPool.IsLoaded && !mPopupShown)
		{
			ShowPopup();
		}

		if (AbstractSingleton<GameTimerController>.Instance.GameTimer.IsRunning)
		{
			AbstractSingleton<GameTimerController>.Instance.Pause(true);
		}
	}
	
	private void ShowPopup()
	{
		mPopupShown = true;
		mPopup = new ShopPowerUpPopupData();
		mPopup.TutorialMode = true;
		mPopup.PowerUpType = EPowerUpType.PointMultiplier;
		mPopup.ShopLocation = EInGameShopLocation.MatchScreen;
		// The popup icon is placed at the power-up object's world position, converted to screen
		// coordinates through mCamera.
		mPopup.IconPosition = mCamera.WorldToScreenPoint(mGameObject.transform.position);
		mPopup.PopupClosedCallback = OnPopupClosed;
		MonoSingleton<PopupManager>.Instance.ShowPopup (mPopup); 
	}
	
	private void OnPopupClosed(EPopupResult aPopupResult)
	{
		AbstractSingleton<GameTimerController>.Instance.Resume(true);

		// Only EPopupResult.Okay counts as done; any other result cancels the action, and the
		// tutorial is completed in both cases.
		if(aPopupResult == EPopupResult.Okay)
		{
			CompleteAction();
		}
		else
		{
			CancelAction();
		}
		CompleteTutorial();
	}
	
	#region Connections
	public void SetCamera(Camera aCamera)
	{
		mCamera = aCamera;
	}
	
	public void SetPowerUpGameObject(GameObject aGameObject)
	{
		mGameObject = aGameObject;
	}
	#endregion
	public override ETutorial TutorialType 
	{
		get {return ETutorial.PointMultiplierPowerUp;}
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
			Dictionary<Rect, UIEventListener.BoolDelegate> actionList = new Dictionary<Rect, UIEventListener.BoolDelegate>();
			//Does not have a pressable button.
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
		get{return ETutorialPointer.None;}
	}
	
	public override ETutorialBubble GetBubbleType
	{
		get{return ETutorialBubble.None;}
	}
	
	public override void SetCharacter(GameObject aCharacter)
	{
		aCharacter.SetActive(false);
	}
	
	public override void SetTutorialHand(GameObject aHand)
	{
		aHand.SetActive(false);
	}
	
	public override void SetTextBubble(TutorialBubble aBubble)
	{
		aBubble.gameObject.SetActive(false);
	}
}
