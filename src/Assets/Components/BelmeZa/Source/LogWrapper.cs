/*
 * Wraps a log4net logger so game code can write Debug, Info, Warn, Error and Fatal entries, each
 * with plain, exception, string.Format and Unity-object-context overloads. The constructor
 * resolves the ILog once and caches its ILogger; every write method then calls ILogger.Log
 * directly with its level, the message object, an optional exception and
 * mCallerStackBoundaryDeclaringType, so log4net can tell which stack frame is the caller. The
 * write methods carry Conditional attributes, so their calls survive compilation only when the
 * calling code defines a listed symbol. The IsXxxEnabled properties report only the logger's
 * runtime level settings.
 */
using System;
using System.Diagnostics;

using log4net;
using log4net.Core;

using ObreVik.Reflection;

using UnityEngine;

namespace BelmeZa {
    /// <summary>
    /// The Conditional symbols form a ladder: each level's methods list LOG_ALL, their own symbol
    /// and the symbols of every more verbose level. Defining only LOG_WARN, for example, keeps
    /// calls to Warn, Error and Fatal and strips every Debug and Info call from the calling
    /// assembly.
    /// </summary>
    public class LogWrapper {
        /// <summary>
        /// Set only in the public constructor; the IsXxxEnabled properties read their level flags
        /// from it.
        /// </summary>
        private log4net.ILog mLog;

        /// <summary>
        /// Cached from mLog.Logger so each write goes straight to the core logger, whose Log method
        /// takes the boundary type that the ILog convenience methods do not accept.
        /// </summary>
        private log4net.Core.ILogger mLogger;

        /// <summary>
        /// Passed to every ILogger.Log call. log4net treats stack frames up to this type as logging
        /// internals when it computes caller location, so the reported location is the code that
        /// called this wrapper. Its initial value is also what the constructor uses to pick the
        /// assembly for the fallback logger.
        /// </summary>
        private Type mCallerStackBoundaryDeclaringType =
                typeof(LogWrapper);

        /// <summary>
        /// Hidden so that no instance can exist without the public constructor having set mLog and
        /// mLogger.
        /// </summary>
        private LogWrapper() {}

        /// <summary>
        /// A null aLog falls back to the logger named "root" in the repository for the assembly
        /// that GetAssembly() returns for the boundary type. At this point that type is still
        /// typeof(LogWrapper), because field initialisers run before the constructor body. Changing
        /// CallerStackBoundaryDeclaringType later does not change which logger was chosen.
        /// </summary>
        public LogWrapper(log4net.ILog aLog) {
            this.mLog = aLog ?? LogManager.GetLogger(
                        this.mCallerStackBoundaryDeclaringType
                        .GetAssembly(), "root"
                        );
            // Read once here; every write for the lifetime of this wrapper uses this reference.
            this.mLogger = this.mLog.Logger;
        }

        /// <summary>
        /// Set this when another class wraps LogWrapper, so log4net also skips that class's frames
        /// and reports the real caller. The new value applies from the next write call. It affects
        /// only location information, not which logger or repository receives the event.
        /// </summary>
        public Type CallerStackBoundaryDeclaringType {
            get {
                return this.mCallerStackBoundaryDeclaringType;
            }
            set {
                this.mCallerStackBoundaryDeclaringType = value;
            }
        }

        /// <summary>
        /// Gives code in the same assembly the raw log4net objects, which bypass both the
        /// Conditional stripping and the boundary type used by the write methods.
        /// </summary>
        internal log4net.ILog Log {
            get { return mLog; }
        }

        internal log4net.Core.ILogger Logger {
            get { return mLogger; }
        }

#region LOG4NET like extensions using string.Format

#region DEBUG

        /// <summary>
        /// Compiled into the calling code only when it defines LOG_ALL or LOG_DEBUG. Once compiled
        /// in, the logger's effective level and appenders still decide at runtime whether anything
        /// is written. The message object reaches log4net unchanged, and the null exception
        /// argument means no exception is attached.
        /// </summary>
        [Conditional("LOG_ALL")]
        [Conditional("LOG_DEBUG")]
        public void Debug(
                object aMessage
                ) {
            this.mLogger.Log(this.mCallerStackBoundaryDeclaringType,
                             Level.Debug,
                             aMessage,
                             null
                             );
        }

