using System.Collections.Generic;
using System.Linq;
using MapGeneration;
using UnityEngine;

/// <summary>
/// A vending machine on the map: once a survivor has worked it, the shop opens with the machine's
/// stock, priced in scrap, threat or food. It can be visited again; the stock stays the same.
/// </summary>
public class VendingMachine : ProgressLootable
{
    public enum CurrencyType
    {
        Scrap,
        Threat,
        Food
    }

    [SerializeField] private ShopItemsDefinition shopItems;
    [SerializeField] private CurrencyType currency;
    [SerializeField] private int extraItems = 2;

    private List<MerchantItem> currentStock;

    public ShopItemsDefinition ShopItems => shopItems;

    public CurrencyType Currency
    {
        get => currency;
        set => currency = value;
    }

    /// <summary>
    /// Drawn on first use; the same list (with its sold marks) is shown on every visit.
    /// </summary>
    public List<MerchantItem> CurrentStock => currentStock ?? (currentStock = drawStock());

    protected override bool destroyColiderWhenFinished => false;

    private List<MerchantItem> drawStock()
    {
        if (shopItems == null)
        {
            return new List<MerchantItem>();
        }

        // Seeded from the map seed and the machine's place, so a machine offers the same stock on
        // a replayed map without taking numbers from the map generator.
        Vector3 position = transform.position;
        int seed = MapGeneratorRandomInstance.CurrentSeed + Mathf.RoundToInt(position.x * 73f) * 31 + Mathf.RoundToInt(position.y * 37f);
        var random = new RandomNumberGeneration.Random(seed);
        var gameManager = RAGameManager.FindInstance();
        int weaponLevel = gameManager != null ? gameManager.WaveInfo.WaveNumber : 0;

        return shopItems.DrawShopItems(random, currency != CurrencyType.Food, extraItems)
            .Select(o => toSellable(o, weaponLevel))
            .Where(s => s != null)
            .Select(s => new MerchantItem(s, PriceFor(s)))
            .ToList();
    }

    private static IMerchantSellable toSellable(object drawn, int weaponLevel)
    {
        if (drawn is WeaponTypeSpecification weaponType)
        {
            return new InventoryWeapon(weaponType, weaponLevel, 0);
        }

        return drawn as IMerchantSellable;
    }

    public int PriceFor(IMerchantSellable sellable)
    {
        switch (currency)
        {
            case CurrencyType.Threat:
                return sellable.ThreatPriceToPurchase;
            case CurrencyType.Food:
                return sellable.FoodPriceToPurchase;
            default:
                return sellable.PriceToPurchase;
        }
    }

    protected override void onStartUnlocking(CharacterBehaviour character)
    {
        assignLooter(character);
    }

    protected override void onFinishedLooting()
    {
        var shop = GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<MerchantShop>();
        if (shop != null)
        {
            shop.OpenShop(this);
        }

        // Ready for the next visit.
        progressedTime = 0;
        WasLootet = false;
        OpenCommand = false;
    }
}
