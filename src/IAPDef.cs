/// <summary>
/// Purchasable in-app purchase definition: store sku, the price and currency set through
/// SetRealPrice, and the coins and keys it grants, with iapMultiplier defaulting to 1.
/// </summary>
public class IAPDef : Purchasable
{
	public string sku;
	public string realCurrency;
	public float  realPrice;
	public int iapCoins;
	public int iapKeys;
	public int iapMultiplier = 1;

	public void SetRealPrice(string tag, float value, string currency) {
		realCurrency = currency;
		realPrice = value;
		// Also sets the pricetag inherited from Purchasable.
		pricetag = tag;
	}
}
