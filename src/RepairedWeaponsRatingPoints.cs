/*
 * Counts weapon repairs the player makes once waves are numbered. Weapons entering the tracked
 * inventory get a repair handler and are listed in trackedWeapons, and weapons leaving it are
 * detached. A counted repair adds one to the stored total, scored at pointsPerWeapon. StopTracking
 * detaches from the inventory and from every weapon still listed.
 */
using System.Collections.Generic;

using UnityEngine;

[CreateAssetMenu(
     fileName = "RepairedWeaponsRatingPoints",
     menuName = "ScriptableObjects/RunRating/RepairedWeaponsRatingPoints",
     order = 3)]
public class RepairedWeaponsRatingPoints : AbstractRunRatingPoints
{
    private const string persistencyKey = "repaired_weapons_count";

    [SerializeField] private Inventory weaponInventory;
    [SerializeField] private int pointsPerWeapon;

    public override int Value => Count * pointsPerWeapon;

    public override int Count => RunRatingStatsFactory.Instance.LoadStat(persistencyKey);

    private readonly List<InventoryWeapon> trackedWeapons = new List<InventoryWeapon>();

    public override void StartTracking()
    {
        // The asset keeps this list between tracking sessions, so it is emptied before new weapons
        // are added.
        trackedWeapons.Clear();

        weaponInventory.ItemAdded += OnItemAdded;
        weaponInventory.ItemRemoved += OnItemRemoved;
    }

    private void OnItemRemoved(IEquipable equipable)
    {
        // Items that are not weapons are skipped.
        var weapon = equipable as InventoryWeapon;
        if (weapon == null)
        {
            return;
        }

        weapon.WeaponRepaired -= OnWeaponRepaired;
        trackedWeapons.Remove(weapon);
    }

    private void OnItemAdded(IEquipable equipable, bool systemAdd)
    {
        var weapon = equipable as InventoryWeapon;
        if (weapon == null)
        {
            return;
        }

        weapon.WeaponRepaired += OnWeaponRepaired;

        trackedWeapons.Add(weapon);
    }

    private void OnWeaponRepaired(InventoryWeapon inventoryWeapon, bool bySystem)
    {
        if (!bySystem)
        {
            WaveInfo info = RAGameManager.FindInstance().WaveInfo;
            // Repairs with no wave info or during wave 0 are not counted, and this early return
            // leaves the weapon listed.
            if (info == null || info.WaveNumber == 0)
            {
                return;
            }

            RunRatingStatsFactory.Instance.SaveStat(persistencyKey, Count + 1);
        }

        // System repairs and counted repairs both drop the weapon from the list.
        trackedWeapons.Remove(inventoryWeapon);

    }

    public override void StopTracking()
    {
        if (weaponInventory != null)
        {
            weaponInventory.ItemAdded -= OnItemAdded;
            weaponInventory.ItemRemoved -= OnItemRemoved;
        }

        foreach (var weapon in trackedWeapons)
        {
            weapon.WeaponRepaired -= OnWeaponRepaired;
        }
    }
}
