/*
 * Base for reel tutorials that keep their settings in protected fields, which subclass
 * constructors fill. The overrides return those values or apply them to the character, hand and
 * bubble objects passed in. A press inside the hole rectangle is routed through GetActionList to
 * OnClickReel. OnClickReel completes the action and then the tutorial once the inherited
 * mActionCanBeDone flag allows it.
 */
using System.Collections.Generic;
using BelmeZa;
using UnityEngine;

public class ReelTutorial : AbstractTutorial
{
    /// <summary>
    /// Screen area returned as BlockerHoleTarget and used as the only key in GetActionList, so it
    /// ties the hole to OnClickReel.
    /// </summary>
    protected Rect mHoleTarget;
    
    protected bool   mPopupShown;
    
    protected ETutorial         tutorialType;
    
    protected ETutorialBubble   tutorialBubble;
    
    private GameObject mGameObject;
    
    private ShopPowerUpPopupData mPopup;
    
    private Camera mCamera;
    
    protected Vector3  characterPosition = new Vector3(390, -250, 0);
    protected Vector3  handPosition      = new Vector3(-380, 0, 0);
    protected Vector2  bubbleSize        = new Vector2(700, 335);
    protected Vector3  bubblePosition    = new Vector3(-200, -250, 0);
 
    /// <summary>
    /// Key that SetTextBubble passes to EFtueStringId.GetString; the default stays in place until a
    /// subclass constructor replaces it.
    /// </summary>
    protected string                  bubbleTextID      = EFtueStringId.FTUE_TITLE_NOTHING;
    
    protected ETutorialCharacter      tutorialCharacter = ETutorialCharacter.Cherub;
    protected ETutorialPointer        tutorialPointer   = ETutorialPointer.Touch;
    
    public ReelTutorial()
    {
    }

    private void OnPopupClosed(EPopupResult aPopupResult)
    {
        AbstractSingleton<GameTimerController>.Instance.Resume(true);
        
        if (aPopupResult == EPopupResult.Okay)
            CompleteAction();
        else
            CancelAction();
            
        CompleteTutorial();
    }

    public void SetCamera(Camera aCamera)
    {
        mCamera = aCamera;
    }

    public void SetPowerUpGameObject(GameObject aGameObject)
    {
        mGameObject = aGameObject;
    }

    public override ETutorial TutorialType
    {
        get
        {
            return tutorialType;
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

    // when this tutorial is going to popup we can choose which gameobjects we do want to disable on touch signal, 
    // and have a callback for it, here, we can capture touch events on the "mHoleTarget" and call the specific delegate
    // the delegate signature has to be: public void OnActionClick(GameObject target, bool aIsPressed)
    public override Dictionary<Rect, UIEventListener.BoolDelegate> GetActionList
    {
        get
        {
            // A new dictionary with a single entry is built on every read, so a caller that edits
            // it does not change this tutorial.
            Dictionary<Rect, UIEventListener.BoolDelegate> list = new Dictionary<Rect, UIEventListener.BoolDelegate>();
            
            list.Add(mHoleTarget, OnClickReel);
            
            return list;
        }
    }

    public override ETutorialCharacter GetCharacterType
    {
        get
        {
            return tutorialCharacter;
        }
    }
    
    public override ETutorialPointer GetPointerType
    {
        get
        {
            return tutorialPointer;
        }
    }
    
    public override ETutorialBubble GetBubbleType
    {
        get
        {
            return tutorialBubble;
        }
    }

    public override void SetCharacter(GameObject aCharacter)
    {
        aCharacter.transform.localPosition = characterPosition;
        // Scale is forced to one, so any scale already on the object is discarded.
        aCharacter.transform.localScale = Vector3.one;
    }

    public override void SetTutorialHand(GameObject aHand)
    {
        aHand.transform.localPosition = handPosition;
        // eulerAngles is the world rotation, so the hand ends up unrotated whatever its parents'
        // rotation.
        aHand.transform.eulerAngles = Vector3.zero;
    }

    public override void SetTextBubble(TutorialBubble aBubble)
    {
        // Sizes are cast to int; with the default 700 x 335 the label becomes 600 x 235 inside
        // TutorialBubble.SetBubbleSize.
        aBubble.SetBubbleSize((int) bubbleSize.x, (int) bubbleSize.y);
        aBubble.transform.localPosition = bubblePosition;
        aBubble.m_BubbleLabel.text = EFtueStringId.GetString(bubbleTextID);
    }

    public void OnClickReel(GameObject aTarget, bool aIsPressed)
    {
        // Only the press half of a touch counts; the release call with aIsPressed false is
        // ignored.
        if (!aIsPressed)
            return;

        // A press that comes before mActionCanBeDone is set is dropped, and the tutorial stays
        // open.
        if (!mActionCanBeDone)
            return;

        // The action is completed before the tutorial, the same order the timer-driven steps use.
        CompleteAction();
        CompleteTutorial();
    }
}
