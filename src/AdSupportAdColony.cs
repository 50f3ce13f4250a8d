/// <summary>
/// Ad provider that reports every zone as available and does nothing on register, unregister or
/// show.
/// </summary>
public class AdSupportAdColony : AdSupport {
		
	// Implementation

	public void Register()
	{
	}
	
	public void Unregister()
	{
	}
	
	public bool CanShowAd(AdZone zone)
	{
		return true;
	}
	
	public void ShowAd(AdZone zone, AdCompletedEvent thenCall)
	{
	}
}
