/*
 * Stands in for the Chartboost ad SDK (namespace ChartboostSDK). No ad is ever cached: every cache
 * or show request reports at once through the matching failed-to-load event that no ad was found.
 */
using System;
using UnityEngine;

#pragma warning disable 0067 // events the SDK would raise; nothing raises them here

namespace ChartboostSDK {

	public enum CBImpressionError { NoAdFound }

	public class CBLocation {
		public static readonly CBLocation Default = new CBLocation("Default");
		public static readonly CBLocation GameOver = new CBLocation("Game Over");
		public static readonly CBLocation HomeScreen = new CBLocation("Home Screen");
		public static readonly CBLocation ItemStore = new CBLocation("Item Store");
		public static readonly CBLocation MainMenu = new CBLocation("Main Menu");

		readonly string _name;
		CBLocation(string name) { _name = name; }
		public override string ToString() { return _name; }
	}

	public class CBSettings {
		public static readonly CBSettings Instance = new CBSettings();
		public bool isLoggingEnabled;
		public string iOSAppId;
		public string iOSAppSecret;
	}

	public class Chartboost : MonoBehaviour {
		public static event Action<CBLocation, CBImpressionError> didFailToLoadInterstitial;
		public static event Action<CBLocation> didDismissInterstitial;
		public static event Action<CBLocation> didCloseInterstitial;
		public static event Action<CBLocation> didClickInterstitial;
		public static event Action<CBLocation> didCacheInterstitial;
		public static event Func<CBLocation, bool> shouldDisplayInterstitial;
		public static event Action<CBLocation> didDisplayInterstitial;

		public static event Action<CBLocation, CBImpressionError> didFailToLoadMoreApps;
		public static event Action<CBLocation> didDismissMoreApps;
		public static event Action<CBLocation> didCloseMoreApps;
		public static event Action<CBLocation> didClickMoreApps;
		public static event Action<CBLocation> didCacheMoreApps;
		public static event Func<CBLocation, bool> shouldDisplayMoreApps;
		public static event Action<CBLocation> didDisplayMoreApps;

		public static event Action<CBLocation, CBImpressionError> didFailToRecordClick;

		public static event Action<CBLocation, CBImpressionError> didFailToLoadRewardedVideo;
		public static event Action<CBLocation> didDismissRewardedVideo;
		public static event Action<CBLocation> didCloseRewardedVideo;
		public static event Action<CBLocation> didClickRewardedVideo;
		public static event Action<CBLocation> didCacheRewardedVideo;
		public static event Func<CBLocation, bool> shouldDisplayRewardedVideo;
		public static event Action<CBLocation, int> didCompleteRewardedVideo;
		public static event Action<CBLocation> didDisplayRewardedVideo;

		public static event Action<CBLocation> didCacheInPlay;
		public static event Action<CBLocation, CBImpressionError> didFailToLoadInPlay;
		public static event Action didPauseClickForConfirmation;

		/// <summary>
		/// Always false here, since nothing is ever cached; in the Chartboost SDK it is true once
		/// an ad for that location has been cached.
		/// </summary>
		public static bool hasInterstitial(CBLocation location) { return false; }
		public static bool hasMoreApps(CBLocation location) { return false; }
		public static bool hasRewardedVideo(CBLocation location) { return false; }

		public static void cacheInterstitial(CBLocation location) { NoAd(didFailToLoadInterstitial, location); }
		public static void cacheMoreApps(CBLocation location) { NoAd(didFailToLoadMoreApps, location); }
		public static void cacheRewardedVideo(CBLocation location) { NoAd(didFailToLoadRewardedVideo, location); }

		public static void showInterstitial(CBLocation location) { NoAd(didFailToLoadInterstitial, location); }
		public static void showMoreApps(CBLocation location) { NoAd(didFailToLoadMoreApps, location); }
		public static void showRewardedVideo(CBLocation location) { NoAd(didFailToLoadRewardedVideo, location); }

		/// <summary>
		/// The failed-to-load handler runs inside the cache or show call, before that call returns,
		/// and with no subscriber there is no report at all; the SDK reports load results later,
		/// from its native callbacks.
		/// </summary>
		static void NoAd(Action<CBLocation, CBImpressionError> failed, CBLocation location) {
			if (failed != null) {
				failed(location, CBImpressionError.NoAdFound);
			}
		}
	}
}
