/*
 * Static logger that drops messages below a settable level, adds the calling class and method to
 * each message, and sends the text to every registered listener in the order they were added.
 * Listeners are kept in a list for sending and in a dictionary keyed by their exact type for
 * lookup; the add and remove methods update both. Reset restores the DEBUG level and disposes all
 * listeners. The static constructor calls Reset, so the logger starts at DEBUG with no listeners.
 */
namespace allalor.common.log
{
	using System;
	using System.Collections.Generic;
	using System.Diagnostics;
	using allalor.common.log.listeners;
	using System.Linq;
	using System.Reflection;
	using System.Text;
	using Repackaged.JetBrains.Annotations;

	public static class Log
	{
		/// <summary>
		/// Enum names are computed once, so Write does not call ToString on every message.
		/// </summary>
		private static readonly Dictionary<LogLevel, string> TagByLevel;

		private static Dictionary<Type, LogListener> _listenersByType;
		private static List<LogListener> _listeners;

		static Log()
		{
			Array values = Enum.GetValues(typeof(LogLevel));
			TagByLevel = new Dictionary<LogLevel, string>(values.Length);
			foreach (LogLevel level in values)
			{
				TagByLevel[level] = level.ToString();
			}

			Reset();
		}

		public static LogLevel Level { get; set; }

		// Intented for Testing
		public static void Reset()
		{
			Level = LogLevel.DEBUG;

			_listenersByType = new Dictionary<Type, LogListener>();
			
			// On the first call, from the static constructor, there is no list yet, so nothing is
			// disposed.
			if (_listeners != null)
			{
				// Dispose listeners
				foreach (LogListener listener in _listeners)
				{
					listener.Dispose();
				}
				
				_listeners.Clear();
			}
			
			_listeners = new List<LogListener>();			
		}

		public static T AddListener<T>() where T : LogListener, new()
		{
			// Only one listener per exact type: a second call returns the existing instance and
			// does not create another.
			if (HasListener<T> ()) 
			{
				return GetListener<T> ();
			}
			
			var listener = new T();
			_listeners.Add(listener);
			_listenersByType.Add(typeof (T), listener);
			return listener;
		}

		public static T GetListener<T>() where T : LogListener
		{
			if (HasListener<T>())
			{
				// Lookup uses the exact typeof(T), so a listener registered as a subclass is not
				// found by asking for its base type.
				return (T)_listenersByType[typeof(T)];
			}
			return null;
		}

		public static bool HasListener<T>() where T : LogListener
		{
			return _listenersByType.ContainsKey(typeof(T));
		}

		public static void RemoveListener<T>() where T : LogListener
		{
			if (HasListener<T> ()) 
			{
				Type key = typeof (T);
				LogListener listener = _listenersByType [key];
				_listeners.Remove (listener);
				_listenersByType.Remove (key);
				listener.Dispose();
			}
		}

		private static void Write(string message, LogLevel level, params object[] formatArgs)
		{
			// Relies on the numeric order of LogLevel values: with Level set to WARNING, Info and
			// Debug calls return here without doing anything.
			if (level >= Level)
			{
				// Format message
				var trace = new StackTrace(1, false);
				StackFrame[] frames = trace.GetFrames();
				// When no frames are available, the raw text goes to listeners without the prefix
				// and without applying formatArgs.
				if (frames != null)
				{
					MethodBase frame = frames.First(s => s.GetMethod().DeclaringType != typeof(Log)).GetMethod();
					string className = GetTypeDisplayName(frame.DeclaringType);

					// The single-argument overloads pass no args, so a plain message that contains
					// braces is never parsed as a format string.
					if (formatArgs != null
					    && formatArgs.Length > 0)
					{
						// Only format the message if needed
						message = string.Format(message, formatArgs);
					}
					
					// For example, Info("Saved") called from Game.Save produces "INFO Game::Save -
					// Saved".
					message = string.Format("{0} {1}::{2} - {3}", TagByLevel[level], className, frame.Name, message);
				}
				
				
				foreach (LogListener listener in _listeners)
				{
					listener.Write(message, level);
				}
			}
		}
		
		/// <summary>
		/// Walks outward through the declaring types and puts each one in front, so Inner nested in
		/// Outer becomes "Outer.Inner".
		/// </summary>
		private static string GetTypeDisplayName(Type type)
		{
			if (type.IsNested)
			{
				var sb = new StringBuilder(type.Name);
				while (type.IsNested)
				{
					type = type.DeclaringType;

					sb.Insert(0, string.Format("{0}.", type.Name));
				}

				return sb.ToString();
			}

			return type.Name;
		}

		[StringFormatMethod("format")]
		public static void Trace(string format, params object[] args)
		{
			Write(format, LogLevel.TRACE, args);
		}

		public static void Trace(string message)
		{
			Write(message, LogLevel.TRACE);
		}
		
		[StringFormatMethod("format")]
		public static void Debug(string format, params object[] args)
		{
			Write(format, LogLevel.DEBUG, args);
		}

		public static void Debug(string message)
		{
			Write(message, LogLevel.DEBUG);
		}

		[StringFormatMethod("format")]
		public static void Info(string format, params object[] args)
		{
			Write(format, LogLevel.INFO, args);
		}

		public static void Info(string message)
		{
			Write(message, LogLevel.INFO);
		}

		[StringFormatMethod("format")]
		public static void Warning(string format, params object[] args)
		{
			Write(format, LogLevel.WARNING, args);
		}

		public static void Warning(string message)
		{
			Write(message, LogLevel.WARNING);
		}

		[StringFormatMethod("format")]
		public static void Error(string format, params object[] args)
		{
			Write(format, LogLevel.ERROR, args);
		}

		public static void Error(string message)
		{
			Write(message, LogLevel.ERROR);
		}

		[StringFormatMethod("format")]
		public static void Fatal(string format, params object[] args)
		{
			Write(format, LogLevel.FATAL, args);
		}

		public static void Fatal(string message)
		{
			Write(message, LogLevel.FATAL);
		}
	}
}
