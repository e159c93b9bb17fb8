/*
 * Base for log sinks: subclasses implement Write, and the finalizer calls Dispose.
 */
namespace allalor.common.log.listeners
{
	using System;
	
	public abstract class LogListener : IDisposable
	{
		public abstract void Write (string message, LogLevel level);
		
		public virtual void Dispose ()
		{
			GC.SuppressFinalize (this);
		}
		
		~LogListener()
		{
			Dispose ();
		}
	}
}
