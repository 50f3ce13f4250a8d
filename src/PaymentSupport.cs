/*
 * Contract of an in-app billing service. Init hands over the callbacks for a purchase started and a
 * purchase completed (error null on success); RefreshProductList fills in the store's products.
 */
using System;
using System.Collections.Generic;

public interface PaymentSupport {
	void Init(Action<PaymentSupport, IAPDef, string> initiated, Action<PaymentSupport, IAPDef, string, string> completed);
	bool IsAvailable();
	void BuyItem(IAPDef p);
	void RestorePurchases();
	bool HasPendingPurchases();
	void RefreshProductList(Dictionary<string, IAPDef> products, Action<Dictionary<string, IAPDef>> onDone);
}
