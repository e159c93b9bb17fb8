/// <summary>
/// Represents a facebook player in a match.
/// </summary>
public class HumanOpponent : AbstractOpponent, IOpponent
{
	// -------------------
	// Private Instantiate
	// -------------------
    private string mFacebookId;
    private long mUserUniqueId;

    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="aUsername">The user name.</param>
    /// <param name="aFacebookId">The facebook id.</param>
    public HumanOpponent(string aUsername, string aFacebookId)
		: base(aUsername)
	{
        // This constructor leaves the unique id at 0, so Compare can only match on the Facebook
        // id.
        mFacebookId = aFacebookId;
	}

    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="aUsername">The user name.</param>
    /// <param name="aFacebookId">The facebook id.</param>
    public HumanOpponent(string aUsername, string aFacebookId, long aUserUniqueId)
		: base(aUsername)
	{
        mFacebookId = aFacebookId;
        mUserUniqueId = aUserUniqueId;
    }

    /// <summary>
    /// Indicates if the opponent is a facebook player.
    /// </summary>
    /// <value>True if the opponent is a facebook player, otherwise false.</value>
    public override bool IsFacebookPlayer
    {
        get
        {
            // A null or empty id counts as not a Facebook player.
            return !string.IsNullOrEmpty(FacebookId);
        }
    }

    /// <summary>
    /// Returns the facebook id.
    /// </summary>
    /// <value>The Facebook id.</value>
    public string FacebookId
    {
        get { return mFacebookId; }
    }

    public override long UniqueUserId
    {
        get
        {
            return mUserUniqueId;
        }
    }

    /// <summary>
    /// Compares to another AbstractOpponent.
    /// </summary>
    /// <param name="aOpponent">The opponent to compare.</param>
    /// <returns>True if both opponents are the same, otherwise false.</returns>
    public override bool Compare(IOpponent aOpponent)
    {
        HumanOpponent ho = aOpponent as HumanOpponent;
        if (ho != null)
        {
            // Equal non-empty Facebook ids match even when the unique ids differ.
            if (!string.IsNullOrEmpty(mFacebookId) && ho.FacebookId == mFacebookId)
            {
                return true;
            }
            // Equal non-zero unique ids match. Two zero ids match only with equal Facebook ids,
            // e.g. (0, null) against (0, null) is true.
            if(ho.UniqueUserId == mUserUniqueId && (mUserUniqueId != 0 || ho.FacebookId == mFacebookId))
            {
                return true;
            }
        }

        return false;
    }
}
