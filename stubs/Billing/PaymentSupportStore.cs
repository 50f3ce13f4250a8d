/*
 * Stand-in for the store's in-app billing service (no store is here). It is available, hands back
 * the product list it is given and answers every purchase unpaid: an error through the completed
 * callback. Only tests set `paid`, to have purchases go through.
 */
using System;
using System.Collections.Generic;

public class PaymentSupportStore : PaymentSupport {

	public static bool paid;

	private Action<PaymentSupport, IAPDef, string> _initiated;
	private Action<PaymentSupport, IAPDef, string, string> _completed;
	private int _orders;

	public void Init(Action<PaymentSupport, IAPDef, string> initiated, Action<PaymentSupport, IAPDef, string, string> completed) {
		_initiated = initiated;
		_completed = completed;
	}

	public bool IsAvailable() {
		return true;
	}

	public void BuyItem(IAPDef p) {
		string orderId = "order." + (++_orders);
		_initiated(this, p, orderId);
		_completed(this, p, orderId, paid ? null : "Payment declined: no store is here");
	}

	public void RestorePurchases() {
	}

	public bool HasPendingPurchases() {
		return false;
	}

	public void RefreshProductList(Dictionary<string, IAPDef> products, Action<Dictionary<string, IAPDef>> onDone) {
		onDone(products);
	}
}
