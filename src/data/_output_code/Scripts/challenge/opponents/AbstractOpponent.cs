/// <summary>
/// Abstract class for a match opponent.
/// </summary>
public class AbstractOpponent : IOpponent
{
	// -------------------
	// Private Instantiate
	// -------------------
	private string mUsername;
	/// <summary>
	/// Stays 0 until SetLevel is called.
	/// </summary>
	private int	   mLevel;
	// --------------
	// Public Methods
	// --------------
    /// <summary>
	/// Constructor.
	/// </summary>
	public AbstractOpponent(string aUsername)
	{
		mUsername = aUsername;
	}

    /// <summary>
	/// Returns the username.
	/// </summary>
	/// <value>The username.</value>
	public string Username
	{
		get { return mUsername; }
	}

    /// <summary>
    /// Gets the user level.
    /// </summary>
    /// <value>The user's level.</value>
	public int Level
	{
		get
		{
			return mLevel;
		}
	}

    /// <summary>
    /// Sets the user level.
    /// </summary>
    /// <param name="aLevel">The opponent's level.</param>
	public void SetLevel(int aLevel)
	{
		mLevel = aLevel;
	}


    /// <summary>
    /// Indicates if the opponent is a facebook player.
    /// </summary>
    /// <value>True if the opponent is a facebook player, otherwise false.</value>
    public virtual bool IsFacebookPlayer
	{
	    get
	    {
	        return false;
	    }
	}

    /// <summary>
    /// The Unique UserId
    /// </summary>
    /// <value>The Unique UserId.</value>
    public virtual long UniqueUserId
	{
	    get
	    {
	        // 0 means no unique user id. HumanOpponent overrides this.
	        return 0;
	    }
	}

    /// <summary>
    /// Compares to another AbstractOpponent.
    /// </summary>
    /// <param name="aOpponent">The opponent to compare.</param>
    /// <returns>True if both opponents are the same, otherwise false.</returns>
    public virtual bool Compare(IOpponent aOpponent)
    {
        // The base never matches. AddOpponent therefore never rejects a plain AbstractOpponent as
        // a duplicate, and GetOpponentScore returns -1 for it.
        return false;
    }
}
