/*
 * Animates a cell's pattern overlay through intro, idle, outro and completion animations. Each
 * animation resource is found through the AnimRDataAttribute attached to an EGridPatternState
 * value. Showing activates the object and plays the intro, then a last-frame callback switches to
 * the looping idle. Hiding plays the outro, and its callback stops the sprite and deactivates the
 * object. Each callback removes itself before it does anything else, so it fires once per play.
 */
using System;
using BelmeZa;
using ObreVik;
using UnityEngine;

public class GridCasePattern : UnityBehaviour
{
    private MultiSpriteBehavior mMultiSprite;

    private void Awake()
    {
        mMultiSprite = GetComponent<MultiSpriteBehavior>();
        gameObject.SetActive(false);
    }

    protected override void OnDestroy()
    {
        mMultiSprite = null;

        base.OnDestroy();
    }

    #region Public Methods

    /// <summary>
    /// The component is fetched again here, so this works even if OnDestroy has already cleared the
    /// cached reference.
    /// </summary>
    public void SetAdjustment(int adjustment)
    {
        if(DoesMultispriteExist())
        {
            mMultiSprite.RenderQueueAdjustment = adjustment;
        }
    }

    private bool DoesMultispriteExist()
    {
        mMultiSprite = GetComponent<MultiSpriteBehavior>();
        return mMultiSprite != null;
    }

    /// <summary>
    /// Showing activates the object first so the intro can play on it. Hiding leaves it active
    /// until OnOutroDone runs.
    /// </summary>
    public void SetVisibility(bool aIsVisible)
    {
        if (aIsVisible)
        {
            gameObject.SetActive(true);
            mMultiSprite.Play(GetAnimRData(EGridPatternState.In), AnimationController.PlayMode.PLAYMODE_ONCE);
            mMultiSprite.AddLastFrameTriggeredEvent(OnIntroDone);
        }
        else
        {
            mMultiSprite.Play(GetAnimRData(EGridPatternState.Out), AnimationController.PlayMode.PLAYMODE_ONCE);
            mMultiSprite.AddLastFrameTriggeredEvent(OnOutroDone);
        }
    }

    private void OnIntroDone()
    {
        mMultiSprite.RemoveLastFrameTriggeredEvent(OnIntroDone);
        mMultiSprite.Play(GetAnimRData(EGridPatternState.Idle), AnimationController.PlayMode.PLAYMODE_LOOP);
    }

    private void OnOutroDone()
    {
        mMultiSprite.RemoveLastFrameTriggeredEvent(OnOutroDone);
        // Switching to the idle animation and then stopping leaves the sprite on that animation,
        // so the next show does not resume the outro.
        mMultiSprite.Play(GetAnimRData(EGridPatternState.Idle), AnimationController.PlayMode.PLAYMODE_ONCE);
        mMultiSprite.Stop();
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Plays the completion animation once, then OnCompleteDone hides the object with no outro.
    /// </summary>
    public void PlayPatternCompletedAnimation()
    {
        gameObject.SetActive(true);
        mMultiSprite.Play(GetAnimRData(EGridPatternState.Completed), AnimationController.PlayMode.PLAYMODE_ONCE);
        mMultiSprite.AddLastFrameTriggeredEvent(OnCompleteDone);
    }

    private void OnCompleteDone()
    {
        mMultiSprite.RemoveLastFrameTriggeredEvent(OnCompleteDone);
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Returns null when the state value carries no AnimRDataAttribute. Otherwise returns the
    /// TextAsset resource the pool manager gives for the attribute's path and name.
    /// </summary>
    private RData GetAnimRData(EGridPatternState aMyEnum)
    {
        AnimRDataAttribute attr = aMyEnum.GetAttribute<AnimRDataAttribute>();

        if (attr != null)
        {
            RData lRData = SlingoPoolManager.Instance.GetRData(attr.AnimationPath, attr.AnimationName, typeof(TextAsset));
            return lRData;
        }

        return null;
    }


    #endregion

}

/// <summary>
/// Attached to enum values so that GetAnimRData can read the path and name of each state's
/// animation resource.
/// </summary>
public class AnimRDataAttribute : Attribute
{

    public readonly string AnimationPath;
    public readonly string AnimationName;

    public AnimRDataAttribute(string aAnimationPath, string aAnimationName)
    {
        AnimationPath = aAnimationPath;
        AnimationName = aAnimationName;
    }

}
