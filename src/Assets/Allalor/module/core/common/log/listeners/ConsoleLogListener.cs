/*
 * Writes every message to standard output, whatever its level.
 */
namespace allalor.common.log.listeners
{
	using System;
	
	public class ConsoleLogListener : LogListener
	{
		public override void Write (string message, LogLevel level)
		{
			Console.WriteLine (message);
		}
	}
}
