/// <summary>
/// Byte-backed ad result code; Success, with value 0, is its only member.
/// </summary>
public enum EAdErrorCode : byte
{
	Success,
}
