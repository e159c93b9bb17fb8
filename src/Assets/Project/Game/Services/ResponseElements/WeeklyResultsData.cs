/*
 * Weekly statistics that FullSerializer reads from the weeklyResults object of the profile reply,
 * with each field mapped by its fsProperty key. The best and worst matches are nested RivalData
 * objects.
 */
using FullSerializer;

public class WeeklyResultsData : AbstractServerData
{
    [fsProperty("gamesPlayed")]
    public int GamesPlayed;
    
    [fsProperty("gamesWon")]
    public int GamesWon;
    
    /// <summary>
    /// The C# name HighScore differs from the JSON key highestScore, so a search by either name
    /// alone misses the other.
    /// </summary>
    [fsProperty("highestScore")]
    public int HighScore;
    
    [fsProperty("highScoreRanking")]
    public int HighScoreRanking;
    
    [fsProperty("favouritePupItemId")]
    public int FavouritePupItemId;
    
    [fsProperty("totalSingleSlingos")]
    public int TotalSingleSlingos;
    
    [fsProperty("totalDoubleSlingos")]
    public int TotalDoubleSlingos;
    
    [fsProperty("totalTripleSlingos")]
    public int TotalTripleSlingos;
    
    [fsProperty("totalQuadSlingos")]
    public int TotalQuadSlingos;
    
    /// <summary>
    /// TotalSlingos is read as its own key and is not summed from the four counts above.
    /// </summary>
    [fsProperty("totalSlingos")]
    public int TotalSlingos;
    
    [fsProperty("totalBlastTiles")]
    public int TotalBlastTiles;
    
    [fsProperty("totalBlastChains")]
    public int TotalBlastChains;
    
    [fsProperty("bestMatch")]
    public RivalData BestMatch;
    
    [fsProperty("worstMatch")]
    public RivalData WorstMatch;
}
