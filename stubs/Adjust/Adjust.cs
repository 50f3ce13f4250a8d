/*
 * Stands in for the Adjust attribution SDK (namespace com.adjust.sdk): the component keeps its
 * settings, and launch and revenue reports are accepted and dropped.
 */
using UnityEngine;

namespace com.adjust.sdk {

	public class AdjustUtil {
		public enum LogLevel { Error }
		public enum AdjustEnvironment { Production }
	}

	public class Adjust : MonoBehaviour {
		public string appToken;
		public AdjustUtil.LogLevel logLevel;
		public AdjustUtil.AdjustEnvironment environment;
		public bool eventBuffering;

		public static void appDidLaunch(string appToken, AdjustUtil.AdjustEnvironment environment, AdjustUtil.LogLevel logLevel, bool eventBuffering) {
		}

		public static void trackRevenue(double amountInCents, string eventToken) {
		}
	}
}
