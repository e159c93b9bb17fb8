/// <summary>
/// Byte-backed leaderboard results: Success 0 and LeaderboardRequestFailed 1.
/// </summary>
public enum ELeaderboardErrorCode : byte
{
    Success,
    LeaderboardRequestFailed
}
