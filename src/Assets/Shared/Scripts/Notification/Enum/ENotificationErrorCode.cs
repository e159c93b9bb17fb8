/// <summary>
/// Byte-backed notification result; Success, with value 0, is its only member.
/// </summary>
public enum ENotificationErrorCode : byte
{
    Success
}
