/// <summary>
/// Drives one slot-style reel in the match-settings popup through idle, start, roll, end and back
/// to idle on four layered sprites, with each phase change chained from m_MultiSprite1's last-frame
/// callback. Initialize must run first, because it stores the reel index and the shared data that
/// supply animations, icons and modifier lists. PlaySpinAnimation plays the start animations and
/// then rolls random icons. UpdateReel stores the chosen modifier and, at the next last frame,
/// shows it on m_MultiSprite3, plays the end animations and a timed sound, then returns to idle and
/// raises OnReelAnimationComplete with the reel index.
/// </summary>
public class MatchSettingsReel : BelmeZa.UnityBehaviour
{
    public BelmeZa.MultiSpriteBehavior m_MultiSprite1 = null;
    public BelmeZa.MultiSpriteBehavior m_MultiSprite2 = null;
    public BelmeZa.MultiSpriteBehavior m_MultiSprite3 = null;
    public BelmeZa.MultiSpriteBehavior m_MultiSprite4 = null;

    /// <summary>
    /// Name of the attach point on each sprite where a modifier icon is detached and reattached.
    /// </summary>
    public static string ATTACH_POINT_CONFIG_REEL = "attach_roll_01";

    /// <summary>
    /// Frame of the end animation that the sound coroutine waits to reach before playing.
    /// </summary>
    public static int REEL_STOP_SOUND_FRAME = 3;

    /// <summary>
    /// Chooses which modifier list random icons come from (0, 1 or 2) and whether the result sound
    /// plays.
    /// </summary>
    private int mReelIndex = 0;

    private MatchSettingsReelsSharedData mReelsSharedData = null;

    /// <summary>
    /// Set by UpdateReel or UpdateReelInstantly and read later, when the end phase or the instant
    /// update draws the final icon.
    /// </summary>
    private EMatchModifierType mSelectedMatchModifierType;

    /// <summary>
    /// Held so that OnDestroy can stop a sound wait that is still running; it is cleared once the
    /// sounds have played.
    /// </summary>
    private System.Collections.IEnumerator mReelSoundCoroutine = null;

    /// <summary>
    /// Receives mReelIndex when the end animation finishes, so a listener can tell which reel
    /// stopped.
    /// </summary>
    public event System.Action<int> OnReelAnimationComplete = null;

    /// <summary>
    /// Clears listeners and unhooks every phase handler, so that no chained callback runs on a
    /// destroyed reel.
    /// </summary>
    protected override void OnDestroy()
    {
        OnReelAnimationComplete = null;

        m_MultiSprite1.RemoveLastFrameTriggeredEvent(StartRollAnimation);
        m_MultiSprite1.RemoveLastFrameTriggeredEvent(StartStopAnimation);
        m_MultiSprite1.RemoveLastFrameTriggeredEvent(StartIdleAnimation);

        if (mReelSoundCoroutine != null)
        {
            BelmeZa.MonoSingleton<AppManager>.Instance.StopCoroutine(mReelSoundCoroutine);
            mReelSoundCoroutine = null;
        }

        base.OnDestroy();
    }

    /// <summary>
    /// Shows random icons on the two upper sprites and the Unknown icon on the centre sprite, then
    /// loops idle animations; m_MultiSprite4 reuses Idle3.
    /// </summary>
    public void Initialize(int aReelIndex, MatchSettingsReelsSharedData aReelsSharedData)
    {
        mReelIndex = aReelIndex;

        mReelsSharedData = aReelsSharedData;

        DisplayRandomMatchModifierIcon(m_MultiSprite1);
        DisplayRandomMatchModifierIcon(m_MultiSprite2);

        DisplayMatchModifierIcon(m_MultiSprite3, EMatchModifierType.Unknown);

        m_MultiSprite1.Play(mReelsSharedData.GetAnimationRData(EMatchSettingsReelStateAnim.Idle1), BelmeZa.AnimationController.PlayMode.PLAYMODE_LOOP);
        m_MultiSprite2.Play(mReelsSharedData.GetAnimationRData(EMatchSettingsReelStateAnim.Idle2), BelmeZa.AnimationController.PlayMode.PLAYMODE_LOOP);
        m_MultiSprite3.Play(mReelsSharedData.GetAnimationRData(EMatchSettingsReelStateAnim.Idle3), BelmeZa.AnimationController.PlayMode.PLAYMODE_LOOP);
        m_MultiSprite4.Play(mReelsSharedData.GetAnimationRData(EMatchSettingsReelStateAnim.Idle3), BelmeZa.AnimationController.PlayMode.PLAYMODE_LOOP);
    }

    public void PlaySpinAnimation()
    {
        StartReelAnimation();
    }

