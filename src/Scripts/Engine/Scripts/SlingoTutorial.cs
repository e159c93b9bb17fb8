/*
 * Shows a Slingo tutorial step with the SuperJoker character on the left and a left-pointing
 * bubble, with no pointer and no hole actions. Init starts CompletionTimer on the AppManager
 * singleton and registers with UpdateManager. The timer ends the step after mCloseTimerValue
 * seconds, and OnUpdate ends it sooner on a left mouse press once mActionCanBeDone is set. Dispose
 * unregisters from UpdateManager before the base cleanup.
 */
using System.Collections;
using System.Collections.Generic;
using BelmeZa;
using UnityEngine;

public class SlingoTutorial : AbstractTutorial, IUpdatable
{
    private Rect mHoleTarget;
    
    public SlingoTutorial(Rect aTarget)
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
            return ETutorial.Slingo;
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
            // Always empty, so the hole passed to the constructor has no handler and the timer or
            // OnUpdate must end the step.
            Dictionary<Rect, UIEventListener.BoolDelegate> list = new Dictionary<Rect, UIEventListener.BoolDelegate>();
            
            return list;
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
            return ETutorialPointer.None;
        }
    }
    
    public override ETutorialBubble GetBubbleType
    {
        get
        {
            return ETutorialBubble.LeftPoint;
        }
    }

    public override void SetCharacter(GameObject aCharacter)
    {
        // This step is placed at y -500, higher than the -600 used by the other timed steps, with
        // the character on the left at x -367.3.
        aCharacter.transform.localPosition = new Vector3 (-367.3f, -500, 0);
    }

    public override void SetTutorialHand(GameObject aHand)
    {
    }

    public override void SetTextBubble(TutorialBubble aBubble)
    {
        // The 697 x 335 bubble gets a 597 x 235 label and sits to the right of the character at x
        // 221.4.
        aBubble.SetBubbleSize(697, 335);
        aBubble.m_BubbleLabel.text = EFtueStringId.GetString(EFtueStringId.FTUE_STEP_GAMESLINGO);
        aBubble.transform.localPosition = new Vector3(221.4008f, -500, 0);
    }

    private IEnumerator CompletionTimer()
    {
        // The wait uses mCloseTimerValue as it stands when Init starts the coroutine and counts
        // scaled time.
        yield return new WaitForSeconds(mCloseTimerValue);
        
        CompleteAction();
        CompleteTutorial();
    }

    public void OnUpdate()
    {
        // True only on the frame the left button goes down, and only once mActionCanBeDone is set;
        // the action is completed before the tutorial.
        if (Input.GetMouseButtonDown(0) && mActionCanBeDone == true)
        {
            CompleteAction();
            CompleteTutorial();
        }
    }
}
