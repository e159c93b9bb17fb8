// Stand-in for UnityEngine.Debug and Application's log event: lines go to the console and to logMessageReceived.
using System;

namespace UnityEngine
{
	public static class Debug
	{
		/// <summary>
		/// Always true in this stub; in Unity it is false in release player builds that are not
		/// development builds.
		/// </summary>
		public static bool isDebugBuild { get { return true; } }
		public static bool developerConsoleVisible { get; set; }

		public static void Log(object message) { Write(LogType.Log, message); }
		public static void Log(object message, Object context) { Write(LogType.Log, message); }
		public static void LogFormat(string format, params object[] args) { Write(LogType.Log, string.Format(format, args)); }
		public static void LogWarning(object message) { Write(LogType.Warning, message); }
		public static void LogWarning(object message, Object context) { Write(LogType.Warning, message); }
		public static void LogWarningFormat(string format, params object[] args) { Write(LogType.Warning, string.Format(format, args)); }
		public static void LogError(object message) { Write(LogType.Error, message); }
		public static void LogError(object message, Object context) { Write(LogType.Error, message); }
		public static void LogErrorFormat(string format, params object[] args) { Write(LogType.Error, string.Format(format, args)); }
		public static void LogException(Exception exception) { Write(LogType.Exception, exception, exception.StackTrace); }
		public static void LogException(Exception exception, Object context) { LogException(exception); }
		/// <summary>
		/// These DrawLine overloads, the DrawRay overloads, Break and ClearDeveloperConsole do
		/// nothing in this stub, while Unity draws the lines in the Scene view and Break pauses the
		/// editor.
		/// </summary>
		public static void DrawLine(Vector3 start, Vector3 end) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration, bool depthTest) { }
		public static void DrawRay(Vector3 start, Vector3 dir) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration, bool depthTest) { }
		public static void Break() { }
		public static void ClearDeveloperConsole() { }

		private static void Write(LogType type, object message, string stack = "")
		{
			string text = message == null ? "Null" : message.ToString();
			if (UnityStubs.Log.Echo) Console.Out.WriteLine("[" + type + "] " + text);
			Application.RaiseLog(text, stack ?? "", type);
		}
	}
}

namespace UnityStubs
{
	public static class Log
	{
		// The player echoes log lines; tests may turn it off.
		public static bool Echo = true;
	}
}
