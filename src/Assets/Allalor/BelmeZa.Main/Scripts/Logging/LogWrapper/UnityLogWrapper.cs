using System;
using UnityEngine;
using Object = UnityEngine.Object;

namespace BelmeZa {
	/// <summary>
	/// Log wrapper that writes formatted messages to the Unity console
	/// </summary>
	public class UnityLogWrapper : InternalLogWrapper {

		/// <summary>
		/// Define the TYPE used in the DeclaringType
		/// </summary>
		private static readonly Type DECLARING_TYPE = typeof(UnityLogWrapper);

		/// <summary>
		/// Define the string name that represents DECLARING_TYPE
		/// </summary>
		private static readonly string mDeclaringTypeName;

		/// <summary>
		/// This message layout will apply to this log wrapper only.
		/// To use, simply use string.format with LoggerName, LogUtils.GetStackFrameLocation(mDeclaringTypeName), and your message
		/// </summary>
		private const string MESSAGE_LAYOUT = "{0,-5} {1} [{2}] {3}";

		/// <summary>
		/// Similar to MESSAGE_LAYOUT, only with exception message under the log
		/// </summary>
		private const string MESSAGE_LAYOUT_WITH_EXCEPTION = "{0,-5} {1} [{2}] {3}\n{4}";

		/// <summary>
		/// Logger name.
		/// Get this name to be inserted in your log message
		/// </summary>
		private readonly string m_LoggerName;

		/// <summary>
		/// Runs once before the first use of the type, so every wrapper shares the name
		/// "UnityLogWrapper". The formatting methods pass it to LogUtils, which currently ignores
		/// it.
		/// </summary>
		static UnityLogWrapper() {
			mDeclaringTypeName = DECLARING_TYPE.Name;
		}

		public UnityLogWrapper(string aName) {
			// This name fills slot {1} of every line. A null name prints as empty text, because
			// string.Format renders null arguments that way.
			m_LoggerName = aName;
		}

		/// <summary>
		/// Append Debug Message
		/// </summary>
		/// <param name="aMessage"></param>
		public override void Debug(object aMessage) {                    
			// Layout example: "{0,-5}" left-aligns the level in five characters. "INFO" becomes
			// "INFO " and "DEBUG" fills the width exactly, so names line up. With the location
			// empty, a call prints "DEBUG MyLogger [] hello". A null aMessage leaves the last slot
			// empty.
			UnityEngine.Debug.Log(string.Format(MESSAGE_LAYOUT, "DEBUG", m_LoggerName, LogUtils.GetStackFrameLocation(mDeclaringTypeName), aMessage));
		}

		/// <summary>
		/// Append Debug Message with Exception
		/// </summary>
		/// <param name="aMessage"></param>
		/// <param name="aException"></param>
		public override void Debug(object aMessage, Exception aException) {
			// The exception goes on its own line after the message and is printed through its
			// ToString. A null aException leaves that second line empty.
			UnityEngine.Debug.Log(string.Format(MESSAGE_LAYOUT_WITH_EXCEPTION, "DEBUG", m_LoggerName, LogUtils.GetStackFrameLocation(mDeclaringTypeName), aMessage, aException));
		}

		/// <summary>
		/// Write a message using aFormat and aArgs for debug logs
		/// </summary>
		/// <param name="aFormat"></param>
		/// <param name="aArgs"></param>
		public override void DebugFormat(string aFormat, params object[] aArgs) {
			// The caller's format is applied first, and the result is passed as an argument to the
			// outer layout. Braces in the finished text are therefore not read again as
			// placeholders. A malformed aFormat, or a placeholder index past the supplied
			// arguments, throws FormatException and nothing is logged. A null aArgs array throws
			// ArgumentNullException.
			UnityEngine.Debug.Log(string.Format(MESSAGE_LAYOUT, "DEBUG", m_LoggerName, LogUtils.GetStackFrameLocation(mDeclaringTypeName), string.Format(aFormat, aArgs)));
		}

		/// <summary>
		/// Write a message using aFormat and aArg0 for debug logs
		/// </summary>
		/// <param name="aFormat"></param>
        /// <param name="aArg0"></param>
		public override void DebugFormat(string aFormat, object aArg0) {
			// The one-, two- and three-argument overloads avoid allocating a params array. They
			// format exactly like the params version.
			UnityEngine.Debug.Log(string.Format(MESSAGE_LAYOUT, "DEBUG", m_LoggerName, LogUtils.GetStackFrameLocation(mDeclaringTypeName), string.Format(aFormat, aArg0)));
		}

