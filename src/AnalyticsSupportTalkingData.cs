/*
 * Reports game analytics to TalkingData, but only in a built player. In the Unity Editor every
 * method does nothing, and Connect only logs that analytics is off. Connect starts the SDK and
 * registers the profile id as an account. The account is typed registered for GameSparks login and
 * anonymous for any other method. Games map to missions that are begun at start and completed or
 * failed at game over. Rewards and purchases map to virtual currency and item calls, and other
 * events carry a single "value" entry.
 */
using UnityEngine;
using System.Collections.Generic;

public class AnalyticsSupportTalkingData : AnalyticsSupport
{
	private TDGAAccount _account;
	
	#region AnalyticsSupport implementation
	public void Connect (PlayerProfile profile)
	{
		if ( !Application.isEditor ) {
			TalkingDataGA.SetVerboseLogDisabled();
			TalkingDataGA.OnStart("YOUR_TALKINGDATA_APP_ID", "LorsaNix");
			_account = TDGAAccount.SetAccount(profile.id);
			switch ( profile.authMethod ) {
			case SocialConnectType.GAMESPARKS:
				_account.SetAccountType(AccountType.REGISTERED);
				break;
			default:
				_account.SetAccountType(AccountType.ANONYMOUS);
				break;
			}
		}
		else 
			DebugOnly.Log ("ANALYTICS not enabled in Unity Editor");
	}
	
	public void NewEvent (string id, int value)
	{
		if ( !Application.isEditor ) {
			Dictionary<string, object> data = new Dictionary<string, object>();
			data["value"] = value;
			TalkingDataGA.OnEvent(id, data);
		}
	}
	
	public void NewGame (BossData boss)
	{
		if ( !Application.isEditor ) {
			TDGAMission.OnBegin("game_start:" + boss.id);
		}
	}
	
	public void NewGameOver (BossData boss, GameTotals totals)
	{
		if ( !Application.isEditor ) {
			string id = "game_over:" + boss.id;
			// A game counts as completed when there was at least one boss kill; zero boss kills
			// reports a failure with reason "bosswon".
			if ( totals.bossKills == 0 )
				TDGAMission.OnFailed("game_start:" + boss.id, "bosswon");
			else
				TDGAMission.OnCompleted("game_start:" + boss.id);
			// Each total is keyed with the mission id as prefix, for example "game_over:b1:score"
			// for boss id b1.
			Dictionary<string, object> data = new Dictionary<string, object>();
			data[id + ":throws"] = totals.throws;
			data[id + ":water_used"] = totals.waterUsed;
			data[id + ":kills"] = totals.killedEnemies;
			data[id + ":coins"] = totals.pickedCoins;
			data[id + ":jumps"] = totals.jumps;
			data[id + ":score"] = totals.score;
			data[id + ":distance"] = totals.coveredDistance;
			TalkingDataGA.OnEvent(id, data);
		}
	}
	
	public void NewReward (string id, int coins)
	{
		// Rewards of zero or fewer coins are not reported.
		if ( !Application.isEditor && (coins > 0) ) {
			TDGAVirtualCurrency.OnReward(coins, id);
		}
	}
	
	public void NewReward (PromoDef promo)
	{
		if ( !Application.isEditor ) {
			NewEvent ("promo:" + promo.id + ":" + promo.currency, promo.amount);
			// Every promo is logged as an event, but only a positive coin promo also counts
			// as a currency reward.
			if ( promo.amount > 0 && promo.currency == CreditsType.Coins ) {
				TDGAVirtualCurrency.OnReward(promo.amount, "promo:" + promo.id);
			}
		}
	}
	
	public void NewIAPInitiated (IAPDef p, string orderid, string paymentMethod)
	{
		if ( !Application.isEditor ) {
			TDGAVirtualCurrency.OnChargeRequest(orderid, p.id, p.realPrice, p.realCurrency, p.iapCoins, paymentMethod);
		}
	}
	
	public void NewIAPCompleted (IAPDef p, string orderid, string paymentMethod, bool success)
	{
		if ( !Application.isEditor && success ) {
			TDGAVirtualCurrency.OnChargeSuccess(orderid);
		}
	}
	
	public void NewPurchase (string id, int amount)
	{
		if ( !Application.isEditor ) {
			// Records one item bought for the given amount.
			TDGAItem.OnPurchase(id, 1, amount);
		}
	}
	
	public void NewUse(string id)
	{
		if ( !Application.isEditor ) {
			TDGAItem.OnUse(id, 1);
		}
	}
	
	public void Disconnect()
	{
		if ( !Application.isEditor ) {
			TalkingDataGA.OnEnd();
		}
	}
	#endregion
}
