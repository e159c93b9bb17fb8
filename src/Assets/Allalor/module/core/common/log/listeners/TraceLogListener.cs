/*
 * Listener whose Write ignores every message, whatever its level.
 */
namespace allalor.common.log.listeners
{
	public class TraceLogListener : LogListener
	{
		public override void Write (string message, LogLevel level)
		{
		}
	}
}