    /// <summary>
    /// Does not stop the roll right away: it queues the end phase for the next last frame of
    /// m_MultiSprite1, so the roll finishes its current loop first.
    /// </summary>
    public void UpdateReel(EMatchModifierType aMatchModifierType)
    {
        mSelectedMatchModifierType = aMatchModifierType;

        StartSlowAnimation();
    }

    /// <summary>
    /// Skips every animation and only swaps the centre icon, for example when the result must show
    /// without a spin.
    /// </summary>
    public void UpdateReelInstantly(EMatchModifierType aMatchModifierType)
    {
        mSelectedMatchModifierType = aMatchModifierType;

        UpdateReelInstantly();
    }

    private void UpdateReelInstantly()
    {
        DisplayMatchModifierIcon(m_MultiSprite3, mSelectedMatchModifierType);
    }

    /// <summary>
    /// The roll phase starts only after the start loop on m_MultiSprite1 reaches its last frame.
    /// </summary>
    private void StartReelAnimation()
    {
        m_MultiSprite1.Play(mReelsSharedData.GetAnimationRData(EMatchSettingsReelStateAnim.Start1), BelmeZa.AnimationController.PlayMode.PLAYMODE_LOOP);
        m_MultiSprite2.Play(mReelsSharedData.GetAnimationRData(EMatchSettingsReelStateAnim.Start2), BelmeZa.AnimationController.PlayMode.PLAYMODE_LOOP);
        m_MultiSprite3.Play(mReelsSharedData.GetAnimationRData(EMatchSettingsReelStateAnim.Start3), BelmeZa.AnimationController.PlayMode.PLAYMODE_LOOP);

        m_MultiSprite1.AddLastFrameTriggeredEvent(StartRollAnimation);
    }

    /// <summary>
    /// Unregisters itself first so that the looping Active animation does not re-roll on every
    /// cycle; it then gives all four sprites fresh random icons.
    /// </summary>
    private void StartRollAnimation()
    {
        m_MultiSprite1.RemoveLastFrameTriggeredEvent(StartRollAnimation);

        DisplayRandomMatchModifierIcon(m_MultiSprite1);
        DisplayRandomMatchModifierIcon(m_MultiSprite2);
        DisplayRandomMatchModifierIcon(m_MultiSprite3);
        DisplayRandomMatchModifierIcon(m_MultiSprite4);

        m_MultiSprite1.Play(mReelsSharedData.GetAnimationRData(EMatchSettingsReelStateAnim.Active1), BelmeZa.AnimationController.PlayMode.PLAYMODE_LOOP);
        m_MultiSprite2.Play(mReelsSharedData.GetAnimationRData(EMatchSettingsReelStateAnim.Active2), BelmeZa.AnimationController.PlayMode.PLAYMODE_LOOP);
        m_MultiSprite3.Play(mReelsSharedData.GetAnimationRData(EMatchSettingsReelStateAnim.Active3), BelmeZa.AnimationController.PlayMode.PLAYMODE_LOOP);
        m_MultiSprite4.Play(mReelsSharedData.GetAnimationRData(EMatchSettingsReelStateAnim.Active4), BelmeZa.AnimationController.PlayMode.PLAYMODE_LOOP);
    }

    private void StartSlowAnimation()
    {
        m_MultiSprite1.AddLastFrameTriggeredEvent(StartStopAnimation);
    }

    /// <summary>
    /// Puts the selected icon on m_MultiSprite3 and clears m_MultiSprite4, so only the result stays
    /// visible while the End animations play.
    /// </summary>
    private void StartStopAnimation()
    {
        m_MultiSprite1.RemoveLastFrameTriggeredEvent(StartStopAnimation);

        DisplayMatchModifierIcon(m_MultiSprite3, mSelectedMatchModifierType);
        RemoveMatchModifierIcon(m_MultiSprite4);

        m_MultiSprite1.Play(mReelsSharedData.GetAnimationRData(EMatchSettingsReelStateAnim.End1), BelmeZa.AnimationController.PlayMode.PLAYMODE_LOOP);
        m_MultiSprite2.Play(mReelsSharedData.GetAnimationRData(EMatchSettingsReelStateAnim.End2), BelmeZa.AnimationController.PlayMode.PLAYMODE_LOOP);
        m_MultiSprite3.Play(mReelsSharedData.GetAnimationRData(EMatchSettingsReelStateAnim.End3), BelmeZa.AnimationController.PlayMode.PLAYMODE_LOOP);

        // The idle phase follows once the End animation reaches its last frame.
        m_MultiSprite1.AddLastFrameTriggeredEvent(StartIdleAnimation);

        // The sound runs alongside the End animation and is timed by its frame counter, not by the
        // callback.
        mReelSoundCoroutine = PlayReelSound(m_MultiSprite1);
        StartCoroutine(mReelSoundCoroutine);
    }

