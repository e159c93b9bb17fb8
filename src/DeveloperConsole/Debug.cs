using ObreVik;
using ObreVik.Reflection;
using log4net;
using log4net.Appender;
using log4net.Config;
using log4net.Core;
using log4net.Layout;
using log4net.Repository;
using System;
using System.Reflection;
using UnityEngine;

using Object = System.Object;

namespace BelmeZa {

	/// <summary>Provides helper functions for the UnityEngine.Debug class and log4net.</summary>
	public sealed class Debug
	{
		/// <summary>
		/// Not readonly, because the public LoadConfig replaces the logger after a failed editor
		/// configuration.
		/// </summary>
		private static log4net.Core.ILogger s_Logger;
		private static readonly Type DECLARING_TYPE;

		/// <summary>
		/// The logger must exist before LoadConfig runs, because the failure paths in LoadConfig
		/// log through s_Logger.
		/// </summary>
		static Debug()
		{
			// This type is passed to every s_Logger.Log call as the stack boundary. log4net then
			// reports the caller of these wrappers as the location, not this class.
			DECLARING_TYPE = typeof(Debug);
			s_Logger = s_Logger ?? LogManager.GetLogger(typeof(Debug)).Logger;
			LoadConfig();
		}

		//Log4Net/Unity wrapper
		/// <summary>Pass-through value to <see cref="UnityEngine.Debug.developerConsoleVisible"/>.</summary>
		public static bool developerConsoleVisible { get { return UnityEngine.Debug.developerConsoleVisible; } set { UnityEngine.Debug.developerConsoleVisible = value; } }

		/// <summary>Pass-through value to <see cref="UnityEngine.Debug.isDebugBuild"/>.</summary>
		public static bool isDebugBuild { get { return UnityEngine.Debug.isDebugBuild; } }

		/// <summary>
		/// A null aConfig selects the default setup. If Init throws, the default setup runs, the
		/// logger is fetched again, and the exception is logged at Log4Net_Debug level. The
		/// exception is not rethrown.
		/// </summary>
		public static void LoadConfig(UnityEditorConfigurator aConfig)
		{
			if (aConfig != null) //Editor based configuration
			{
				try { aConfig.Init(); }
				catch (Exception aEx)
				{
					// This does nothing when the repository is already configured, so whatever
					// Init managed to configure before it threw is kept.
					DefaultLog4NetSetup();
					s_Logger = LogManager.GetLogger(typeof(Debug)).Logger;
					s_Logger.Log(DECLARING_TYPE, Level.Log4Net_Debug, "UnityEditorConfigurator.Init() has failed. See Unity's editor.log for details.", aEx);
				}
			}
			else DefaultLog4NetSetup(); //Default configuration
		}

		/// <summary>Loads configuration from various log providers (eg. Log4Net/Unity XML file, etc.)</summary>
		private static void LoadConfig()
		{
			bool lLoaded = false;
			// An exception from the custom setup is logged at Severe. lLoaded then stays false, so
			// the default setup still runs.
			try { lLoaded = CustomLogsSetup(); }
			catch (Exception aEx)
			{
				s_Logger.Log(DECLARING_TYPE, Level.Severe,
				                                        "ILogsConfig.Initialize() has failed. " +
				                                        "See Unity's editor.log for details.",
				                                        aEx);
			}

			if (!lLoaded) DefaultLog4NetSetup();
		}

		/// <summary>Try to find logs configuration from programmer source code.</summary>
		/// <returns>If loaded return true, otherwise false.</returns>
		private static bool CustomLogsSetup()
		{
			// The first type that carries LogsConfigAttribute and implements ILogsConfig wins.
			// Types that failed to load are skipped. Attributed types without the interface are
			// also skipped, and the search goes on. Which type is first depends on the order
			// returned by AvailableTypes.
			bool lResult = false;
			Type lType = null;
			foreach (TypeItem lItem in ReflectionUtil.AvailableTypes())
			{
				if (lItem.loaderException != null) continue;

				// inherit is false, so the attribute only counts when it sits on the class itself,
				// not on a base class.
				object[] lRes = lItem.type.GetCustomAttributes(typeof(LogsConfigAttribute), false);
				if (lRes != null && lRes.Length > 0)
				{
					// The interface is matched by its namespace-qualified name.
					if (lItem.type.GetInterface(typeof(ILogsConfig).ToString()) == null) continue; //Check interface

					lType = lItem.type;
					break;
				}
			}

			if (lType != null)
			{
				// The type needs a public parameterless constructor. Otherwise CreateInstance
				// throws, and LoadConfig logs the exception and falls back to the defaults.
				ILogsConfig lLogsCfg = Activator.CreateInstance(lType as Type) as ILogsConfig;
				lLogsCfg.Initialize();
				lResult = true;
			}
			return lResult;
		}

