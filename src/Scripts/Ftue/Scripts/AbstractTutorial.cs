/*
 * Base class for one tutorial step. Init pauses the game timer and starts a half-second delay,
 * after which completion, action, cancel and button-press calls take effect. Subclasses describe
 * the step's layout: blocker hole, action rectangles, and character, pointer and bubble types.
 * CompleteTutorial resumes the timer and raises OnTutorialCompleted, which FtueModule uses to
 * advance its queue. CompleteAction and CancelAction clear FtueModule's in-progress flag and raise
 * their own events.
 */
using BelmeZa;
using System;
using System.Collections.Generic;
using UnityEngine;
using ObreVik;

public abstract class AbstractTutorial
{
    /// <summary>
    /// False until half a second after Init; until then CompleteTutorial, CompleteAction,
    /// CancelAction and OnButtonPress return without doing anything.
    /// </summary>
    protected bool mActionCanBeDone;
    private bool mIsCancellable;

    public abstract ETutorial TutorialType { get; }
    public abstract Rect BlockerHoleTarget { get; set; }
    public abstract Dictionary<Rect, UIEventListener.BoolDelegate> GetActionList { get; }
    public abstract ETutorialCharacter GetCharacterType { get; }
    public abstract ETutorialPointer GetPointerType { get; }
    public abstract ETutorialBubble GetBubbleType { get; }
    public abstract void SetCharacter(GameObject aCharacter);
    public abstract void SetTextBubble(TutorialBubble aBubble);
    public abstract void SetTutorialHand(GameObject aHand);
    protected Vector3 mHandPosition;
    protected bool mTutorialCanBeQueued = true;
    protected bool mHasPressableButton;
    protected bool mBlockerWithHole = true;
    protected GameObject mButton;

    protected float mCloseTimerValue = 10;

    public event Action OnTutorialCompleted;
    public event Action OnActionTriggered;
    public event Action OnActionCanceled;

    public Rect mHoleTargetLocalPosition;

    /// <summary>
    /// Dropping all subscribers stops a finished step from calling back into FtueModule or other
    /// listeners.
    /// </summary>
    public virtual void Dispose()
    {
        OnActionTriggered = null;
        OnTutorialCompleted = null;
        OnActionCanceled = null;
        mButton = null;
    }

    /// <summary>
    /// Must be called for the step to finish, because only the coroutine started here sets
    /// mActionCanBeDone; it runs on AppManager since this class is not a MonoBehaviour.
    /// </summary>
    public virtual void Init()
    {
        PauseGame();
        AppManager.Instance.StartCoroutine(ActionBlockerTimer());
    }

    System.Collections.IEnumerator ActionBlockerTimer()
    {
        yield return new UnityEngine.WaitForSeconds(0.5f);
        mActionCanBeDone = true;
    }

    public void IsCancellable(bool aCancellable)
    {
        mIsCancellable = aCancellable;
    }

    /// <summary>
    /// Cancels this tutorial by completing it, if it is cancellable
    /// </summary>
    public void Cancel()
    {
        if (mIsCancellable)
        {
            // The in-progress flag is cleared even if CompleteTutorial then returns early because
            // the half-second delay hasn't passed.
            MonoSingleton<FtueModule>.Instance.IsTutorialInProgress = false;
            CompleteTutorial();
        }
    }

    protected void PauseGame()
    {
        // Checking the running state first avoids pausing an already stopped timer; UnPauseGame
        // does the same for resuming.
        if (AbstractSingleton<GameTimerController>.Instance.GameTimer.IsRunning)
        {
            AbstractSingleton<GameTimerController>.Instance.Pause();
        }
    }

    protected void UnPauseGame()
    {
        if (!AbstractSingleton<GameTimerController>.Instance.GameTimer.IsRunning)
        {
            AbstractSingleton<GameTimerController>.Instance.Resume();
        }
    }

    public void SetButton(GameObject aButton)
    {
        mButton = aButton;
    }

    /// <summary>
    /// Copies the press state onto the real button so it looks pressed while input goes to the
    /// tutorial overlay.
    /// </summary>
    public void OnButtonPress(GameObject aGameObject, bool aIsPressed)
    {
        if (!mActionCanBeDone || mButton == null)
        {
            return;
        }

        var button = mButton.GetComponent<SlingoUIButton>();
        if (aIsPressed)
        {
            button.SetState(UIButtonColor.State.Pressed, true);
        }
        else
        {
            button.SetState(UIButtonColor.State.Normal, true);
        }
    }

    public bool CanBeQueued()
    {
        return mTutorialCanBeQueued;
    }

    public bool BlockerWithHole()
    {
        return mBlockerWithHole;
    }

    public bool HasPressableButton()
    {
        return mHasPressableButton;
    }

    public virtual void SetHandPosition(Vector3 aPosition)
    {
        mHandPosition = aPosition;
    }

    /// <summary>
    /// Resumes the game before notifying FtueModule, which then disposes this step and may start
    /// the next one.
    /// </summary>
    protected void CompleteTutorial()
    {
        if (!mActionCanBeDone)
        {
            return;
        }
        UnPauseGame();

        if (OnTutorialCompleted != null)
        {
            OnTutorialCompleted();
        }
    }

    protected void CompleteAction()
    {
        if (!mActionCanBeDone)
        {
            return;
        }

        MonoSingleton<FtueModule>.Instance.IsTutorialInProgress = false;

        if (OnActionTriggered != null)
        {
            OnActionTriggered();
        }
    }

    protected void CancelAction()
    {
        if (!mActionCanBeDone)
        {
            return;
        }

        MonoSingleton<FtueModule>.Instance.IsTutorialInProgress = false;

        if (OnActionCanceled != null)
        {
            OnActionCanceled();
        }
    }
}
