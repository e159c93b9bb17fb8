/// <summary>
/// Match settings screen modes: DEFAULT (0) and FIRST_PLAY (1).
/// </summary>
public enum EMatchSettingsScreenState
{
    DEFAULT,
    FIRST_PLAY,
}
