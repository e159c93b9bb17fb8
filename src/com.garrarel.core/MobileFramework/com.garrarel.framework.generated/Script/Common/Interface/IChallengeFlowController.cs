/*
 * Drives one challenge from creation (random or friend) through accept, launch, end, retry and
 * confirm, raising OnChallengeReady and OnChallengeConfirmed with an error code. Level-up rewards
 * can be queued, checked and consumed. IChallengeFlowHandler is the matching callback side.
 */
using System;
using System.Collections.Generic;

public interface IChallengeFlowController
{
    event Action<EChallengeErrorCode> OnChallengeReady;
    event Action<EChallengeErrorCode, List<InventoryItem>> OnChallengeConfirmed;
    AbstractChallenge ActiveChallenge { get; }

    bool IsQueuedLevelUpRewards { get; }
    bool IsRetried { get; }

    void ConsumeQueuedLevelUpRewards();

    void CreateRandomChallenge();
    void CreateRandomChallenge(RandomChallengeFlowData aChallengeData);

    void CreateFriendChallenge();
    void CreateFriendChallenge(string aFriendFacebookId); // directly from facebook id
    void CreateFriendChallenge(FriendChallengeFlowData aChallengeData); // from data

    void CancelOrForfeitWithPermission();

    void AcceptChallenge(int aChallengeId);
    void LaunchChallenge(EScreens.Game aBackContext);
    void EndChallenge();
    void RetryChallenge();
    void ConfirmSendChallenge();
    void ConfirmCompleteChallenge();
    /// <summary>
    /// ExtendsChallenge is the only flow action that returns a bool.
    /// </summary>
    bool ExtendsChallenge();
    void QueueLevelUpRewards(List<InventoryItem> aRewardItemList);
    void AcceptFakeChallenge();
}

/// <summary>
/// Its ready callback takes the same EChallengeErrorCode that OnChallengeReady carries.
/// </summary>
public interface IChallengeFlowHandler
{
    void OnHandleChallengeReady(EChallengeErrorCode aErrorCode);
    void OnHandleChallengeEnded();
}
