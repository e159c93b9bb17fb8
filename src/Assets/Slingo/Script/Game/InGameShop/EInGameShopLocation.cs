/// <summary>
/// Shop locations: MatchScreen (0) and MatchSettingsScreen (1).
/// </summary>
public enum EInGameShopLocation
{
    MatchScreen,
    MatchSettingsScreen
}