        /// <summary>
        /// Same as the one-argument overload, but aException is attached so layouts and appenders
        /// can render its details beside the message.
        /// </summary>
        [Conditional("LOG_ALL")]
        [Conditional("LOG_DEBUG")]
        public void Debug(
                object aMessage,
                Exception aException
                ) {
            this.mLogger.Log(this.mCallerStackBoundaryDeclaringType,
                             Level.Debug,
                             aMessage,
                             aException
                             );
        }

        /// <summary>
        /// The text is built with string.Format before ILogger.Log checks the level, so formatting
        /// runs even when Debug is disabled at runtime; only stripping the call through the symbols
        /// skips it. The format "{0} of {1}" with arguments 3 and 5 logs "3 of 5". A placeholder
        /// index past the end of aArgs throws FormatException in the caller.
        /// </summary>
        [Conditional("LOG_ALL")]
        [Conditional("LOG_DEBUG")]
        public void DebugFormat(
                string aFormat,
                params object[] aArgs
                ) {
            this.mLogger.Log(this.mCallerStackBoundaryDeclaringType,
                             Level.Debug,
                             string.Format(aFormat,
                                           aArgs
                                           ),
                             null
                             );
        }

        /// <summary>
        /// Fixed-arity overload: the call site passes its argument directly without building a
        /// params array. A format that uses {1} here throws FormatException, because only index 0
        /// exists.
        /// </summary>
        [Conditional("LOG_ALL")]
        [Conditional("LOG_DEBUG")]
        public void DebugFormat(
                string aFormat,
                object aArg0
                ) {
            this.mLogger.Log(this.mCallerStackBoundaryDeclaringType,
                             Level.Debug,
                             string.Format(aFormat,
                                           aArg0
                                           ),
                             null
                             );
        }

        /// <summary>
        /// Placeholder order need not follow argument order: "{1}/{0}" with aArg0 = 2 and aArg1 = 8
        /// formats as "8/2".
        /// </summary>
        [Conditional("LOG_ALL")]
        [Conditional("LOG_DEBUG")]
        public void DebugFormat(
                string aFormat,
                object aArg0,
                object aArg1
                ) {
            this.mLogger.Log(this.mCallerStackBoundaryDeclaringType,
                             Level.Debug,
                             string.Format(aFormat,
                                           aArg0,
                                           aArg1
                                           ),
                             null
                             );
        }

        /// <summary>
        /// Arguments that the format never references are ignored by string.Format rather than
        /// reported.
        /// </summary>
        [Conditional("LOG_ALL")]
        [Conditional("LOG_DEBUG")]
        public void DebugFormat(
                string aFormat,
                object aArg0,
                object aArg1,
                object aArg2
                ) {
            this.mLogger.Log(this.mCallerStackBoundaryDeclaringType,
                             Level.Debug,
                             string.Format(aFormat,
                                           aArg0,
                                           aArg1,
                                           aArg2
                                           ),
                             null
                             );
        }

        /// <summary>
        /// aProvider controls culture-specific formatting of the arguments. "{0}" with 1.5 gives
        /// "1,5" under a culture whose decimal separator is a comma and "1.5" under the invariant
        /// culture. A null provider falls back to the current culture.
        /// </summary>
        [Conditional("LOG_ALL")]
        [Conditional("LOG_DEBUG")]
        public void DebugFormat(
                IFormatProvider aProvider,
                string aFormat,
                params object[] aArgs
                ) {
            this.mLogger.Log(this.mCallerStackBoundaryDeclaringType,
                             Level.Debug,
                             string.Format(aProvider,
                                           aFormat,
                                           aArgs
                                           ),
                             null
                             );
        }

