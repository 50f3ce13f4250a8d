/*
 * Sends game analytics to GameAnalytics. Connect runs once per connection: it turns on error submission, routes
 * Unity log output to GameAnalytics, queues the generic system info as error items and sets the
 * build label. The event methods build colon-separated design event ids, and successful payments
 * go out as business events.
 */
using UnityEngine;

public class AnalyticsSupportGA : AnalyticsSupport {

	bool _initialized = false;
	
	public AnalyticsSupportGA() 
	{
	}
	
	public void Connect(PlayerProfile profile)
	{
		// Repeated Connect calls return here until Disconnect, so the settings and the log callback
		// are applied only once.
		if(_initialized)
			return;
		_initialized = true;
		
		// Setup Error Reporting
		GA.API.Debugging.SubmitErrors = true;
		GA.API.Debugging.SubmitErrorStackTrace = true;
		GA.API.Debugging.SubmitErrorSystemInfo = true;
		GA.API.Debugging.MaxErrorCount = 10;
		
		// Send all the current system info as an error
		Application.RegisterLogCallback(GA.API.Debugging.HandleLog);
		
		// Each generic system-info item is queued under the error category, so it is sent along
		// with error reports.
		var infos = GA.API.GenericInfo.GetGenericInfo(string.Empty);
		foreach(var i in infos) {
			GA_Queue.AddItem(i, GA_Submit.CategoryType.GA_Error, false);
		}
		
		GA.SettingsGA.Build = "1.137";
		GA.SettingsGA.CustomUserID = false;
	}
	
    public void NewEvent(string id, int value) 
    {
    	GA.API.Design.NewEvent(id, value);
    }

    public void NewGame(BossData boss) 
    {
    	GA.API.Design.NewEvent("game_start:" + boss.id);
    }
	
	public void NewGameOver(BossData boss, GameTotals totals)
	{
		// For a boss with id b1 the events read game_over:b1, game_over:b1:throws and so on, each
		// carrying its total as the value.
		string eventId = "game_over:" + boss.id;
		
		GA.API.Design.NewEvent(eventId);
		GA.API.Design.NewEvent(eventId + ":throws", totals.throws);
		GA.API.Design.NewEvent(eventId + ":water_used", totals.waterUsed);
		GA.API.Design.NewEvent(eventId + ":kills", totals.killedEnemies);
		GA.API.Design.NewEvent(eventId + ":coins", totals.pickedCoins);
		GA.API.Design.NewEvent(eventId + ":jumps", totals.jumps);
		GA.API.Design.NewEvent(eventId + ":score", totals.score);
		GA.API.Design.NewEvent(eventId + ":distance", totals.coveredDistance);
	}

	public void NewReward(string id, int coins)
	{
		GA.API.Design.NewEvent(id, coins);
	}

	public void NewReward(PromoDef promo)
	{
		// The event id combines the promo id and currency, for example promo:p1:coins, with the
		// amount as the value.
		GA.API.Design.NewEvent("promo:" + promo.id + ":" + promo.currency, promo.amount);	
	}

	public void NewIAPInitiated(IAPDef p, string orderid, string paymentMethod)
	{
	}

	public void NewIAPCompleted(IAPDef p, string orderid, string paymentMethod, bool success)
	{
		// The success branch reads p.id directly, while the failure branches write (noproduct)
		// when p is null.
		if(success) {
			// The amount is sent in cents, rounded to the nearest cent, so 1.15 becomes 115.
			GA.API.Business.NewEvent("appstore:" + paymentMethod + ":" + p.id, p.realCurrency, Mathf.RoundToInt(100 * p.realPrice));	
		} else if(p != null) {
			GA.API.Design.NewEvent("appstore:failed:" + paymentMethod + ":" + p.id);
		} else { 
			GA.API.Design.NewEvent("appstore:failed:" + paymentMethod + ":(noproduct)");	
		}		
	}

	public void NewPurchase(string id, int amount)
	{
		GA.API.Design.NewEvent(id, amount);
    }
	
	public void NewUse(string id)
	{
		GA.API.Design.NewEvent(id);		
	}	

	public void Disconnect()
	{
		// Removes the log callback that Connect registered, so a later Connect registers it again.
		Application.RegisterLogCallback(null);
		_initialized = false;
	}
}
