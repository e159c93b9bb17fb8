/// <summary>
/// Byte-backed cell status: Clear 0 (the default), Daubed 1 and Blocked 2.
/// </summary>
public enum EGridCaseStatus : byte
{
    Clear = 0,
    Daubed,
    Blocked,
}
