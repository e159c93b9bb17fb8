/// <summary>
/// Cell tiers 0 to 5, each value matching its TILE_ clip number; for example, Tier3 maps to
/// TILE_03.
/// </summary>
public enum EGridCaseTier
{
    [AnimRData(EAnimationPath.IN_GAME_ANIMATIONS, "TILE_00")]
    Tier0 = 0,
    [AnimRData(EAnimationPath.IN_GAME_ANIMATIONS, "TILE_01")]
    Tier1,
    [AnimRData(EAnimationPath.IN_GAME_ANIMATIONS, "TILE_02")]
    Tier2,
    [AnimRData(EAnimationPath.IN_GAME_ANIMATIONS, "TILE_03")]
    Tier3,
    [AnimRData(EAnimationPath.IN_GAME_ANIMATIONS, "TILE_04")]
    Tier4,
    [AnimRData(EAnimationPath.IN_GAME_ANIMATIONS, "TILE_05")]
    Tier5,
}
