/*
 * Run modifier that adds a fixed extra repair cost to each InventoryWeapon already in the
 * inventory and to each one added while it is active.
 */
using UnityEngine;

public class RepairCostModifier : AbstractRunModifier
{
    [SerializeField]
    private int extraCost;

    [SerializeField]
    private Inventory weaponInventory;
    public override void ActivateModifier()
    {
        weaponInventory.ItemAdded += SetupCost;
        
        // Existing items are passed with systemAdd set to false, a value that SetupCost ignores.
        foreach(var weapon in weaponInventory.EquipablesInInventory)
        {
            SetupCost(weapon, false);
        }
    }

    private void SetupCost(IEquipable equipable, bool systemAdd)
    {
        if(equipable is InventoryWeapon weapon)
        {
            weapon.RepairCost += extraCost;
        }
    }

    public override void DisableModifier()
    {
        // Only unsubscribes; costs that were already raised stay raised.
        weaponInventory.ItemAdded -= SetupCost;
    }
}
