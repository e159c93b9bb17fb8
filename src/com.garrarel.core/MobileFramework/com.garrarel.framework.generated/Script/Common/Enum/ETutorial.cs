/// <summary>
/// Byte enum of every tutorial. Each member except None and Count names its tutorial class through
/// a Tutorial attribute. The challenge, positive and negative reel entries also carry a
/// ReelTutorial attribute that names the same class. Values follow declaration order from None = 0,
/// so reordering members changes the stored byte of each member after the change.
/// </summary>
public enum ETutorial : byte
{
    /// <summary>
    /// None, at 0, carries no attribute and is the default value of any ETutorial field.
    /// </summary>
    None,

    [Tutorial(typeof(NewGameTutorial))]
    NewGame,

    [Tutorial(typeof(MatchSentTutorial))]
    MatchSent,

    [Tutorial(typeof(MatchReceivedTutorial))]
    MatchReceived,

    [Tutorial(typeof(MatchCompletedTutorial))]
    MatchCompleted,

    [Tutorial(typeof(DaubTutorial))]
    Daub,

    [Tutorial(typeof(SuperJokerTutorial))]
    SuperJoker,

    [Tutorial(typeof(JokerTutorial))]
    Joker,

    [Tutorial(typeof(ReelLockTutorial))]
    ReelLock,

    [Tutorial(typeof(TimeAddTutorial))]
    TimeAdd,

    [Tutorial(typeof(TimeSubtractTutorial))]
    TimeSubtract,

    [Tutorial(typeof(TimePauseTutorial))]
    TimePause,

    [Tutorial(typeof(BoostMeterTutorial))]
    BoostMeter,

    /// <summary>
    /// The match setting tutorials, values 14 to 16, cover spin, respin and start in that order.
    /// </summary>
    [Tutorial(typeof(SlingoTutorial))]
    Slingo,

    [Tutorial(typeof(MatchSettingSpinTutorial))]
    MatchSettingSpin,

    [Tutorial(typeof(MatchSettingRespinTutorial))]
    MatchSettingRespin,

    [Tutorial(typeof(MatchSettingStartTutorial))]
    MatchSettingStart,

    [Tutorial(typeof(LeaderboardTutorial))]
    Leaderboard,

    /// <summary>
    /// The power-up tutorials, values 18 to 21, use PU-suffixed class names that differ from the
    /// member names.
    /// </summary>
    [Tutorial(typeof(SlingoVisionPUTutorial))]
    SlingoVisionPowerUp,

    [Tutorial(typeof(BlastTilePUTutorial))]
    BlastTilePowerUp,

    [Tutorial(typeof(PointMultiplierPUTutorial))]
    PointMultiplierPowerUp,

    [Tutorial(typeof(InstantSlingoPUTutorial))]
    InstantSlingoPowerUp,

    [Tutorial(typeof(ProfileTutorial))]
    Profile,

    [Tutorial(typeof(LevelUpTutorial))]
    LevelUp,

    [Tutorial(typeof(ChallengeSendTutorial))]
    ChallengeSend,

    [Tutorial(typeof(RematchTutorial))]
    Rematch,

    [Tutorial(typeof(MatchModifierTutorial))]
    MatchModifier,

    [Tutorial(typeof(FollowPlayerTutorial))]
    FollowPlayer,

    /// <summary>
    /// The 18 members from here to NegativeReel_PenaltyReelBlocker, values 28 to 45, are the only
    /// ones with both attributes, and each names one type in both.
    /// </summary>
    [Tutorial(typeof(ChallengeReelRespin))]
    [ReelTutorial(typeof(ChallengeReelRespin))]
    ChallengeReel_ReelRespin,

    [Tutorial(typeof(ChallengeReelBlocker))]
    [ReelTutorial(typeof(ChallengeReelBlocker))]
    ChallengeReel_BlockerPenalty,

    [Tutorial(typeof(ChallengeReelPattern))]
    [ReelTutorial(typeof(ChallengeReelPattern))]
    ChallengeReel_PatternBlocker,

    [Tutorial(typeof(ChallengeReelVoid))]
    [ReelTutorial(typeof(ChallengeReelVoid))]
    ChallengeReel_VoidCells,

    /// <summary>
    /// Positive reel tutorials run from 32 to 38, seven entries.
    /// </summary>
    [Tutorial(typeof(PositiveReelPoints))]
    [ReelTutorial(typeof(PositiveReelPoints))]
    PositiveReel_Points,

    [Tutorial(typeof(PositiveReelTime))]
    [ReelTutorial(typeof(PositiveReelTime))]
    PositiveReel_Time,

    [Tutorial(typeof(PositiveReelBonusJoker))]
    [ReelTutorial(typeof(PositiveReelBonusJoker))]
    PositiveReel_BonusJoker,

    [Tutorial(typeof(PositiveReelBonusSuperJoker))]
    [ReelTutorial(typeof(PositiveReelBonusSuperJoker))]
    PositiveReel_BonusSuperJoker,

    [Tutorial(typeof(PositiveReelBonusBomb))]
    [ReelTutorial(typeof(PositiveReelBonusBomb))]
    PositiveReel_BonusBomb,

    [Tutorial(typeof(PositiveReelBonusTimeAdd))]
    [ReelTutorial(typeof(PositiveReelBonusTimeAdd))]
    PositiveReel_BonusTimeAdd,

    [Tutorial(typeof(PositiveReelBonusTimePause))]
    [ReelTutorial(typeof(PositiveReelBonusTimePause))]
    PositiveReel_BonusTimePause,

    /// <summary>
    /// Negative reel tutorials run from 39 to 45, also seven entries.
    /// </summary>
    [Tutorial(typeof(NegativeReelPenaltyPoints))]
    [ReelTutorial(typeof(NegativeReelPenaltyPoints))]
    NegativeReel_Points,

    [Tutorial(typeof(NegativeReelPenaltyTime))]
    [ReelTutorial(typeof(NegativeReelPenaltyTime))]
    NegativeReel_Time,

    [Tutorial(typeof(NegativeReelPenaltyJoker))]
    [ReelTutorial(typeof(NegativeReelPenaltyJoker))]
    NegativeReel_PenaltyJoker,

    [Tutorial(typeof(NegativeReelPenaltySuperJoker))]
    [ReelTutorial(typeof(NegativeReelPenaltySuperJoker))]
    NegativeReel_PenaltySuperJoker,

    [Tutorial(typeof(NegativeReelPenaltyBomb))]
    [ReelTutorial(typeof(NegativeReelPenaltyBomb))]
    NegativeReel_PenaltyBomb,

    [Tutorial(typeof(NegativeReelPenaltyTimeSubtract))]
    [ReelTutorial(typeof(NegativeReelPenaltyTimeSubtract))]
    NegativeReel_PenaltyTimeSubtract,

    [Tutorial(typeof(NegativeReelPenaltyReelBlocker))]
    [ReelTutorial(typeof(NegativeReelPenaltyReelBlocker))]
    NegativeReel_PenaltyReelBlocker,

    /// <summary>
    /// Count equals 46, the number of members declared before it (None plus 45 tutorials). It
    /// carries no attribute, and each tutorial added before it raises its value by one.
    /// </summary>
    Count
}
