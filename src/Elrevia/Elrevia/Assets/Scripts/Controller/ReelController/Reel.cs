/*
 * Drives one slot reel made of four layered sprite animations. Layers 1 to 3 show blurred random
 * numbers while spinning, and layer 4 carries the start animation and the final result. A spin
 * runs as a chain of last-frame callbacks on layer 4: SpinReel plays the start animation, whose
 * end calls RollReel. UpdateReel supplies the result and plays the end animations, whose end calls
 * IdleReel, which raises OnReelAnimationComplete or, while paused, defers it and the result
 * display to ResumeReel. Results of the special type are shown through a second chain of start,
 * idle, end and complete tile animations instead of digits.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using BelmeZa;
using ObreVik;
using UnityEngine;

public class Reel : UnityBehaviour
{
    /// <summary>
    /// Seconds between replays of a slow-looping special tile idle animation in
    /// DisplaySlowAnimIdle.
    /// </summary>
    public static float ANIM_BLINK_EYE_TIME = 2.5f;

    public MultiSpriteBehavior m_MultiSprite1;
    public MultiSpriteBehavior m_MultiSprite2;
    public MultiSpriteBehavior m_MultiSprite3;
    public MultiSpriteBehavior m_MultiSprite4;

    /// <summary>
    /// Attach points on a sprite: single digits use the unique point, two-digit numbers use the
    /// first and last points, and special tile animations reuse the unique point.
    /// </summary>
    public static string REEL_ATTACH_POINT_UNIQUE_DIGIT = "attach_spin_number_0";
    public static string REEL_ATTACH_POINT_FIRST_DIGIT = "attach_spin_number_00";
    public static string REEL_ATTACH_POINT_LAST_DIGIT = "attach_spin_number_01";
    /// <summary>
    /// Frame of layer 1's end animation that PlayReelSound waits past before playing the stop
    /// sound, so the sound comes at frame 16 or later.
    /// </summary>
    public static int REEL_STOP_FRAME = 15;

    /// <summary>
    /// Phase of the spin cycle; Display reads it to choose between the start and the complete
    /// special tile animation.
    /// </summary>
    enum EReelState : byte
    {
        idle,
        start,
        roll,
        end
    }

    private EReelState mCurrentReelState;

    /// <summary>
    /// Raised with mReelNumber once the reel settles into idle after a spin, or from ResumeReel if
    /// it settled while paused.
    /// </summary>
    public event Action<int> OnReelAnimationComplete;

    private int mReelNumber;
    /// <summary>
    /// Value to show when the reel stops; for special results it is cast to EReelSpecialTile to
    /// look up the tile animations.
    /// </summary>
    private int mResult;
    private string mResultType;
    /// <summary>
    /// Keeps the DisplaySlowAnimIdle loop going; clearing it lets the coroutine exit after its
    /// current wait.
    /// </summary>
    private bool mIsSlowAnimIdleRunning;
    private bool mIsSpinning;
    private bool mIsPaused;
    /// <summary>
    /// Set when the reel reached idle while paused, so that ResumeReel raises the completion event
    /// and shows the result.
    /// </summary>
    private bool mIsResultPending;
    /// <summary>
    /// Stop-sound coroutine, run on AppManager's coroutine runner rather than on this component,
    /// which is why OnDestroy stops it there.
    /// </summary>
    private IEnumerator mReelSoundCoroutine;

    protected override void OnDestroy()
    {
        m_MultiSprite1 = null;
        m_MultiSprite2 = null;
        m_MultiSprite3 = null;
        m_MultiSprite4 = null;

        if (mReelSoundCoroutine != null)
        {
            AppManager.Instance.StopCoroutine(mReelSoundCoroutine);
            mReelSoundCoroutine = null;
        }

        base.OnDestroy();
    }

    public bool IsSpinning
    {
        get { return mIsSpinning; }
    }

    /// <summary>
    /// Stores the reel index, which also selects the band of random numbers, and resets the spin
    /// flags before the first spin.
    /// </summary>
    public void InitReel(int aReelNumber)
    {
        mReelNumber = aReelNumber;
        mCurrentReelState = EReelState.idle;
        mIsSpinning = false;
        mIsPaused = false;
        mIsResultPending = false;
        m_MultiSprite1.Play(AnimationController.PlayMode.PLAYMODE_LOOP);
        m_MultiSprite2.Play(AnimationController.PlayMode.PLAYMODE_LOOP);
        m_MultiSprite3.Play(AnimationController.PlayMode.PLAYMODE_LOOP);
        m_MultiSprite4.Play(AnimationController.PlayMode.PLAYMODE_LOOP);
    }

    public void SpinReel()
    {
        StartReel();
        mIsSpinning = true;
    }

    /// <summary>
    /// Ends a spin started by SpinReel; only the end animation this starts leads to IdleReel and
    /// the completion event.
    /// </summary>
    public void UpdateReel(int aResult, string aType)
    {
        mResult = aResult;
        mResultType = aType;

        EndReel();
    }

    /// <summary>
    /// Only the sprites freeze and the flag is set; IdleReel checks the flag to hold back the
    /// completion event.
    /// </summary>
    public void PauseReel()
    {
        mIsPaused = true;
        m_MultiSprite1.Pause();
        m_MultiSprite2.Pause();
        m_MultiSprite3.Pause();
        m_MultiSprite4.Pause();
    }

    public void ResumeReel()
    {
        mIsPaused = false;

        m_MultiSprite1.Resume();
        m_MultiSprite2.Resume();
        m_MultiSprite3.Resume();
        m_MultiSprite4.Resume();

        // Completion was held back by IdleReel while paused; it is raised now and the result
        // shown, which for a special result plays the start animation since the state is idle.
        if (mIsResultPending)
        {
            if (OnReelAnimationComplete != null)
            {
                OnReelAnimationComplete(mReelNumber);
            }

            Display(m_MultiSprite4, mResult);
            mIsResultPending = false;
        }
    }

    /// <summary>
    /// Shows the final look of the last result: special tiles play their end and then complete
    /// animations, numbers are redrawn with the disabled digit sprites.
    /// </summary>
    public void EndAnim()
    {
        if (mResultType == ReelController.SPECIAL_NAME)
        {
            DisplayAnimEnd();
        }
        else
        {
            DisplayDisabledNumber(m_MultiSprite4, mResult);
        }
    }

    private void StartReel()
    {
        // Drops callbacks left by an unfinished earlier cycle so a restarted spin does not jump
        // early to roll, idle or a special tile step.
        m_MultiSprite4.RemoveLastFrameTriggeredEvent(RollReel);
        m_MultiSprite4.RemoveLastFrameTriggeredEvent(IdleReel);
        m_MultiSprite4.RemoveLastFrameTriggeredEvent(REEL_ATTACH_POINT_UNIQUE_DIGIT, DisplayAnimIdle);
        m_MultiSprite4.RemoveLastFrameTriggeredEvent(REEL_ATTACH_POINT_UNIQUE_DIGIT, CompleteAnimEnd);
        mIsSlowAnimIdleRunning = false;
        StopCoroutine(DisplaySlowAnimIdle());
        // Looped start animation; the roll begins on its last frame through RollReel.
        m_MultiSprite4.Play(GetAnimRData(EReelStateAnim.Start), AnimationController.PlayMode.PLAYMODE_LOOP);
        mCurrentReelState = EReelState.start;

        m_MultiSprite4.AddLastFrameTriggeredEvent(RollReel);
    }

    private void RollReel()
    {
        // The callback removes itself so the looping start animation triggers the roll only once.
        m_MultiSprite4.RemoveLastFrameTriggeredEvent(RollReel);
        mCurrentReelState = EReelState.roll;

        // Clears the previous result from layer 4 while blurred numbers roll on layers 1 to 3.
        RemoveNumber(m_MultiSprite4);

        DisplayRandomNumber(m_MultiSprite1, true);
        DisplayRandomNumber(m_MultiSprite2, true);
        DisplayRandomNumber(m_MultiSprite3, true);

        m_MultiSprite1.Play(GetAnimRData(EReelStateAnim.Roll), AnimationController.PlayMode.PLAYMODE_LOOP);
        m_MultiSprite2.Play(GetAnimRData(EReelStateAnim.Roll1), AnimationController.PlayMode.PLAYMODE_LOOP);
        m_MultiSprite3.Play(GetAnimRData(EReelStateAnim.Roll2), AnimationController.PlayMode.PLAYMODE_LOOP);
    }

    private void EndReel()
    {
        // State end makes Display pick CompleteAnimEnd for a special result instead of the start
        // animation.
        mCurrentReelState = EReelState.end;

        DisplayRandomNumber(m_MultiSprite1, true);
        DisplayRandomNumber(m_MultiSprite2, true);
        DisplayRandomNumber(m_MultiSprite3, true);
        Display(m_MultiSprite4, mResult);

        m_MultiSprite1.Play(GetAnimRData(EReelStateAnim.End), AnimationController.PlayMode.PLAYMODE_LOOP);
        m_MultiSprite2.Play(GetAnimRData(EReelStateAnim.End1), AnimationController.PlayMode.PLAYMODE_LOOP);
        m_MultiSprite3.Play(GetAnimRData(EReelStateAnim.End2), AnimationController.PlayMode.PLAYMODE_LOOP);
        m_MultiSprite4.Play(GetAnimRData(EReelStateAnim.End3), AnimationController.PlayMode.PLAYMODE_LOOP);

        // The last frame of layer 4's end animation settles the reel through IdleReel.
        m_MultiSprite4.AddLastFrameTriggeredEvent(IdleReel);

        // The stop sound is timed by polling layer 1's frame rather than by a callback.
        mReelSoundCoroutine = PlayReelSound(m_MultiSprite1);
        AppManager.Instance.StartCoroutine(mReelSoundCoroutine);
    }

    private IEnumerator PlayReelSound(MultiSpriteBehavior aAnim)
    {
        // Checks once per frame until layer 1 passes REEL_STOP_FRAME.
        while (aAnim.GetCurrentFrame() <= Reel.REEL_STOP_FRAME)
        {
            yield return new WaitForEndOfFrame();
        }

        // No sound if the game was paused by the time that frame was reached.
        if (!mIsPaused)
        {
            AudioManager.Instance.PlaySound(ESoundId.SpinIndex);
        }

        mReelSoundCoroutine = null;
    }

    private void IdleReel()
    {
        // Removes itself first so the looping animation does not call it again on its next cycle.
        m_MultiSprite4.RemoveLastFrameTriggeredEvent(IdleReel);
        mCurrentReelState = EReelState.idle;

        // Blurred numbers are cleared from layers 1 to 3 before all four layers switch to the same
        // idle animation.
        RemoveNumber(m_MultiSprite1);
        RemoveNumber(m_MultiSprite2);
        RemoveNumber(m_MultiSprite3);

        RData idleAnimation = GetAnimRData(EReelStateAnim.Idle);
        m_MultiSprite1.Play(idleAnimation, AnimationController.PlayMode.PLAYMODE_LOOP);
        m_MultiSprite2.Play(idleAnimation, AnimationController.PlayMode.PLAYMODE_LOOP);
        m_MultiSprite3.Play(idleAnimation, AnimationController.PlayMode.PLAYMODE_LOOP);
        m_MultiSprite4.Play(idleAnimation, AnimationController.PlayMode.PLAYMODE_LOOP);

        if (mIsPaused)
        {
            mIsResultPending = true;
        }
        else
        {
            if (OnReelAnimationComplete != null)
            {
                OnReelAnimationComplete(mReelNumber);
            }

            Display(m_MultiSprite4, mResult);
        }

        // Spinning ends here even when completion is deferred by a pause.
        mIsSpinning = false;
    }

    /// <summary>
    /// For special results, state idle (from IdleReel or ResumeReel) starts the tile's start
    /// animation, while state end (from EndReel) jumps straight to the complete animation.
    /// </summary>
    private void Display(MultiSpriteBehavior aAnim, int aNumber)
    {
        if (mResultType == ReelController.SPECIAL_NAME)
        {
            if (mCurrentReelState == EReelState.idle)
            {
                DisplayAnimStart();
            }
            else
            {
                CompleteAnimEnd();
            }
        }
        else
        {
            DisplayNumber(aAnim, aNumber, false);
        }
    }

    private void DisplayRandomNumber(MultiSpriteBehavior aAnim, bool aBlurry)
    {
        int lRandomNumber = GetRandomNumber();
        DisplayNumber(aAnim, lRandomNumber, aBlurry);
    }

    /// <summary>
    /// Replaces any attached digits with one or two digit sprites, casting each digit to the digit
    /// enum. Example: 37 gives 37 / 10 = 3 on the first point and 37 - 30 = 7 on the last, while 7
    /// alone goes on the unique point.
    /// </summary>
    private void DisplayNumber(MultiSpriteBehavior aAnim, int aNumber, bool aBlurry)
    {
        RemoveNumber(aAnim);
        if (aNumber < 10)
        {
            if (aBlurry)
            {
                aAnim.AttachMultiSprite(REEL_ATTACH_POINT_UNIQUE_DIGIT, aAnim.AtlasRData, aAnim.AtlasTextureRData, GetAnimRData((EReelNumberBlurry)aNumber));
            }
            else
            {
                aAnim.AttachMultiSprite(REEL_ATTACH_POINT_UNIQUE_DIGIT, aAnim.AtlasRData, aAnim.AtlasTextureRData, GetAnimRData((EReelNumber)aNumber));
            }
        }
        else
        {
            int lFullNumber = aNumber / 10;
            int lRestNumber = aNumber - (lFullNumber * 10);

            if (aBlurry)
            {
                aAnim.AttachMultiSprite(REEL_ATTACH_POINT_FIRST_DIGIT, aAnim.AtlasRData, aAnim.AtlasTextureRData, GetAnimRData((EReelNumberBlurry)lFullNumber));
                aAnim.AttachMultiSprite(REEL_ATTACH_POINT_LAST_DIGIT, aAnim.AtlasRData, aAnim.AtlasTextureRData, GetAnimRData((EReelNumberBlurry)lRestNumber));
            }
            else
            {
                aAnim.AttachMultiSprite(REEL_ATTACH_POINT_FIRST_DIGIT, aAnim.AtlasRData, aAnim.AtlasTextureRData, GetAnimRData((EReelNumber)lFullNumber));
                aAnim.AttachMultiSprite(REEL_ATTACH_POINT_LAST_DIGIT, aAnim.AtlasRData, aAnim.AtlasTextureRData, GetAnimRData((EReelNumber)lRestNumber));
            }
        }
    }

    /// <summary>
    /// Same split into digits as DisplayNumber, using the disabled digit set and no blurred form.
    /// </summary>
    private void DisplayDisabledNumber(MultiSpriteBehavior aAnim, int aNumber)
    {
        RemoveNumber(aAnim);
        if (aNumber < 10)
        {
            aAnim.AttachMultiSprite(REEL_ATTACH_POINT_UNIQUE_DIGIT, aAnim.AtlasRData, aAnim.AtlasTextureRData, GetAnimRData((EReelNumberDisabled)aNumber));
        }
        else
        {
            int lFullNumber = aNumber / 10;
            int lRestNumber = aNumber - (lFullNumber * 10);

            aAnim.AttachMultiSprite(REEL_ATTACH_POINT_FIRST_DIGIT, aAnim.AtlasRData, aAnim.AtlasTextureRData, GetAnimRData((EReelNumberDisabled)lFullNumber));
            aAnim.AttachMultiSprite(REEL_ATTACH_POINT_LAST_DIGIT, aAnim.AtlasRData, aAnim.AtlasTextureRData, GetAnimRData((EReelNumberDisabled)lRestNumber));
        }
    }

    private void DisplayPower(MultiSpriteBehavior aAnim)
    {
        aAnim.AttachMultiSprite(REEL_ATTACH_POINT_UNIQUE_DIGIT, aAnim.AtlasRData, aAnim.AtlasTextureRData, GetAnimRData(EReelNumber.Power));
    }

    /// <summary>
    /// Clears layer 1's digits and plays the tile's start animation once on layer 4, moving to the
    /// idle animation on its last frame; a tile without a start goes to idle at once.
    /// </summary>
    private void DisplayAnimStart()
    {
        RemoveNumber(m_MultiSprite1);
        ReelSpecialTileAttribute lAttribute = GetSpecialTileAttribute((EReelSpecialTile)mResult);
        if (lAttribute.HasStart)
        {
            RData lSpecialTileStartRData = SlingoPoolManager.Instance.GetRData(ReelSpecialTileAttribute.Path, lAttribute.Start, typeof(TextAsset));
            m_MultiSprite4.DetachMultiSprite(REEL_ATTACH_POINT_UNIQUE_DIGIT);
            // The tile sprite is attached to layer 4 but uses layer 1's atlas and texture.
            m_MultiSprite4.AttachMultiSprite(REEL_ATTACH_POINT_UNIQUE_DIGIT, m_MultiSprite1.AtlasRData, m_MultiSprite1.AtlasTextureRData, lSpecialTileStartRData);
            m_MultiSprite4.Play(REEL_ATTACH_POINT_UNIQUE_DIGIT, lSpecialTileStartRData, BelmeZa.AnimationController.PlayMode.PLAYMODE_ONCE);
            m_MultiSprite4.AddLastFrameTriggeredEvent(REEL_ATTACH_POINT_UNIQUE_DIGIT, DisplayAnimIdle);
        }
        else
        {
            DisplayAnimIdle();
        }
    }

    /// <summary>
    /// Plays the tile idle animation as a timed replay, a loop or a single play according to its
    /// loop type; a tile without an idle keeps what is shown.
    /// </summary>
    private void DisplayAnimIdle()
    {
        // Removing the callback first keeps the start animation from reaching idle twice.
        m_MultiSprite4.RemoveLastFrameTriggeredEvent(REEL_ATTACH_POINT_UNIQUE_DIGIT, DisplayAnimIdle);
        RemoveNumber(m_MultiSprite1);
        ReelSpecialTileAttribute lAttribute = GetSpecialTileAttribute((EReelSpecialTile)mResult);
        if (lAttribute.HasIdle)
        {
            RData lSpecialTileIdleRData = SlingoPoolManager.Instance.GetRData(ReelSpecialTileAttribute.Path, lAttribute.Idle, typeof(TextAsset));
            m_MultiSprite4.DetachMultiSprite(REEL_ATTACH_POINT_UNIQUE_DIGIT);
            m_MultiSprite4.AttachMultiSprite(REEL_ATTACH_POINT_UNIQUE_DIGIT, m_MultiSprite1.AtlasRData, m_MultiSprite1.AtlasTextureRData, lSpecialTileIdleRData);
            if (lAttribute.LoopType == ReelSpecialTileAttribute.ELoopType.SlowLoop)
            {
                mIsSlowAnimIdleRunning = true;
                StartCoroutine(DisplaySlowAnimIdle());
            }
            else
            {
                m_MultiSprite4.Play(REEL_ATTACH_POINT_UNIQUE_DIGIT, lSpecialTileIdleRData, (lAttribute.LoopType == ReelSpecialTileAttribute.ELoopType.Loop) ? BelmeZa.AnimationController.PlayMode.PLAYMODE_LOOP : BelmeZa.AnimationController.PlayMode.PLAYMODE_ONCE);
            }
        }
    }

    /// <summary>
    /// Replays the idle animation once every ANIM_BLINK_EYE_TIME seconds until
    /// mIsSlowAnimIdleRunning is cleared.
    /// </summary>
    private IEnumerator DisplaySlowAnimIdle()
    {
        ReelSpecialTileAttribute lAttribute = GetSpecialTileAttribute((EReelSpecialTile)mResult);
        RData lSpecialTileIdleRData = SlingoPoolManager.Instance.GetRData(ReelSpecialTileAttribute.Path, lAttribute.Idle, typeof(TextAsset));
        while (mIsSlowAnimIdleRunning)
        {
            m_MultiSprite4.Play(REEL_ATTACH_POINT_UNIQUE_DIGIT, lSpecialTileIdleRData, AnimationController.PlayMode.PLAYMODE_ONCE);
            yield return new WaitForSeconds(Reel.ANIM_BLINK_EYE_TIME);
        }
    }

    /// <summary>
    /// Stops the slow idle loop, then plays the tile end animation once and finishes with
    /// CompleteAnimEnd on its last frame, or completes at once if the tile has no end.
    /// </summary>
    private void DisplayAnimEnd()
    {
        mIsSlowAnimIdleRunning = false;
        StopCoroutine(DisplaySlowAnimIdle());
        RemoveNumber(m_MultiSprite1);
        ReelSpecialTileAttribute lAttribute = GetSpecialTileAttribute((EReelSpecialTile)mResult);
        if (lAttribute.HasEnd)
        {
            RData lSpecialTileEndRData = SlingoPoolManager.Instance.GetRData(ReelSpecialTileAttribute.Path, lAttribute.End, typeof(TextAsset));
            m_MultiSprite4.DetachMultiSprite(REEL_ATTACH_POINT_UNIQUE_DIGIT);
            m_MultiSprite4.AttachMultiSprite(REEL_ATTACH_POINT_UNIQUE_DIGIT, m_MultiSprite1.AtlasRData, m_MultiSprite1.AtlasTextureRData, lSpecialTileEndRData);
            m_MultiSprite4.Play(REEL_ATTACH_POINT_UNIQUE_DIGIT, lSpecialTileEndRData, BelmeZa.AnimationController.PlayMode.PLAYMODE_ONCE);
            m_MultiSprite4.AddLastFrameTriggeredEvent(REEL_ATTACH_POINT_UNIQUE_DIGIT, CompleteAnimEnd);
        }
        else
        {
            CompleteAnimEnd();
        }
    }

    /// <summary>
    /// Clears layer 4's attached sprites and plays the tile's complete animation once if it defines
    /// one; otherwise layer 4 is left without a tile.
    /// </summary>
    private void CompleteAnimEnd()
    {
        m_MultiSprite4.RemoveLastFrameTriggeredEvent(REEL_ATTACH_POINT_UNIQUE_DIGIT, CompleteAnimEnd);
        RemoveNumber(m_MultiSprite4);
        ReelSpecialTileAttribute lAttribute = GetSpecialTileAttribute((EReelSpecialTile)mResult);
        if (lAttribute.HasComplete)
        {
            RData lSpecialTileCompleteRData = SlingoPoolManager.Instance.GetRData(ReelSpecialTileAttribute.Path, lAttribute.Complete, typeof(TextAsset));
            m_MultiSprite4.DetachMultiSprite(REEL_ATTACH_POINT_UNIQUE_DIGIT);
            m_MultiSprite4.AttachMultiSprite(REEL_ATTACH_POINT_UNIQUE_DIGIT, m_MultiSprite1.AtlasRData, m_MultiSprite1.AtlasTextureRData, lSpecialTileCompleteRData);
            m_MultiSprite4.Play(REEL_ATTACH_POINT_UNIQUE_DIGIT, lSpecialTileCompleteRData, BelmeZa.AnimationController.PlayMode.PLAYMODE_ONCE);
        }
    }

    /// <summary>
    /// Detaches all three points so a one-digit number never overlaps digits of an earlier
    /// two-digit one.
    /// </summary>
    private void RemoveNumber(MultiSpriteBehavior aAnim)
    {
        aAnim.DetachMultiSprite(REEL_ATTACH_POINT_UNIQUE_DIGIT);
        aAnim.DetachMultiSprite(REEL_ATTACH_POINT_FIRST_DIGIT);
        aAnim.DetachMultiSprite(REEL_ATTACH_POINT_LAST_DIGIT);
    }

    /// <summary>
    /// Reads the animation path and name from the enum value's AnimRDataAttribute and loads them
    /// from the pool; returns null when the value has no such attribute.
    /// </summary>
    private RData GetAnimRData(Enum aMyEnum)
    {
        AnimRDataAttribute lAttribute = aMyEnum.GetAttribute<AnimRDataAttribute>();

        if (lAttribute != null)
        {
            RData lRdata = SlingoPoolManager.Instance.GetRData(lAttribute.AnimationPath, lAttribute.AnimationName, typeof(TextAsset));
            return lRdata;
        }

        return null;
    }

    /// <summary>
    /// Returns the tile attribute of the enum value, or null when it has none.
    /// </summary>
    private ReelSpecialTileAttribute GetSpecialTileAttribute(Enum aEnum)
    {
        ReelSpecialTileAttribute lAttribute = aEnum.GetAttribute<ReelSpecialTileAttribute>();

        if (lAttribute != null)
        {
            return lAttribute;
        }

        return null;
    }

    /// <summary>
    /// Each reel draws from its own band of 15; Unity's integer Range excludes the upper bound, so
    /// reel 0 gets 1 to 14 and reel 2 gets Range(31, 45), that is 31 to 44.
    /// </summary>
    private int GetRandomNumber()
    {
        int lRandomNumber = UnityEngine.Random.Range((mReelNumber * 15) + 1, (mReelNumber + 1) * 15);
        return lRandomNumber;
    }
}
