/// <summary>
/// Byte-backed reel modifier kinds, each tagged with a string key, a reel modifier category, a game
/// modifier kind and a label string. By category, the members form three runs: matchType (0 to 5),
/// bonus (6 to 13) and penalty (14 to 21). Values are implicit, so inserting a member renumbers
/// every later one.
/// </summary>
public enum EMatchModifierType : byte
{
    /// <summary>
    /// Unknown is 0 and so the default; it uses category matchType, kind none and an empty label.
    /// </summary>
    [MatchModifierTypeAttribute("REEL_starting", MatchModifierTypeAttribute.EReelModifierType.matchType, MatchModifierTypeAttribute.EGameModifierType.none, "")]
    Unknown,
    /// <summary>
    /// The three None members (values 1, 6 and 14) share the key REEL_nothing and the label x, and
    /// differ only in category.
    /// </summary>
    [MatchModifierTypeAttribute("REEL_nothing", MatchModifierTypeAttribute.EReelModifierType.matchType, MatchModifierTypeAttribute.EGameModifierType.none, "x")]
    GameplayNone,
    /// <summary>
    /// Gameplay entries 2 to 5 all use kind none, so only their keys and labels tell them apart.
    /// </summary>
    [MatchModifierTypeAttribute("REEL_respin", MatchModifierTypeAttribute.EReelModifierType.matchType, MatchModifierTypeAttribute.EGameModifierType.none, "reel icon")]
    GameplayReelRespin,
    [MatchModifierTypeAttribute("REEL_blocker", MatchModifierTypeAttribute.EReelModifierType.matchType, MatchModifierTypeAttribute.EGameModifierType.none, "blocker")]
    GameplayBlockerPenalty,
    [MatchModifierTypeAttribute("REEL_patternblock", MatchModifierTypeAttribute.EReelModifierType.matchType, MatchModifierTypeAttribute.EGameModifierType.none, "pattern")]
    GameplayPatternBlocker,
    [MatchModifierTypeAttribute("REEL_patternvoid", MatchModifierTypeAttribute.EReelModifierType.matchType, MatchModifierTypeAttribute.EGameModifierType.none, "void cell")]
    GameplayVoidCell,

    [MatchModifierTypeAttribute("REEL_nothing", MatchModifierTypeAttribute.EReelModifierType.bonus, MatchModifierTypeAttribute.EGameModifierType.none, "x")]
    BonusNone,
    /// <summary>
    /// Bonus and penalty entries pair up by kind: score, time, joker, superJoker and bomb each
    /// appear once per category; for example, BonusPoint (7) and PenaltyPoint (15) both use score.
    /// </summary>
    [MatchModifierTypeAttribute("REEL_pointmore", MatchModifierTypeAttribute.EReelModifierType.bonus, MatchModifierTypeAttribute.EGameModifierType.score, "cherub")]
    BonusPoint,
    [MatchModifierTypeAttribute("REEL_timemore", MatchModifierTypeAttribute.EReelModifierType.bonus, MatchModifierTypeAttribute.EGameModifierType.time, "hourglass")]
    BonusTime,
    [MatchModifierTypeAttribute("REEL_jkrmore", MatchModifierTypeAttribute.EReelModifierType.bonus, MatchModifierTypeAttribute.EGameModifierType.joker, "joker")]
    BonusJoker,
    [MatchModifierTypeAttribute("REEL_sprjkrmore", MatchModifierTypeAttribute.EReelModifierType.bonus, MatchModifierTypeAttribute.EGameModifierType.superJoker, "super joker")]
    BonusSuperJoker,
    [MatchModifierTypeAttribute("REEL_bombmore", MatchModifierTypeAttribute.EReelModifierType.bonus, MatchModifierTypeAttribute.EGameModifierType.bomb, "bomb")]
    BonusBomb,
    /// <summary>
    /// BonusTimeAdd and BonusTimePause share the label stopwatch but use the kinds timeadd and
    /// timestop.
    /// </summary>
    [MatchModifierTypeAttribute("REEL_timeadd", MatchModifierTypeAttribute.EReelModifierType.bonus, MatchModifierTypeAttribute.EGameModifierType.timeadd, "stopwatch")]
    BonusTimeAdd,
    [MatchModifierTypeAttribute("REEL_timepause", MatchModifierTypeAttribute.EReelModifierType.bonus, MatchModifierTypeAttribute.EGameModifierType.timestop, "stopwatch")]
    BonusTimePause,

    [MatchModifierTypeAttribute("REEL_nothing", MatchModifierTypeAttribute.EReelModifierType.penalty, MatchModifierTypeAttribute.EGameModifierType.none, "x")]
    PenaltyNone,
    [MatchModifierTypeAttribute("REEL_pointless", MatchModifierTypeAttribute.EReelModifierType.penalty, MatchModifierTypeAttribute.EGameModifierType.score, "devil")]
    PenaltyPoint,
    [MatchModifierTypeAttribute("REEL_timeless", MatchModifierTypeAttribute.EReelModifierType.penalty, MatchModifierTypeAttribute.EGameModifierType.time, "hourglass")]
    PenaltyTime,
    [MatchModifierTypeAttribute("REEL_jkrless", MatchModifierTypeAttribute.EReelModifierType.penalty, MatchModifierTypeAttribute.EGameModifierType.joker, "joker")]
    PenaltyJoker,
    [MatchModifierTypeAttribute("REEL_sprjkless", MatchModifierTypeAttribute.EReelModifierType.penalty, MatchModifierTypeAttribute.EGameModifierType.superJoker, "super joker")]
    PenaltySuperJoker,
    [MatchModifierTypeAttribute("REEL_bombless", MatchModifierTypeAttribute.EReelModifierType.penalty, MatchModifierTypeAttribute.EGameModifierType.bomb, "bomb")]
    PenaltyBomb,
    /// <summary>
    /// PenaltyTimeSubtract also uses the label stopwatch, with kind timemin.
    /// </summary>
    [MatchModifierTypeAttribute("REEL_timesubs", MatchModifierTypeAttribute.EReelModifierType.penalty, MatchModifierTypeAttribute.EGameModifierType.timemin, "stopwatch")]
    PenaltyTimeSubtract,
    /// <summary>
    /// PenaltyReelBlocker, value 21, is the only member with kind blocker.
    /// </summary>
    [MatchModifierTypeAttribute("REEL_reelblocker", MatchModifierTypeAttribute.EReelModifierType.penalty, MatchModifierTypeAttribute.EGameModifierType.blocker, "devilkin")]
    PenaltyReelBlocker,
}
