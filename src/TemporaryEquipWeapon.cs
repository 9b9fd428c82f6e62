/*
 * Gives every living team survivor a fresh, repaired copy of one weapon type for the current wave
 * and remembers each survivor's previous weapon. UnEquipALl takes the temporary weapons out of the
 * inventory and hands the stored weapons back. EquipToAll must run first, and calling it again
 * replaces the stored lists.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class TemporaryEquipWeapon : MonoBehaviour
{
    [SerializeField]
    private WeaponTypeSpecification weaponToEquip;

    [SerializeField]
    private Inventory weaponInventory;

    /// <summary>
    /// Temporary weapons created by the last EquipToAll.
    /// </summary>
    private List<InventoryWeapon> weapons;

    /// <summary>
    /// Each survivor paired with the weapon they held before, which may be null.
    /// </summary>
    private List<SurvivorToWeapon> survivorsandWeapons;

    public void EquipToAll()
    {

        var waveNumber = RAGameManager.FindInstance().WaveInfo.WaveNumber;

        weapons = new List<InventoryWeapon>();
        survivorsandWeapons = new List<SurvivorToWeapon>();

        foreach (var survivor in GameObjectSingleton<SurvivorManager>.Instance.AliveSurvivorsInTeam)
        {
            InventoryWeapon inventoryWeapon = new InventoryWeapon(weaponToEquip, waveNumber, 0);
            inventoryWeapon.Repair(true);
            
            weaponInventory.AddToInventory(inventoryWeapon, true);
            
            weapons.Add(inventoryWeapon);

            // Looked up before the new weapon is assigned, so this finds the survivor's previous
            // weapon rather than the new one.
            var oldWeapon = weaponInventory.EquipablesInInventory.OfType<InventoryWeapon>().FirstOrDefault(t => t.CharacterAssignedTo == survivor);
            var data = new SurvivorToWeapon() { weapon = oldWeapon, survivor = survivor };
            oldWeapon?.Detach();
            weaponInventory.RemoveFromInventory(oldWeapon);
            survivorsandWeapons.Add(data);
            inventoryWeapon.Assign(survivor);
        }
    }

    public void UnEquipALl()
    {
        // There is nothing to undo if EquipToAll never ran.
        if (weapons == null)
        {
            return;
        }

        foreach (var weapon in weapons)
        {
            weapon.Detach();
            weaponInventory.RemoveFromInventory(weapon);
        }

        foreach (var data in survivorsandWeapons)
        {
            // Survivors who had no weapon before get none back.
            if (data.weapon == null)
            {
                continue;
            }

            weaponInventory.AddToInventory(data.weapon, true);
            data.weapon.Assign(data.survivor);
        }
    }
}
