/// <summary>
/// Byte-backed profile results, from Success at 0 through DailyRewardRequestFailed at 3.
/// </summary>
public enum EProfileErrorCode : byte
{
	Success,
	UserProfileNotFetched,
	DailyRewardAlreadyClaim,
	DailyRewardRequestFailed,
}
