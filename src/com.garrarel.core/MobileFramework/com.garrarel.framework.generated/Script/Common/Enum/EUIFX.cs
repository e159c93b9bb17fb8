/// <summary>
/// Byte enum of UI effects; every member except None carries a path, a name and an integer.
/// </summary>
public enum EUIFX : byte
{
    None,

    /// <summary>
    /// BlastArrow is the only effect whose integer argument is 2; all the others use 1.
    /// </summary>
    [UIFX("Prefabs/Common/FX", "FX_Arrow", 2)]
    BlastArrow,

    [UIFX("Prefabs/Common/FX", "FX_Star", 1)]
    TimerTrail,

    [UIFX("Prefabs/Common/FX", "FX_Rocket", 1)]
    Rocket,

    [UIFX("Prefabs/Common/FX", "FX_BlastArrowTrail", 1)]
    BlastTileTrail,

    [UIFX("Prefabs/Common/FX", "Snowflake", 1)]
    Snowflake,

    [UIFX("Prefabs/Common/FX", "FX_PointBurstWinner", 1)]
    PointBurstWinner,

    [UIFX("Prefabs/Common/FX", "FX_PointBurstLoser", 1)]
    PointBurstLoser,

    [UIFX("Prefabs/Common/FX", "FX_DefaultTouch", 1)]
    DefaultTouch,

    [UIFX("Prefabs/Common/FX", "FX_XP", 1)]
    XP,

    [UIFX("Prefabs/Common/FX", "FX_Ringos", 1)]
    Ringos,
}
