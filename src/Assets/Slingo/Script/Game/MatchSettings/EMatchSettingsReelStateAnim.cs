/// <summary>
/// Byte-backed spin animation variants, each tagged with a BIGSPIN_ clip from the in-game folder.
/// </summary>
public enum EMatchSettingsReelStateAnim : byte
{
    /// <summary>
    /// Variant 1 uses the unsuffixed clip and later variants add their number; for example, Idle1
    /// maps to BIGSPIN_IDLE and Idle3 to BIGSPIN_IDLE3.
    /// </summary>
    [AnimRData(EAnimationPath.IN_GAME_ANIMATIONS, "BIGSPIN_IDLE")]
    Idle1,
    [AnimRData(EAnimationPath.IN_GAME_ANIMATIONS, "BIGSPIN_IDLE2")]
    Idle2,
    [AnimRData(EAnimationPath.IN_GAME_ANIMATIONS, "BIGSPIN_IDLE3")]
    Idle3,
    [AnimRData(EAnimationPath.IN_GAME_ANIMATIONS, "BIGSPIN_START")]
    Start1,
    [AnimRData(EAnimationPath.IN_GAME_ANIMATIONS, "BIGSPIN_START2")]
    Start2,
    [AnimRData(EAnimationPath.IN_GAME_ANIMATIONS, "BIGSPIN_START3")]
    Start3,
    /// <summary>
    /// Active has four variants while Idle, Start and End have three each, so values run 0 to 12 by
    /// position.
    /// </summary>
    [AnimRData(EAnimationPath.IN_GAME_ANIMATIONS, "BIGSPIN_ACTIVE")]
    Active1,
    [AnimRData(EAnimationPath.IN_GAME_ANIMATIONS, "BIGSPIN_ACTIVE2")]
    Active2,
    [AnimRData(EAnimationPath.IN_GAME_ANIMATIONS, "BIGSPIN_ACTIVE3")]
    Active3,
    [AnimRData(EAnimationPath.IN_GAME_ANIMATIONS, "BIGSPIN_ACTIVE4")]
    Active4,
    [AnimRData(EAnimationPath.IN_GAME_ANIMATIONS, "BIGSPIN_END")]
    End1,
    [AnimRData(EAnimationPath.IN_GAME_ANIMATIONS, "BIGSPIN_END2")]
    End2,
    [AnimRData(EAnimationPath.IN_GAME_ANIMATIONS, "BIGSPIN_END3")]
    End3,
}