		/// <summary>Sets up default Log4Net configuration.</summary>
		private static void DefaultLog4NetSetup()
		{
			// The Configured check makes this idempotent. A repository already set up by a custom
			// config or by Init is left untouched.
			ILoggerRepository lRep = LogManager.GetRepository(typeof(Debug).GetAssembly());
			if (!lRep.Configured)
			{
				//Default log's format
				var lLayout = new PatternLayout()
				{
					ConversionPattern = "* %-4timestamp [%thread] %-5level %logger - %message%newline"
				};
				// log4net option handlers need ActivateOptions after their properties are set and
				// before first use.
				lLayout.ActivateOptions();
				var lAppenderUnity = new UnityDebugAppender()
				{
					Name = "DefaultUnityDebugAppender",
					Threshold = Level.All,
					Layout = lLayout
				};
				lAppenderUnity.ActivateOptions();

				//Developer console
				var lLayoutCPlus = new PatternLayout()
				{
					ConversionPattern = "* %-4timestamp [%thread] %-5level %logger - %message%newline"
				};
				lLayoutCPlus.ActivateOptions();
				// FixLocationInfo makes this appender copy the class, method, file, line and stack
				// frames into each console event.
				var lAppenderCPlus = new ConsolePlusAppender()
				{
					Name = "DefaultConsolePlusAppender",
					Threshold = Level.All,
					Layout = lLayoutCPlus,
					FixLocationInfo = true
				};
				lAppenderCPlus.ActivateOptions();

				// This attaches both appenders to the repository root and marks the repository as
				// configured, so later calls skip this block.
				BasicConfigurator.Configure(lRep,
				                            lAppenderUnity, lAppenderCPlus);

				// Logged only after Configure, so the message reaches both appenders.
				s_Logger.Log(DECLARING_TYPE, Level.Info, "Using default log4net configuration.", null);
			}
		}


		/// <summary>Pass to <see cref="UnityEngine.Debug.DrawLine(Vector3, Vector3, Color, float, bool)"/>.</summary>
		[System.Diagnostics.Conditional("LOG_ALL")]
		[System.Diagnostics.Conditional("LOG_DEBUG")]
		[System.Diagnostics.Conditional("LOG_INFO")]
		public static void DrawLine(Vector3 aStart, Vector3 aEnd, Color aColor, float aDuration, bool aDepthTest)
		{ UnityEngine.Debug.DrawLine(aStart, aEnd, aColor, aDuration, aDepthTest); }

		/// <summary>Pass to <see cref="UnityEngine.Debug.DrawLine(Vector3, Vector3, Color, float)"/>.</summary>
		[System.Diagnostics.Conditional("LOG_ALL")]
		[System.Diagnostics.Conditional("LOG_DEBUG")]
		[System.Diagnostics.Conditional("LOG_INFO")]
		public static void DrawLine(Vector3 aStart, Vector3 aEnd, Color aColor, float aDuration)
		{ UnityEngine.Debug.DrawLine(aStart, aEnd, aColor, aDuration); }

		/// <summary>Pass to <see cref="UnityEngine.Debug.DrawLine(Vector3, Vector3, Color)"/>.</summary>
		[System.Diagnostics.Conditional("LOG_ALL")]
		[System.Diagnostics.Conditional("LOG_DEBUG")]
		[System.Diagnostics.Conditional("LOG_INFO")]
		public static void DrawLine(Vector3 aStart, Vector3 aEnd, Color aColor)
		{ UnityEngine.Debug.DrawLine(aStart, aEnd, aColor); }

