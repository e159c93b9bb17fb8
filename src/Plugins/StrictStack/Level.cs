namespace BelmeZa.L4N
{
	namespace Core
	{
		/// <summary>
		/// Names of log4net levels as string constants, listed from Off, the highest rank, down to
		/// All, the lowest. These are only names: they are not log4net.Core.Level instances and
		/// carry no rank value. Because they are const, each value is copied into calling
		/// assemblies at compile time, so changing one requires rebuilding those callers. Code that
		/// imports both this namespace and log4net.Core must qualify Level to tell the two types
		/// apart.
		/// </summary>
		public class Level
		{

			/// <summary>
			/// Turn off logging.
			/// </summary>
			/// <remarks>
			/// <para>
			/// The OFF has the highest possible rank and is intended to turn off logging. 
			/// </para>
			/// </remarks>
			public const string Off = "OFF";

			/// <summary>
			/// The <c>Log4Net_Debug</c> Level designates fine-grained informational
			/// events that are most useful to log4net debugging.
			/// </summary>
			public const string Log4Net_Debug = "log4net:DEBUG";
			
			/// <summary>
			/// Emergency situations. (<see cref="F:log4net.Core.Level.Fatal"/>)
			/// </summary>
			/// <remarks>
			/// <para>
			/// This level is different from <see cref="F:log4net.Core.Level.Fatal"/>.
			/// </para>
			/// </remarks>
			public const string Emergency = "EMERGENCY";
			
			/// <summary>
			/// Very severe error events that will presumably lead the application to abort.
			/// </summary>
			public const string Fatal = "FATAL";
			
			/// <summary>
			/// Take immediate action.
			/// </summary>
			/// <remarks>
			/// <para>
			/// This level is different from <see cref="F:log4net.Core.Level.Fatal"/>.
			/// </para>
			/// </remarks>
			public const string Alert = "ALERT";
			
			/// <summary>
			/// Critical condition. (<see cref="F:log4net.Core.Level.Fatal"/>)
			/// </summary>
			/// <remarks>
			/// <para>
			/// This level is different from <see cref="F:log4net.Core.Level.Fatal"/>.
			/// </para>
			/// </remarks>
			public const string Critical = "CRITICAL";
			
			/// <summary>
			/// System is unusable. (<see cref="F:log4net.Core.Level.Fatal"/>)
			/// </summary>
			/// <remarks>
			/// <para>
			/// This level is different from <see cref="F:log4net.Core.Level.Fatal"/>.
			/// </para>
			/// </remarks>
			public const string Severe = "SEVERE";
			
			/// <summary>
			/// Error events that might still allow the application to continue running.
			/// </summary>
			public const string Error = "ERROR";
			
			/// <summary>
			/// Designates potentially harmful situations.
			/// </summary>
			public const string Warn = "WARN";
			
			/// <summary>
			/// Significant event that may require attention. (<see cref="F:log4net.Core.Level.Warn"/>)
			/// </summary>
			/// <remarks>
			/// <para>
			/// This level is different from <see cref="F:log4net.Core.Level.Warn"/>.
			/// </para>
			/// </remarks>
			public const string Notice = "NOTICE";
			
			/// <summary>
			/// Designates informational messages that highlight the progress of the application at coarse-grained level.
			/// </summary>
			public const string Info = "INFO";
			
			/// <summary>
			/// Designates fine-grained informational events that are most useful to debug an application.
			/// </summary>
			public const string Debug = "DEBUG";
			
			/// <summary>
			/// Fine debug message. (<see cref="F:log4net.Core.Level.Debug"/>)
			/// </summary>
			/// <remarks>
			/// <para>
			/// This level is different from <see cref="F:log4net.Core.Level.Debug"/>.
			/// </para>
			/// </remarks>
			public const string Fine = "FINE";
			
			/// <summary>
			/// Finest debug message. (<see cref="F:log4net.Core.Level.Debug"/>)
			/// </summary>
			/// <remarks>
			/// <para>
			/// This level is different from <see cref="F: log4net.Core.Level.Debug"/>.
			/// </para>
			/// </remarks>
			public const string Trace = "TRACE";
			
			/// <summary>
			/// Finer debug message. (<see cref="F: log4net.Core.Level.Debug"/>)
			/// </summary>
			/// <remarks>
			/// <para>
			/// This level is different from <see cref="F: log4net.Core.Level.Debug"/>.
			/// </para>
			/// </remarks>
			public const string Finer = "FINER";
			
			/// <summary>
			/// More detailed logging than debug. (<see cref="F: log4net.Core.Level.Debug"/>)
			/// </summary>
			/// <remarks>
			/// <para>
			/// This level is different from <see cref="F: log4net.Core.Level.Debug"/>.
			/// </para>
			/// </remarks>
			public const string Verbose = "VERBOSE";
			
			/// <summary>
			/// Finest logging. (<see cref="F: log4net.Core.Level.Debug"/>)
			/// </summary>
			/// <remarks>
			/// <para>
			/// This level is different from <see cref="F: log4net.Core.Level.Debug"/>.
			/// </para>
			/// </remarks>
			public const string Finest = "FINEST";
		
			/// <summary>
			/// The <c>All</c> has the lowest possible rank and is intended to turn on all logging.
			/// </summary>
			public const string All = "ALL";
		}
	}
}
