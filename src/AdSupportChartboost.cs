/*
 * Routes the game's ad requests to Chartboost. Register adds the Chartboost component to Game.inst
 * if it is absent, subscribes this object's handlers to the SDK's static events and starts caching
 * every zone's location; Unregister removes the same handlers. CanShowAd asks whether a zone's ad
 * is cached and requests caching when it isn't, so the ad can be ready on a later check. ShowAd
 * keeps the caller's callback in one field, and the SDK event handlers settle it through
 * SendEvent, which reports the first outcome and clears the field.
 */
using UnityEngine;

public class AdSupportChartboost : AdSupport {
	
	/// <summary>
	/// Holds a single pending callback; a second ShowAd before the first one settles replaces it,
	/// and the earlier caller is not called back.
	/// </summary>
	private AdCompletedEvent _completedEvent;

	// Implementation
	
	public bool CanShowAd(AdZone zone)
	{
		// Any exception from the SDK is logged and treated as not ready.
		try {
			var loc = CBLocationFromZone(zone);
			
			// Each case returns true only when its format is cached at the zone's location;
			// otherwise it requests caching and falls through to false. FreeContinue and
			// PromoIncentive both use rewarded video but at different locations, so each keeps its
			// own cache. Zones with no case, such as GooglePlay, return false and cache nothing.
			switch(zone) {
				case AdZone.FreeContinue:
					if(ChartboostSDK.Chartboost.hasRewardedVideo(loc)) {
						return true;
					}
					// A miss returns false now; the cache request lets a later call find the ad.
					ChartboostSDK.Chartboost.cacheRewardedVideo(loc);
					break;
					
				case AdZone.Intro:
					if(ChartboostSDK.Chartboost.hasInterstitial(loc)) {
						return true;						
					}
					ChartboostSDK.Chartboost.cacheInterstitial(loc);
					break;
				
				case AdZone.PromoIncentive:
					if(ChartboostSDK.Chartboost.hasRewardedVideo(loc)) {
						return true;
					}
					ChartboostSDK.Chartboost.cacheRewardedVideo(loc);
					break;
					
				case AdZone.MoreGames:
					if(ChartboostSDK.Chartboost.hasMoreApps(loc)) {
						return true;
					}
					ChartboostSDK.Chartboost.cacheMoreApps(loc);
					break;
			}
		} catch {
			DebugOnly.Format("Chartboost caused exception when trying to check for ad for zone {0}", zone);
		}
		return false;
	}
	
	public void ShowAd(AdZone zone, AdCompletedEvent thenCall)
	{
		try {		
			// The callback is stored before showing so that any outcome event from the SDK finds
			// it; the result arrives later through the handlers, not from this call.
			_completedEvent = thenCall;
			
			switch(zone) {
				case AdZone.FreeContinue:
					ChartboostSDK.Chartboost.showRewardedVideo(CBLocationFromZone(zone));
					break;
					
				case AdZone.Intro:
					ChartboostSDK.Chartboost.showInterstitial(CBLocationFromZone(zone));
					break;				
					
				case AdZone.PromoIncentive:
					ChartboostSDK.Chartboost.showRewardedVideo(CBLocationFromZone(zone));
					break;
					
				case AdZone.MoreGames:
					ChartboostSDK.Chartboost.showMoreApps(CBLocationFromZone(zone));
					break;
			}
		} catch {
			DebugOnly.Format ("Chartboost failed to show ad for zone {0}", zone);
			// This is the only place the caller is called back directly; every other outcome comes
			// from an SDK handler.
			thenCall(false);
		}
	}
	
