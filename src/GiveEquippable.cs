/*
 * Builds an event mission that grants equippables from several configured lists. Each list holds
 * an amount, an inventory and a uniqueness flag. Activatable checks that every unique list still
 * has enough items the inventory lacks. Starting the mission hands two callbacks to
 * DoAfterLoadingScreen: the transfer start and CalculateItems. CalculateItems rolls the items,
 * adds and caches each one, then marks the event finished.
 */
using System;
using System.Linq;
using UnityEngine;

public class GiveEquippable : GenericEventMission, ILockableMission
{
    readonly AbstractScriptableListWithAmount[] possibleItems;
    readonly RandomNumberGeneration.Random randomGenerator;
    readonly string locaDescription;
    readonly string name;
    readonly int level;

    public GiveEquippable(AbstractScriptableListWithAmount[] items, Sprite picture, string locaName, string locaDesc, int level, string id)
    {
        possibleItems = items;
        // The seed is the run seed plus the wave number at construction time. Two missions built
        // in the same run and wave therefore roll the same sequence.
        randomGenerator = new RandomNumberGeneration.Random(RunStateFactory.Instance.RandomGeneratorForRun.Seed + RAGameManager.FindInstance().WaveInfo.WaveNumber);

        Picture = picture;
        name = locaName;
        locaDescription = locaDesc;
        this.level = level;
        MissionId = id;
    }

    public bool Activatable
    {
        get 
        {
            bool enabled = true;

            foreach (var item in possibleItems)
            {
                // For example, a unique list of 3 items with 2 already owned leaves 1 candidate.
                // With an amount of 2, that is 1 < 2, so the mission is disabled. Non-unique lists
                // never disable it.
                if (item.mustBeUnique && item.possibleItemList.Objects<IEquipable>().Except(item.inventory.EquipablesInInventory).ToArray().Length < item.amount)
                {
                    enabled = false;
                }
            }

            return enabled;
        }
    }

    public override string NameKey => name;

    public override string Name => Loca.Get(NameKey);

    public override string Description => Loca.Get(locaDescription);

    public override Sprite Picture { get; }

    public override void StartMission()
    {
        Action callbackBlack = GameObjectSingleton<GameBalanceTempToPermTransition>.Instance.StartTransfer;
        Action callbackMid = CalculateItems;
        DoAfterLoadingScreen(callbackBlack, callbackMid);
    }

    private void CalculateItems()
    {
        foreach (AbstractScriptableListWithAmount item in possibleItems)
        {
            for (int i = 0; i < item.amount; i++)
            {
                // The type of the first object decides the branch for the whole list. Objects of
                // other types in the list are not considered separately.
                var allPoosibleitems = item.possibleItemList.Objects<ScriptableObject>().ToList();

                if (allPoosibleitems.Count == 0)
                    continue;

                if (allPoosibleitems[0] is WeaponTypeSpecification)
                {
                    // Weapons are chosen from the full list with no exclusion of owned ones, so
                    // the same weapon type can be granted more than once.
                    var select = allPoosibleitems[randomGenerator.Next(0, allPoosibleitems.Count)] as WeaponTypeSpecification;

                    var instance = new InventoryWeapon(select, level);
                    item.inventory.AddToInventory(instance);
                    // The repair happens after the weapon is added. The weapon is then
                    // force-cached with the temp-to-perm transition.
                    instance.Repair(true);
                    GameObjectSingleton<GameBalanceTempToPermTransition>.Instance.ForceCacheItem(instance);
                }
                else if (allPoosibleitems[0] is BaseItemDefinition)
                {
                    // Items already in the inventory are excluded, and the candidates are
                    // recomputed on every iteration of the amount loop. When nothing is left, that
                    // roll is skipped without replacement.
                    var selection = item.possibleItemList.Objects<BaseItemDefinition>().Except(item.inventory.EquipablesInInventory).ToArray();
                    if (selection.Length == 0)
                        continue;
                    var select = selection[randomGenerator.Next(0, selection.Length)] as BaseItemDefinition;
                    
                    item.inventory.AddToInventory(select);
                    GameObjectSingleton<GameBalanceTempToPermTransition>.Instance.ForceCacheItem(select);
                }
                else if (allPoosibleitems[0] is SpecialPowerDefinition)
                {
                    var selection = item.possibleItemList.Objects<SpecialPowerDefinition>().Except(item.inventory.EquipablesInInventory).ToArray();
                    if (selection.Length == 0)
                        continue;
                    var select = selection[randomGenerator.Next(0, selection.Length)] as SpecialPowerDefinition;

                    item.inventory.AddToInventory(select);

                    GameObjectSingleton<GameBalanceTempToPermTransition>.Instance.ForceCacheItem(select);
                }
            }
        }


        // This runs once after all lists, even when every roll was skipped.
        RAGameManager.FindInstance().MarkEventFinished();
    }
}
