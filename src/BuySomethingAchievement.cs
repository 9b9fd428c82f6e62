/*
 * Unlocks when an item is added to one of the configured inventories while the merchant panel is
 * expanded. OnEnable starts a coroutine that polls SingletonLookup each frame until a MerchantShop
 * is found, and only then caches its panel and subscribes to the inventories.
 */
using System.Collections;

using UnityEngine;

public class BuySomethingAchievement : AbstractAchievement
{
    [SerializeField]
    private Inventory[] inventories = default;

    private bool boughtSomething;
    private MerchantShop merchantShop;
    private MerchantPanel merchantPanel;

    protected override void OnEnable()
    {
        base.OnEnable();
        StartCoroutine(deferedShopResolve());
    }

    private IEnumerator deferedShopResolve()
    {
        // The yield follows each lookup, so even a first-try success subscribes one frame later.
        while (merchantShop == null)
        {
            merchantShop = GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<MerchantShop>();
            yield return null;
        }

        merchantPanel = merchantShop.Panel;

        foreach (Inventory inventory in inventories)
        {
            inventory.ItemAdded += ItemAdded;
        }
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        foreach (Inventory inventory in inventories)
        {
            if (inventory != null)
            {
                inventory.ItemAdded -= ItemAdded;
            }
        }
    }

    private void ItemAdded(IEquipable item, bool systemAdd)
    {
        // Items added while the panel is collapsed don't count, and systemAdd is not consulted.
        if (!merchantPanel.IsExpanded)
        {
            return;
        }

        boughtSomething = true;
        CheckAchievement();
    }

    public override void CheckAchievement()
    {
        if (boughtSomething)
        {
            Unlocked = true;
        }
    }
}
