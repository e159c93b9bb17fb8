/// <summary>
/// Byte-backed leaderboard scopes: Friends 0, World 1, Country 2 and Region 3.
/// </summary>
public enum ELeaderboardType : byte
{
    Friends,
    World,
    Country,
    Region
}
