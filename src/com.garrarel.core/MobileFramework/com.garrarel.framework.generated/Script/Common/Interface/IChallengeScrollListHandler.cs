/// <summary>
/// Actions a challenge list row can trigger on its ChallengeEntry, plus claiming the daily reward.
/// </summary>
public interface IChallengeScrollListHandler
{
    void LaunchChallenge(ChallengeEntry aChallengeEntry);
    void ClaimChallengeRewards(ChallengeEntry aChallengeEntry);
    void ForfeitChallenge(ChallengeEntry aChallengeEntry);
    void SendRematchChallenge(ChallengeEntry aChallengeEntry);
    void DeleteChallenge(ChallengeEntry aChallengeEntry);
    void ClaimDailyReward();
}
