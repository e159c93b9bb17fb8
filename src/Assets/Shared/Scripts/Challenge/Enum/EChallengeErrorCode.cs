/// <summary>
/// Byte-backed challenge results, from Success at 0 up to NotEnoughFounds at 14, in declaration
/// order.
/// </summary>
public enum EChallengeErrorCode : byte
{
	Success,
	ChallengeRequestFailed,
	ChallengePurchaseFailed,
	Cancelled,
	ChallengeEntryNotFetched,
	InvalidChallenge,
	FriendChallengeNotSent,
	RandomChallengeNotSent,
	ChallengeNotCompleted,
	ChallengeRewardsNotClaimed,
	ChallengeNotForfeited,
	ChallengeNotDeleted,
	ChallengeNotCanceled,
	PermissionsNotGranted,
	NotEnoughFounds
}
