/// <summary>
/// A list of the different values that the score can be from.
/// </summary>
public enum EScoreAction : byte
{
    /// <summary>
    /// Backed by byte. Daub is zero and is also the default value.
    /// </summary>
    Daub,
    Slingo,
    Pattern,
    BlastSlingo,
    Joker,
    SuperJoker,
    BlockerBreak,
    TierBonus
}
