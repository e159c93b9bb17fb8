/*
 * Points out a rematch button. A press inside the hole rectangle goes through GetActionList to
 * OnRematchClick, which completes the action and then the tutorial once mActionCanBeDone allows
 * it. The constructor sets mHasPressableButton. SetTutorialHand places a rotated pointer hand
 * relative to the inherited mHoleTargetLocalPosition rectangle. A ChallengeEntry can be stored and
 * read back, and Dispose runs the base cleanup before dropping that reference.
 */
using System.Collections.Generic;
using BelmeZa;
using UnityEngine;

public class RematchTutorial : AbstractTutorial
{
    private Rect mHoleTarget;
    
    private ChallengeEntry mChallengeEntry;
    
    private Camera mCamera;
    
    public RematchTutorial(Rect aTarget)
    {
        mHoleTarget = aTarget;
        mTutorialCanBeQueued = false;
        // Among the tutorials in these files, only this one sets mHasPressableButton.
        mHasPressableButton = true;
    }

    public override void Init()
    {
        base.Init();
    }

    public override void Dispose()
    {
        base.Dispose();
        
        mChallengeEntry = null;
    }

    public override ETutorial TutorialType
    {
        get
        {
            return ETutorial.Rematch;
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

    /*
    when this tutorial is going to popup
    we can choose which gameobjects we do want to disable on touch signal, and have a callback for it
    here, we can capture touch events on the "mHoleTarget" and call the specific delegate
    the delegate signature has to be: public void OnActionClick(GameObject target, bool aIsPressed)
    */
    public override Dictionary<Rect, UIEventListener.BoolDelegate> GetActionList
    {
        get
        {
            Dictionary<Rect, UIEventListener.BoolDelegate> list = new Dictionary<Rect, UIEventListener.BoolDelegate>();
            
            // This is the only entry, so only presses inside mHoleTarget reach OnRematchClick.
            list.Add(mHoleTarget, OnRematchClick);
            
            return list;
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
            return ETutorialPointer.Touch;
        }
    }
    
    public override ETutorialBubble GetBubbleType
    {
        get
        {
            return ETutorialBubble.RightPoint;
        }
    }

    public void SetMainMenuController(MainMenuController aMainMenuController)
    {
    }
    
    public void SetChallengeEntry(ChallengeEntry aChallengeEntry)
    {
        mChallengeEntry = aChallengeEntry;
    }

    /// <summary>
    /// Returns null until SetChallengeEntry is called, and again after Dispose.
    /// </summary>
    public ChallengeEntry GetChallengeEntry()
    {
        return mChallengeEntry;
    }

    public override void SetCharacter(GameObject aCharacter)
    {
        aCharacter.transform.localPosition = new Vector3 (387.4f, -816.03f, 0f);
    }

    public override void SetTutorialHand(GameObject aHand)
    {
        aHand.SetActive(true);
        // The hand follows the highlighted rectangle: with xMin 50 and center.y 200 it lands at
        // (180, 310).
        aHand.transform.localPosition = new Vector3(mHoleTargetLocalPosition.xMin + 130.0f, mHoleTargetLocalPosition.center.y + 110.0f, 0.0f);
        // A z angle of -180 gives a half turn, unlike the zero rotation ReelTutorial uses.
        aHand.transform.eulerAngles = new Vector3(0, 0, -180);
    }

    public override void SetTextBubble(TutorialBubble aBubble)
    {
        aBubble.SetBubbleSize(697, 335);
        aBubble.m_BubbleLabel.text = EFtueStringId.GetString(EFtueStringId.FTUE_STEP_REMATCH);
        aBubble.transform.localPosition = new Vector3(-222.7f, -816.03f, 0f);
    }

    public void OnRematchClick(GameObject target, bool aIsPressed)
    {
        // Release calls are ignored, so one tap completes the step once, on the press.
        if (!aIsPressed)
            return;
        
        // Presses made before mActionCanBeDone is set leave the tutorial open.
        if (!mActionCanBeDone)
            return;
       
        CompleteAction();
        CompleteTutorial();
    }
}
