/*
 * Sends game analytics to Google Analytics through a GoogleAnalyticsV3 component on the Game.inst
 * object. Connect must run first: it reuses an existing component, or adds and configures one,
 * then starts a session. Until Connect runs, _instance is null and every report is skipped without
 * error. Most reports become LogEvent calls with category, action, label and value. Game over
 * builds an event with custom metrics, and store calls use item and transaction logging.
 */
using UnityEngine;

public class AnalyticsSupportGoogle : AnalyticsSupport {
	
	/// <summary>
	/// Set only by Connect; while null, every method sends nothing.
	/// </summary>
	private GoogleAnalyticsV3 _instance;
	
	#region AnalyticsSupport implementation
	
	public void Connect (PlayerProfile profile)
	{
		_instance = Game.inst.gameObject.GetComponent<GoogleAnalyticsV3>();
		// Tracking codes and app details are set only on a newly added component; an existing
		// component keeps its own settings.
		if ( _instance == null ) {
			_instance = Game.inst.gameObject.AddComponent<GoogleAnalyticsV3>();
			_instance.androidTrackingCode = "UA-00000000-0";
			_instance.IOSTrackingCode = "UA-00000000-0";
			_instance.otherTrackingCode = "UA-00000000-0";
			_instance.bundleIdentifier = "com.selrinex.Soak";
			_instance.bundleVersion = "1.137";
			_instance.productName = "Soak";
		}
		_instance.StartSession();
	}
	
	public void NewEvent (string id, int value)
	{
		if ( _instance != null ) {
			_instance.LogEvent("default", "event", id, value);
		}
	}
	
	public void NewGame (BossData boss)
	{
		if ( _instance != null ) {
			_instance.LogEvent("game", "start", boss.id, 0);
		}
	}
	
	public void NewGameOver (BossData boss, GameTotals totals)
	{
		if ( _instance != null ) {
			var builder = new EventHitBuilder();
			builder.SetEventCategory("game");
			builder.SetEventAction("over");
			builder.SetEventLabel(boss.id);
			// Metrics are indexed from 0 in a fixed order: throws 0, water 1, kills 2, coins 3,
			// jumps 4, score 5, distance 6. Reordering these lines changes what each index means.
			int metric = 0;
			builder.SetCustomMetric(metric++, totals.throws.ToString());
			builder.SetCustomMetric(metric++, totals.waterUsed.ToString());
			builder.SetCustomMetric(metric++, totals.killedEnemies.ToString());
			builder.SetCustomMetric(metric++, totals.pickedCoins.ToString());
			builder.SetCustomMetric(metric++, totals.jumps.ToString());
			builder.SetCustomMetric(metric++, totals.score.ToString());
			builder.SetCustomMetric(metric++, totals.coveredDistance.ToString());
			_instance.LogEvent(builder);
		}
	}
	
	public void NewReward (string id, int coins)
	{
		if ( _instance != null ) {
			_instance.LogEvent("reward", "pickup", id, coins);
		}
	}
	
	public void NewReward (PromoDef promo)
	{
		if ( _instance != null ) {
			_instance.LogEvent("reward", "promo", promo.id, promo.amount);
		}
	}
	
	public void NewIAPInitiated (IAPDef p, string orderid, string paymentMethod)
	{
		if ( _instance != null ) {
			_instance.LogItem(orderid, p.name, p.id, "init", p.realPrice, 1);
		}
	}
	
	public void NewIAPCompleted (IAPDef p, string orderid, string paymentMethod, bool success)
	{
		// Only successful purchases are reported; a failure sends nothing.
		if ( success && (_instance != null)) {
			_instance.LogTransaction(orderid, "done", p.realPrice, 0, 0);
		}
	}
	
	public void NewPurchase (string id, int amount)
	{
		if ( _instance != null ) {
			_instance.LogEvent("item", "buy", id, amount);
		}
	}
	
	public void NewUse(string id)
	{
		if ( _instance != null ) {
			_instance.LogEvent("item", "use", id, 1);
		}
	}
	
	public void Disconnect()
	{
		if ( _instance != null ) {
			_instance.StopSession();
		}
	}
	
	#endregion
}