		/// <summary>Pass to <see cref="UnityEngine.Debug.DrawLine(Vector3, Vector3)"/>.</summary>
		[System.Diagnostics.Conditional("LOG_ALL")]
		[System.Diagnostics.Conditional("LOG_DEBUG")]
		[System.Diagnostics.Conditional("LOG_INFO")]
		public static void DrawLine(Vector3 aStart, Vector3 aEnd)
		{ UnityEngine.Debug.DrawLine(aStart, aEnd); }

		/// <summary>Pass to <see cref="UnityEngine.Debug.DrawRay(Vector3, Vector3, Color, float)"/>.</summary>
		[System.Diagnostics.Conditional("LOG_ALL")]
		[System.Diagnostics.Conditional("LOG_DEBUG")]
		[System.Diagnostics.Conditional("LOG_INFO")]
		public static void DrawRay(Vector3 aStart, Vector3 aDir, Color aColor, float aDuration)
		{ UnityEngine.Debug.DrawRay(aStart, aDir, aColor, aDuration); }

		/// <summary>Pass to <see cref="UnityEngine.Debug.DrawRay(Vector3, Vector3, Color)"/>.</summary>
		[System.Diagnostics.Conditional("LOG_ALL")]
		[System.Diagnostics.Conditional("LOG_DEBUG")]
		[System.Diagnostics.Conditional("LOG_INFO")]
		public static void DrawRay(Vector3 aStart, Vector3 aDir, Color aColor)
		{ UnityEngine.Debug.DrawRay(aStart, aDir, aColor); }

		/// <summary>Pass to <see cref="UnityEngine.Debug.DrawRay(Vector3, Vector3)"/>.</summary>
		[System.Diagnostics.Conditional("LOG_ALL")]
		[System.Diagnostics.Conditional("LOG_DEBUG")]
		[System.Diagnostics.Conditional("LOG_INFO")]
		public static void DrawRay(Vector3 aStart, Vector3 aDir)
		{ UnityEngine.Debug.DrawRay(aStart, aDir); }

		/// <summary>Pass to <see cref="UnityEngine.Debug.DrawRay(Vector3, Vector3, Color, float, bool)"/>.</summary>
		[System.Diagnostics.Conditional("LOG_ALL")]
		[System.Diagnostics.Conditional("LOG_DEBUG")]
		[System.Diagnostics.Conditional("LOG_INFO")]
		public static void DrawRay(Vector3 aStart, Vector3 aDir, Color aColor, float aDuration, bool aDepthTest)
		{ UnityEngine.Debug.DrawRay(aStart, aDir, aColor, aDuration, aDepthTest); }

		/// <summary>Logs a message in debug/development versions of the game.</summary>
		[System.Diagnostics.Conditional("LOG_ALL")]
		[System.Diagnostics.Conditional("LOG_DEBUG")]
		[System.Diagnostics.Conditional("LOG_INFO")]
		public static void Log(object aMessage)
		{ s_Logger.Log(DECLARING_TYPE, Level.Debug, aMessage, null); }

		/// <summary>Pass to <see cref="UnityEngine.Debug.Log(object,UnityEngine.Object)"/>. Logs a message in debug/development versions of the game. Allows an Unity context to be passed.</summary>
		[System.Diagnostics.Conditional("LOG_ALL")]
		[System.Diagnostics.Conditional("LOG_DEBUG")]
		[System.Diagnostics.Conditional("LOG_INFO")]
		public static void Log(object aMessage, UnityEngine.Object aContext)
		{ s_Logger.Log(DECLARING_TYPE, Level.Debug, new LogMessageWithContext(aMessage, aContext), null); }


		/// <summary>Logs a formatted error message in debug/development (all non-release, including the editor) versions of the game.</summary>
		[System.Diagnostics.Conditional("LOG_ALL")]
		[System.Diagnostics.Conditional("LOG_DEBUG")]
		[System.Diagnostics.Conditional("LOG_INFO")]
		[System.Diagnostics.Conditional("LOG_WARN")]
		[System.Diagnostics.Conditional("LOG_ERROR")]
		[System.Diagnostics.Conditional("LOG_FATAL")]
		public static void LogException(Exception aException)
		{ s_Logger.Log(DECLARING_TYPE, Level.Error, aException.Message, aException); }

