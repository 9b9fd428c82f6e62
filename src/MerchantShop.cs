/*
 * Shop logic behind the merchant panel. OpenShop records the vending machine and its currency and
 * fills the panel; BuyItem then checks affordability, charges, hands the item over and marks it
 * purchased. The currency decides both the check and the charge. Threat purchases always pass and
 * raise the zombie threat level by the price, and food purchases spend food. Every other currency
 * spends parts through SubtractStandardThenTemporaryBalance.
 */
using System;
using UnityEngine;

/// <summary>
/// Sells the stock of the vending machine being visited: takes the price in the machine's currency
/// (scrap, threat or food) and hands over what was bought.
/// </summary>
public class MerchantShop : MonoBehaviour
{
    [SerializeField] private MerchantPanel panel;
    [SerializeField] private Inventory weaponInventory;
    [SerializeField] private Inventory itemInventory;
    [SerializeField] private Inventory powerInventory;

    public MerchantPanel Panel
    {
        get
        {
            // Looks up the scene's panel lazily when none is assigned.
            if (panel == null)
            {
                panel = GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<MerchantPanel>();
            }
            return panel;
        }
    }

    /// <summary>
    /// The public setter lets a caller change the currency after OpenShop, which changes both
    /// CanAfford and pay.
    /// </summary>
    public VendingMachine.CurrencyType CurrencyType { get; set; }

    public VendingMachine CurrentVendingMachine { get; private set; }

    public event Action<MerchantItem> ItemPurchased;

    public event Action<MerchantItem> PurchaseFailed;

    public void OpenShop(VendingMachine vendingMachine)
    {
        CurrentVendingMachine = vendingMachine;
        CurrencyType = vendingMachine.Currency;
        Panel.SetShopItems(vendingMachine);
    }

    public bool CanAfford(MerchantItem item)
    {
        var balance = GameBalance.Instance;
        switch (CurrencyType)
        {
            case VendingMachine.CurrencyType.Threat:
                // Threat costs no balance, so it is never refused.
                return true;
            case VendingMachine.CurrencyType.Food:
                return balance.SufficientFood(new GameBalance.GameEconomyAmount { Food = item.price });
            default:
                // Parts carried on the map count as well as the banked ones.
                return balance.PartsBalance.Amount + balance.TemporaryBalance.Parts >= item.price;
        }
    }

    /// <summary>
    /// Calls onPurchased only when the item was paid and handed over.
    /// </summary>
    public void BuyItem(MerchantItem item, Action onPurchased)
    {
        // The purchased flag stops a second buy of the same item; a null or already bought item
        // returns silently, without either event.
        if (item == null || item.purchased)
        {
            return;
        }

        if (!CanAfford(item))
        {
            PurchaseFailed?.Invoke(item);
            return;
        }

        // Payment comes before delivery, and the flag and both notifications follow only after
        // both steps.
        pay(item.price);
        deliver(item.sellable);
        item.purchased = true;

        ItemPurchased?.Invoke(item);
        onPurchased?.Invoke();
    }

    private void pay(int price)
    {
        var balance = GameBalance.Instance;
        switch (CurrencyType)
        {
            case VendingMachine.CurrencyType.Threat:
                GameObjectSingleton<ZombieThreatManager>.Instance.ZombieThreatLevel += price;
                break;
            case VendingMachine.CurrencyType.Food:
                balance.FoodBalance.AddAmount(-price);
                break;
            default:
                GameBalance.SubtractStandardThenTemporaryBalance(balance, price);
                // Only parts purchases are reported to analytics, as a sink.
                GameAnalyticsHelper.Resource(GAResourceFlowType.Sink, "parts", price, "merchant", "vendingmachine");
                break;
        }
    }

    private void deliver(IMerchantSellable sellable)
    {
        var balance = GameBalance.Instance;
        var transition = GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<GameBalanceTempToPermTransition>();
        switch (sellable)
        {
            // Weapons always go to the serialized weapon inventory; items and powers fall back to
            // the current vending machine's inventories when none is assigned.
            case InventoryWeapon weapon:
                weaponInventory.AddToInventory(weapon, false);
                break;
            case BaseItemDefinition baseItem:
                (itemInventory != null ? itemInventory : CurrentVendingMachine.ShopItems.ItemInventory).AddToInventory(baseItem, false);
                break;
            case SpecialPowerDefinition power:
                (powerInventory != null ? powerInventory : CurrentVendingMachine.ShopItems.PowerInventory).AddToInventory(power, false);
                break;
            // Food and tools are added to the balance at once and are also queued on the
            // temp-to-perm transition when one exists in the scene.
            case ShopItemsDefinition.FoodMerchantProxy food:
                balance.FoodBalance.AddAmount(food.amount);
                if (transition != null)
                {
                    transition.QueuedFood += food.amount;
                }
                break;
            case ShopItemsDefinition.ToolMerchantProxy tools:
                balance.ToolBalance.AddAmount(tools.amount);
                if (transition != null)
                {
                    transition.QueuedTools += tools.amount;
                }
                break;
        }
    }
}
