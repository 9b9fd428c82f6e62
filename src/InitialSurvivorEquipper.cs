/*
 * Equips the starting survivors a tenth of a second after Start. It adds randomly chosen weapons
 * to the inventory, repairs a random subset, and, if TakeRandomWeapons is set, gives each alive
 * survivor a random repaired weapon that is not yet equipped. It then refreshes the character
 * panel. OnSurvivorsEquipped fires after the assignment step whether or not any weapons were
 * handed out.
 */
using System;
using System.Linq;

using DG.Tweening;

using UnityEngine;

public class InitialSurvivorEquipper : MonoBehaviour
{
    [SerializeField]
    private Inventory inventory;

    [SerializeField]
    private WeaponTypeSpecification[] possibleWeapons;
    [SerializeField]
    private int amountToSpawn;
    [SerializeField]
    private int amountToRepair;
    [SerializeField]
    private bool TakeRandomWeapons;

    public event Action OnSurvivorsEquipped;

    private void Start()
    {
        // The true argument ignores Time.timeScale, so the setup runs even if time is paused.
        DOVirtual.DelayedCall(0.1f, () =>
        {
            FillInventory();
            RepairWeapons();
            AssignWeapons();
            GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<CharacterPanel>().UpdateSurvivors();
        }, true);
    }

    private void FillInventory()
    {

        for (int i = 0; i < amountToSpawn; i++)
        {

            // Weapons are drawn with repeats allowed, since the int Range excludes its upper
            // bound. A null entry ends filling early, leaving fewer than amountToSpawn weapons.
            WeaponTypeSpecification weaponSpecification = possibleWeapons[UnityEngine.Random.Range(0, possibleWeapons.Length)];
            if (weaponSpecification == null)
            {
                return;
            }

            InventoryWeapon weapon = new InventoryWeapon(weaponSpecification, 0, 0);
            inventory.AddToInventory(weapon, false);
        }
    }

    private void RepairWeapons()
    {
        // Random sort keys shuffle every equipable in the inventory, and the first amountToRepair
        // are repaired. This needs amountToRepair at or below the count, and each of those must be
        // an InventoryWeapon.
        var toBeRepaired = inventory.EquipablesInInventory.OrderBy(x => UnityEngine.Random.value).ToList();
        for (int i = 0; i < amountToRepair; i++)
        {
            (toBeRepaired[i] as InventoryWeapon).Repair(true);
        }
    }

    private void AssignWeapons()
    {

        SurvivorManager survivors = GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<SurvivorManager>();

        if (TakeRandomWeapons)
        {
            var survivorList = survivors.AliveSurvivorsInTeam.ToList();
            var inventoryWeapons = inventory.EquipablesInInventory.Where(t => !t.IsEquipped && (t as InventoryWeapon).IsRepaired).ToList();
            Debug.Log(inventoryWeapons.Count);
            // Pairs off until either list runs out. For example, 3 survivors and 2 weapons arm the
            // first two survivors in list order.
            while (inventoryWeapons.Count > 0 && survivorList.Count != 0)
            {
                var survivor = survivorList[0];

                var equipTarget = inventoryWeapons[UnityEngine.Random.Range(0, inventoryWeapons.Count)];
                var weapon = equipTarget as InventoryWeapon;

                weapon.Assign(survivor);

                Debug.Log($"assigned {weapon.BuildInformation.WeaponType.WeaponInformation.WeaponName} to {survivor.Character.Representation.Fullname}");

                inventoryWeapons.Remove(equipTarget);
                survivorList.Remove(survivor);
            }
        }
        OnSurvivorsEquipped?.Invoke();
    }
}
