/// <summary>
/// List of SoundId used in the game.
/// </summary>
public enum ESoundId
{
    //TOP PRIORITY : DON'T EVER CHANGE THE VALUE OF THE ENTRIES
    None = 0,

    /// <summary>
    /// Members take implicit values counting up from None = 0, so LoadingLoop is 1; inserting an
    /// entry mid-list shifts every later value, so new sounds belong at the end.
    /// </summary>
    LoadingLoop,

    MenuLoop,

    InGameLevel0,

    InGameLevel1,

    InGameLevel2,

    InGameLevel3,

    InGameOutroLost,

    InGameOutroPending,

    InGameOutroWin,

    InGameOutroWinTailLoop,

    Daub1,

    Blast1,

    Blast2,

    Blast3,

    Blast4,

    BombExplosion,

    BombReelDrop,

    BoostTickAppears,

    CascadeTileFill,

    ReelLock,

    RocketExplosion,

    RocketLaunch,

    RocketReelDrop,

    SlingoDouble,

    SlingoQuad,

    SlingoSingle,

    SpinClick,
    SpinIndex,
    SpinLoop,
    SpinRespin,

    VoidBlockerAdded,
    VoidCellLocked,

    /// <summary>
    /// SlingoTriple sits here at value 33, apart from the single, double and quad slingo sounds,
    /// because its value comes from its position.
    /// </summary>
    SlingoTriple,

    GenericClick,

    FBLoginReward,

    FBFriendInvitedReward,

    MenuLevelUp,

    BoostMax,

    VoidBlockerDestroyed,

    TimerAdd,

    TimerPause,

    TimerRestart,
    TimerSubstract,

    MenuChallengeSendMsg,
    MenuChallengeSpinClick,
    MenuChallengeSpinIndex,
    MenuChallengeSpinResult,

    DeleteClick,

    BoostReset,

    JokerReelDrop,

    SuperJokerReelDrop,

    ClickGo,

    ClickMatch,

    ClickPlay,

    MenuSlide,

    PurchaseConfirm,

    PurchaseRequest,

    TimesUp,

    PatternComplete,

    DevilDisappears,

    PowerupSelectArrow,

    PowerupSelectMultiplier,

    PowerupSelectStars,

    PowerupSelectVision,

    /// <summary>
    /// bn_void_cell_locked has value 65, an id separate from VoidCellLocked at 32.
    /// </summary>
    bn_void_cell_locked,

    InGameIntro,

    TransitionToLevel3,

    Countdown,

    DrumRoll,

    ResultsPlayersSlideIn,

    /// <summary>
    /// ResultsCountup is the last member, at value 71.
    /// </summary>
    ResultsCountup,
}