        /// <summary>
        /// The message and the Unity object are combined into one LogMessageWithContext, and that
        /// object, not aMessage itself, is what log4net receives as the message. Any appender or
        /// renderer that wants the context has to handle that type. The context is not checked
        /// here, so a null aContext is passed along as is.
        /// </summary>
        [Conditional("LOG_ALL")]
        [Conditional("LOG_DEBUG")]
        public void Debug(
                object aMessage,
                UnityEngine.Object aContext
                ) {
            this.mLogger.Log(this.mCallerStackBoundaryDeclaringType,
                             Level.Debug,
                             new LogMessageWithContext(aMessage, aContext),
                             null
                             );
        }

        /// <summary>
        /// The exception travels in log4net's separate exception slot, not inside the
        /// LogMessageWithContext.
        /// </summary>
        [Conditional("LOG_ALL")]
        [Conditional("LOG_DEBUG")]
        public void Debug(
                object aMessage,
                UnityEngine.Object aContext,
                Exception aException
                ) {
            this.mLogger.Log(this.mCallerStackBoundaryDeclaringType,
                             Level.Debug,
                             new LogMessageWithContext(aMessage, aContext),
                             aException
                             );
        }

#endregion

#region INFO

        /// <summary>
        /// LOG_INFO joins the list at this level. Defining LOG_INFO alone therefore keeps Info and
        /// all more severe calls, while Debug calls are removed.
        /// </summary>
        [Conditional("LOG_ALL")]
        [Conditional("LOG_DEBUG")]
        [Conditional("LOG_INFO")]
        public void Info(
                object aMessage
                ) {
            this.mLogger.Log(this.mCallerStackBoundaryDeclaringType,
                             Level.Info,
                             aMessage,
                             null
                             );
        }

        /// <summary>
        /// Attaches aException to the Info entry in the same way as the Debug exception overload.
        /// </summary>
        [Conditional("LOG_ALL")]
        [Conditional("LOG_DEBUG")]
        [Conditional("LOG_INFO")]
        public void Info(
                object aMessage,
                Exception aException
                ) {
            this.mLogger.Log(this.mCallerStackBoundaryDeclaringType,
                             Level.Info,
                             aMessage,
                             aException
                             );
        }

        /// <summary>
        /// Same eager formatting as DebugFormat: the string is built before the Info level check
        /// runs, and a bad placeholder throws before anything is logged.
        /// </summary>
        [Conditional("LOG_ALL")]
        [Conditional("LOG_DEBUG")]
        [Conditional("LOG_INFO")]
        public void InfoFormat(
                string aFormat,
                params object[] aArgs
                ) {
            this.mLogger.Log(this.mCallerStackBoundaryDeclaringType,
                             Level.Info,
                             string.Format(aFormat,
                                           aArgs),
                             null
                             );
        }

        /// <summary>
        /// Single-argument form; the argument fills {0}.
        /// </summary>
        [Conditional("LOG_ALL")]
        [Conditional("LOG_DEBUG")]
        [Conditional("LOG_INFO")]
        public void InfoFormat(
                string aFormat,
                object aArg0
                ) {
            this.mLogger.Log(this.mCallerStackBoundaryDeclaringType,
                             Level.Info,
                             string.Format(aFormat,
                                           aArg0
                                           ),
                             null
                             );
        }

        /// <summary>
        /// Two-argument form; the arguments fill {0} and {1}.
        /// </summary>
        [Conditional("LOG_ALL")]
        [Conditional("LOG_DEBUG")]
        [Conditional("LOG_INFO")]
        public void InfoFormat(
                string aFormat,
                object aArg0,
                object aArg1
                ) {
            this.mLogger.Log(this.mCallerStackBoundaryDeclaringType,
                             Level.Info,
                             string.Format(aFormat,
                                           aArg0,
                                           aArg1
                                           ),
                             null
                             );
        }

