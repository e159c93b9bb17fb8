/// <summary>
/// Lists the special reel tiles, each tagged with three animation names, a pale reel name and a
/// loop type; Joker and SuperJoker use a slow loop, Bomb and ReelLock a normal loop, and the rest
/// play once.
/// </summary>
public enum EReelSpecialTile
{
    // TOP PRIORITY : KEEP COMMENT FOR DEBUGGER
    [ReelSpecialTile("JK_IDLE", "JK_START", "JK_END", "REEL_PALE_JKR", ReelSpecialTileAttribute.ELoopType.SlowLoop)]
    Joker,

    [ReelSpecialTile("SJK_IDLE", "SJK_START", "SJK_END", "REEL_PALE_SJKR", ReelSpecialTileAttribute.ELoopType.SlowLoop)]
    SuperJoker,

    [ReelSpecialTile("BOMB_IDLE", "BOMB_IN", "BOMB_OUT", "REEL_PALE_BOMB", ReelSpecialTileAttribute.ELoopType.Loop)]
    Bomb,

    [ReelSpecialTile("", "", "", "REEL_PALE_ROCKET", ReelSpecialTileAttribute.ELoopType.Once)]
    Rocket,

    [ReelSpecialTile("", "TIMER_UP", "", "REEL_PALE_TIMEADD", ReelSpecialTileAttribute.ELoopType.Once)]
    TimeAdd,

    [ReelSpecialTile("", "TIMER_DOWN", "", "REEL_PALE_TIME_SUBS", ReelSpecialTileAttribute.ELoopType.Once)]
    TimeSubstract,

    [ReelSpecialTile("", "TIMER_STOP", "", "REEL_PALE_TIMEPAUSE", ReelSpecialTileAttribute.ELoopType.Once)]
    TimePause,

    /// <summary>
    /// ReelLock's animations and pale name use DEVIL and DEVILKIN labels instead of its member
    /// name.
    /// </summary>
    [ReelSpecialTile("DEVIL_IDLE", "DEVIL_IN", "DEVIL_OUT", "REEL_PALE_DEVILKIN", ReelSpecialTileAttribute.ELoopType.Loop)]
    ReelLock,
}
