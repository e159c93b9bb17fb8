/// <summary>
/// Weekly statistics for the stats popup: player name, game counts, high score with optional
/// ranking, favourite power-up id, slingo and blast totals, and best and worst rivals, plus its
/// popup type.
/// </summary>
public class WeeklyStatsPopupData : AbstractPopupData
{
	public string			PlayerName;
	public int				GamesPlayed;
	public int				GamesWon;
	public int				HighScore;
	public long?			HighScoreRanking;
	public int				FavouritePupItemId;
	public int				TotalSingleSlingos;
	public int				TotalDoubleSlingos;
	public int				TotalTripleSlingos;
	public int				TotalQuadSlingos;
	public int				TotalSlingos;
	public int				TotalBlastTiles;
	public int				TotalBlastChains;
	public RivalData		BestMatch;
	public RivalData		WorstMatch;

	public WeeklyStatsPopupData() : base()
	{
	}

    public override EScreens.Popup GetPopupType()
    {
        return EScreens.Popup.WeeklyStatsPopup;
    }
}
