/// <summary>
/// Byte-backed pattern states In, Idle, Out and Completed, each mapped to a PATTERN_ clip.
/// </summary>
public enum EGridPatternState : byte
{
    [AnimRData(EAnimationPath.IN_GAME_ANIMATIONS, "PATTERN_IN")]
    In,
    [AnimRData(EAnimationPath.IN_GAME_ANIMATIONS, "PATTERN_IDLE")]
    Idle,
    [AnimRData(EAnimationPath.IN_GAME_ANIMATIONS, "PATTERN_OUT")]
    Out,
    [AnimRData(EAnimationPath.IN_GAME_ANIMATIONS, "PATTERN_COMPLETE")]
    Completed,
}
