/// <summary>
/// Grid cell digits, each tagged with an in-game animation clip from NUMBER_00 to NUMBER_09.
/// </summary>
public enum EGridCaseNumber
{
    /// <summary>
    /// The explicit 0 makes each member's value equal its digit, so a digit maps by casting; for
    /// example, (EGridCaseNumber)7 is Number7.
    /// </summary>
    [AnimRData(EAnimationPath.IN_GAME_ANIMATIONS, "NUMBER_00")]
    Number0 = 0,
    [AnimRData(EAnimationPath.IN_GAME_ANIMATIONS, "NUMBER_01")]
    Number1,
    [AnimRData(EAnimationPath.IN_GAME_ANIMATIONS, "NUMBER_02")]
    Number2,
    [AnimRData(EAnimationPath.IN_GAME_ANIMATIONS, "NUMBER_03")]
    Number3,
    [AnimRData(EAnimationPath.IN_GAME_ANIMATIONS, "NUMBER_04")]
    Number4,
    [AnimRData(EAnimationPath.IN_GAME_ANIMATIONS, "NUMBER_05")]
    Number5,
    [AnimRData(EAnimationPath.IN_GAME_ANIMATIONS, "NUMBER_06")]
    Number6,
    [AnimRData(EAnimationPath.IN_GAME_ANIMATIONS, "NUMBER_07")]
    Number7,
    [AnimRData(EAnimationPath.IN_GAME_ANIMATIONS, "NUMBER_08")]
    Number8,
    [AnimRData(EAnimationPath.IN_GAME_ANIMATIONS, "NUMBER_09")]
    Number9,
}