    /// <summary>
    /// Raises the completion event before switching back to idle, so a listener sees the reel as
    /// just stopped.
    /// </summary>
    private void StartIdleAnimation()
    {
        m_MultiSprite1.RemoveLastFrameTriggeredEvent(StartIdleAnimation);

        if (OnReelAnimationComplete != null)
        {
            OnReelAnimationComplete(mReelIndex);
        }

        m_MultiSprite1.Play(mReelsSharedData.GetAnimationRData(EMatchSettingsReelStateAnim.Idle1), BelmeZa.AnimationController.PlayMode.PLAYMODE_LOOP);
        m_MultiSprite2.Play(mReelsSharedData.GetAnimationRData(EMatchSettingsReelStateAnim.Idle2), BelmeZa.AnimationController.PlayMode.PLAYMODE_LOOP);
        m_MultiSprite3.Play(mReelsSharedData.GetAnimationRData(EMatchSettingsReelStateAnim.Idle3), BelmeZa.AnimationController.PlayMode.PLAYMODE_LOOP);
    }

    private System.Collections.IEnumerator PlayReelSound(BelmeZa.MultiSpriteBehavior aAnimationRenderer)
    {
        // Polls once per frame; with REEL_STOP_SOUND_FRAME at 3 it waits until the end animation
        // shows frame 3 or later.
        while (aAnimationRenderer.GetCurrentFrame() < REEL_STOP_SOUND_FRAME)
            yield return new UnityEngine.WaitForEndOfFrame();

        // Only the reel with index 2 adds the result sound; every reel plays the index sound.
        if (mReelIndex == 2)
        {
            BelmeZa.MonoSingleton<BelmeZa.AudioManager>.Instance.PlaySound(ESoundId.MenuChallengeSpinResult);
        }
        BelmeZa.MonoSingleton<BelmeZa.AudioManager>.Instance.PlaySound(ESoundId.MenuChallengeSpinIndex);

        mReelSoundCoroutine = null;

        yield break;
    }

    private void DisplayMatchModifierIcon(BelmeZa.MultiSpriteBehavior aAnimationRenderer, EMatchModifierType aMatchModifierType)
    {
        BelmeZa.RData lRData = mReelsSharedData.GetIconRData(aMatchModifierType);

        // Detaching first leaves one icon on the attach point instead of stacking a new one each
        // time.
        aAnimationRenderer.DetachMultiSprite(ATTACH_POINT_CONFIG_REEL);
        aAnimationRenderer.AttachMultiSprite(ATTACH_POINT_CONFIG_REEL, aAnimationRenderer.AtlasRData, aAnimationRenderer.AtlasTextureRData, lRData);
    }

    private void DisplayRandomMatchModifierIcon(BelmeZa.MultiSpriteBehavior aAnimationRenderer)
    {
        // Index 0 draws from gameplay modifiers, 1 from bonus and 2 from negative; any other index
        // leaves the icon unchanged.
        switch (mReelIndex)
        {
            case 0: DisplayRandomMatchModifierIcon(aAnimationRenderer, mReelsSharedData.GameplayModifierList); break;
            case 1: DisplayRandomMatchModifierIcon(aAnimationRenderer, mReelsSharedData.BonusModifierList); break;
            case 2: DisplayRandomMatchModifierIcon(aAnimationRenderer, mReelsSharedData.NegativeModifierList); break;
        }
    }

    private void DisplayRandomMatchModifierIcon(BelmeZa.MultiSpriteBehavior aAnimationRenderer, System.Collections.Generic.List<EMatchModifierType> aMatchModifierTypeList)
    {
        // The integer Range excludes its upper bound, so a list of 5 gives an index from 0 to 4.
        int lIndex = UnityEngine.Random.Range(0, aMatchModifierTypeList.Count);

        BelmeZa.RData lRData = null;

        // A modifier whose tutorial the player has not finished is shown as the Unknown icon
        // instead of its own.
        if (BelmeZa.MonoSingleton<FtueModule>.Instance.IsTutorialCompleted(ObreVik.TutorialConverter.ToETutorial(aMatchModifierTypeList[lIndex])))
        {
            lRData = mReelsSharedData.GetIconRData(aMatchModifierTypeList[lIndex]);
        }
        else
        {
            lRData = mReelsSharedData.GetIconRData(EMatchModifierType.Unknown);
        }

        aAnimationRenderer.DetachMultiSprite(ATTACH_POINT_CONFIG_REEL);
        aAnimationRenderer.AttachMultiSprite(ATTACH_POINT_CONFIG_REEL, aAnimationRenderer.AtlasRData, aAnimationRenderer.AtlasTextureRData, lRData);
    }

    /// <summary>
    /// Used in the end phase to clear the lower sprite.
    /// </summary>
    private void RemoveMatchModifierIcon(BelmeZa.MultiSpriteBehavior aAnimationRenderer)
    {
        aAnimationRenderer.DetachMultiSprite(ATTACH_POINT_CONFIG_REEL);
    }
}
