namespace BelmeZa
{
	/// <summary>
	/// Log levels in order of severity, as indices (Debug is 0).
	/// </summary>
	public enum LevelIndices
	{
		Debug,
		Info,
		Warn,
		Error,
		Fatal,
	}
}