        /// <summary>
        /// Three-argument form; the arguments fill {0} to {2}.
        /// </summary>
        [Conditional("LOG_ALL")]
        [Conditional("LOG_DEBUG")]
        [Conditional("LOG_INFO")]
        public void InfoFormat(
                string aFormat,
                object aArg0,
                object aArg1,
                object aArg2
                ) {
            this.mLogger.Log(this.mCallerStackBoundaryDeclaringType,
                             Level.Info,
                             string.Format(aFormat,
                                           aArg0,
                                           aArg1,
                                           aArg2
                                           ),
                             null
                             );
        }

        /// <summary>
        /// Formats with aProvider, so number and date text in the message follow that provider
        /// rather than the current culture.
        /// </summary>
        [Conditional("LOG_ALL")]
        [Conditional("LOG_DEBUG")]
        [Conditional("LOG_INFO")]
        public void InfoFormat(
                IFormatProvider aProvider,
                string aFormat,
                params object[] aArgs
                ) {
            this.mLogger.Log(this.mCallerStackBoundaryDeclaringType,
                             Level.Info,
                             string.Format(aProvider,
                                           aFormat,
                                           aArgs
                                           ),
                             null
                             );
        }

        /// <summary>
        /// Sends a LogMessageWithContext at Info level; only code that handles that type can see
        /// aContext.
        /// </summary>
        [Conditional("LOG_ALL")]
        [Conditional("LOG_DEBUG")]
        [Conditional("LOG_INFO")]
        public void Info(
                object aMessage,
                UnityEngine.Object aContext
                ) {
            this.mLogger.Log(this.mCallerStackBoundaryDeclaringType,
                             Level.Info,
                             new LogMessageWithContext(aMessage, aContext),
                             null
                             );
        }

        /// <summary>
        /// Context and exception together, with the exception kept apart from the wrapped message.
        /// </summary>
        [Conditional("LOG_ALL")]
        [Conditional("LOG_DEBUG")]
        [Conditional("LOG_INFO")]
        public void Info(object aMessage,
                         UnityEngine.Object aContext,
                         Exception aException){
            this.mLogger.Log(this.mCallerStackBoundaryDeclaringType,
                             Level.Info,
                             new LogMessageWithContext(aMessage, aContext),
                             aException
                             );
        }

#endregion

#region WARN

        /// <summary>
        /// LOG_WARN joins the list at this level. A stripped call does not evaluate its arguments,
        /// so side effects inside the message expression, such as a counter incremented in the
        /// call, happen only in builds that define one of the listed symbols.
        /// </summary>
        [Conditional("LOG_ALL")]
        [Conditional("LOG_DEBUG")]
        [Conditional("LOG_INFO")]
        [Conditional("LOG_WARN")]
        public void Warn(
                object aMessage
                ) {
            this.mLogger.Log(this.mCallerStackBoundaryDeclaringType,
                             Level.Warn,
                             aMessage,
                             null
                             );
        }

        /// <summary>
        /// Attaches aException to a Warn entry.
        /// </summary>
        [Conditional("LOG_ALL")]
        [Conditional("LOG_DEBUG")]
        [Conditional("LOG_INFO")]
        [Conditional("LOG_WARN")]
        public void Warn(
                object aMessage,
                Exception aException
                ) {
            this.mLogger.Log(this.mCallerStackBoundaryDeclaringType,
                             Level.Warn,
                             aMessage,
                             aException
                             );
        }

        /// <summary>
        /// Formats eagerly before the Warn level check; a null aFormat makes string.Format throw
        /// ArgumentNullException in the caller.
        /// </summary>
        [Conditional("LOG_ALL")]
        [Conditional("LOG_DEBUG")]
        [Conditional("LOG_INFO")]
        [Conditional("LOG_WARN")]
        public void WarnFormat(
                string aFormat,
                params object[] aArgs
                ) {
            this.mLogger.Log(this.mCallerStackBoundaryDeclaringType,
                             Level.Warn,
                             string.Format(aFormat,
                                           aArgs
                                           ),
                             null
                             );
        }

