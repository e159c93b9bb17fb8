/// <summary>
/// Byte-sized time result: Success is 0 and ServerTimeNotFetched is 1.
/// </summary>
public enum ETimeErrorCode : byte
{
    Success = 0,

    ServerTimeNotFetched,
}
