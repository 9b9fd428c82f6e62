/// <summary>
/// Three purchase prices: a plain price, a threat price and a food price.
/// </summary>
public interface IMerchantSellable
{
	int PriceToPurchase { get; }

	int ThreatPriceToPurchase { get; }

	int FoodPriceToPurchase { get; }
}
