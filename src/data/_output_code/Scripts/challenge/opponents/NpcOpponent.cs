/// <summary>
/// Represents an an NPC opponent.
/// </summary>
public class NpcOpponent : AbstractOpponent, IOpponent
{
    /// <summary>
    /// The flows use CHALLENGE_RECEIVED for an NPC sender and CHALLENGE_SENT for an NPC receiver.
    /// </summary>
    public enum NpcOpponentType
    {
        CHALLENGE_RECEIVED,
        CHALLENGE_SENT
    }
    
    private NpcOpponentType mNpcOpponentType;

    /// <summary>
	/// Constructor.
	/// </summary>
	public NpcOpponent(string aUsername, NpcOpponentType opponentType) : base(aUsername)
	{
        mNpcOpponentType = opponentType;
	}

    /// <summary>
    /// The Unique UserId
    /// </summary>
    /// <value>The Unique UserId.</value>
    public override long UniqueUserId
	{
	    get
	    {
	        // An NPC never has a unique user id.
	        return 0;
	    }
	}

    public NpcOpponentType OpponentType
    {
        get { return mNpcOpponentType; }
    }

    /// <summary>
    /// Compares to another AbstractOpponent.
    /// </summary>
    /// <param name="aOpponent">The opponent to compare.</param>
    /// <returns>True if both opponents are the same, otherwise false.</returns>
    public override bool Compare(IOpponent aOpponent)
    {
        NpcOpponent npcOpponent = aOpponent as NpcOpponent;
        // NPCs match by username alone. The type is ignored, so a received and a sent NPC with the
        // same name count as the same opponent.
        if (npcOpponent != null && npcOpponent.Username == this.Username)
        {
            return true;
        }

        return false;
    }
}
