/// <summary>
/// Opponent identity: name, level, Facebook flag, unique id and comparison with another opponent.
/// </summary>
public interface IOpponent
{
    string Username { get; }
    int Level { get; }
    bool IsFacebookPlayer { get; }
    long UniqueUserId { get; }

    bool Compare(IOpponent aOpponent);
}
