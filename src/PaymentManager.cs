/*
 * Routes in-app purchases through registered payment backends and turns a fixed product catalogue
 * into the coin, key and combo shop lists. Backends are registered with Add and then initialised
 * together by Init, which hands them the purchase callbacks. Each call goes to the first
 * registered backend that reports itself available. RefreshIAPs sends the catalogue to that
 * backend, which calls UpdateDerivedData with the product set, and OnPurchaseCompleted credits the
 * player and reports the result.
 */
using Solmevio.Analytics;
using System;
using System.Collections.Generic;
using UnityEngine;

public class PaymentManager
{
    public List<IAPDef> coinPacks = new List<IAPDef>();
    public List<IAPDef> keyPacks = new List<IAPDef>();
    public List<IAPDef> comboPacks = new List<IAPDef>();

    /// <summary>
    /// Until Init runs, GetActivePaymentSystem returns null, so buying, restoring and the
    /// availability checks do nothing or report false.
    /// </summary>
    private bool _initialized = false;

    private List<PaymentSupport> _paymentSupport = new List<PaymentSupport>();
    /// <summary>
    /// Empty until a backend first calls UpdateDerivedData, which is why IsAvailable stays false
    /// before a refresh completes.
    /// </summary>
    private Dictionary<string, IAPDef> _products = new Dictionary<string, IAPDef>();

    public void Init()
    {
        foreach (PaymentSupport p in _paymentSupport)
        {
            p.Init(OnPurchaseInitiated, OnPurchaseCompleted);
        }
        _initialized = true;
    }

    public void Add(PaymentSupport su)
    {
        _paymentSupport.Add(su);
    }

    public void BuyItem(IAPDef p)
    {
        PaymentSupport s = GetActivePaymentSystem();
        if (s != null)
            s.BuyItem(p);
    }

    public void RestorePurchases()
    {

        PaymentSupport s = GetActivePaymentSystem();
        if (s != null)
            s.RestorePurchases();
    }

    public bool HasPendingPurchases()
    {
        PaymentSupport s = GetActivePaymentSystem();
        if (s != null)
            return s.HasPendingPurchases();
        return false;
    }

	public IAPDef keyPackCheapest
	{
		get
		{
			IAPDef pack = null;
			
			// TryGetValue leaves pack null when this product is not in the current set.
			_products.TryGetValue("keys.15",out pack);
			return pack;
		}
	}

    public bool IsAvailable()
    {
        var ps = GetActivePaymentSystem();
        return (ps != null && _products.Count > 0);
    }

    public void RefreshIAPs()
    {
        var ps = GetActivePaymentSystem();
        if (ps == null)
            return;
        // Every id has the form prefix.number; UpdateDerivedData reads the prefix to pick the shop
        // list and parses the number after the dot.
        IAPDef[] prods = new IAPDef[]{
			new IAPDef{ id="coins.10000" , realPrice = 1, realCurrency="EUR", pricetag = "€1", sortKey = 50, name = "10.000 coins", description = "Package of 10.000 coins"},
			new IAPDef{ id="coins.30000" , realPrice = 2, realCurrency="EUR", pricetag = "€2", sortKey = 60, name = "30.000 coins", description = "Package of 30.000 coins"},
			new IAPDef{ id="coins.70000" , realPrice = 4, realCurrency="EUR", pricetag = "€4", sortKey = 70, name = "70.000 coins", description = "Package of 70.000 coins"},
			new IAPDef{ id="coins.200000" , realPrice = 10, realCurrency="EUR", pricetag = "€10", sortKey = 80, name = "200.000 coins", description = "Package of 200.000 coins"},
			new IAPDef{ id="keys.15" , realPrice = 1, realCurrency="EUR", pricetag = "€1", sortKey = 90, name = "15 Dryers", description = "Continues play session"},
			new IAPDef{ id="keys.70" , realPrice = 3, realCurrency="EUR", pricetag = "€3", sortKey = 95, name = "70 Dryers", description = "Continues play session"},
			new IAPDef{ id="keys.140" , realPrice = 5, realCurrency="EUR", pricetag = "€5", sortKey = 99, name = "140 Dryers", description = "Continues play session"},
			new IAPDef{ id="coinmultiplier.2" , realPrice = 2, realCurrency="EUR", pricetag = "€2", sortKey = 10, name = "2x Multiplier", description = "Get two coins for one, permanently"},
			new IAPDef{ id="coinmultiplier.3" , realPrice = 4, realCurrency="EUR", pricetag = "€4", sortKey = 20, name = "3x Multiplier", description = "Get three coins for one, permanently"},
			new IAPDef{ id="combo.1" , realPrice = 2, realCurrency="EUR", pricetag = "€2", sortKey = 30, name = "Value Combo", description = "10000 coins + 15 dryers"},
			new IAPDef{ id="combo.2" , realPrice = 4, realCurrency="EUR", pricetag = "€4", sortKey = 40, name = "Luxury Combo", description = "30000 coins + 70 dryers"},
		};

        Dictionary<string, IAPDef> toAdd = new Dictionary<string, IAPDef>();
        foreach (var p in prods)
        {
            // The indexer keeps the last entry for a repeated id instead of throwing.
            toAdd[p.id] = p;
        }

        ps.RefreshProductList(toAdd, UpdateDerivedData);
    }

