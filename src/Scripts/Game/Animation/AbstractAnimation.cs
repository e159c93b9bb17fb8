/*
 * Base for one animation in a sequence. A subclass does its work in Execute and signals the end
 * through ProcessNextStep, which raises AnimationCompleted with a success flag. Destroy drops all
 * subscribers.
 */
using System;
using UnityEngine;

public abstract class AbstractAnimation : IDestroyable
{
    protected Transform mAnimationContainer;
    public abstract void Execute();

    public virtual void Destroy()
    {
        AnimationCompleted = null;
        mAnimationContainer = null;
    }

    public event Action<bool> AnimationCompleted;

    public virtual bool BlockUserInteraction { get { return true; } }

    protected void ProcessNextStep(bool aSuccess)
    {
        if(AnimationCompleted != null)
        {
            AnimationCompleted(aSuccess);
        }
    }

    public void SetAnimationContainer(Transform aAnimationContainer)
    {
        mAnimationContainer = aAnimationContainer;
    }
}
