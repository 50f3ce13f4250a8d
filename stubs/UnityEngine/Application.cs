// Stand-in for UnityEngine.Application, RuntimePlatform, SystemLanguage and LogType (Unity is not here): a
// Windows desktop player in English. persistentDataPath comes from the environment variable
// PERSISTENT_DATA_PATH (else ./data) and may be set; Quit only sets quitRequested (stand-in addition), which
// ends the host's loop.
using System;
using System.IO;

namespace UnityEngine {
	public enum RuntimePlatform { OSXEditor = 0, WindowsPlayer = 2, WindowsEditor = 7 }
	public enum SystemLanguage { Chinese = 6, English = 10 }
	public enum LogType { Error, Assert, Warning, Log, Exception }

	public static class Application {
		public delegate void LogCallback(string condition, string stackTrace, LogType type);

		static readonly string _path = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
		public static string persistentDataPath = Path.GetFullPath(string.IsNullOrEmpty(_path) ? "data" : _path);
		public static bool isPlaying = true, isEditor, isMobilePlatform;
		public static RuntimePlatform platform = RuntimePlatform.WindowsPlayer;
		public static SystemLanguage systemLanguage = SystemLanguage.English;
		public static bool quitRequested;
		internal static LogCallback logCallback;

		public static void Quit() { quitRequested = true; }
		public static void OpenURL(string url) { Debug.Log("OpenURL " + url); }
		public static void RegisterLogCallback(LogCallback handler) { logCallback = handler; }
	}
}