		public override void DebugFormat(string aFormat, object aArg0, object aArg1) {
			UnityEngine.Debug.Log(string.Format(MESSAGE_LAYOUT, "DEBUG", m_LoggerName, LogUtils.GetStackFrameLocation(mDeclaringTypeName), string.Format(aFormat, aArg0, aArg1)));
		}

		public override void DebugFormat(string aFormat, object aArg0, object aArg1, object aArg2) {
			UnityEngine.Debug.Log(string.Format(MESSAGE_LAYOUT, "DEBUG", m_LoggerName, LogUtils.GetStackFrameLocation(mDeclaringTypeName), string.Format(aFormat, aArg0, aArg1, aArg2)));
		}

		public override void DebugFormat(IFormatProvider aProvider, string aFormat, params object[] aArgs) {
			// aProvider affects only the caller's message. The level, logger name and layout are
			// formatted with the current culture.
			UnityEngine.Debug.Log(string.Format(MESSAGE_LAYOUT, "DEBUG", m_LoggerName, LogUtils.GetStackFrameLocation(mDeclaringTypeName), string.Format(aProvider, aFormat, aArgs)));
		}

        /// <summary>
        /// Append Debug Message with a context object
        /// </summary>
        /// <param name="aMessage"></param>
        /// <param name="context"></param>
        public override void Debug(object aMessage, Object context) {
            // The wrapper turns into its Message text alone when the layout formats it. The
            // context object is not passed as Unity's context argument to Debug.Log.
            UnityEngine.Debug.Log(string.Format(MESSAGE_LAYOUT, "DEBUG", m_LoggerName, LogUtils.GetStackFrameLocation(mDeclaringTypeName), new LogMessageWithContext(aMessage, context)));
        }

        /// <summary>
        /// Append Debug Message with Exception
        /// </summary>
        /// <param name="aMessage"></param>
        /// <param name="context"></param>
        /// <param name="aException"></param>
        public override void Debug(object aMessage, Object context, Exception aException) {
            // Same as the exception overload above, with the message taken from the wrapper's
            // Message only.
            UnityEngine.Debug.Log(string.Format(MESSAGE_LAYOUT_WITH_EXCEPTION, "DEBUG", m_LoggerName, LogUtils.GetStackFrameLocation(mDeclaringTypeName), new LogMessageWithContext(aMessage, context), aException));
        }

		/// <summary>
		/// Append Info Message
		/// </summary>
		/// <param name="aMessage"></param>
		public override void Info(object aMessage) {
			// Debug and Info both go to Debug.Log. In the console they differ only by the level
			// prefix.
			UnityEngine.Debug.Log(string.Format(MESSAGE_LAYOUT, "INFO", m_LoggerName, LogUtils.GetStackFrameLocation(mDeclaringTypeName), aMessage));
		}

		/// <summary>
		/// Append Info Message with Exception
		/// </summary>
		/// <param name="aMessage"></param>
		/// <param name="aException"></param>
		public override void Info(object aMessage, Exception aException) {
			UnityEngine.Debug.Log(string.Format(MESSAGE_LAYOUT_WITH_EXCEPTION, "INFO", m_LoggerName, LogUtils.GetStackFrameLocation(mDeclaringTypeName), aMessage, aException));
		}

		/// <summary>
		/// Write a message using aFormat and aArgs for info logs
		/// </summary>
		/// <param name="aFormat"></param>
		/// <param name="aArgs"></param>
		public override void InfoFormat(string aFormat, params object[] aArgs) {
			UnityEngine.Debug.Log(string.Format(MESSAGE_LAYOUT, "INFO", m_LoggerName, LogUtils.GetStackFrameLocation(mDeclaringTypeName), string.Format(aFormat, aArgs)));
		}

		public override void InfoFormat(string aFormat, object aArg0) {
			UnityEngine.Debug.Log(string.Format(MESSAGE_LAYOUT, "INFO", m_LoggerName, LogUtils.GetStackFrameLocation(mDeclaringTypeName), string.Format(aFormat, aArg0)));
		}

		public override void InfoFormat(string aFormat, object aArg0, object aArg1) {
			UnityEngine.Debug.Log(string.Format(MESSAGE_LAYOUT, "INFO", m_LoggerName, LogUtils.GetStackFrameLocation(mDeclaringTypeName), string.Format(aFormat, aArg0, aArg1)));
		}

