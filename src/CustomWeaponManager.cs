/*
 * Coordinates custom weapon slots and the prices for crafting and improving weapons. Awake hooks
 * each slot's WeaponBuilt event so that a build re-runs Setup on every slot, and OnDestroy unhooks
 * it. Costs come from the inventory contents or from a weapon's tier or level.
 * TriggerWeaponUpgradedEvent lets a slot forward an upgrade to listeners.
 */
using System;
using System.Linq;
using UnityEngine;

public class CustomWeaponManager : MonoBehaviour
{
    [SerializeField]
    private CustomWeaponSlot[] slots;

    public int CurrentCost
    {
        get
        {
            // Only inventory weapons whose type has the configured rarity are counted. The cost is
            // 5 plus 25 per such weapon, so 2 weapons give 5 + 40 + 10 = 55.
            int count = weaponInventory.EquipablesInInventory
                .Where(t => t is InventoryWeapon weapon && weapon.BuildInformation.WeaponType.Rarity == customRarity)
                .Count();

            return 5 + count * 20 + count * 5;
        }
    }

    [SerializeField]
    private Inventory weaponInventory;

    [SerializeField]
    private Rarity customRarity;
    public event Action<CustomWeaponSlot> OnWeaponUpgraded;

    private void Awake()
    {
        GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<CustomWeaponManager>();
        foreach (var slot in slots)
        {
            slot.WeaponBuilt += UpdateSlots;
        }
    }

    private void OnDestroy()
    {
        foreach (var slot in slots)
        {
            slot.WeaponBuilt -= UpdateSlots;
        }
    }

    public void UpdateSlots()
    {
        foreach (var slot in slots)
        {
            slot.Setup();
        }
    }

    public int UpgradeCostForInstance(InventoryWeapon instance)
    {
        // Tier 1 is free and any other tier costs 5 per tier: tier 3 costs 15 and tier 0 costs 0.
        if (instance.BuildInformation.Tier != 1)
        {
            return instance.BuildInformation.Tier * 5;
        }

        return 0;
    }

    public int ImprovementCost(InventoryWeapon inventoryInstance)
    {
        // A level of 2 gives 3 * (20 + 10) = 90.
        return 3 * ((inventoryInstance.InspectionInstance.Level * 10) + 10);
    }

    public void TriggerWeaponUpgradedEvent(CustomWeaponSlot slot)
    {
        OnWeaponUpgraded?.Invoke(slot);
    }
}
