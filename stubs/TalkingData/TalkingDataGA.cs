/*
 * Stands in for the TalkingData game analytics SDK (TalkingDataGA, TDGAMission,
 * TDGAVirtualCurrency, TDGAItem, Gender): every call is accepted and dropped.
 */
using System.Collections.Generic;

/// <summary>
/// Empty static methods; unlike the real TalkingData SDK, which records sessions, missions and
/// purchases for analysis, this keeps nothing.
/// </summary>
public enum Gender { UNKNOWN, MALE, FEMALE }

public static class TalkingDataGA {
	public static void SetVerboseLogDisabled() { }
	public static void OnStart(string appId, string channelId) { }
	public static void OnEvent(string actionId, Dictionary<string, object> parameters) { }
	public static void OnEnd() { }
}

public static class TDGAMission {
	public static void OnBegin(string missionId) { }
	public static void OnCompleted(string missionId) { }
	public static void OnFailed(string missionId, string cause) { }
}

public static class TDGAVirtualCurrency {
	public static void OnChargeRequest(string orderId, string iapId, double currencyAmount, string currencyType, double virtualCurrencyAmount, string paymentType) { }
	public static void OnChargeSuccess(string orderId) { }
	public static void OnReward(double virtualCurrencyAmount, string reason) { }
}

public static class TDGAItem {
	public static void OnPurchase(string item, int itemNumber, double priceInVirtualCurrency) { }
	public static void OnUse(string item, int itemNumber) { }
}