		/// <summary>Same as LogException, but specify an Unity context.</summary>
		[System.Diagnostics.Conditional("LOG_ALL")]
		[System.Diagnostics.Conditional("LOG_DEBUG")]
		[System.Diagnostics.Conditional("LOG_INFO")]
		[System.Diagnostics.Conditional("LOG_WARN")]
		[System.Diagnostics.Conditional("LOG_ERROR")]
		[System.Diagnostics.Conditional("LOG_FATAL")]
		public static void LogException(Exception aException, UnityEngine.Object aContext)
		{ s_Logger.Log(DECLARING_TYPE, Level.Error, new LogMessageWithContext(aException.Message, aContext), aException); }


		/// <summary>Pass to <see cref="UnityEngine.Debug.LogWarning(object)"/> and log in WARN level. Logs a warning message in debug/development versions of the game.</summary>
		[System.Diagnostics.Conditional("LOG_ALL")]
		[System.Diagnostics.Conditional("LOG_DEBUG")]
		[System.Diagnostics.Conditional("LOG_INFO")]
		[System.Diagnostics.Conditional("LOG_WARN")]
		public static void LogWarning(object aMessage)
		{ s_Logger.Log(DECLARING_TYPE, Level.Warn, aMessage, null); }

		/// <summary>Pass to <see cref="UnityEngine.Debug.LogWarning(object,UnityEngine.Object)"/> and log in WARN level. Logs a warning message in debug/development versions of the game.</summary>
		[System.Diagnostics.Conditional("LOG_ALL")]
		[System.Diagnostics.Conditional("LOG_DEBUG")]
		[System.Diagnostics.Conditional("LOG_INFO")]
		[System.Diagnostics.Conditional("LOG_WARN")]
		public static void LogWarning(object aMessage, UnityEngine.Object aContext)
		{ s_Logger.Log(DECLARING_TYPE, Level.Warn, new LogMessageWithContext(aMessage, aContext), null); }


		/// <summary>Pass to <see cref="UnityEngine.Debug.LogError(object)"/>. Allows an error message to be logged without halting the game.</summary>
		[System.Diagnostics.Conditional("LOG_ALL")]
		[System.Diagnostics.Conditional("LOG_DEBUG")]
		[System.Diagnostics.Conditional("LOG_INFO")]
		[System.Diagnostics.Conditional("LOG_WARN")]
		[System.Diagnostics.Conditional("LOG_ERROR")]
		[System.Diagnostics.Conditional("LOG_FATAL")]
		public static void LogError(object aMessage)
		{ s_Logger.Log(DECLARING_TYPE, Level.Error, aMessage, null); }

		/// <summary>Pass to <see cref="UnityEngine.Debug.LogError(object, UnityEngine.Object)"/>. Same as <see cref="LogError(object)"/>, except allows an Unity context to the passed.</summary>
		[System.Diagnostics.Conditional("LOG_ALL")]
		[System.Diagnostics.Conditional("LOG_DEBUG")]
		[System.Diagnostics.Conditional("LOG_INFO")]
		[System.Diagnostics.Conditional("LOG_WARN")]
		[System.Diagnostics.Conditional("LOG_ERROR")]
		[System.Diagnostics.Conditional("LOG_FATAL")]
		public static void LogError(object aMessage, UnityEngine.Object aContext)
		{ s_Logger.Log(DECLARING_TYPE, Level.Error, new LogMessageWithContext(aMessage, aContext), null); }


		/// <summary>Pass to <see cref="UnityEngine.Debug.Break()"/>.</summary>
		[System.Diagnostics.Conditional("LOG_ALL")]
		[System.Diagnostics.Conditional("LOG_DEBUG")]
		[System.Diagnostics.Conditional("LOG_INFO")]
		public static void Break()
		{ UnityEngine.Debug.Break(); }

