using System;
using System.Collections.Generic;
using BelmeZa;

/// <summary>
/// Base class for all types of challenges. Challenges contains the basic needed information for challenging a player.
/// </summary>
public abstract class AbstractChallenge : IDestroyable
{
	// ---------------
	// Private Members
	// ---------------
	private const int			 FORFEIT_SCORE			= 0;

	protected EChallengeType				mChallengeType;
	protected long						mSenderUniqueUserId;
	protected int						mRandomSeed;
	/// <summary>
	/// Insertion order matters: OneVsOneChallenge reads index 0 as its opponent.
	/// </summary>
	protected List<OpponentEntry>	mOpponentList			= new List<OpponentEntry>();
	private int						mChallengeId;
	private int						mUserScore;
	// --------------
	// Public Methods
	// --------------
	
	/// <summary>
	/// Constructor.
	/// </summary>
	/// <param name="aChallengeType">The challenge type.</param>
	/// <param name="aRandomSeed">The random seed.</param>
	public AbstractChallenge(EChallengeType aChallengeType, long aSenderUniqueUserId, int aRandomSeed)
	{
		// None and All are not concrete challenge types. The seed must be at least 1, the same
		// rule UpdateRandomSeed enforces.
		if (aChallengeType == EChallengeType.None || aChallengeType == EChallengeType.All)
		{
			throw new ArgumentException("Invalid parameter 'aChallengeType': Must not be 'None' or 'All'.", "aChallengeType");
		}
		else if (aRandomSeed <= 0)
		{
			throw new ArgumentException("Invalid parameter 'aRandomSeed': Must be higher than 0.", "aRandomSeed");
		}

		mChallengeType		= aChallengeType;
		mSenderUniqueUserId = aSenderUniqueUserId;
		mRandomSeed			= aRandomSeed;
	}

	/// <summary>
	/// Destroy the object.
	/// </summary>
	public virtual void Destroy()
	{
		mOpponentList.Clear();
		// The list is null afterwards, so AddOpponent, GetOpponentScore and Opponent throw if used
		// after Destroy.
		mOpponentList = null;
	}

	/// <summary>
	/// Returns the challenge type.
	/// </summary>
	/// <value>The challenge type.</value>
	public EChallengeType ChallengeType
	{
		get { return mChallengeType; }
	}

    /// <summary>
    /// Indicates if the seed is defined by the user.
    /// </summary>
    /// <value>True if the seed was defined by the user, otherwise false.</value>
    public bool IsChallengeCreatedByUser
    {
        // The accept paths pass SenderId as sender, so this is true only for challenges the local
        // user sent.
        get { return mSenderUniqueUserId == MonoSingleton<AuthenticationModule>.Instance.UserDatabaseId; }
    }

	/// <summary>
	/// Returns the random seed.
	/// </summary>
	/// <value>The random seed.</value>
	public int RandomSeed
	{
		get { return mRandomSeed; }
	}

    /// <summary>
    /// Returns the challenge id.
    /// </summary>
    /// <value>The challenge id.</value>
    public int ChallengeId
	{
		get { return mChallengeId; }
	}

	/// <summary>
	/// Returns the user's current score for this challenge.
	/// </summary>
	/// <value>The user's current score.</value>
	public int UserScore
	{
		get { return mUserScore; }
	}

    /// <summary>
    /// Adds a new opponent to this challenge.
    /// </summary>
    /// <param name="aOpponent">The opponent entity.</param>
    /// <param name="aScore">The Opponent's score.</param>
	public void AddOpponent(IOpponent aOpponent, int aScore = 0)
	{
	    // A duplicate per Compare is logged and ignored. The first entry and its score are kept.
	    for(int l = mOpponentList.Count, i = 0; i < l; i++)
		{
			if(mOpponentList[i].Opponent.Compare(aOpponent))
			{
				string lMessage = string.Format("Opponent '{0}' already registered.", aOpponent.Username);

				Logger.Log(ELogCategory.Challenge, lMessage, ELogLevel.Warning, false);
				return;
			}
		}

	    Logger.Log(ELogCategory.Challenge, "Adding Opponent with Score of " + aScore, ELogLevel.Info, false);

	    OpponentEntry lOpponnentEntry	= new OpponentEntry();
		lOpponnentEntry.Opponent		= aOpponent;
		lOpponnentEntry.Score			= aScore;

		mOpponentList.Add(lOpponnentEntry);
	}

    /// <summary>
    /// Updates the random seed.
    /// </summary>
    /// <param name="aRandomSeed">The random seed.</param>
    public void UpdateRandomSeed(int aRandomSeed)
	{
		if(aRandomSeed <= 0)
		{
			throw new ArgumentException("Invalid parameter 'aRandomSeed': Must be higher than 0.", "aRandomSeed");
		}

		mRandomSeed = aRandomSeed;
	}

    /// <summary>
    /// Updates the challenge id.
    /// </summary>
    /// <param name="aChallengeId">The challenge id.</param>
    public void UpdateChallengeId(int aChallengeId)
	{
		mChallengeId = aChallengeId;
	}

	/// <summary>
	/// Updates the user's current score.
	/// </summary>
	/// <param name="aScore">The user's current score.</param>
	public void UpdateUserScore(int aScore)
	{
        // Negative scores clamp to 0, e.g. -5 becomes 0.
        if (aScore <= 0)
        {
            mUserScore = 0;
        }
        else
		{
			mUserScore = aScore;
		}
	}

    /// <summary>
    /// Returns the current score of the opponent.
    /// </summary>
    /// <param name="aOpponent">The opponent entity.</param>
    /// <returns>The score as a Int.</returns>
    public int GetOpponentScore(IOpponent aOpponent)
	{
	    for(int l = mOpponentList.Count, i = 0; i < l; i++)
		{
			OpponentEntry lCurrentEntry	= mOpponentList[i];

			if(lCurrentEntry.Opponent.Compare(aOpponent))
			{
				return lCurrentEntry.Score;
			}
		}

		// -1 means the opponent is not registered, which is distinct from a score of 0.
		return -1;
	}

    /// <summary>
    /// Marks the user as Forfeit in the challenge.
    /// </summary>
    public void Forfeit()
    {
        // A forfeit is stored as 0, the same value as an unplayed or clamped score.
        mUserScore = FORFEIT_SCORE;
    }
    protected class OpponentEntry
    {
        public IOpponent Opponent;
        public int Score;

    }
}

/// <summary>
/// Represents a challenge with a friend via facebook.
/// </summary>
public class FriendChallenge : OneVsOneChallenge
{
	/// <summary>
	/// Constructor.
	/// </summary>
	/// <param name="aRandomSeed">The random seed.</param>
	public FriendChallenge(long aSenderUniqueUserId, int aRandomSeed) : base (EChallengeType.Friend, aSenderUniqueUserId, aRandomSeed)
	{
	}
}
