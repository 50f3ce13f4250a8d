// Stand-in for UnityEngine.Screen and SleepTimeout (Unity is not here): a 1280x720 desktop window at 96 dpi.
namespace UnityEngine {
	public static class Screen {
		public static int width = 1280, height = 720;
		public static float dpi = 96f;
		public static int sleepTimeout = SleepTimeout.SystemSetting;
	}

	public static class SleepTimeout {
		public const int NeverSleep = -1, SystemSetting = -2;
	}
}
