/// <summary>
/// Carries the weekly winner's and the current user's leaderboard details, each with ids, level,
/// name, score and prize amount, plus the user's rank, which may be null, and the user's trophy
/// category; it opens as WeeklyBlastRewardPopupScreenNew.
/// </summary>
public class LeaderboardRewardPopupData : AbstractPopupData
{        
        public string winnerFacebookId;
        public long winnerUserId;
        public string winnerLevel;
        public string winnerName;
        public int winnerScore;
        public int winnerPriceAmount;


        public string userFacebookId;
        public long userUserId;
        public int userLevel;
        public long? userRank;
        public string userName;
        public int userScore;
        public int userPriceAmount;

        public int userCategoryTrophy;

        public override EScreens.Popup GetPopupType()
        {
            return EScreens.Popup.WeeklyBlastRewardPopupScreenNew;
        }
    }
