/*
 * Limits the run to three survivors carrying custom weapons. Activation caps the team at three,
 * empties the whitelist with fallbacks off, marks a tool found and waits for the initial
 * survivors. One second after they spawn, each CustomWeaponSlot builds its weapon, and each
 * survivor's equipped weapon is replaced by the custom weapon at its index. Daily generation sets
 * the extra-survivor count to exactly 1.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using DG.Tweening;
using Assets.Scripts.Daily;
using RogueArchitect.Save;
using MapObjectCreation;

public class ThreeMusketeersMod : AbstractDailyGameModifier, IDailyGenerationModifier
{
    [SerializeField] private WhiteListFilter whiteListFilter;
    [SerializeField] private Inventory weaponInventory;
    [SerializeField] private FoundOneToolRatable foundToolRatable;


    public override void ActivateModifier()
    {
        GameObjectSingleton<SurvivorManager>.Instance.MaximumSurvivors = 3;
        
        whiteListFilter.active = true;
        // Disable turns fallbacks back on and deactivates the filter, but the whitelist stays
        // empty.
        whiteListFilter.whitelist = new ScriptableObject[0];
        whiteListFilter.allowFallbacks = false;

        var spawner = GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<InitialSurvivorSpawner>();
        spawner.SurvivorsSpawnedAndEquippped += OnSpawn;

        foundToolRatable.FoundTool();
    }

    private void OnSpawn(CharacterBehaviour[] spawnedCharacters)
    {
        // Runs one second after the spawn event; no time-scale argument is passed, so DOTween's
        // default applies.
        DOVirtual.DelayedCall(1f, () =>
        {
            // Passing true also finds slots on inactive objects.
            var customWeaponSlots = FindObjectsOfType<CustomWeaponSlot>(true);
            
            List<InventoryWeapon> customInventoryWeapons = new List<InventoryWeapon>();
            foreach (var weaponSlot in customWeaponSlots)
            {
                weaponSlot.BuildWeapon(true);
                customInventoryWeapons.Add(weaponSlot.InventoryInstance);
            }
            
            for (int i = 0; i < spawnedCharacters.Length; i++)
            {
                // The copy gives the lambda below this iteration's value instead of the shared
                // loop variable.
                int currentIndex = i;
                var equippedWeapon = weaponInventory.EquipablesInInventory.OfType<InventoryWeapon>().FirstOrDefault(w => w.CharacterAssignedTo == spawnedCharacters[currentIndex]);
                if (equippedWeapon != null)
                {
                    equippedWeapon.Detach();
                    weaponInventory.RemoveFromInventory(equippedWeapon);
                    // Custom weapons are paired with survivors by index, in the order
                    // FindObjectsOfType returned the slots.
                    customInventoryWeapons[i].Assign(spawnedCharacters[i]);
                }
            }
        });
    }
    
    public override void DisableModifier()
    {
        whiteListFilter.active = false;
        whiteListFilter.allowFallbacks = true;
    }

    public void InstantModifyDaily(DailyModeInformation d)
    {
        // This is an assignment, not an addition, so any extra-survivor count set earlier is
        // replaced by 1.
        d._internalGenerationMoreSurvivors = 1;
    }
}
