/*
 * Stands in for Google Analytics for Unity (GoogleAnalyticsV3, EventHitBuilder): the component
 * keeps its settings, and sessions, events, items and transactions are accepted and dropped.
 */
using UnityEngine;

public class GoogleAnalyticsV3 : MonoBehaviour {
	public string androidTrackingCode;
	public string IOSTrackingCode;
	public string otherTrackingCode;
	public string bundleIdentifier;
	public string bundleVersion;
	public string productName;

	public void StartSession() { }
	public void StopSession() { }
	public void LogEvent(string category, string action, string label, long value) { }
	public void LogEvent(EventHitBuilder builder) { }
	public void LogItem(string transactionId, string name, string sku, string category, double price, long quantity) { }
	public void LogTransaction(string transactionId, string affiliation, double revenue, double tax, double shipping) { }
}

public class EventHitBuilder {
	public void SetEventCategory(string category) { }
	public void SetEventAction(string action) { }
	public void SetEventLabel(string label) { }
	public void SetCustomMetric(int index, string value) { }
}
