using System;

/// <summary>
/// One entry of a vending machine's stock: what is sold, its price in the machine's currency, and
/// whether it was bought already.
/// </summary>
[Serializable]
public class MerchantItem
{
    public IMerchantSellable sellable;

    public int price;

    public bool purchased;

    public MerchantItem(IMerchantSellable sellable, int price)
    {
        this.sellable = sellable;
        this.price = price;
    }
}
