/// <summary>
/// Ad provider contract: CanShowAd tests a zone, and ShowAd reports through its callback whether an
/// ad was shown.
/// </summary>
public delegate void AdCompletedEvent( bool ad_shown );

public enum AdZone
{
	Intro,
	FreeContinue,
	PromoIncentive,
	MoreGames,
	GooglePlay,
	AppStore,
}

public interface AdSupport
{
	void Register();
	void Unregister();
	
	bool CanShowAd( AdZone zone );
	
	void ShowAd( AdZone zone, AdCompletedEvent thenCall );
}
