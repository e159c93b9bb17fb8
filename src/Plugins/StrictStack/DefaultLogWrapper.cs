/*
 * Forwards logging calls straight to a log4net ILogger at one of five fixed levels: Debug, Info,
 * Warn, Error and Fatal. The constructor resolves the ILog and caches its ILogger. Every method
 * then makes a single ILogger.Log call with the same boundary type, the level for its region, a
 * message object and an exception or null. Format overloads build the message string first.
 * Context overloads wrap the message and the Unity object in a LogMessageWithContext, which
 * log4net receives as the message object.
 */
using log4net;
using System;
using UnityEngine;

namespace BelmeZa
{
	/// <summary>
	/// Callers work through the InternalLogWrapper base type, so this class can be swapped for
	/// another subclass without changing call sites.
	/// </summary>
	public class DefaultLogWrapper : InternalLogWrapper
	{
		#region Member Fields

		/// <summary>
		/// This is passed as the first argument of every Log call. log4net uses it as the caller
		/// stack boundary type when it works out the caller's location. It is the base type, not
		/// this class, so changing it changes which stack frames log4net treats as the wrapper.
		/// </summary>
		static Type mThisType = typeof ( InternalLogWrapper );
		#endregion

		#region Construction & Destruction
		/// <summary>
		/// A null aLog is not an error: the constructor falls back to the logger that LogManager
		/// returns for the name "root".
		/// </summary>
		public DefaultLogWrapper ( ILog aLog )
		{
			Log = aLog ?? LogManager.GetLogger ( "root" );
			// The ILogger is cached once here and all methods write through it. Later changes to
			// the Log property do not affect them, because it has only a private setter and is set
			// only in this constructor.
			this.Logger = Log.Logger;
		}
		#endregion

		#region Non-public Properties
		internal ILog Log { get; private set; }
		internal log4net.Core.ILogger Logger { get; private set; }
		#endregion

		#region Public Methods
		#region Debug

		/// <summary>
		/// Passes the message object through unchanged and sends null as the exception. Whether
		/// anything is written is decided by the ILogger and its configured level.
		/// </summary>
		public override void Debug ( object aMessage )
		{
			this.Logger.Log ( mThisType, log4net.Core.Level.Debug, aMessage, null );
		}

		/// <summary>
		/// The exception goes to log4net as a separate argument, not merged into the message.
		/// </summary>
		public override void Debug ( object aMessage, Exception aException )
		{
			this.Logger.Log ( mThisType, log4net.Core.Level.Debug, aMessage, aException );
		}

		/// <summary>
		/// string.Format runs before log4net sees the call, even when Debug is disabled. A bad
		/// format therefore throws from this method: "{1}" with a single argument gives a
		/// FormatException, and a null format gives an ArgumentNullException.
		/// </summary>
		public override void DebugFormat ( string aFormat, params object[] aArgs )
		{
			this.Logger.Log ( mThisType, log4net.Core.Level.Debug, string.Format ( aFormat, aArgs ), null );
		}

		/// <summary>
		/// The fixed-arity overloads for one, two or three arguments let a caller skip building a
		/// params array at the call site. All of them still end in one string.Format call.
		/// </summary>
		public override void DebugFormat ( string aFormat, object aArg0 )
		{
			this.Logger.Log ( mThisType, log4net.Core.Level.Debug, string.Format ( aFormat, aArg0 ), null );
		}

		public override void DebugFormat ( string aFormat, object aArg0, object aArg1 )
		{
			this.Logger.Log ( mThisType, log4net.Core.Level.Debug, string.Format ( aFormat, aArg0, aArg1 ), null );
		}

		public override void DebugFormat ( string aFormat, object aArg0, object aArg1, object aArg2 )
		{
			this.Logger.Log ( mThisType, log4net.Core.Level.Debug, string.Format ( aFormat, aArg0, aArg1, aArg2 ), null );
		}

		/// <summary>
		/// Formats with aProvider instead of the current culture. For example, "{0}" with 1.5 gives
		/// "1.5" under CultureInfo.InvariantCulture and "1,5" under a German culture.
		/// </summary>
		public override void DebugFormat ( IFormatProvider aProvider, string aFormat, params object[] aArgs )
		{
			this.Logger.Log ( mThisType, log4net.Core.Level.Debug, string.Format ( aProvider, aFormat, aArgs ), null );
		}

		/// <summary>
		/// The message and the Unity object are passed together as one LogMessageWithContext
		/// object. They are not formatted into a string here.
		/// </summary>
		public override void Debug ( object aMessage, UnityEngine.Object context )
		{
			this.Logger.Log ( mThisType, log4net.Core.Level.Debug, new LogMessageWithContext ( aMessage, context ), null );
		}

