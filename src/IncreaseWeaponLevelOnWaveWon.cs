/*
 * On a won wave, rolls once against chance and, on success, raises by one the level of each living
 * survivor's weapon found in the inventory. A weapon assigned to a character is replaced by a new
 * inventory entry built from its updated build information and assigned to the same character.
 */
using System.Linq;

using UnityEngine;

public class IncreaseWeaponLevelOnWaveWon : MonoBehaviour
{
    private RAGameManager gameManager;
    private CharacterBehaviour[] characters;
    private WeaponInstance[] survivorWeapons;
    [SerializeField] private float chance;
    [SerializeField] private Inventory weaponInventory;
    private SurvivorTruck truck;

    public float Chance
    {
        get => chance;
        set => chance = value;
    }

    private void Start()
    {
        gameManager = RAGameManager.FindInstance();
        gameManager.WaveWonBegin += WaveWon;
    }

    private void OnDestroy()
    {
        if (gameManager != null)
        {
            gameManager.WaveWonBegin -= WaveWon;
        }
    }

    private void WaveWon(int wave)
    {
        // A single roll covers all weapons: a chance of 0.3 passes about 30% of the time, and 1
        // always passes.
        if (Random.Range(0f, 1f) > Chance)
        {
            return;
        }

        survivorWeapons = GameObjectSingleton<SurvivorManager>.Instance.AliveSurvivorsInTeam.Select(t => t.Character.Stats.WeaponItemSlot).ToArray();

        foreach (WeaponInstance w in survivorWeapons)
        {
            if (w == null)
            {
                continue;
            }

            // The inventory entry is matched by reference to the weapon instance in the survivor's
            // slot.
            var foundWeapon = weaponInventory.EquipablesInInventory.Select(t => t as InventoryWeapon).Where(t => t != null)
                .FirstOrDefault(t => t.InspectionInstance == w);

            if (foundWeapon == null)
            {
                continue;
            }

            foundWeapon.BuildInformation.Level += 1;
            var wielder = foundWeapon.CharacterAssignedTo;

            if (wielder == null)
            {
                continue;
            }

            // The new entry is built after the level increase, so it carries the new level. The
            // old entry is detached and removed before the new one is assigned.
            var dummy = new InventoryWeapon(foundWeapon.BuildInformation);
            foundWeapon.Detach();
            weaponInventory.RemoveFromInventory(foundWeapon);
            weaponInventory.AddToInventory(dummy, true);
            dummy.Assign(wielder);
        }
    }
}
