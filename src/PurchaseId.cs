/// <summary>
/// Product indexes of the in-app store (UnityIAPShop.BuyNonConsumable).
/// </summary>
public static class PurchaseId
{
	/// <summary>
	/// Product 0, "no_ads".
	/// </summary>
	public const int NoAds = 0;
}
