/// <summary>
/// Digits 0 to 9 for used reel numbers, tagged with NUMBERREELUSED_ clips.
/// </summary>
public enum EReelNumberDisabled
{
    /// <summary>
    /// Values equal the digit, as in EReelNumber; for example, Number4 is 4 and maps to
    /// NUMBERREELUSED_04, and there is no Power member.
    /// </summary>
    [AnimRData(EAnimationPath.IN_GAME_ANIMATIONS, "NUMBERREELUSED_00")]
    Number0 = 0,
    [AnimRData(EAnimationPath.IN_GAME_ANIMATIONS, "NUMBERREELUSED_01")]
    Number1,
    [AnimRData(EAnimationPath.IN_GAME_ANIMATIONS, "NUMBERREELUSED_02")]
    Number2,
    [AnimRData(EAnimationPath.IN_GAME_ANIMATIONS, "NUMBERREELUSED_03")]
    Number3,
    [AnimRData(EAnimationPath.IN_GAME_ANIMATIONS, "NUMBERREELUSED_04")]
    Number4,
    [AnimRData(EAnimationPath.IN_GAME_ANIMATIONS, "NUMBERREELUSED_05")]
    Number5,
    [AnimRData(EAnimationPath.IN_GAME_ANIMATIONS, "NUMBERREELUSED_06")]
    Number6,
    [AnimRData(EAnimationPath.IN_GAME_ANIMATIONS, "NUMBERREELUSED_07")]
    Number7,
    [AnimRData(EAnimationPath.IN_GAME_ANIMATIONS, "NUMBERREELUSED_08")]
    Number8,
    [AnimRData(EAnimationPath.IN_GAME_ANIMATIONS, "NUMBERREELUSED_09")]
    Number9,
}
