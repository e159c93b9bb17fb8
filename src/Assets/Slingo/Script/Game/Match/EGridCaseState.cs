/// <summary>
/// Byte-backed cell animation states, each tagged with a clip from the in-game animation folder.
/// </summary>
public enum EGridCaseState : byte
{
    /// <summary>
    /// Idle uses BLOCK_IDLE, and Press, BlockFalling and BlockLanding also use BLOCK_ clips.
    /// </summary>
    [AnimRData(EAnimationPath.IN_GAME_ANIMATIONS, "BLOCK_IDLE")]
    Idle,
    [AnimRData(EAnimationPath.IN_GAME_ANIMATIONS, "BLOCKER_IN")]
    BlockerIn,
    [AnimRData(EAnimationPath.IN_GAME_ANIMATIONS, "BLOCKER_IDLE")]
    BlockerIdle,
    [AnimRData(EAnimationPath.IN_GAME_ANIMATIONS, "BLOCKER_OUT")]
    BlockerOut,
    /// <summary>
    /// BlockerToVoid and Void use the BLOCKER_NEGATIF_ clips.
    /// </summary>
    [AnimRData(EAnimationPath.IN_GAME_ANIMATIONS, "BLOCKER_NEGATIF_IN")]
    BlockerToVoid,
    [AnimRData(EAnimationPath.IN_GAME_ANIMATIONS, "BLOCKER_NEGATIF_IDLE")]
    Void,
    [AnimRData(EAnimationPath.IN_GAME_ANIMATIONS, "BLOCK_PRESS")]
    Press,
    /// <summary>
    /// The four Daub members map to clips with the DUB_ prefix.
    /// </summary>
    [AnimRData(EAnimationPath.IN_GAME_ANIMATIONS, "DUB_IDLE")]
    DaubIdle,
    [AnimRData(EAnimationPath.IN_GAME_ANIMATIONS, "DUB_APPEAR")]
    DaubAppear,
    [AnimRData(EAnimationPath.IN_GAME_ANIMATIONS, "DUB_DISAPPEAR")]
    DaubDisappear,
    [AnimRData(EAnimationPath.IN_GAME_ANIMATIONS, "DUB_SLINGO")]
    DaubSlingo,
    [AnimRData(EAnimationPath.IN_GAME_ANIMATIONS, "BLOCK_FALL_IN")]
    BlockFalling,
    [AnimRData(EAnimationPath.IN_GAME_ANIMATIONS, "BLOCK_FALL_END")]
    BlockLanding,
}