        /// <summary>
        /// Single-argument Warn form; the argument fills {0}.
        /// </summary>
        [Conditional("LOG_ALL")]
        [Conditional("LOG_DEBUG")]
        [Conditional("LOG_INFO")]
        [Conditional("LOG_WARN")]
        public void WarnFormat(
                string aFormat,
                object aArg0
                ) {
            this.mLogger.Log(this.mCallerStackBoundaryDeclaringType,
                             Level.Warn,
                             string.Format(aFormat,
                                           aArg0
                                           ),
                             null
                             );
        }

        /// <summary>
        /// Two-argument Warn form; the arguments fill {0} and {1}.
        /// </summary>
        [Conditional("LOG_ALL")]
        [Conditional("LOG_DEBUG")]
        [Conditional("LOG_INFO")]
        [Conditional("LOG_WARN")]
        public void WarnFormat(
                string aFormat,
                object aArg0,
                object aArg1
                ) {
            this.mLogger.Log(this.mCallerStackBoundaryDeclaringType,
                             Level.Warn,
                             string.Format(aFormat,
                                           aArg0,
                                           aArg1
                                           ),
                             null
                             );
        }

        /// <summary>
        /// Three-argument Warn form; the arguments fill {0} to {2}.
        /// </summary>
        [Conditional("LOG_ALL")]
        [Conditional("LOG_DEBUG")]
        [Conditional("LOG_INFO")]
        [Conditional("LOG_WARN")]
        public void WarnFormat(
                string aFormat,
                object aArg0,
                object aArg1,
                object aArg2
                ) {
            this.mLogger.Log(this.mCallerStackBoundaryDeclaringType,
                             Level.Warn,
                             string.Format(aFormat,
                                           aArg0,
                                           aArg1,
                                           aArg2
                                           ),
                             null
                             );
        }

        /// <summary>
        /// Provider-aware Warn form; culture-dependent values follow aProvider.
        /// </summary>
        [Conditional("LOG_ALL")]
        [Conditional("LOG_DEBUG")]
        [Conditional("LOG_INFO")]
        [Conditional("LOG_WARN")]
        public void WarnFormat(
                IFormatProvider aProvider,
                string aFormat,
                params object[] aArgs
                ) {
            this.mLogger.Log(this.mCallerStackBoundaryDeclaringType,
                             Level.Warn,
                             string.Format(aProvider,
                                           aFormat,
                                           aArgs
                                           ),
                             null
                             );
        }

        /// <summary>
        /// Sends a LogMessageWithContext at Warn level.
        /// </summary>
        [Conditional("LOG_ALL")]
        [Conditional("LOG_DEBUG")]
        [Conditional("LOG_INFO")]
        [Conditional("LOG_WARN")]
        public void Warn(
                object aMessage,
                UnityEngine.Object aContext
                ) {
            this.mLogger.Log(this.mCallerStackBoundaryDeclaringType,
                             Level.Warn,
                             new LogMessageWithContext(aMessage, aContext),
                             null
                             );
        }

        /// <summary>
        /// Warn with context and exception; the exception goes in log4net's exception slot.
        /// </summary>
        [Conditional("LOG_ALL")]
        [Conditional("LOG_DEBUG")]
        [Conditional("LOG_INFO")]
        [Conditional("LOG_WARN")]
        public void Warn(
                object aMessage,
                UnityEngine.Object aContext,
                Exception aException
                ) {
            this.mLogger.Log(this.mCallerStackBoundaryDeclaringType,
                             Level.Warn,
                             new LogMessageWithContext(aMessage, aContext),
                             aException
                             );
        }

#endregion

#region ERROR

        /// <summary>
        /// LOG_ERROR joins the list at this level, so with only LOG_ERROR defined, Error and Fatal
        /// calls compile and all lower levels vanish.
        /// </summary>
        [Conditional("LOG_ALL")]
        [Conditional("LOG_DEBUG")]
        [Conditional("LOG_INFO")]
        [Conditional("LOG_WARN")]
        [Conditional("LOG_ERROR")]
        public void Error(
                object aMessage
                ) {
            this.mLogger.Log(this.mCallerStackBoundaryDeclaringType,
                             Level.Error,
                             aMessage,
                             null
                             );
        }

