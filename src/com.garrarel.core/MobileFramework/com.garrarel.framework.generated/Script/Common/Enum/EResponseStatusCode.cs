/// <summary>
/// Used to give behaviour of the response's origine.
/// </summary>
public enum EResponseStatusCode
{

    // TOPPRIORITY : KEEP COMMENTS FOR CODE GENERATION
    // TOPPRIORITY : DON'T EVER CHANGE THE VALUES OF THE ENTRIES

    Success = 0,

    /// <summary>
    /// Codes are grouped by area in blocks of thousands, so a new auth code takes the next free
    /// value in the 1000 block.
    /// </summary>
    AuthFacebookFailedToRetrieveInfo = 1000,
    AuthEmailAlreadyExist = 1001,
    AuthEmailAndPasswordDoesntMatch = 1002,
    AuthEmailDoesntExist = 1003,
    AuthPleaseSetPassword = 1004,
    AuthNeedPasswordReset = 1005,
    AuthInvalidEmailFormat = 1006,
    AuthFacebookAccountAlreadyExists = 1007,

    /// <summary>
    /// Rewards use the 2000 block; inventory uses 3000 and challenges use 4000 in the same way.
    /// </summary>
    RewardsDailyAlreadyRedeemedToday = 2000,

    InventoryNotFound = 3000,

    ChallengeAlreadyCompleted = 4000,
    ChallengeRewardAlreadyClaimed = 4001,
    ChallengeUnauthorizedToClaimReward = 4002,
    ChallengeUnauthorizedToModifyChallenge = 4003,
    ChallengeCannotSendAChallengeToYourself = 4004,
    ChallengeReceiverCouldntBeFound = 4005,
    ChallengeCannotChallengeYourself = 4006,
    ChallengeNotCompleted = 4007,
    ChallengeRewardNotClaimed = 4008,
    ChallengeDoesntExistsAnymore = 4009,

    /// <summary>
    /// Purchase codes span two blocks: 5000s for iOS receipt checks and 6000s for in-game coin and
    /// product-id failures.
    /// </summary>
    PurchaseIOSMalformedReceipt = 5000,
    PurchaseIOSReceiptAuthenticationFailed = 5001,
    PurchaseIOSFailedToConnectToAppleServer = 5002,
    PurchaseIOSUnexpectedErrorCodeFromApple = 5003,
    PurchaseIngameNotEnoughCoin = 6000,
    PurchaseInvalidProductId = 6001,

    NoPowerUpLeft = 7000,
    ItemNotAPowerUp = 7001,

    MergeSameEmail = 8000,
    MergeDifferentEmail = 8001,
    MergeProfileNotBlank = 8002,

    ResetPasswordFailed = 9000,

    /// <summary>
    /// No codes are defined in the 10000 or 11000 blocks; campaign codes start at 12000.
    /// </summary>
    CampaignIdRequired = 12000,
    CampaignDoesNotExist = 12001,
    CampaignExpired = 12002,
    CampaignAlreadyClaimed = 12003,

    /// <summary>
    /// Ad and incentive codes share the 13000 block, with incentive codes starting at 13010.
    /// </summary>
    RewardAdDailyLimitReached = 13001,

    IncentiveInvitationOverMaxNum = 13010,
    IncentiveInvitationEmpty = 13011,
    IncentiveInvitationDataProcessError = 13012,
}
