/*
 * Reports to Adjust. Connect sets the tokens, reuses or adds an Adjust component on Game.inst,
 * configures it for production with error-level logging and event buffering, then starts the SDK.
 * Only successful in-app payments reach Adjust, as revenue; ad promo rewards go to NewEvent, and
 * the other hooks do nothing.
 */
using com.adjust.sdk;
using UnityEngine;

public class AnalyticsSupportAdjust : AnalyticsSupport {

	/// <summary>
	/// These static tokens stay null until Connect assigns them, so calls made before Connect pass
	/// null.
	/// </summary>
	static string APP_ID;
	static string EVT_IN_APP;
	static string EVT_AD_IMP;
	
	Adjust _instance;
	
	public AnalyticsSupportAdjust() 
	{
	}
	
	public void Connect(PlayerProfile profile)
	{
		APP_ID = "YOUR_ADJUST_APP_TOKEN";
		EVT_IN_APP = "YOUR_ADJUST_IN_APP_EVENT_TOKEN";
		EVT_AD_IMP = "YOUR_ADJUST_AD_IMPRESSION_EVENT_TOKEN";

		// Create Adjust
		_instance = Game.inst.gameObject.GetComponent<Adjust>();
		if(!_instance) {
			_instance = Game.inst.gameObject.AddComponent<Adjust>();
		}
		
		// Configure Adjust
		_instance.logLevel = AdjustUtil.LogLevel.Error;
		_instance.appToken = APP_ID;
		_instance.environment = AdjustUtil.AdjustEnvironment.Production;
		_instance.eventBuffering = true;
	
		// Start Adjust
		Adjust.appDidLaunch(
			_instance.appToken, 
			_instance.environment, 
			_instance.logLevel, 
			_instance.eventBuffering);
	}
	
    public void NewEvent(string id, int value = 0) 
    {
    }

    public void NewGame(BossData boss) 
    {
    }
	
	public void NewGameOver(BossData boss, GameTotals totals)
	{
	}
	
	public void NewReward(PromoDef promo)
	{
		// Only PromoType.Ad matches; every other promo type is ignored.
		switch(promo.type) {
			case PromoType.Ad: NewEvent(EVT_AD_IMP); break;
		}
	}
	
	public void NewReward(string id, int coins)
	{
	}

	public void NewIAPInitiated(IAPDef p, string orderid, string paymentMethod)
	{
	}

	public void NewIAPCompleted(IAPDef p, string orderid, string paymentMethod, bool success)
	{
		if(success) {
			// Revenue is p.realPrice as given, and failed payments are not reported.
			Adjust.trackRevenue(p.realPrice, EVT_IN_APP);
		}
	}
	
	public void NewPurchase(string id, int amount)
	{
	}
	
	public void NewUse(string id)
	{
	}	

	public void Disconnect()
	{
	}
}
