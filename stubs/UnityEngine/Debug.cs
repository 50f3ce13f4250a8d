// Stand-in for UnityEngine.Debug (Unity is not here): the log goes to standard error and to the callback
// registered with Application.RegisterLogCallback.
using System;

namespace UnityEngine {
	public static class Debug {
		public static void Log(object message) { Write(LogType.Log, message, ""); }
		public static void LogError(object message) { Write(LogType.Error, message, ""); }
		public static void LogException(Exception exception) { Write(LogType.Exception, exception.GetType().Name + ": " + exception.Message, exception.StackTrace); }

		static void Write(LogType type, object message, string stackTrace) {
			string text = message == null ? "Null" : message.ToString();
			Console.Error.WriteLine(type == LogType.Log ? text : type + ": " + text + (stackTrace == "" ? "" : "\n" + stackTrace));
			if (Application.logCallback != null) Application.logCallback(text, stackTrace ?? "", type);
		}
	}
}
