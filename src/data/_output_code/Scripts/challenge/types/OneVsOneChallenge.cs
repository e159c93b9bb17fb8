using System;

/// <summary>
/// A One vs One challenge.
/// </summary>
public abstract class OneVsOneChallenge : AbstractChallenge
{
    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="aChallengeType">The challenge type.</param>
    /// <param name="aRandomSeed">The random seed.</param>
    public OneVsOneChallenge(EChallengeType aChallengeType, long aSenderUniqueUserId, int aRandomSeed) : base(aChallengeType, aSenderUniqueUserId, aRandomSeed)
    {
    }

    /// <summary>
    /// Returns the opponent.
    /// </summary>
    /// <value>The opponent entity instance.</value>
    public IOpponent Opponent
    {
        get
        {
            // The first added opponent. This throws ArgumentOutOfRangeException when none has been
            // added yet.
            OpponentEntry lOpponnentEntry = mOpponentList[0];
            return lOpponnentEntry.Opponent;
        }
    }
}

/// <summary>
/// Represents a random challenge with other player.
/// </summary>
public class RandomChallenge : OneVsOneChallenge
{
	/// <summary>
	/// Constructor.
	/// </summary>
	/// <param name="aRandomSeed">The random seed.</param>
	public RandomChallenge(long aSenderUniqueUserId, int aRandomSeed) : base(EChallengeType.Random, aSenderUniqueUserId, aRandomSeed)
	{
	}
}
