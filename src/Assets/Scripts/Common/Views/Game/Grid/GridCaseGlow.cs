/*
 * Plays a grid cell's selection glow on its MultiSpriteBehavior. The intro animation plays once,
 * and its last frame switches to a looping idle animation that starts at a given frame. SetActive
 * and SetDisplay each store one input and call SetGlow. SetGlow glows only when the cell is active
 * and the glow type is one of the listed kinds; in every other case it stops the sprite. The
 * stored frame lets GridView start neighbouring glows at staggered frames.
 */
using BelmeZa;
using UnityEngine;

public class GridCaseGlow : UnityBehaviour
{

    private bool mIsActive;
    /// <summary>
    /// Set when the intro has started, so later SetGlow calls with a glowing type do not restart
    /// it. Cleared whenever the glow is stopped.
    /// </summary>
    private bool mIsAlreadyActive;

    private EGlowType mCurrentGlow;

    private MultiSpriteBehavior mMultiSprite;
    private RData mStartAnimation;
    private RData mIdleAnimation;

    /// <summary>
    /// Starting frame of the idle loop, wrapped into the idle animation's frame count when it
    /// starts.
    /// </summary>
    private int mFrame;

    private void Awake()
    {
        mMultiSprite = GetComponent<MultiSpriteBehavior>();
        mStartAnimation = SlingoPoolManager.Instance.GetRData("MultiSprite/Slingo_Anim_VFX/Anims", "TILE_SELECTED_INTRO", typeof(TextAsset));
        mIdleAnimation = SlingoPoolManager.Instance.GetRData("MultiSprite/Slingo_Anim_VFX/Anims", "TILE_SELECTED_IDLE", typeof(TextAsset));
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
    }

    public void SetActive(bool aIsActive)
    {
        mIsActive = aIsActive;
        SetGlow();
    }

    public void SetDisplay(EGlowType aGlowType, int aFrame)
    {
        mCurrentGlow = aGlowType;
        mFrame = aFrame;
        SetGlow();
    }

    private void SetGlow()
    {
        if (mIsActive)
        {
            switch (mCurrentGlow)
            {
                case EGlowType.Joker:
                case EGlowType.Bomb:
                case EGlowType.SuperJoker:
                case EGlowType.PowerUpSlingoVision:
                case EGlowType.PowerUpInstantSlingo:
                    // A glow that is already running keeps playing even if the glow type changes
                    // between two of these cases.
                    if (!mIsAlreadyActive)
                    {
                        mMultiSprite.Play(mStartAnimation, AnimationController.PlayMode.PLAYMODE_ONCE);
                        // DisplayIdle runs when the intro reaches its last frame and then
                        // unregisters itself.
                        mMultiSprite.AddLastFrameTriggeredEvent(DisplayIdle);
                        mIsAlreadyActive = true;
                    }
                    break;
    
                case EGlowType.None:
                default:
                    mMultiSprite.Play(mStartAnimation, AnimationController.PlayMode.PLAYMODE_ONCE);
                    mMultiSprite.Stop();
                    mIsAlreadyActive = false;
                    break;
            }
        }
        else
        {
            mMultiSprite.Play(mStartAnimation, AnimationController.PlayMode.PLAYMODE_ONCE);
            mMultiSprite.Stop();
            mIsAlreadyActive = false;
        }
    }

    private void DisplayIdle()
    {
        mMultiSprite.Play(mIdleAnimation, AnimationController.PlayMode.PLAYMODE_LOOP);
        // Wraps the offset into range by repeated subtraction. For example, frame 7 with a 5-frame
        // idle loop gives 2.
        while (mFrame >= mMultiSprite.GetFrameCount())
            mFrame -= mMultiSprite.GetFrameCount();
        mMultiSprite.SetFrame(mFrame);
        // Removed here so the handler does not fire again when the looping idle animation reaches
        // its last frame.
        mMultiSprite.RemoveLastFrameTriggeredEvent(DisplayIdle);
    }
}
