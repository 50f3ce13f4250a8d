/*
 * Ad provider over Unity Ads. The constructor initializes the service with precaching, and each
 * zone maps to a Unity Ads zone id whose readiness decides availability.
 */
using UnityEngine.Advertisements;

public class AdSupportUnityAds : AdSupport {
	
	// Implementation

	public AdSupportUnityAds()
	{
		Advertisement.Initialize ("YOUR_UNITY_ADS_GAME_ID", false);
		Advertisement.allowPrecache = true;		
	}
	
	public void Register()
	{
	}
	
	public void Unregister()
	{
	}
	
	public bool CanShowAd(AdZone zone)
	{
		string adZone = UnityAdZoneIdFor(zone);
		return Advertisement.isReady(adZone);
	}
	
	public void ShowAd(AdZone zone, AdCompletedEvent thenCall)
	{
		string adZone = UnityAdZoneIdFor(zone);
		// Readiness is checked again here, and nothing is shown while another ad is on screen;
		// either case calls back false at once.
		if(Advertisement.isReady(adZone) && !Advertisement.isShowing) {
			// Only ShowResult.Finished counts as success, so skipped and failed shows both report
			// false.
			Advertisement.Show (adZone, new ShowOptions{ pause = true, resultCallback = (r) => { DebugOnly.Log(r); thenCall(r == ShowResult.Finished); } });
		} else {
			thenCall(false);
		}
	}
	
	// Helpers

	string UnityAdZoneIdFor(AdZone zone) {
		switch(zone) {
			case AdZone.Intro: return "pictureZone";
			case AdZone.FreeContinue:
			case AdZone.PromoIncentive: return "defaultVideoAndPictureZone";
			// MoreGames and every other unlisted zone map to "none".
			default: return "none";
		}
	}
	
}
