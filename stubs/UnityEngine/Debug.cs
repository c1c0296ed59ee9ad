// Plain stand-in for Unity's Debug: logging to the console.
using System;

namespace UnityEngine
{
	public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

	public static class Debug
	{
		/// <summary>Set false to keep plain log lines off the console (errors and warnings still show).</summary>
		public static bool ShowLogs = true;

		public static bool isDebugBuild { get { return true; } }

		static void Write(LogType type, object message)
		{
			string text = message == null ? "Null" : message.ToString();
			if (type == LogType.Log && !ShowLogs) return;
			if (type == LogType.Log) Console.Out.WriteLine(text);
			else Console.Out.WriteLine("[" + type + "] " + text);
		}

		public static void Log(object message) { Write(LogType.Log, message); }
		public static void LogWarning(object message) { Write(LogType.Warning, message); }
		public static void LogWarning(object message, Object context) { Write(LogType.Warning, message); }
		public static void LogError(object message) { Write(LogType.Error, message); }
		public static void LogException(Exception exception) { Write(LogType.Exception, exception); }
	}
}
