using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Random = RandomNumberGeneration.Random;
using Assets.Scripts.Daily;

public class WeaponModPoolModifier : AbstractDailyGameModifier
{
    [SerializeField] private WeaponModifierDefinition[] rangedModDefinitions;
    [SerializeField] private WeaponModifierDefinition[] meleeModDefinitions;
    [SerializeField] private Inventory weaponInventory;
    [SerializeField] private Rarity targetRarity;

    private Random newRandom;

    // Replace a random number of mods on added weapons of the target rarity with mods from the pool
    public override void ActivateModifier()
    {
        weaponInventory.ItemAdded += OnWeaponAdded;
        // Seeded by the daily seed, so the replacements repeat for the same daily.
        newRandom = new Random(GameObjectSingleton<DailyModeController>.Instance.CurrentDailyModeInformation.seed);
    }

    private void OnWeaponAdded(IEquipable newEquipable, bool a)
    {
        if (!(newEquipable is InventoryWeapon weapon) ||
            weapon.BuildInformation.WeaponType.Rarity != targetRarity) return;
        
        // get list of weapon mods
        var modSpecs = weapon.BuildInformation.ModSpecifications.OrderBy(t => newRandom.Next(0, 1f)).ToList();
        int modCount = modSpecs.Count;

        if (modCount == 0) return;

        // create a list that will hold the resulting mods
        List<WeaponModSpec> replacedModList = new List<WeaponModSpec>();

        // random number of mods to replace
        int indexToRepl = newRandom.Next(modCount);

        int replacementsMade = 0;
        // create a list of all new mod defintions
        var newModDefs = weapon.BuildInformation.WeaponType.WeaponInformation.BaseStats.BulletSpeed > 0
            ? rangedModDefinitions.ToList()
            : meleeModDefinitions.ToList();
        foreach (var modSpec in modSpecs)
            // going through all mods - the first ones get replaced
        {
            if (replacementsMade < indexToRepl)
            {
                // roll a new mod from the list
                var newMod = WeaponBuilder.RollSingleNewMod(newModDefs.Select(t => t.modFactory).ToList());
                // remove it from list
                newModDefs.Remove(newModDefs.First(t => t.modFactory == newMod.ModFactory));
                // add
                replacedModList.Add(newMod);
                replacementsMade++;
            }
            else
                // else just copy the specs
            {
                replacedModList.Add(modSpec);
            }
        }

        // build
        WeaponBuildInformation newBuildInfo = weapon.BuildInformation;
        newBuildInfo.ModSpecifications = replacedModList.ToArray();
        
        // Unsubscribed while the rebuilt weapon is added so it does not get rolled again.
        weaponInventory.ItemAdded -= OnWeaponAdded;
        var newWeapon = new InventoryWeapon(newBuildInfo);
        weaponInventory.RemoveFromInventory(weapon);
        weaponInventory.AddToInventory(newWeapon, false);
        weaponInventory.ItemAdded += OnWeaponAdded;
    }

    public override void DisableModifier()
    {
        weaponInventory.ItemAdded -= OnWeaponAdded;
    }
}
