/// <summary>
/// How-to-play screen modes: DEFAULT (0) and TUTORIAL (1).
/// </summary>
public enum EHowToPlayScreenState
{
    DEFAULT,
    TUTORIAL,
}
