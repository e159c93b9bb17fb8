namespace BelmeZa
{
	/// <summary>
	/// Log levels as serialized values; each equals the Value of the log4net level of the same name.
	/// Undefined is the value of a level left unset.
	/// </summary>
	public enum LevelValues
	{
		Undefined = 0,
		All = int.MinValue,
		Debug = 30000,
		Info = 40000,
		Warn = 60000,
		Error = 70000,
		Fatal = 110000,
		Off = int.MaxValue,
	}
}
