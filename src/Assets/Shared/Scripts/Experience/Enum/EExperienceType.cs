/// <summary>
/// Byte-backed experience kind with a single member, Level, at 0.
/// </summary>
public enum EExperienceType : byte
{
	Level
}
