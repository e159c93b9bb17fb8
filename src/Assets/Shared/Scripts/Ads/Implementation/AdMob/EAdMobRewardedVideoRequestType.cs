/// <summary>
/// Byte-backed rewarded-video request kind with one member, RewardedGameStart, valued 0.
/// </summary>
public enum EAdMobRewardedVideoRequestType : byte
{
	RewardedGameStart,
}
