/// <summary>
/// Byte-backed AdMob request kinds: None is 0, and the rest run 1 to 4.
/// </summary>
public enum EAdMobRequestType : byte
{
	None,
	MainMenu,
	ChallengeSent,
	ChallengeReceive,
	DailyRewardClaim,
}
