/// <summary>
/// A list of the different possible state for the global reel animation.
/// </summary>
public enum EReelStateAnim : byte
{
    // TOP PRIORITY : KEEP COMMENT FOR DEBUGGER

    [AnimRData("MultiSprite/Slingo_Anim_VFX/Anims", "SPIN_IDLE")]
    Idle,

    /// <summary>
    /// Backed by byte. Every state reads from the same folder and only the clip name changes.
    /// Inserting a state renumbers the states after it.
    /// </summary>
    [AnimRData("MultiSprite/Slingo_Anim_VFX/Anims", "SPIN_START")]
    Start,

    [AnimRData("MultiSprite/Slingo_Anim_VFX/Anims", "SPIN_ROLL")]
    Roll,

    /// <summary>
    /// Suffixes are offset by one: Roll1 maps to SPIN_ROLL00 and Roll2 to SPIN_ROLL01. The End
    /// entries follow the same pattern.
    /// </summary>
    [AnimRData("MultiSprite/Slingo_Anim_VFX/Anims", "SPIN_ROLL00")]
    Roll1,

    [AnimRData("MultiSprite/Slingo_Anim_VFX/Anims", "SPIN_ROLL01")]
    Roll2,

    [AnimRData("MultiSprite/Slingo_Anim_VFX/Anims", "SPIN_END")]
    End,

    [AnimRData("MultiSprite/Slingo_Anim_VFX/Anims", "SPIN_END00")]
    End1,

    [AnimRData("MultiSprite/Slingo_Anim_VFX/Anims", "SPIN_END01")]
    End2,

    [AnimRData("MultiSprite/Slingo_Anim_VFX/Anims", "SPIN_END02")]
    End3,

}
