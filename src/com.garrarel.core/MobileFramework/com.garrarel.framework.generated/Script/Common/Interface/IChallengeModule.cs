/*
 * Challenge operations: each void request reports back through an event whose first argument is an
 * EChallengeErrorCode, and listeners check that code before using the rest of the payload.
 * ChallengeEntryList and GetChallengeById hold the entries, and ChallengeFlowController reaches
 * the flow layer.
 */
using System;
using System.Collections.Generic;

public interface IChallengeModule
{
    event Action<EChallengeErrorCode> OnUserChallengesFetched;
    event Action<EChallengeErrorCode> OnChallengeSent;
    event Action<EChallengeErrorCode, List<InventoryItem>> OnChallengeComplete;
    event Action<EChallengeErrorCode, List<InventoryItem>> OnChallengeRewardsClaimed;
    event Action<EChallengeErrorCode, int, int> OnChallengeResultsFetched;
    event Action<EChallengeErrorCode, IOpponent> OnRandomOpponentFound;
    event Action<EChallengeErrorCode> OnChallengeForfeited;
    event Action<EChallengeErrorCode> OnChallengeExtended;
    event Action<EChallengeErrorCode, ChallengeEntry> OnChallengeDeleted;
    event Action<EChallengeErrorCode> OnChallengeCanceled;
    event Action<EChallengeErrorCode> OnChallengePurchase;

    IChallengeFlowController ChallengeFlowController { get; }

    List<ChallengeEntry> ChallengeEntryList { get; }
    void FetchUserChallenges();

    /// <summary>
    /// Complete, claim, forfeit and delete-or-hide each accept either the challenge object or its
    /// int id; the id form of CompleteChallenge also needs the user's score.
    /// </summary>
    void SendChallenge(AbstractChallenge aPendingChallenge);
    void SendFriendChallenge(FriendChallenge aPendingChallenge);
    void SendRandomChallenge(RandomChallenge aPendingChallenge);
    void CompleteChallenge(AbstractChallenge aChallenge);
    void CompleteChallenge(int aChallengeId, int aUserScore);
    /// <summary>
    /// Four purchase calls split random and friend challenges by sending versus responding.
    /// </summary>
    void ChallengeRandomPurchase();
    void ChallengeRandomResponsePurchase();
    void ChallengeFriendPurchase();
    void ChallengeFriendResponsePurchase();
    void ClaimChallengeRewards(AbstractChallenge aChallenge);
    void ClaimChallengeRewards(int aChallengeId);
    void GetChallengeResults(int aChallengeId, bool isSender, int userScore);
    /// <summary>
    /// aForcedUserId defaults to -1 when no specific opponent id is passed.
    /// </summary>
    void FetchRandomOpponent(long aForcedUserId = -1);
    void ForfeitChallenge(AbstractChallenge aChallenge);
    void ForfeitChallenge(int aChallengeId);
    void ExtendsChallenge(AbstractChallenge aChallenge);
    void DeleteOrHideChallenge(AbstractChallenge aChallenge);
    void DeleteOrHideChallenge(int aChallengeId);
    void CancelChallenge();

    ChallengeEntry GetChallengeById(int aChallengeId);
    int CreateRandomSeed();
}