		public override void Debug ( object aMessage, UnityEngine.Object context, Exception aException )
		{
			this.Logger.Log ( mThisType, log4net.Core.Level.Debug, new LogMessageWithContext ( aMessage, context ), aException );
		}
		#endregion

		#region Info

		/// <summary>
		/// The Info methods repeat the Debug pattern exactly, and only the level argument differs.
		/// The Warn, Error and Fatal regions follow the same layout, so a change to one overload
		/// shape must be made in all five regions.
		/// </summary>
		public override void Info ( object aMessage )
		{
			this.Logger.Log ( mThisType, log4net.Core.Level.Info, aMessage, null );
		}

		public override void Info ( object aMessage, Exception aException )
		{
			this.Logger.Log ( mThisType, log4net.Core.Level.Info, aMessage, aException );
		}

		public override void InfoFormat ( string aFormat, params object[] aArgs )
		{
			this.Logger.Log ( mThisType, log4net.Core.Level.Info, string.Format ( aFormat, aArgs ), null );
		}

		public override void InfoFormat ( string aFormat, object aArg0 )
		{
			this.Logger.Log ( mThisType, log4net.Core.Level.Info, string.Format ( aFormat, aArg0 ), null );
		}

		public override void InfoFormat ( string aFormat, object aArg0, object aArg1 )
		{
			this.Logger.Log ( mThisType, log4net.Core.Level.Info, string.Format ( aFormat, aArg0, aArg1 ), null );
		}

		public override void InfoFormat ( string aFormat, object aArg0, object aArg1, object aArg2 )
		{
			this.Logger.Log ( mThisType, log4net.Core.Level.Info, string.Format ( aFormat, aArg0, aArg1, aArg2 ), null );
		}

		/// <summary>
		/// As with Debug, formatting happens before the level check, so format errors surface even
		/// when Info is off.
		/// </summary>
		public override void InfoFormat ( IFormatProvider aProvider, string aFormat, params object[] aArgs )
		{
			this.Logger.Log ( mThisType, log4net.Core.Level.Info, string.Format ( aProvider, aFormat, aArgs ), null );
		}

		public override void Info ( object aMessage, UnityEngine.Object context )
		{
			this.Logger.Log ( mThisType, log4net.Core.Level.Info, new LogMessageWithContext ( aMessage, context ), null );
		}

		public override void Info ( object aMessage, UnityEngine.Object context, Exception aException )
		{
			this.Logger.Log ( mThisType, log4net.Core.Level.Info, new LogMessageWithContext ( aMessage, context ), aException );
		}
		#endregion

		#region Warn

		/// <summary>
		/// Messages from the Warn methods are tagged with log4net.Core.Level.Warn.
		/// </summary>
		public override void Warn ( object aMessage )
		{
			this.Logger.Log ( mThisType, log4net.Core.Level.Warn, aMessage, null );
		}

		public override void Warn ( object aMessage, Exception aException )
		{
			this.Logger.Log ( mThisType, log4net.Core.Level.Warn, aMessage, aException );
		}

		public override void WarnFormat ( string aFormat, params object[] aArgs )
		{
			this.Logger.Log ( mThisType, log4net.Core.Level.Warn, string.Format ( aFormat, aArgs ), null );
		}

		public override void WarnFormat ( string aFormat, object aArg0 )
		{
			this.Logger.Log ( mThisType, log4net.Core.Level.Warn, string.Format ( aFormat, aArg0 ), null );
		}

		public override void WarnFormat ( string aFormat, object aArg0, object aArg1 )
		{
			this.Logger.Log ( mThisType, log4net.Core.Level.Warn, string.Format ( aFormat, aArg0, aArg1 ), null );
		}

		public override void WarnFormat ( string aFormat, object aArg0, object aArg1, object aArg2 )
		{
			this.Logger.Log ( mThisType, log4net.Core.Level.Warn, string.Format ( aFormat, aArg0, aArg1, aArg2 ), null );
		}

		public override void WarnFormat ( IFormatProvider aProvider, string aFormat, params object[] aArgs )
		{
			this.Logger.Log ( mThisType, log4net.Core.Level.Warn, string.Format ( aProvider, aFormat, aArgs ), null );
		}

		public override void Warn ( object aMessage, UnityEngine.Object context )
		{
			this.Logger.Log ( mThisType, log4net.Core.Level.Warn, new LogMessageWithContext ( aMessage, context ), null );
		}

