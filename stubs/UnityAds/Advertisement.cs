/*
 * Stands in for Unity Ads (namespace UnityEngine.Advertisements). No zone is ever ready, and a show
 * request answers at once with ShowResult.Failed.
 */
using System;

namespace UnityEngine.Advertisements {

	public enum ShowResult { Failed, Skipped, Finished }

	public class ShowOptions {
		public bool pause;
		public Action<ShowResult> resultCallback;
	}

	public static class Advertisement {
		public static bool allowPrecache;
		public static bool isShowing { get { return false; } }

		public static void Initialize(string appId, bool testMode) {
		}

		public static bool isReady(string zoneId) { return false; }

		public static void Show(string zoneId, ShowOptions options) {
			if (options.resultCallback != null) {
				options.resultCallback(ShowResult.Failed);
			}
		}
	}
}
