/*
 * Generates and runs a weapon-upgrade event. The generator creates a WeaponUpgradeMission with
 * probability chanceForMission and passes its own random generator along, so later rolls continue
 * the same sequence. The mission appends bonus modifiers to every equipped, assigned weapon. Each
 * such weapon is rebuilt as a new instance, swapped into the inventory and reassigned to the same
 * character.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class WeaponUpgraderEventGenerator : GenericEventMissionGenerator
{
    [SerializeField] Inventory inventory;
    [SerializeField] private int amount = 1;
    [SerializeField] WeaponStatsModifierFactory[] possibleMods;


    public override IMission GenerateMission(RandomNumberGeneration.Random randomGenerator, int day, float progress, IMission[] chosenMissions)
    {
        // For example, with a chance of 0.3, a roll of 0.25 creates the mission and a roll of 0.4
        // returns null.
        var generate = randomGenerator.NextDouble() < chanceForMission;

        if (!generate)
        {
            return null;
        }
        return new WeaponUpgradeMission(inventory, missionSprite, Name, Description, possibleMods, amount, randomGenerator, MissionId);
    }
}

public class WeaponUpgradeMission : GenericEventMission
{

    readonly Inventory inventory;
    readonly RandomNumberGeneration.Random randomGenerator;
    readonly int amount;
    readonly string locaDescription;
    WeaponStatsModifierFactory[] mods;
    readonly string name;

    public WeaponUpgradeMission(Inventory inventory, Sprite picture, string locaName, string locaDesc, WeaponStatsModifierFactory[] possibleMods, int number, RandomNumberGeneration.Random randomGen, string id)
    {
        this.inventory = inventory;
        randomGenerator = randomGen;

        Picture = picture;
        name = locaName;
        locaDescription = locaDesc;

        mods = possibleMods;

        amount = number;
        MissionId = id;
    }

    public override string NameKey => name;

    public override string Name => Loca.Get(NameKey);

    public override string Description => Loca.Get(locaDescription);

    public override Sprite Picture { get; }

    public override void StartMission()
    {
        Action callbackMid = ()=>
        {
            AddMods();
        };
        Action callbackBlack = () =>
        {
        };

        DoAfterLoadingScreen(callbackBlack, callbackMid);
    }

    void AddMods()
    {
        // Only weapons that are equipped and assigned to a character are upgraded. The list is
        // taken as an array first because the loop removes and adds inventory entries.
        foreach (var weapon in (from t in inventory.EquipablesInInventory.Where(t => t.IsEquipped).OfType<InventoryWeapon>()
                                where t.CharacterAssignedTo != null
                                select t).ToArray())
        {
            GenerateBonusModsForWeapon(inventory, weapon, amount, randomGenerator);
        }

        // Marks the event finished once, after every weapon has been processed.
        RAGameManager.FindInstance().MarkEventFinished();
    }

    public static void GenerateBonusModsForWeapon(Inventory inventory, InventoryWeapon weaponToModify, int amount, RandomNumberGeneration.Random randomGenerator)
    {
        var weaponInstance = weaponToModify;
        var data = weaponInstance.BuildInformation;
        // The existing specs are kept and the bonus specs are appended. For example, 3 specs with
        // an amount of 2 gives 5.
        var modSpecs = new List<WeaponModSpec>(data.ModSpecifications);

        WeaponModifierDefinition[] possibleMods;

        possibleMods = data.WeaponType.WeightedStatModifierList;

        for (int i = 0; i < amount; i++)
        {
            // With no possible modifiers, nothing is appended, but the weapon is still rebuilt and
            // swapped below.
            if (possibleMods.Length == 0)
                continue;

            // The modifier is picked by a uniform index into WeightedStatModifierList. Its
            // parameters are rolled by the factory itself.
            var newMod = possibleMods[randomGenerator.Next(0, possibleMods.Length)].modFactory;

            var inputs = newMod.RollParameters();

            var spec = new WeaponModSpec()
            {
                ModFactory = newMod,
                ModInputs = inputs,
                IsBonusMod = true
            };

            modSpecs.Add(spec);
        }

        data.ModSpecifications = modSpecs.ToArray();

        // The character is read before Detach and removal so the new instance can be assigned back
        // to it.
        CharacterBehaviour characterBehaviour = weaponInstance.CharacterAssignedTo;
        var newWeaponInstance = new InventoryWeapon(data);
        weaponInstance.Detach();
        inventory.RemoveFromInventory(weaponInstance);
        // The replacement is built from the updated build information, then added and assigned to
        // the former wielder.
        inventory.AddToInventory(newWeaponInstance, true);
        newWeaponInstance.Assign(characterBehaviour);
    }
}
