/// <summary>
/// Blurred reel digits 0 to 9, each tagged with the matching NUMBERREEL_ clip name plus a B suffix.
/// </summary>
public enum EReelNumberBlurry
{
    /// <summary>
    /// Values match EReelNumber's digits; this enum has no Power member, so EReelNumber.Power has
    /// no counterpart here.
    /// </summary>
    [AnimRData(EAnimationPath.IN_GAME_ANIMATIONS, "NUMBERREEL_00B")]
    Number0 = 0,
    [AnimRData(EAnimationPath.IN_GAME_ANIMATIONS, "NUMBERREEL_01B")]
    Number1,
    [AnimRData(EAnimationPath.IN_GAME_ANIMATIONS, "NUMBERREEL_02B")]
    Number2,
    [AnimRData(EAnimationPath.IN_GAME_ANIMATIONS, "NUMBERREEL_03B")]
    Number3,
    [AnimRData(EAnimationPath.IN_GAME_ANIMATIONS, "NUMBERREEL_04B")]
    Number4,
    [AnimRData(EAnimationPath.IN_GAME_ANIMATIONS, "NUMBERREEL_05B")]
    Number5,
    [AnimRData(EAnimationPath.IN_GAME_ANIMATIONS, "NUMBERREEL_06B")]
    Number6,
    [AnimRData(EAnimationPath.IN_GAME_ANIMATIONS, "NUMBERREEL_07B")]
    Number7,
    [AnimRData(EAnimationPath.IN_GAME_ANIMATIONS, "NUMBERREEL_08B")]
    Number8,
    [AnimRData(EAnimationPath.IN_GAME_ANIMATIONS, "NUMBERREEL_09B")]
    Number9,
}
