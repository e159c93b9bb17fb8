namespace allalor.common.log
{
	/// <summary>
	/// The levels of a log message, from the least to the most severe: Log writes the messages at or above Log.Level.
	/// </summary>
	public enum LogLevel
	{
		TRACE,
		DEBUG,
		INFO,
		WARNING,
		ERROR,
		FATAL
	}
}
