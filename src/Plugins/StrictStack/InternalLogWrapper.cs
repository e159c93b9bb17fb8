/*
 * Defines the logging contract that DefaultLogWrapper fulfils: five levels, each with the same
 * nine overloads, for 45 abstract methods in all. Each level has a plain message, a message with
 * an exception, five format variants, and two variants that carry a UnityEngine.Object context.
 * Any concrete subclass must override every one of them.
 */
using System;

namespace BelmeZa
{
	/// <summary>
	/// A caller holding this abstract type can log at any level without depending on log4net types.
	/// </summary>
	public abstract class InternalLogWrapper
	{
		#region Public Methods
		#region Debug

		/// <summary>
		/// Takes an object rather than a string, so an implementation decides how the message is
		/// rendered.
		/// </summary>
		public abstract void Debug ( object aMessage );

		public abstract void Debug ( object aMessage, Exception aException );

		/// <summary>
		/// The params form accepts any number of format arguments. The overloads below for one to
		/// three arguments are chosen first by C# overload resolution when they fit, which avoids
		/// allocating an array.
		/// </summary>
		public abstract void DebugFormat ( string aFormat, params object[] aArgs );

		public abstract void DebugFormat ( string aFormat, object aArg0 );

		public abstract void DebugFormat ( string aFormat, object aArg0, object aArg1 );

		public abstract void DebugFormat ( string aFormat, object aArg0, object aArg1, object aArg2 );

		/// <summary>
		/// The provider variant exists only with params, so a culture-specific call always builds
		/// an argument array.
		/// </summary>
		public abstract void DebugFormat ( IFormatProvider aProvider, string aFormat, params object[] aArgs );

		/// <summary>
		/// The context overloads take a UnityEngine.Object, which ties this contract to Unity
		/// types.
		/// </summary>
		public abstract void Debug ( object aMessage, UnityEngine.Object context );

		public abstract void Debug ( object aMessage, UnityEngine.Object context, Exception aException );
		#endregion

		#region Info

		/// <summary>
		/// The Info, Warn, Error and Fatal regions declare the same nine signatures as Debug.
		/// Adding an overload to one level needs matching declarations in the other four to keep
		/// them in step.
		/// </summary>
		public abstract void Info ( object aMessage );

		public abstract void Info ( object aMessage, Exception aException );

		public abstract void InfoFormat ( string aFormat, params object[] aArgs );

		public abstract void InfoFormat ( string aFormat, object aArg0 );

		public abstract void InfoFormat ( string aFormat, object aArg0, object aArg1 );

		public abstract void InfoFormat ( string aFormat, object aArg0, object aArg1, object aArg2 );

		public abstract void InfoFormat ( IFormatProvider aProvider, string aFormat, params object[] aArgs );

		public abstract void Info ( object aMessage, UnityEngine.Object context );

		public abstract void Info ( object aMessage, UnityEngine.Object context, Exception aException );
		#endregion

		#region Warn

		public abstract void Warn ( object aMessage );

		public abstract void Warn ( object aMessage, Exception aException );

		public abstract void WarnFormat ( string aFormat, params object[] aArgs );

		public abstract void WarnFormat ( string aFormat, object aArg0 );

		public abstract void WarnFormat ( string aFormat, object aArg0, object aArg1 );

		public abstract void WarnFormat ( string aFormat, object aArg0, object aArg1, object aArg2 );

		public abstract void WarnFormat ( IFormatProvider aProvider, string aFormat, params object[] aArgs );

		public abstract void Warn ( object aMessage, UnityEngine.Object context );

		public abstract void Warn ( object aMessage, UnityEngine.Object context, Exception aException );
		#endregion

		#region Error

		public abstract void Error ( object aMessage );

		public abstract void Error ( object aMessage, Exception aException );

		public abstract void ErrorFormat ( string aFormat, params object[] aArgs );

		public abstract void ErrorFormat ( string aFormat, object aArg0 );

		public abstract void ErrorFormat ( string aFormat, object aArg0, object aArg1 );

		public abstract void ErrorFormat ( string aFormat, object aArg0, object aArg1, object aArg2 );

		public abstract void ErrorFormat ( IFormatProvider aProvider, string aFormat, params object[] aArgs );

		public abstract void Error ( object aMessage, UnityEngine.Object context );

		public abstract void Error ( object aMessage, UnityEngine.Object context, Exception aException );
		#endregion

		#region Fatal

		public abstract void Fatal ( object aMessage );

		public abstract void Fatal ( object aMessage, Exception aException );

		public abstract void FatalFormat ( string aFormat, params object[] aArgs );

		public abstract void FatalFormat ( string aFormat, object aArg0 );

		public abstract void FatalFormat ( string aFormat, object aArg0, object aArg1 );

		public abstract void FatalFormat ( string aFormat, object aArg0, object aArg1, object aArg2 );

		public abstract void FatalFormat ( IFormatProvider aProvider, string aFormat, params object[] aArgs );

		public abstract void Fatal ( object aMessage, UnityEngine.Object context );

		/// <summary>
		/// This is the last abstract member. Adding another abstract member here forces every
		/// subclass to implement it before it compiles.
		/// </summary>
		public abstract void Fatal ( object aMessage, UnityEngine.Object context, Exception aException );
		#endregion
		#endregion
	}
}