	public void Register()
	{
		// Configure Chartboost
		ChartboostSDK.CBSettings.Instance.isLoggingEnabled = false;
        ChartboostSDK.CBSettings.Instance.iOSAppId = "YOUR_CHARTBOOST_IOS_APP_ID";
        ChartboostSDK.CBSettings.Instance.iOSAppSecret = "YOUR_CHARTBOOST_IOS_APP_SECRET";        
		
		// Add Chartboost if needed
		if(Game.inst.gameObject.GetComponent<ChartboostSDK.Chartboost>() == null) {
			// The guard stops a repeated Register from adding a second Chartboost component.
			Game.inst.gameObject.AddComponent<ChartboostSDK.Chartboost>();
		}
		
		// Activate Chartboost delegates
		ChartboostSDK.Chartboost.didFailToLoadInterstitial += didFailToLoadInterstitial;
		ChartboostSDK.Chartboost.didDismissInterstitial += didDismissInterstitial;
		ChartboostSDK.Chartboost.didCloseInterstitial += didCloseInterstitial;
		ChartboostSDK.Chartboost.didClickInterstitial += didClickInterstitial;
		
		ChartboostSDK.Chartboost.didCacheInterstitial += didCacheInterstitial;
		ChartboostSDK.Chartboost.shouldDisplayInterstitial += shouldDisplayInterstitial;
		ChartboostSDK.Chartboost.didDisplayInterstitial += didDisplayInterstitial;

		ChartboostSDK.Chartboost.didFailToLoadMoreApps += didFailToLoadMoreApps;
		ChartboostSDK.Chartboost.didDismissMoreApps += didDismissMoreApps;
		ChartboostSDK.Chartboost.didCloseMoreApps += didCloseMoreApps;
		ChartboostSDK.Chartboost.didClickMoreApps += didClickMoreApps;
		
		ChartboostSDK.Chartboost.didCacheMoreApps += didCacheMoreApps;
		ChartboostSDK.Chartboost.shouldDisplayMoreApps += shouldDisplayMoreApps;
		ChartboostSDK.Chartboost.didDisplayMoreApps += didDisplayMoreApps;

		ChartboostSDK.Chartboost.didFailToRecordClick += didFailToRecordClick;
		
		// Activate Chartboost rewarded video delegates
		ChartboostSDK.Chartboost.didFailToLoadRewardedVideo += didFailToLoadRewardedVideo;
		ChartboostSDK.Chartboost.didDismissRewardedVideo += didDismissRewardedVideo;
		ChartboostSDK.Chartboost.didCloseRewardedVideo += didCloseRewardedVideo;
		ChartboostSDK.Chartboost.didClickRewardedVideo += didClickRewardedVideo;
		
		ChartboostSDK.Chartboost.didCacheRewardedVideo += didCacheRewardedVideo;
		ChartboostSDK.Chartboost.shouldDisplayRewardedVideo += shouldDisplayRewardedVideo;
		ChartboostSDK.Chartboost.didCompleteRewardedVideo += didCompleteRewardedVideo;
		ChartboostSDK.Chartboost.didDisplayRewardedVideo += didDisplayRewardedVideo;

		// Activate Chartboost event delegates
		ChartboostSDK.Chartboost.didCacheInPlay += didCacheInPlay;
		ChartboostSDK.Chartboost.didFailToLoadInPlay += didFailToLoadInPlay;
		ChartboostSDK.Chartboost.didPauseClickForConfirmation += didPauseClickForConfirmation;
		
		// Pre-caching all four locations lets the first CanShowAd for a zone succeed once the SDK
		// has loaded the ad.
		ChartboostSDK.Chartboost.cacheRewardedVideo(CBLocationFromZone(AdZone.FreeContinue));
		ChartboostSDK.Chartboost.cacheRewardedVideo(CBLocationFromZone(AdZone.PromoIncentive));
		ChartboostSDK.Chartboost.cacheMoreApps(CBLocationFromZone(AdZone.MoreGames));
		ChartboostSDK.Chartboost.cacheInterstitial(CBLocationFromZone(AdZone.Intro));
	}
	
