/// <summary>
/// Lobby screen modes: DEFAULT (0) and FIRST_PLAY (1).
/// </summary>
public enum ELobbyScreenState
{
    DEFAULT,
    FIRST_PLAY
}
