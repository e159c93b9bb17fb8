/// <summary>
/// Byte-backed ad states: DEFAULT is 0, and COMPLETE is last at 5.
/// </summary>
public enum EAdStatusCode : byte
{
    DEFAULT,
    PRELOADING,
    READY,
    FAILED_TO_LOAD,
    PLAYING,
    COMPLETE
}
