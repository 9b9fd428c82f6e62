/*
 * Unlocks when the weapon inventory holds at least targetAmount weapons of targetRarity at once.
 * Enabling clears the tracked list, subscribes to add and remove events and replays the items
 * already present through ItemAdded. Matching additions are recorded and checked, while removals
 * only shrink the list.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
public class FindWeaponAchievement : AbstractAchievement
{
    [SerializeField]
    private Rarity targetRarity = null;
    [SerializeField]
    private int targetAmount = 1;
    [SerializeField]
    private Inventory weaponInventory = null;

    private List<IEquipable> currentWeapons = new List<IEquipable>();

    protected override void OnEnable()
    {
        base.OnEnable();
        currentWeapons.Clear();
        weaponInventory.ItemAdded += ItemAdded;
        weaponInventory.ItemRemoved += ItemRemoved;
        foreach (IEquipable equip in weaponInventory.EquipablesInInventory)
        {
            // Existing items are passed with systemAdd false; the handler does not read that flag.
            ItemAdded(equip,false);
        }
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        if (weaponInventory != null)
        {
            weaponInventory.ItemAdded -= ItemAdded;
            weaponInventory.ItemRemoved -= ItemRemoved;
        }
        
    }

    private void ItemAdded(IEquipable item,bool systemAdd)
    {
        // Only InventoryWeapon items count; any other equipable returns here.
        if (!(item is InventoryWeapon weapon)) { return; }
        if (weapon.BuildInformation.WeaponType.Rarity != targetRarity) { return; }
        currentWeapons.Add(item);
        CheckAchievement();
    }

    private void ItemRemoved(IEquipable item)
    {
        if (currentWeapons.Contains(item)) { currentWeapons.Remove(item); }
    }

    public override void CheckAchievement()
    {
        if(currentWeapons.Count >= targetAmount)
        {
            Unlocked = true;
        }
    }
}