		public override void InfoFormat(string aFormat, object aArg0, object aArg1, object aArg2) {
			UnityEngine.Debug.Log(string.Format(MESSAGE_LAYOUT, "INFO", m_LoggerName, LogUtils.GetStackFrameLocation(mDeclaringTypeName), string.Format(aFormat, aArg0, aArg1, aArg2)));
		}

		public override void InfoFormat(IFormatProvider aProvider, string aFormat, params object[] aArgs) {
			UnityEngine.Debug.Log(string.Format(MESSAGE_LAYOUT, "INFO", m_LoggerName, LogUtils.GetStackFrameLocation(mDeclaringTypeName), string.Format(aProvider, aFormat, aArgs)));
		}

        /// <summary>
        /// Append Info Message with a context object
        /// </summary>
        /// <param name="aMessage"></param>
        /// <param name="context"></param>
        public override void Info(object aMessage, Object context) {
            UnityEngine.Debug.Log(string.Format(MESSAGE_LAYOUT, "INFO", m_LoggerName, LogUtils.GetStackFrameLocation(mDeclaringTypeName), new LogMessageWithContext(aMessage, context)));
        }

        /// <summary>
        /// Append Info Message with Exception
        /// </summary>
        /// <param name="aMessage"></param>
        /// <param name="context"></param>
        /// <param name="aException"></param>
        public override void Info(object aMessage, Object context, Exception aException) {
            UnityEngine.Debug.Log(string.Format(MESSAGE_LAYOUT_WITH_EXCEPTION, "INFO", m_LoggerName, LogUtils.GetStackFrameLocation(mDeclaringTypeName), new LogMessageWithContext(aMessage, context), aException));
        }

		/// <summary>
		/// Append Warning Message
		/// </summary>
		/// <param name="aMessage"></param>
		public override void Warn(object aMessage) {
			// Warn overloads use Debug.LogWarning, so they show with Unity's warning severity. The
			// text is still prefixed "WARN".
			UnityEngine.Debug.LogWarning(string.Format(MESSAGE_LAYOUT, "WARN", m_LoggerName, LogUtils.GetStackFrameLocation(mDeclaringTypeName), aMessage));
        }

		/// <summary>
		/// Append Warning Message with aMessage and exception
		/// </summary>
		/// <param name="aMessage"></param>
		/// <param name="aException"></param>
		public override void Warn(object aMessage, Exception aException) {
			UnityEngine.Debug.LogWarning(string.Format(MESSAGE_LAYOUT_WITH_EXCEPTION, "WARN", m_LoggerName, LogUtils.GetStackFrameLocation(mDeclaringTypeName), aMessage, aException));
		}

		/// <summary>
		/// Write a message using aFormat and aArgs for warning logs
		/// </summary>
		/// <param name="aFormat"></param>
		/// <param name="aArgs"></param>
		public override void WarnFormat(string aFormat, params object[] aArgs) {
			UnityEngine.Debug.LogWarning(string.Format(MESSAGE_LAYOUT, "WARN", m_LoggerName, LogUtils.GetStackFrameLocation(mDeclaringTypeName), string.Format(aFormat, aArgs)));
		}

		public override void WarnFormat(string aFormat, object aArg0) {
			UnityEngine.Debug.LogWarning(string.Format(MESSAGE_LAYOUT, "WARN", m_LoggerName, LogUtils.GetStackFrameLocation(mDeclaringTypeName), string.Format(aFormat, aArg0)));
		}

		public override void WarnFormat(string aFormat, object aArg0, object aArg1) {
			UnityEngine.Debug.LogWarning(string.Format(MESSAGE_LAYOUT, "WARN", m_LoggerName, LogUtils.GetStackFrameLocation(mDeclaringTypeName), string.Format(aFormat, aArg0, aArg1)));
		}

		public override void WarnFormat(string aFormat, object aArg0, object aArg1, object aArg2) {
			UnityEngine.Debug.LogWarning(string.Format(MESSAGE_LAYOUT, "WARN", m_LoggerName, LogUtils.GetStackFrameLocation(mDeclaringTypeName), string.Format(aFormat, aArg0, aArg1, aArg2)));
		}

