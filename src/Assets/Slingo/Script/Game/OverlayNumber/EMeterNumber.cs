/// <summary>
/// Meter digits 0 to 9, each tagged with a METERNUMBER_ clip from the in-game animation folder.
/// </summary>
public enum EMeterNumber
{
    /// <summary>
    /// The explicit 0 makes values equal digits; for example, Number5 is 5 and maps to
    /// METERNUMBER_05.
    /// </summary>
    [AnimRData(EAnimationPath.IN_GAME_ANIMATIONS, "METERNUMBER_00")]
    Number0 = 0,
    [AnimRData(EAnimationPath.IN_GAME_ANIMATIONS, "METERNUMBER_01")]
    Number1,
    [AnimRData(EAnimationPath.IN_GAME_ANIMATIONS, "METERNUMBER_02")]
    Number2,
    [AnimRData(EAnimationPath.IN_GAME_ANIMATIONS, "METERNUMBER_03")]
    Number3,
    [AnimRData(EAnimationPath.IN_GAME_ANIMATIONS, "METERNUMBER_04")]
    Number4,
    [AnimRData(EAnimationPath.IN_GAME_ANIMATIONS, "METERNUMBER_05")]
    Number5,
    [AnimRData(EAnimationPath.IN_GAME_ANIMATIONS, "METERNUMBER_06")]
    Number6,
    [AnimRData(EAnimationPath.IN_GAME_ANIMATIONS, "METERNUMBER_07")]
    Number7,
    [AnimRData(EAnimationPath.IN_GAME_ANIMATIONS, "METERNUMBER_08")]
    Number8,
    [AnimRData(EAnimationPath.IN_GAME_ANIMATIONS, "METERNUMBER_09")]
    Number9,
}
