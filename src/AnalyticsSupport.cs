/// <summary>
/// Analytics contract: Connect binds a player profile, the New methods record games, rewards,
/// purchases and IAP steps, and Disconnect closes it.
/// </summary>
public interface AnalyticsSupport
{
	void	Connect( PlayerProfile profile );
	
	void	NewEvent( string id, int value = 0 );
	
	void	NewGame( BossData boss );
	void	NewGameOver( BossData boss, GameTotals totals );
	void	NewReward( PromoDef promo );
	void	NewReward( string id, int coins );
	void	NewIAPInitiated( IAPDef p, string orderid, string paymentMethod);
	void	NewIAPCompleted( IAPDef p, string orderid, string paymentMethod, bool success );
	void	NewPurchase( string id, int amount );
	void	NewUse( string id );

	
	void	Disconnect();
}