        /// <summary>
        /// Attaches aException to an Error entry.
        /// </summary>
        [Conditional("LOG_ALL")]
        [Conditional("LOG_DEBUG")]
        [Conditional("LOG_INFO")]
        [Conditional("LOG_WARN")]
        [Conditional("LOG_ERROR")]
        public void Error(
                object aMessage,
                Exception aException
                ) {
            this.mLogger.Log(this.mCallerStackBoundaryDeclaringType,
                             Level.Error,
                             aMessage,
                             aException
                             );
        }

        /// <summary>
        /// Formats eagerly before the Error level check; the same FormatException rules as
        /// DebugFormat apply.
        /// </summary>
        [Conditional("LOG_ALL")]
        [Conditional("LOG_DEBUG")]
        [Conditional("LOG_INFO")]
        [Conditional("LOG_WARN")]
        [Conditional("LOG_ERROR")]
        public void ErrorFormat(
                string aFormat,
                params object[] aArgs
                ) {
            this.mLogger.Log(this.mCallerStackBoundaryDeclaringType,
                             Level.Error,
                             string.Format(aFormat,
                                           aArgs
                                           ),
                             null
                             );
        }

        /// <summary>
        /// Single-argument Error form; the argument fills {0}.
        /// </summary>
        [Conditional("LOG_ALL")]
        [Conditional("LOG_DEBUG")]
        [Conditional("LOG_INFO")]
        [Conditional("LOG_WARN")]
        [Conditional("LOG_ERROR")]
        public void ErrorFormat(
                string aFormat,
                object aArg0
                ) {
            this.mLogger.Log(this.mCallerStackBoundaryDeclaringType,
                             Level.Error,
                             string.Format(aFormat,
                                           aArg0
                                           ),
                             null
                             );
        }

        /// <summary>
        /// Two-argument Error form; the arguments fill {0} and {1}.
        /// </summary>
        [Conditional("LOG_ALL")]
        [Conditional("LOG_DEBUG")]
        [Conditional("LOG_INFO")]
        [Conditional("LOG_WARN")]
        [Conditional("LOG_ERROR")]
        public void ErrorFormat(
                string aFormat,
                object aArg0,
                object aArg1
                ) {
            this.mLogger.Log(this.mCallerStackBoundaryDeclaringType,
                             Level.Error,
                             string.Format(aFormat,
                                           aArg0,
                                           aArg1
                                           ),
                             null
                             );
        }

        /// <summary>
        /// Three-argument Error form; the arguments fill {0} to {2}.
        /// </summary>
        [Conditional("LOG_ALL")]
        [Conditional("LOG_DEBUG")]
        [Conditional("LOG_INFO")]
        [Conditional("LOG_WARN")]
        [Conditional("LOG_ERROR")]
        public void ErrorFormat(
                string aFormat,
                object aArg0,
                object aArg1,
                object aArg2
                ) {
            this.mLogger.Log(this.mCallerStackBoundaryDeclaringType,
                             Level.Error,
                             string.Format(aFormat,
                                           aArg0,
                                           aArg1,
                                           aArg2
                                           ),
                             null
                             );
        }

        /// <summary>
        /// Provider-aware Error form; culture-dependent values follow aProvider.
        /// </summary>
        [Conditional("LOG_ALL")]
        [Conditional("LOG_DEBUG")]
        [Conditional("LOG_INFO")]
        [Conditional("LOG_WARN")]
        [Conditional("LOG_ERROR")]
        public void ErrorFormat(
                IFormatProvider aProvider,
                string aFormat,
                params object[] aArgs
                ) {
            this.mLogger.Log(this.mCallerStackBoundaryDeclaringType,
                             Level.Error,
                             string.Format(aProvider,
                                           aFormat,
                                           aArgs
                                           ),
                             null
                             );
        }