	/// <summary>
	/// Removes exactly the handlers Register added; the Chartboost component and any pending
	/// callback stay in place.
	/// </summary>
	public void Unregister()
	{
		// Deactivate Chartboost delegates
		ChartboostSDK.Chartboost.didFailToLoadInterstitial -= didFailToLoadInterstitial;
		ChartboostSDK.Chartboost.didDismissInterstitial -= didDismissInterstitial;
		ChartboostSDK.Chartboost.didCloseInterstitial -= didCloseInterstitial;
		ChartboostSDK.Chartboost.didClickInterstitial -= didClickInterstitial;
		
		ChartboostSDK.Chartboost.didCacheInterstitial -= didCacheInterstitial;
		ChartboostSDK.Chartboost.shouldDisplayInterstitial -= shouldDisplayInterstitial;
		ChartboostSDK.Chartboost.didDisplayInterstitial -= didDisplayInterstitial;
		
		ChartboostSDK.Chartboost.didFailToLoadMoreApps -= didFailToLoadMoreApps;
		ChartboostSDK.Chartboost.didDismissMoreApps -= didDismissMoreApps;
		ChartboostSDK.Chartboost.didCloseMoreApps -= didCloseMoreApps;
		ChartboostSDK.Chartboost.didClickMoreApps -= didClickMoreApps;
		
		ChartboostSDK.Chartboost.didCacheMoreApps -= didCacheMoreApps;
		ChartboostSDK.Chartboost.shouldDisplayMoreApps -= shouldDisplayMoreApps;
		ChartboostSDK.Chartboost.didDisplayMoreApps -= didDisplayMoreApps;
		
		ChartboostSDK.Chartboost.didFailToRecordClick -= didFailToRecordClick;
		
		// Deactivate Chartboost rewarded video delegates
		ChartboostSDK.Chartboost.didFailToLoadRewardedVideo -= didFailToLoadRewardedVideo;
		ChartboostSDK.Chartboost.didDismissRewardedVideo -= didDismissRewardedVideo;
		ChartboostSDK.Chartboost.didCloseRewardedVideo -= didCloseRewardedVideo;
		ChartboostSDK.Chartboost.didClickRewardedVideo -= didClickRewardedVideo;
		
		ChartboostSDK.Chartboost.didCacheRewardedVideo -= didCacheRewardedVideo;
		ChartboostSDK.Chartboost.shouldDisplayRewardedVideo -= shouldDisplayRewardedVideo;
		ChartboostSDK.Chartboost.didCompleteRewardedVideo -= didCompleteRewardedVideo;
		ChartboostSDK.Chartboost.didDisplayRewardedVideo -= didDisplayRewardedVideo;
		
		// Deactivate Chartboost event delegates
		ChartboostSDK.Chartboost.didCacheInPlay -= didCacheInPlay;
		ChartboostSDK.Chartboost.didFailToLoadInPlay -= didFailToLoadInPlay;
		ChartboostSDK.Chartboost.didPauseClickForConfirmation -= didPauseClickForConfirmation;		
	}
	
	// Helpers
	
	void SendEvent(bool success) {
		// Invoking and then clearing the callback settles each ShowAd at most once. If
		// didCompleteRewardedVideo fires before didCloseRewardedVideo, the caller gets true and
		// the later close is ignored; in the opposite order the caller gets false.
		if(_completedEvent != null) {
			_completedEvent(success);
			_completedEvent = null;
		}
	}
	
	/// <summary>
	/// Each zone has a fixed Chartboost location, and CanShowAd, ShowAd and Register all use this
	/// mapping, so caching and showing reach the same location. Zones that are not listed map to
	/// Default.
	/// </summary>
	ChartboostSDK.CBLocation CBLocationFromZone(AdZone z) {
		switch(z) {
			case AdZone.FreeContinue: return ChartboostSDK.CBLocation.GameOver;
			case AdZone.Intro: return ChartboostSDK.CBLocation.HomeScreen;
			case AdZone.PromoIncentive: return ChartboostSDK.CBLocation.ItemStore;
			case AdZone.MoreGames: return ChartboostSDK.CBLocation.MainMenu;
			default: return ChartboostSDK.CBLocation.Default;
		}
	}

	// Delegates

