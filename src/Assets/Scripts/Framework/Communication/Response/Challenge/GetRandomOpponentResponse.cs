/*
 * Describes one opponent: a long player id, first and last name, a Facebook id and xp. All fields
 * are readonly, so callers cannot reassign them.
 */
using FullSerializer;

public class GetRandomOpponentResponse : AbstractResponse
{
    [fsProperty("playerId")]
    public readonly long PlayerId;

    [fsProperty("firstname")]
    public readonly string FirstName;

    [fsProperty("lastname")]
    public readonly string LastName;

    [fsProperty("facebookId")]
    public readonly string FacebookId;
    
    [fsProperty("xp")]
    public readonly int OpponentExperience;
}
