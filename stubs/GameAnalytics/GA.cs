/*
 * Stands in for the GameAnalytics SDK (GA, GA_Queue, GA_Submit): settings are kept, events and
 * log lines are accepted and dropped, and there is no system info to queue.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public static class GA {

	public static class SettingsGA {
		public static string Build;
		public static bool CustomUserID;
	}

	public static class API {

		public static class Debugging {
			public static bool SubmitErrors;
			public static bool SubmitErrorStackTrace;
			public static bool SubmitErrorSystemInfo;
			public static int MaxErrorCount;

			public static void HandleLog(string logString, string stackTrace, LogType type) {
			}
		}

		public static class GenericInfo {
			public static List<Hashtable> GetGenericInfo(string message) {
				return new List<Hashtable>();
			}
		}

		public static class Design {
			public static void NewEvent(string eventName) {
			}

			public static void NewEvent(string eventName, float eventValue) {
			}
		}

		public static class Business {
			public static void NewEvent(string eventName, string currency, int amount) {
			}
		}
	}
}

public class GA_Submit {
	public enum CategoryType { GA_Error }
}

public static class GA_Queue {
	public static void AddItem(Hashtable item, GA_Submit.CategoryType type, bool stack) {
	}
}
