/// <summary>
/// Reel symbols: digits 0 to 9 tagged with NUMBERREEL_ clips, plus Power.
/// </summary>
public enum EReelNumber
{
    /// <summary>
    /// The explicit 0 makes each digit member's value equal its digit.
    /// </summary>
    [AnimRData(EAnimationPath.IN_GAME_ANIMATIONS, "NUMBERREEL_00")]
    Number0 = 0,
    [AnimRData(EAnimationPath.IN_GAME_ANIMATIONS, "NUMBERREEL_01")]
    Number1,
    [AnimRData(EAnimationPath.IN_GAME_ANIMATIONS, "NUMBERREEL_02")]
    Number2,
    [AnimRData(EAnimationPath.IN_GAME_ANIMATIONS, "NUMBERREEL_03")]
    Number3,
    [AnimRData(EAnimationPath.IN_GAME_ANIMATIONS, "NUMBERREEL_04")]
    Number4,
    [AnimRData(EAnimationPath.IN_GAME_ANIMATIONS, "NUMBERREEL_05")]
    Number5,
    [AnimRData(EAnimationPath.IN_GAME_ANIMATIONS, "NUMBERREEL_06")]
    Number6,
    [AnimRData(EAnimationPath.IN_GAME_ANIMATIONS, "NUMBERREEL_07")]
    Number7,
    [AnimRData(EAnimationPath.IN_GAME_ANIMATIONS, "NUMBERREEL_08")]
    Number8,
    [AnimRData(EAnimationPath.IN_GAME_ANIMATIONS, "NUMBERREEL_09")]
    Number9,
    /// <summary>
    /// Power takes the next value, 10, and maps to NUMBER_POWER rather than to a NUMBERREEL_ clip.
    /// </summary>
    [AnimRData(EAnimationPath.IN_GAME_ANIMATIONS, "NUMBER_POWER")]
    Power
}