		public override void WarnFormat(IFormatProvider aProvider, string aFormat, params object[] aArgs) {
			UnityEngine.Debug.LogWarning(string.Format(MESSAGE_LAYOUT, "WARN", m_LoggerName, LogUtils.GetStackFrameLocation(mDeclaringTypeName), string.Format(aProvider, aFormat, aArgs)));
		}

        /// <summary>
        /// Append Warning Message with a context object
        /// </summary>
        /// <param name="aMessage"></param>
        /// <param name="context"></param>
        public override void Warn(object aMessage, Object context) {
            UnityEngine.Debug.LogWarning(string.Format(MESSAGE_LAYOUT, "WARN", m_LoggerName, LogUtils.GetStackFrameLocation(mDeclaringTypeName), new LogMessageWithContext(aMessage, context)));
        }

        /// <summary>
        /// Append Warning Message with aMessage and exception
        /// </summary>
        /// <param name="aMessage"></param>
        /// <param name="context"></param>
        /// <param name="aException"></param>
        public override void Warn(object aMessage, Object context, Exception aException) {
            UnityEngine.Debug.LogWarning(string.Format(MESSAGE_LAYOUT_WITH_EXCEPTION, "WARN", m_LoggerName, LogUtils.GetStackFrameLocation(mDeclaringTypeName), new LogMessageWithContext(aMessage, context), aException));
        }

		/// <summary>
		/// Append Error Message
		/// </summary>
		/// <param name="aMessage"></param>
		public override void Error(object aMessage) {
			// Error and Fatal both use Debug.LogError. The "ERROR" or "FATAL" prefix is the only
			// thing that tells them apart in the console.
			UnityEngine.Debug.LogError(string.Format(MESSAGE_LAYOUT, "ERROR", m_LoggerName, LogUtils.GetStackFrameLocation(mDeclaringTypeName), aMessage));
		}

		/// <summary>
		/// Append Error Message with exception
		/// </summary>
		/// <param name="aMessage"></param>
		/// <param name="aException"></param>
		public override void Error(object aMessage, Exception aException) {
			UnityEngine.Debug.LogError(string.Format(MESSAGE_LAYOUT_WITH_EXCEPTION, "ERROR", m_LoggerName, LogUtils.GetStackFrameLocation(mDeclaringTypeName), aMessage, aException));
		}

		/// <summary>
		/// Write a message using aFormat and aArgs for error logs
		/// </summary>
		/// <param name="aFormat"></param>
		/// <param name="aArgs"></param>
		public override void ErrorFormat(string aFormat, params object[] aArgs) {
			UnityEngine.Debug.LogError(string.Format(MESSAGE_LAYOUT, "ERROR", m_LoggerName, LogUtils.GetStackFrameLocation(mDeclaringTypeName), string.Format(aFormat, aArgs)));
		}

		public override void ErrorFormat(string aFormat, object aArg0) {
			UnityEngine.Debug.LogError(string.Format(MESSAGE_LAYOUT, "ERROR", m_LoggerName, LogUtils.GetStackFrameLocation(mDeclaringTypeName), string.Format(aFormat, aArg0)));
		}

		public override void ErrorFormat(string aFormat, object aArg0, object aArg1) {
			UnityEngine.Debug.LogError(string.Format(MESSAGE_LAYOUT, "ERROR", m_LoggerName, LogUtils.GetStackFrameLocation(mDeclaringTypeName), string.Format(aFormat, aArg0, aArg1)));
		}

		public override void ErrorFormat(string aFormat, object aArg0, object aArg1, object aArg2) {
			UnityEngine.Debug.LogError(string.Format(MESSAGE_LAYOUT, "ERROR", m_LoggerName, LogUtils.GetStackFrameLocation(mDeclaringTypeName), string.Format(aFormat, aArg0, aArg1, aArg2)));
		}

		public override void ErrorFormat(IFormatProvider aProvider, string aFormat, params object[] aArgs) {
			UnityEngine.Debug.LogError(string.Format(MESSAGE_LAYOUT, "ERROR", m_LoggerName, LogUtils.GetStackFrameLocation(mDeclaringTypeName), string.Format(aProvider, aFormat, aArgs)));
		}

        /// <summary>
        /// Append Error Message with a context object
        /// </summary>
        /// <param name="aMessage"></param>
        /// <param name="context"></param>
        public override void Error(object aMessage, Object context) {
            UnityEngine.Debug.LogError(string.Format(MESSAGE_LAYOUT, "ERROR", m_LoggerName, LogUtils.GetStackFrameLocation(mDeclaringTypeName), new LogMessageWithContext(aMessage, context)));
        }

