/*
 * Ad provider backed by a SelriNexAPI component that Register adds to Game.inst and Unregister
 * destroys. Offers are available only after that component reports that it is initialized, and
 * never for FreeContinue or PromoIncentive.
 */
using System;
using UnityEngine;

public class AdSupportSelriNex : AdSupport {

	private SelriNexAPI _spil;
	private bool _didPause;
	
	// Implementation

	public void Register()
	{
		// Add SPIL SDK
		_spil = Game.inst.gameObject.AddComponent<SelriNexAPI>();
	}
	
	public void Unregister()
	{
		if(_spil) {
			UnityEngine.Object.Destroy(_spil);
			_spil = null;
		}
	}
	
	public bool CanShowAd(AdZone zone)
	{
		return zone != AdZone.FreeContinue && zone != AdZone.PromoIncentive && _spil != null && _spil.isInitialized;
	}
	
	public void ShowAd(AdZone zone, AdCompletedEvent thenCall)
	{
		// This flag is reset for each show and shared by all four callbacks below.
		_didPause = false;
		try {
			switch(zone) {
				case AdZone.Intro:
				case AdZone.FreeContinue:
				// Success means a pause arrived before the resume. A callback sequence of true
				// then false reports true, while a lone false reports false.
				case AdZone.PromoIncentive:	_spil.ShowSpilAd((pause) => { if(pause == false) { thenCall(_didPause); } else { _didPause = true; } }); break;
				case AdZone.MoreGames: _spil.ShowSpilMoreGames((pause) => { if(pause == false) { thenCall(_didPause); } else { _didPause = true; } } ); break;
				case AdZone.GooglePlay: _spil.ShowGooglePlay((pause) => { if(pause == false) { thenCall(_didPause); } else { _didPause = true; } }); break;
				case AdZone.AppStore: _spil.ShowAppStore((pause) => { if(pause == false) { thenCall(_didPause); } else { _didPause = true; } }); break;
			}
		} catch {
			DebugOnly.Format ("SPIL failed to show ad for zone {0}", zone);
			thenCall(false);
		} 
	}
}