		public override void Warn ( object aMessage, UnityEngine.Object context, Exception aException )
		{
			this.Logger.Log ( mThisType, log4net.Core.Level.Warn, new LogMessageWithContext ( aMessage, context ), aException );
		}
		#endregion

		#region Error

		/// <summary>
		/// The Error overloads forward to log4net.Core.Level.Error with the same null-exception
		/// convention for the calls that take no exception.
		/// </summary>
		public override void Error ( object aMessage )
		{
			this.Logger.Log ( mThisType, log4net.Core.Level.Error, aMessage, null );
		}

		public override void Error ( object aMessage, Exception aException )
		{
			this.Logger.Log ( mThisType, log4net.Core.Level.Error, aMessage, aException );
		}

		public override void ErrorFormat ( string aFormat, params object[] aArgs )
		{
			this.Logger.Log ( mThisType, log4net.Core.Level.Error, string.Format ( aFormat, aArgs ), null );
		}

		public override void ErrorFormat ( string aFormat, object aArg0 )
		{
			this.Logger.Log ( mThisType, log4net.Core.Level.Error, string.Format ( aFormat, aArg0 ), null );
		}

		public override void ErrorFormat ( string aFormat, object aArg0, object aArg1 )
		{
			this.Logger.Log ( mThisType, log4net.Core.Level.Error, string.Format ( aFormat, aArg0, aArg1 ), null );
		}

		public override void ErrorFormat ( string aFormat, object aArg0, object aArg1, object aArg2 )
		{
			this.Logger.Log ( mThisType, log4net.Core.Level.Error, string.Format ( aFormat, aArg0, aArg1, aArg2 ), null );
		}

		public override void ErrorFormat ( IFormatProvider aProvider, string aFormat, params object[] aArgs )
		{
			this.Logger.Log ( mThisType, log4net.Core.Level.Error, string.Format ( aProvider, aFormat, aArgs ), null );
		}

		public override void Error ( object aMessage, UnityEngine.Object context )
		{
			this.Logger.Log ( mThisType, log4net.Core.Level.Error, new LogMessageWithContext ( aMessage, context ), null );
		}

		public override void Error ( object aMessage, UnityEngine.Object context, Exception aException )
		{
			this.Logger.Log ( mThisType, log4net.Core.Level.Error, new LogMessageWithContext ( aMessage, context ), aException );
		}
		#endregion

		#region Fatal

		/// <summary>
		/// The Fatal methods only log at log4net.Core.Level.Fatal. Nothing here stops or alters the
		/// application afterwards.
		/// </summary>
		public override void Fatal ( object aMessage )
		{
			this.Logger.Log ( mThisType, log4net.Core.Level.Fatal, aMessage, null );
		}

		public override void Fatal ( object aMessage, Exception aException )
		{
			this.Logger.Log ( mThisType, log4net.Core.Level.Fatal, aMessage, aException );
		}

		public override void FatalFormat ( string aFormat, params object[] aArgs )
		{
			this.Logger.Log ( mThisType, log4net.Core.Level.Fatal, string.Format ( aFormat, aArgs ), null );
		}

		public override void FatalFormat ( string aFormat, object aArg0 )
		{
			this.Logger.Log ( mThisType, log4net.Core.Level.Fatal, string.Format ( aFormat, aArg0 ), null );
		}

		public override void FatalFormat ( string aFormat, object aArg0, object aArg1 )
		{
			this.Logger.Log ( mThisType, log4net.Core.Level.Fatal, string.Format ( aFormat, aArg0, aArg1 ), null );
		}

		public override void FatalFormat ( string aFormat, object aArg0, object aArg1, object aArg2 )
		{
			this.Logger.Log ( mThisType, log4net.Core.Level.Fatal, string.Format ( aFormat, aArg0, aArg1, aArg2 ), null );
		}

		public override void FatalFormat ( IFormatProvider aProvider, string aFormat, params object[] aArgs )
		{
			this.Logger.Log ( mThisType, log4net.Core.Level.Fatal, string.Format ( aProvider, aFormat, aArgs ), null );
		}

		public override void Fatal ( object aMessage, UnityEngine.Object context )
		{
			this.Logger.Log ( mThisType, log4net.Core.Level.Fatal, new LogMessageWithContext ( aMessage, context ), null );
		}

		/// <summary>
		/// This is the last of the 45 overrides. Each one ends in exactly one Logger.Log call and
		/// returns nothing.
		/// </summary>
		public override void Fatal ( object aMessage, UnityEngine.Object context, Exception aException )
		{
			this.Logger.Log ( mThisType, log4net.Core.Level.Fatal, new LogMessageWithContext ( aMessage, context ), aException );
		}
		#endregion
		#endregion
	}
}
