/*
 * Reports game analytics to the GameSparks backend. Each report becomes an AnalyticsRequest with a
 * key and a small JSON payload. It is sent asynchronously, and the callback only logs errors.
 * Every call returns at once when GS is not authenticated, so nothing is queued for later.
 * Rewards, purchases, item uses and store results all pass through NewEvent with a composed key.
 * Game start and game over share the "game_session" key and are marked with start and end flags.
 * Connect does nothing, and Disconnect ends the backend session.
 */
using GameSparks.Api.Requests;
using GameSparks.Core;
using GameSparks.Api.Responses;

public class AnalyticsSupportGS : AnalyticsSupport
{

	#region AnalyticsSupport implementation
	public void Connect (PlayerProfile profile)
	{
	}
	
	public void NewEvent (string id, int value)
	{
		if ( !GS.Authenticated )
			return;
		// The payload holds a single number, so NewEvent("x", 5) sends { "value": 5}.
		new AnalyticsRequest ()
			.SetKey (id)
			.SetData (new GSRequestData ("{ \"value\": " + value + "}"))
			.Send (
			(AnalyticsResponse resp) => {
			if ( resp.HasErrors )
				DebugOnly.Format ("Failed to register event {0} : {1}", id, resp.Errors.JSON);
		}
		);
	}
	
	public void NewGame (BossData boss)
	{
		if ( !GS.Authenticated )
			return;
		// SetStart(true) here and SetEnd(true) in NewGameOver mark the two ends of the same
		// "game_session" key.
		new AnalyticsRequest ()
			.SetKey ("game_session")
			.SetData (new GSRequestData ("{\"boss\": \"" +  boss.id + "\"}"))
			.SetStart (true)
			.Send (
			(AnalyticsResponse resp) => {
			if ( resp.HasErrors )
				DebugOnly.Format ("Failed to register newgame : {0}",  resp.Errors.JSON);
		}
		);
		
	}
	
	public void NewGameOver (BossData boss, GameTotals totals)
	{
		if ( !GS.Authenticated )
			return;
		new AnalyticsRequest ()
			.SetKey ("game_session")
			.SetData (new GSRequestData ("{\"boss\": \"" +  boss.id +
		                        "\", \"throws\": " + totals.throws +
		                        ", \"water_used\": " + totals.waterUsed +
		                        ", \"kills\": " + totals.killedEnemies +
		                        ", \"coins\": " + totals.pickedCoins +
		                        ", \"jumps\": " + totals.jumps +
		                        ", \"score\": " + totals.score +
		                        ", \"distance\": " + totals.coveredDistance + "}"))
			.SetEnd (true)
			.Send (
			(AnalyticsResponse resp) => {
			if ( resp.HasErrors )
				DebugOnly.Format ("Failed to register endgame : {0}", resp.Errors.JSON);
		}
		);
	}
	
	public void NewReward (string id, int coins)
	{
		NewEvent (id, coins);
	}
	
	public void NewReward (PromoDef promo)
	{
		// The key joins promo id and currency, such as "promo:<id>:<currency>", and the value is
		// the promo amount.
		NewEvent ("promo:" + promo.id + ":" + promo.currency, promo.amount);
	}
	
	public void NewIAPInitiated (IAPDef p, string orderid, string paymentMethod)
	{
		// not yet supported
	}
	
	public void NewIAPCompleted (IAPDef p, string orderid, string paymentMethod, bool success)
	{
		// Only the failure branch handles a null product, reporting "(noproduct)" with value 0.
		if ( success ) {
			NewEvent ("appstore:" + paymentMethod + ":" + p.id, p.cost );
		}
		else {
			if ( p != null )
				NewEvent ("appstore:failed:" + paymentMethod + ":" + p.id, p.cost );
			else
				NewEvent ("appstore:failed:" + paymentMethod + ":(noproduct)", 0);
		}
	}
	
	public void NewPurchase (string id, int amount)
	{
		NewEvent (id, amount);
	}
	
	public void NewUse (string id)
	{
		// Each use counts as a value of 1.
		NewEvent (id, 1);
	}
	
	public void Disconnect()
	{
		if ( !GS.Authenticated )
			return;
		new EndSessionRequest ()
			.Send (
			(EndSessionResponse resp) => {
			if ( resp.HasErrors )
				DebugOnly.Format ("Failed to end session : {0}", resp.Errors.JSON);
		}
		);
	}
	
	#endregion
}