    public bool shouldDisplayInterstitial(ChartboostSDK.CBLocation loc) { return true; }
    /// <summary>
    /// The should-display handlers return true, so the SDK is allowed to show every cached ad.
    /// </summary>
    public void didDisplayInterstitial(ChartboostSDK.CBLocation loc) { DebugOnly.Log ("didDisplay"); }
    public void didCacheInterstitial(ChartboostSDK.CBLocation loc) { DebugOnly.Log ("didCache"); }
    public void didClickInterstitial(ChartboostSDK.CBLocation loc) { DebugOnly.Log ("didClick"); }
    /// <summary>
    /// Interstitial close, dismiss and load failure all report false, so an Intro ad never settles
    /// as success.
    /// </summary>
    public void didCloseInterstitial(ChartboostSDK.CBLocation loc) { DebugOnly.Log ("didClose"); SendEvent(false); }
    public void didDismissInterstitial(ChartboostSDK.CBLocation loc) { DebugOnly.Log ("didDismiss"); SendEvent (false); }
    public void didFailToLoadInterstitial(ChartboostSDK.CBLocation loc, ChartboostSDK.CBImpressionError err) { DebugOnly.Format ("didFailLoad:{0}", err); SendEvent (false);} 
	/// <summary>
	/// A failed click record also settles the pending callback as false, whatever format is on
	/// screen.
	/// </summary>
	public void didFailToRecordClick(ChartboostSDK.CBLocation loc, ChartboostSDK.CBImpressionError err) { DebugOnly.Log ("didFailClick"); SendEvent(false); }

	public bool shouldDisplayMoreApps(ChartboostSDK.CBLocation loc) { DebugOnly.Log ("shouldDisplayMoreApps"); return true; }
	public void didDisplayMoreApps(ChartboostSDK.CBLocation loc) { DebugOnly.Log ("didDisplayMoreApps"); }
	public void didCacheMoreApps(ChartboostSDK.CBLocation loc) {  }
	/// <summary>
	/// For more-apps a click is the only success; closing, dismissing or failing to load reports
	/// false.
	/// </summary>
	public void didClickMoreApps(ChartboostSDK.CBLocation loc) { DebugOnly.Log ("didClickMoreApps"); SendEvent(true); }
	public void didCloseMoreApps(ChartboostSDK.CBLocation loc) { DebugOnly.Log ("didCloseMoreApps"); SendEvent(false); }
	public void didDismissMoreApps(ChartboostSDK.CBLocation loc) { DebugOnly.Log ("didDismissMoreApps"); SendEvent(false); }
	public void didFailToLoadMoreApps(ChartboostSDK.CBLocation loc, ChartboostSDK.CBImpressionError err) { DebugOnly.Format ("didFailToLoadMoreApps:{0}", err);  SendEvent(false); }

	public bool shouldDisplayRewardedVideo(ChartboostSDK.CBLocation loc) { return true; }
	public void didDisplayRewardedVideo(ChartboostSDK.CBLocation loc) { DebugOnly.Log ("didDisplayReward"); }
	public void didCacheRewardedVideo(ChartboostSDK.CBLocation loc) { DebugOnly.Log ("didCacheReward"); }
	/// <summary>
	/// For rewarded video only completion reports true; a click reports false and, if it comes
	/// first, settles the callback before completion can.
	/// </summary>
	public void didClickRewardedVideo(ChartboostSDK.CBLocation loc) { DebugOnly.Log ("didClickReward"); SendEvent(false); }
	public void didCloseRewardedVideo(ChartboostSDK.CBLocation loc) { DebugOnly.Log ("didCloseReward"); SendEvent(false); }
	public void didDismissRewardedVideo(ChartboostSDK.CBLocation loc) { DebugOnly.Log ("didDismissReward"); SendEvent (false); }
	public void didCompleteRewardedVideo(ChartboostSDK.CBLocation loc, int reward) { DebugOnly.Log ("didCompleteReward"); SendEvent(true); }
	public void didFailToLoadRewardedVideo(ChartboostSDK.CBLocation loc, ChartboostSDK.CBImpressionError err) { DebugOnly.Log ("didFailLoadReward"); SendEvent (false);} 

	/// <summary>
	/// The in-play and confirmation handlers are subscribed but do nothing, so they never settle
	/// the pending callback.
	/// </summary>
	public void didCacheInPlay(ChartboostSDK.CBLocation loc) { }
	public void didFailToLoadInPlay(ChartboostSDK.CBLocation loc, ChartboostSDK.CBImpressionError err) { }

	public void willDisplayVideo(ChartboostSDK.CBLocation loc) { }
	public void didPauseClickForConfirmation() { }
}
