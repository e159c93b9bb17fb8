/*
 * Runs queued animations one at a time and raises or lowers an input blocker around them.
 * QueueAnimation hooks each animation's completion and starts the chain when idle.
 * ExecuteNextAnimation takes the head of the list. Each completion either moves on to the next
 * animation or, on failure, discards the rest. Initialize must run first, since it creates the
 * list every other method uses.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using BelmeZa;

public class AnimationQueue
{
    /// <summary>
    /// Called directly, with true when the blocker goes up and false when it comes down, so a
    /// handler must be set before any blocking animation is queued.
    /// </summary>
    public Action<bool, string> OnBlockerTrigger;
    private bool mIsStarted;
    private bool mIsBlockerActive;
    private AbstractAnimation mCurrentAnimation;
    private List<AbstractAnimation> mAnimationQueue;
    private Transform mAnimationContainer;

    public AnimationQueue()
    { }

    public void Initialize(Transform aAnimationContainer)
    {
        mIsStarted = false;
        mIsBlockerActive = false;
        mAnimationContainer = aAnimationContainer;
        mAnimationQueue = new List<AbstractAnimation>();
    }

    public void Destroy()
    {
        if(mCurrentAnimation != null)
        {
            mCurrentAnimation.Destroy();
            mCurrentAnimation = null;
        }

        for(int animationIndex = 0, animationCount = mAnimationQueue.Count; animationIndex < animationCount; animationIndex++)
        {
            mAnimationQueue[animationIndex].Destroy();
        }

        mAnimationQueue.Clear();
        mAnimationQueue = null;
    }

    public bool IsInAnimation()
    {
        return mCurrentAnimation != null || mAnimationQueue.Count > 0;
    }

    public void QueueAnimation(AbstractAnimation aQueuedAnimation)
    {
        aQueuedAnimation.AnimationCompleted += OnAnimationComplete;
        aQueuedAnimation.SetAnimationContainer(mAnimationContainer);
        mAnimationQueue.Add(aQueuedAnimation);
        // While a chain is running, new animations just wait in the list, and the completion of
        // the current one picks them up.
        if(mIsStarted == false)
        {
            mIsStarted = true;
            ExecuteNextAnimation();
        }
    }

    private void ExecuteNextAnimation()
    {
        if(mCurrentAnimation == null)
        {
            int queueSize = mAnimationQueue.Count;
            if(queueSize == 0)
            {
                OnAnimationQueueCompleted(true);
            }
            else
            {
                mCurrentAnimation = mAnimationQueue[0];
                mAnimationQueue.RemoveAt(0);
                DisplayBlocker();

                MonoSingleton<AppManager>.Instance.StartCoroutine(ExecuteAnimation());
            }
        }
    }

    private IEnumerator ExecuteAnimation()
    {
        // Execute runs one frame later, so code that queued the animation finishes its frame
        // first, including queueing more animations behind it.
        yield return null;
        mCurrentAnimation.Execute();
    }

    private void DisplayBlocker()
    {
        // The blocker goes up if the animation now starting blocks, or if any still queued does.
        // E.g. with A (non-blocking) starting and B (blocking) queued, it is raised as soon as A
        // starts.
        if(mIsBlockerActive) { return; }

        if(mCurrentAnimation.BlockUserInteraction)
        {
            mIsBlockerActive = true;
            OnBlockerTrigger(true, "Animation");
            return;
        }

        for(int animationIndex = 0; animationIndex < mAnimationQueue.Count; animationIndex++)
        {
            if(mAnimationQueue[animationIndex].BlockUserInteraction)
            {
                mIsBlockerActive = true;
                OnBlockerTrigger(true, "Animation");
                break;
            }
        }
    }

    private void RemoveBlocker()
    {
        if(mIsBlockerActive == false) { return; }

        // Only the queue is checked, since the finished animation is about to be cleared, so the
        // blocker stays up while any animation still waiting blocks.
        bool hasAnyBlockingAnimation = false;
        for(int animationIndex = 0; animationIndex < mAnimationQueue.Count; animationIndex++)
        {
            if(mAnimationQueue[animationIndex].BlockUserInteraction)
            {
                hasAnyBlockingAnimation = true;
                break;
            }
        }

        if(hasAnyBlockingAnimation == false)
        {
            mIsBlockerActive = false;
            OnBlockerTrigger(false, "Animation");
        }
    }

    private void OnAnimationComplete(bool aIsSuccess)
    {
        RemoveBlocker();
        mCurrentAnimation.Destroy();
        mCurrentAnimation = null;

        // A failed animation ends the chain: the remaining queued animations are unhooked and
        // destroyed instead of played.
        if(aIsSuccess == false)
        {
            OnAnimationQueueCompleted(false);
        }
        else
        {
            ExecuteNextAnimation();
        }
    }

    private void OnAnimationQueueCompleted(bool aIsSuccess)
    {
        for(int animationIndex = 0, animationCount = mAnimationQueue.Count; animationIndex < animationCount; animationIndex++)
        {
            AbstractAnimation animation = mAnimationQueue[animationIndex];
            animation.AnimationCompleted -= OnAnimationComplete;
            animation.Destroy();
        }
        mAnimationQueue.Clear();
        RemoveBlocker();
        // Cleared so the next QueueAnimation starts a new chain.
        mIsStarted = false;
    }
}
