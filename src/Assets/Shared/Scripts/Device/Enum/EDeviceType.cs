/// <summary>
/// Byte-backed platform kind; Unknown is 0 and therefore the default value.
/// </summary>
public enum EDeviceType : byte
{
	Unknown,
	iOS,
	Android
}
