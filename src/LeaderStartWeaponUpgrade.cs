/*
 * Gives a character a fresh weapon of the configured type, but only at the start of a run.
 */
using System.Linq;
using UnityEngine;

public class LeaderStartWeaponUpgrade : AbstractCharacterBoostEffect {
    [SerializeField] string description;
    [SerializeField] WeaponTypeSpecification weapon;
    [SerializeField] Inventory weaponInventory;

    public override string Description => string.Format(Loca.Get(description));

    public override void ActivateBoostForCharacter(CharacterBehaviour character) {
        // Does nothing after wave 1, when an unassigned weapon is in the inventory, or when
        // PartsBalance.Amount is nonzero.
        if (RAGameManager.FindInstance().WaveInfo.WaveNumber > 1 
            || weaponInventory.EquipablesInInventory.OfType<InventoryWeapon>().Any(w => w.CharacterAssignedTo == null) 
            || GameBalance.Instance.PartsBalance.Amount != 0) {
            return;
        }

        // Every weapon currently assigned to the character is detached before the new one is
        // added.
        foreach (var item in weaponInventory.EquipablesInInventory) {
            InventoryWeapon weapon = item as InventoryWeapon;
            if (weapon != null && weapon.CharacterAssignedTo == character) {
                weapon.Detach();
            }
        }

        // Here weapon is the serialized field again, because the loop's local of the same name is
        // out of scope.
        InventoryWeapon newWeapon = new InventoryWeapon(weapon, 1);
        weaponInventory.AddToInventory(newWeapon, true);

        newWeapon.Repair(true);
        newWeapon.Assign(character);
    }

    /// <summary>
    /// Deliberately empty, so disabling the boost leaves the granted weapon in place.
    /// </summary>
    public override void DisableBoostForCharacter(CharacterBehaviour character) { }
}