		/// <summary>Pass to <see cref="UnityEngine.Debug.ClearDeveloperConsole()"/>.</summary>
		[System.Diagnostics.Conditional("LOG_ALL")]
		[System.Diagnostics.Conditional("LOG_DEBUG")]
		[System.Diagnostics.Conditional("LOG_INFO")]
		public static void ClearDeveloperConsole()
		{ UnityEngine.Debug.ClearDeveloperConsole(); }


		//Log4Net wrapper:
		/**
		 * @section Log4NetGetLogger Log4Net GetLogger functions
		 * Those static methods simplify access to <see cref="ILog"/> instances.
		 */

		/**
		 * Gets a logger from the repository of the assembly holding this class.
		 */
		public static LogWrapper GetLogger(string aName)
		{
			// Uses the repository of the assembly that holds Debug, which is the one
			// DefaultLog4NetSetup configures.
			return new LogWrapper(LogManager.GetLogger(typeof(Debug).GetAssembly(), aName));
		}
		public static LogWrapper GetLogger(string aRepository, string aName)
		{
			return new LogWrapper(LogManager.GetLogger(aRepository, aName));
		}
		public static LogWrapper GetLogger(Assembly aRepositoryAssembly, string aName)
		{
			return new LogWrapper(LogManager.GetLogger(aRepositoryAssembly, aName));
		}
		//Convenience methods (classnames as strings were replace by types for convenience)
		public static LogWrapper GetLogger(Type aType)
		{
			return new LogWrapper(LogManager.GetLogger(aType));
		}
		public static LogWrapper GetLogger(string aRepository, Type aType)
		{
			return new LogWrapper(LogManager.GetLogger(aRepository, aType));
		}
		public static LogWrapper GetLogger(Assembly aRepositoryAssembly, Type aType)
		{
			return new LogWrapper(LogManager.GetLogger(aRepositoryAssembly, aType));
		}



		/// <summary>Internal usage only! Returns a default logger.</summary>
		public static InternalLogWrapper GetInternalLogger(string aName)
		{
			// Same lookups as GetLogger, but the result is wrapped in a DefaultLogWrapper instead
			// of a LogWrapper.
			return new DefaultLogWrapper(LogManager.GetLogger(aName));
		}
		public static InternalLogWrapper GetInternalLogger(string aRepository, string aName)
		{
			return new DefaultLogWrapper(LogManager.GetLogger(aRepository, aName));
		}
		public static InternalLogWrapper GetInternalLogger(Assembly aRepositoryAssembly, string aName)
		{
			return new DefaultLogWrapper(LogManager.GetLogger(aRepositoryAssembly, aName));
		}
		//Convenience methods (classnames as strings were replace by types for convenience)
		public static InternalLogWrapper GetInternalLogger(Type aType)
		{
			return new DefaultLogWrapper(LogManager.GetLogger(aType));
		}
		public static InternalLogWrapper GetInternalLogger(string aRepository, Type aType)
		{
			return new DefaultLogWrapper(LogManager.GetLogger(aRepository, aType));
		}
		public static InternalLogWrapper GetInternalLogger(Assembly aRepositoryAssembly, Type aType)
		{
			return new DefaultLogWrapper(LogManager.GetLogger(aRepositoryAssembly, aType));
		}

		/// <summary>
		/// Generate a logger name that can be used to call one of any <c>GetLogger()</c> static variants:
		/// <br/>
		/// <code>
		/// AssemblyName.TypeName.Additional
		/// </code>
		/// </summary>
		public static string GenerateLoggerName(Type aType, string aName = "")
		{
			// Example: type Foo in assembly Game with aName "Net" gives "Game.Foo.Net", and a null
			// or empty aName gives "Game.Foo". Type.Name is used, so the namespace never appears.
			String lAssemblyName = "";
			try { lAssemblyName = aType.GetAssembly().GetName().Name + "."; }
			catch { lAssemblyName = ""; } //Fail, go with Type only prefix
			return lAssemblyName + aType.Name + (String.IsNullOrEmpty(aName) ? String.Empty : "." + aName);
		}

	}
}
