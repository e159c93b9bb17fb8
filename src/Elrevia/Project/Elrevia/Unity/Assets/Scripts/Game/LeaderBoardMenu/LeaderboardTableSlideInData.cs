/*
 * Carries which of four leaderboard scopes a table slide-in shows, and maps itself to the
 * leaderboard table slide-in screen.
 */
using UnityEngine;

public class LeaderboardTableSlideInData : AbstractSlideInData
{
	public enum LeaderboardType : byte {
		Friend,
		Region,
		Country,
		World
	};

	private LeaderboardType mLeaderboardType;

	public override EScreens.SlideInContent GetSlideInType ()
	{
		return EScreens.SlideInContent.LeaderboardTableScreen;
	}
	
	public LeaderboardType Type
	{
		get { return mLeaderboardType; }
		set { mLeaderboardType = value; }
	}
}