        /// <summary>
        /// Append Error Message with exception
        /// </summary>
        /// <param name="aMessage"></param>
        /// <param name="context"></param>
        /// <param name="aException"></param>
        public override void Error(object aMessage, Object context, Exception aException) {
            UnityEngine.Debug.LogError(string.Format(MESSAGE_LAYOUT_WITH_EXCEPTION, "ERROR", m_LoggerName, LogUtils.GetStackFrameLocation(mDeclaringTypeName), new LogMessageWithContext(aMessage, context), aException));
        }

		/// <summary>
		/// Append Fatal Message
		/// </summary>
		/// <param name="aMessage"></param>
		public override void Fatal(object aMessage) {
			// "FATAL" is exactly five characters, so it fills the padded level column like "DEBUG"
			// and "ERROR".
			UnityEngine.Debug.LogError(string.Format(MESSAGE_LAYOUT, "FATAL", m_LoggerName, LogUtils.GetStackFrameLocation(mDeclaringTypeName), aMessage));
		}

		/// <summary>
		/// Append Fatal Message with exception
		/// </summary>
		/// <param name="aMessage"></param>
		/// <param name="aException"></param>
		public override void Fatal(object aMessage, Exception aException) {
			UnityEngine.Debug.LogError(string.Format(MESSAGE_LAYOUT_WITH_EXCEPTION, "FATAL", m_LoggerName, LogUtils.GetStackFrameLocation(mDeclaringTypeName), aMessage, aException));
		}

		/// <summary>
		/// Write a message using aFormat and aArgs for fatal logs
		/// </summary>
		/// <param name="aFormat"></param>
		/// <param name="aArgs"></param>
		public override void FatalFormat(string aFormat, params object[] aArgs) {
			UnityEngine.Debug.LogError(string.Format(MESSAGE_LAYOUT, "FATAL", m_LoggerName, LogUtils.GetStackFrameLocation(mDeclaringTypeName), string.Format(aFormat, aArgs)));
		}

		public override void FatalFormat(string aFormat, object aArg0) {
			UnityEngine.Debug.LogError(string.Format(MESSAGE_LAYOUT, "FATAL", m_LoggerName, LogUtils.GetStackFrameLocation(mDeclaringTypeName), string.Format(aFormat, aArg0)));
		}

		public override void FatalFormat(string aFormat, object aArg0, object aArg1) {
			UnityEngine.Debug.LogError(string.Format(MESSAGE_LAYOUT, "FATAL", m_LoggerName, LogUtils.GetStackFrameLocation(mDeclaringTypeName), string.Format(aFormat, aArg0, aArg1)));
		}

		public override void FatalFormat(string aFormat, object aArg0, object aArg1, object aArg2) {
			UnityEngine.Debug.LogError(string.Format(MESSAGE_LAYOUT, "FATAL", m_LoggerName, LogUtils.GetStackFrameLocation(mDeclaringTypeName), string.Format(aFormat, aArg0, aArg1, aArg2)));
		}

		public override void FatalFormat(IFormatProvider aProvider, string aFormat, params object[] aArgs) {
			UnityEngine.Debug.LogError(string.Format(MESSAGE_LAYOUT, "FATAL", m_LoggerName, LogUtils.GetStackFrameLocation(mDeclaringTypeName), string.Format(aProvider, aFormat, aArgs)));
		}

        /// <summary>
        /// Append Fatal Message with a context object
        /// </summary>
        /// <param name="aMessage"></param>
        /// <param name="context"></param>
        public override void Fatal(object aMessage, Object context) {
            UnityEngine.Debug.LogError(string.Format(MESSAGE_LAYOUT, "FATAL", m_LoggerName, LogUtils.GetStackFrameLocation(mDeclaringTypeName), new LogMessageWithContext(aMessage, context)));
        }

        /// <summary>
        /// Append Fatal Message with exception
        /// </summary>
        /// <param name="aMessage"></param>
        /// <param name="context"></param>
        /// <param name="aException"></param>
        public override void Fatal(object aMessage, Object context, Exception aException) {
            UnityEngine.Debug.LogError(string.Format(MESSAGE_LAYOUT_WITH_EXCEPTION, "FATAL", m_LoggerName, LogUtils.GetStackFrameLocation(mDeclaringTypeName), new LogMessageWithContext(aMessage, context), aException));
        }
	}
}