        /// <summary>
        /// Sends a LogMessageWithContext at Error level.
        /// </summary>
        [Conditional("LOG_ALL")]
        [Conditional("LOG_DEBUG")]
        [Conditional("LOG_INFO")]
        [Conditional("LOG_WARN")]
        [Conditional("LOG_ERROR")]
        public void Error(
                object aMessage,
                UnityEngine.Object aContext
                ) {
            this.mLogger.Log(this.mCallerStackBoundaryDeclaringType,
                             Level.Error,
                             new LogMessageWithContext(aMessage, aContext),
                             null
                             );
        }

        /// <summary>
        /// Error with context and exception; the exception goes in log4net's exception slot.
        /// </summary>
        [Conditional("LOG_ALL")]
        [Conditional("LOG_DEBUG")]
        [Conditional("LOG_INFO")]
        [Conditional("LOG_WARN")]
        [Conditional("LOG_ERROR")]
        public void Error(
                object aMessage,
                UnityEngine.Object aContext,
                Exception aException
                ) {
            this.mLogger.Log(this.mCallerStackBoundaryDeclaringType,
                             Level.Error,
                             new LogMessageWithContext(aMessage, aContext),
                             aException
                             );
        }

#endregion

#region FATAL

        /// <summary>
        /// Listed under all six symbols, so any one of them keeps Fatal calls, and only a build
        /// that defines none of them removes them. The entry is written at Level.Fatal and the
        /// method then returns; nothing here ends the program.
        /// </summary>
        [Conditional("LOG_ALL")]
        [Conditional("LOG_DEBUG")]
        [Conditional("LOG_INFO")]
        [Conditional("LOG_WARN")]
        [Conditional("LOG_ERROR")]
        [Conditional("LOG_FATAL")]
        public void Fatal(
                object aMessage
                ) {
            this.mLogger.Log(this.mCallerStackBoundaryDeclaringType,
                             Level.Fatal,
                             aMessage,
                             null
                             );
        }

        /// <summary>
        /// Attaches aException to a Fatal entry.
        /// </summary>
        [Conditional("LOG_ALL")]
        [Conditional("LOG_DEBUG")]
        [Conditional("LOG_INFO")]
        [Conditional("LOG_WARN")]
        [Conditional("LOG_ERROR")]
        [Conditional("LOG_FATAL")]
        public void Fatal(
                object aMessage,
                Exception aException
                ) {
            this.mLogger.Log(this.mCallerStackBoundaryDeclaringType,
                             Level.Fatal,
                             aMessage,
                             aException
                             );
        }

        /// <summary>
        /// Formats eagerly before the Fatal level check.
        /// </summary>
        [Conditional("LOG_ALL")]
        [Conditional("LOG_DEBUG")]
        [Conditional("LOG_INFO")]
        [Conditional("LOG_WARN")]
        [Conditional("LOG_ERROR")]
        [Conditional("LOG_FATAL")]
        public void FatalFormat(
                string aFormat,
                params object[] aArgs
                ) {
            this.mLogger.Log(this.mCallerStackBoundaryDeclaringType,
                             Level.Fatal,
                             string.Format(aFormat,
                                           aArgs
                                           ),
                             null
                             );
        }

        /// <summary>
        /// Single-argument Fatal form; the argument fills {0}.
        /// </summary>
        [Conditional("LOG_ALL")]
        [Conditional("LOG_DEBUG")]
        [Conditional("LOG_INFO")]
        [Conditional("LOG_WARN")]
        [Conditional("LOG_ERROR")]
        [Conditional("LOG_FATAL")]
        public void FatalFormat(
                string aFormat,
                object aArg0
                ) {
            this.mLogger.Log(this.mCallerStackBoundaryDeclaringType,
                             Level.Fatal,
                             string.Format(aFormat,
                                           aArg0
                                           ),
                             null
                             );
        }

        /// <summary>
        /// Two-argument Fatal form; the arguments fill {0} and {1}.
        /// </summary>
        [Conditional("LOG_ALL")]
        [Conditional("LOG_DEBUG")]
        [Conditional("LOG_INFO")]
        [Conditional("LOG_WARN")]
        [Conditional("LOG_ERROR")]
        [Conditional("LOG_FATAL")]
        public void FatalFormat(
                string aFormat,
                object aArg0,
                object aArg1
                ) {
            this.mLogger.Log(this.mCallerStackBoundaryDeclaringType,
                             Level.Fatal,
                             string.Format(aFormat,
                                           aArg0,
                                           aArg1
                                           ),
                             null
                             );
        }