    private void UpdateDerivedData(Dictionary<string, IAPDef> products)
    {
        var cps = new List<IAPDef>();
        var kps = new List<IAPDef>();
        var cmps = new List<IAPDef>();

        _products = products;

        foreach (var p in _products.Values)
        {
            // Takes the text after the first dot: "coins.10000" gives 10000 and "combo.2" gives 2;
            // an id without a numeric second part throws here.
            var id = int.Parse(p.id.Split(new char[] { '.' })[1]);
            if (p.id.StartsWith("combo."))
            {
                // For combos the suffix is an index, not an amount, so the bundle contents are set
                // per case; any other index leaves the amounts as they were.
                switch (id)
                {
                    case 1: p.iapCoins = 10000; p.iapKeys = 15; break;
                    case 2: p.iapCoins = 30000; p.iapKeys = 70; break;
                }

                p.icon = Game.inst.player._textureCombos;
                // Combos are listed in all three shop lists.
                cps.Insert(0, p);
                kps.Insert(0, p);
                cmps.Insert(0, p);
            }
            else if (p.id.StartsWith("coins."))
            {
                p.iapCoins = id;
                p.icon = Game.inst.player._textureCoinsAdd;
                cps.Insert(0, p);
            }
            else if (p.id.StartsWith("keys."))
            {
                p.iapKeys = id;
                p.icon = Game.inst.player._textureKeys;
                kps.Insert(0, p);
            }
            else if (p.id.StartsWith("coinmultiplier.") && id > Game.inst.playerData.coinMultiplier)
            {
                p.iapMultiplier = id;
                if (id == 2)
                    p.icon = Game.inst.player._textureCoinMultiplier2;
                else
                    p.icon = Game.inst.player._textureCoinMultiplier3;

                cps.Insert(0, p);
                cmps.Insert(0, p);
            }
        }

        // Ascending sortKey sets display order, overriding the insertion order; with this
        // catalogue the coin list shows multipliers (10, 20), then combos (30, 40), then coin
        // packs (50 to 80).
        cps.Sort((IAPDef o1, IAPDef o2) =>
        {
            if (o1.sortKey < o2.sortKey)
                return -1;
            if (o1.sortKey > o2.sortKey)
                return 1;
            return 0;
        });

        kps.Sort((IAPDef o1, IAPDef o2) =>
        {
            if (o1.sortKey < o2.sortKey)
                return -1;
            if (o1.sortKey > o2.sortKey)
                return 1;
            return 0;
        });

        cmps.Sort((IAPDef o1, IAPDef o2) =>
        {
            if (o1.sortKey < o2.sortKey)
                return -1;
            if (o1.sortKey > o2.sortKey)
                return 1;
            return 0;
        });


        // The lists are replaced rather than modified, so a caller holding an earlier list keeps
        // its old contents.
        coinPacks = cps;
        keyPacks = kps;
        comboPacks = cmps;
    }

    private PaymentSupport GetActivePaymentSystem()
    {
        if (!_initialized)
            return null;

        foreach (PaymentSupport ps in _paymentSupport)
        {
            if (ps.IsAvailable())
                return ps;
        }
        return null;
    }

    public void OnPurchaseInitiated(PaymentSupport source, IAPDef prod, string orderId)
    {
        Game.inst.analytics.NewIAPInitiated(prod, orderId, source.GetType().Name);
    }

    public void OnPurchaseCompleted(PaymentSupport source, IAPDef prod, string orderId, string error)
    {
        DebugOnly.Format("IAP:{0} - result {1}", prod == null ? "null" : prod.id, error);

        // A success that names no product is turned into a failure so no credits are granted.
        if (error == null && prod == null)
            error = "No Product!";

        if (error == null)
        {
            // EarnCredits is called for both currencies on every success, with whatever amounts
            // the product carries.
            Game.inst.playerData.EarnCredits(CreditsType.Coins, prod.iapCoins, EarnCreditsMethod.Purchased);
            Game.inst.playerData.EarnCredits(CreditsType.Dryers, prod.iapKeys, EarnCreditsMethod.Purchased);

            // The multiplier is only raised here, never lowered by a smaller purchase.
            if (prod.iapMultiplier > Game.inst.playerData.coinMultiplier)
            {
                Game.inst.playerData.coinMultiplier = prod.iapMultiplier;
            }

            Game.inst.playerData.hasMadeIAP = true;
        }

        // Analytics and the result event run on failure as well, carrying the error text.
        Game.inst.analytics.NewIAPCompleted(prod, orderId, source.GetType().Name, error == null);

        Game.inst.sendIAPResult(error, prod);
    }
}
