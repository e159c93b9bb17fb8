/*
 * Shows a time subtraction tutorial bubble with the Cherub on the right and no pointer or hole
 * actions. Init starts CompletionTimer on the AppManager singleton and registers with
 * UpdateManager. Either the timer, after mCloseTimerValue seconds, or a left mouse press seen by
 * OnUpdate once mActionCanBeDone is set completes the step. Dispose unregisters from UpdateManager
 * and then runs the base cleanup.
 */
using System.Collections;
using System.Collections.Generic;
using BelmeZa;
using UnityEngine;

public class TimeSubtractTutorial : AbstractTutorial, IUpdatable
{
    private Rect mHoleTarget;
    
    public TimeSubtractTutorial(Rect aTarget)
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

    public override ETutorial TutorialType
    {
        get
        {
            return ETutorial.TimeSubtract;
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
            // The returned dictionary is always empty, so no press inside the hole is routed to a
            // handler.
            Dictionary<Rect, UIEventListener.BoolDelegate> list = new Dictionary<Rect, UIEventListener.BoolDelegate>();
            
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
            return ETutorialPointer.None;
        }
    }
    
    public override ETutorialBubble GetBubbleType
    {
        get
        {
            return ETutorialBubble.RightPoint;
        }
    }

    public override void SetCharacter(GameObject aCharacter)
    {
        // The layout matches the other time steps: the character at (387.4, -600) and the bubble
        // at (-222, -600).
        aCharacter.transform.localPosition = new Vector3 (387.4f, -600, 0);
    }

    public override void SetTutorialHand(GameObject aHand)
    {
    }

    public override void SetTextBubble(TutorialBubble aBubble)
    {
        // A 697 x 335 bubble results in a 597 x 235 label.
        aBubble.SetBubbleSize(697, 335);
        aBubble.m_BubbleLabel.text = EFtueStringId.GetString(EFtueStringId.FTUE_STEP_REELTIMESUB);
        aBubble.transform.localPosition = new Vector3(-222f, -600, 0);
    }

    private IEnumerator CompletionTimer()
    {
        // The wait length is fixed when Init starts the coroutine, and it counts scaled time.
        yield return new WaitForSeconds(mCloseTimerValue);
        
        CompleteAction();
        CompleteTutorial();
    }

    public void OnUpdate()
    {
        // Only the press frame of the left button counts, and only after mActionCanBeDone is set;
        // the action is completed before the tutorial.
        if (Input.GetMouseButtonDown(0) && mActionCanBeDone == true)
        {
            CompleteAction();
            CompleteTutorial();
        }
    }
}