        /// <summary>
        /// Three-argument Fatal form; the arguments fill {0} to {2}.
        /// </summary>
        [Conditional("LOG_ALL")]
        [Conditional("LOG_DEBUG")]
        [Conditional("LOG_INFO")]
        [Conditional("LOG_WARN")]
        [Conditional("LOG_ERROR")]
        [Conditional("LOG_FATAL")]
        public void FatalFormat(
                string aFormat,
                object aArg0,
                object aArg1,
                object aArg2
                ) {
            this.mLogger.Log(this.mCallerStackBoundaryDeclaringType,
                             Level.Fatal,
                             string.Format(aFormat,
                                           aArg0,
                                           aArg1,
                                           aArg2
                                           ),
                             null
                             );
        }

        /// <summary>
        /// Provider-aware Fatal form; culture-dependent values follow aProvider.
        /// </summary>
        [Conditional("LOG_ALL")]
        [Conditional("LOG_DEBUG")]
        [Conditional("LOG_INFO")]
        [Conditional("LOG_WARN")]
        [Conditional("LOG_ERROR")]
        [Conditional("LOG_FATAL")]
        public void FatalFormat(
                IFormatProvider aProvider,
                string aFormat,
                params object[] aArgs
                ) {
            this.mLogger.Log(this.mCallerStackBoundaryDeclaringType,
                             Level.Fatal,
                             string.Format(aProvider,
                                           aFormat,
                                           aArgs
                                           ),
                             null
                             );
        }

        /// <summary>
        /// Sends a LogMessageWithContext at Fatal level.
        /// </summary>
        [Conditional("LOG_ALL")]
        [Conditional("LOG_DEBUG")]
        [Conditional("LOG_INFO")]
        [Conditional("LOG_WARN")]
        [Conditional("LOG_ERROR")]
        [Conditional("LOG_FATAL")]
        public void Fatal(
                object aMessage,
                UnityEngine.Object aContext
                ) {
            this.mLogger.Log(this.mCallerStackBoundaryDeclaringType,
                             Level.Fatal,
                             new LogMessageWithContext(aMessage, aContext),
                             null
                             );
        }

        /// <summary>
        /// Fatal with context and exception; the exception goes in log4net's exception slot.
        /// </summary>
        [Conditional("LOG_ALL")]
        [Conditional("LOG_DEBUG")]
        [Conditional("LOG_INFO")]
        [Conditional("LOG_WARN")]
        [Conditional("LOG_ERROR")]
        [Conditional("LOG_FATAL")]
        public void Fatal(
                object aMessage,
                UnityEngine.Object aContext,
                Exception aException
                ) {
            this.mLogger.Log(this.mCallerStackBoundaryDeclaringType,
                             Level.Fatal,
                             new LogMessageWithContext(aMessage, aContext),
                             aException
                             );
        }
#endregion

#endregion

#region LOG4NET interface

        /// <summary>
        /// These properties reflect only mLog's runtime configuration and are independent of the
        /// Conditional symbols. IsDebugEnabled can be true in a build where every Debug call was
        /// stripped, and false while the calls remain compiled in.
        /// </summary>
        public bool IsDebugEnabled {
            get { return this.mLog.IsDebugEnabled; }
        }

        public bool IsInfoEnabled {
            get { return this.mLog.IsInfoEnabled; }
        }

        public bool IsWarnEnabled {
            get { return this.mLog.IsWarnEnabled; }
        }

        public bool IsErrorEnabled {
            get { return this.mLog.IsErrorEnabled; }
        }

        /// <summary>
        /// True whenever the configured level lets Fatal events through, as read from mLog at the
        /// moment of the call.
        /// </summary>
        public bool IsFatalEnabled {
            get { return this.mLog.IsFatalEnabled; }
        }

#endregion
    }

}
