/*
 * Each time the survivor truck arrives at base, replaces base items, special powers and weapons
 * with random picks from configured lists. It keeps the counts, the number of filled slots, the
 * number of upgrades and repairs, and the set of weapon levels. Every phase reseeds one shared
 * generator from the run seed plus the current wave number, so each phase starts from the same
 * seed for a given run and wave. Items and powers go through the generic shuffleStuff; weapons
 * have their own routine that leaves weapons of ignoredRarity in place. If no SurvivorTruck is
 * found at activation, nothing is ever shuffled.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Assets.Scripts.Daily
{
    public class ChaoticInventoryMod : AbstractDailyGameModifier
    {
        [SerializeField]
        private Inventory itemInventory;
        [SerializeField] 
        private AbstractScriptableObjectList itemList;

        [SerializeField] 
        private Inventory powerInventory;
        [SerializeField] 
        private AbstractScriptableObjectList powerList;

        [SerializeField] 
        private Inventory weaponInventory;
        [SerializeField]
        private AbstractScriptableObjectList weaponList;
        
        [SerializeField] 
        private BaseItemSlotManager baseItemSlotManager;
        [SerializeField] 
        private Rarity ignoredRarity;

        private SpecialPowerSlotManager powerSlotManager;

        private RAGameManager gameManager;
        private SurvivorTruck truck;

        /// <summary>
        /// Replaced by initializeRandom at the start of each phase rather than carried across
        /// phases.
        /// </summary>
        private RandomNumberGeneration.Random random;
        
        public override void ActivateModifier()
        {
            powerSlotManager = GameObjectSingleton<SpecialPowerSlotManager>.Instance;

            truck = GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<SurvivorTruck>();
            if (this.truck != null)
                this.truck.OnArrivedAtBase += OnArrivedAtBase;
        }

        private void OnArrivedAtBase()
        {
            shuffleItems();
            shufflePowers();
            shuffleWeapons();
        }

        private void initializeRandom()
        {
            // Example: a run seed of 1000 on wave 3 gives seed 1003, and every reseed during that
            // wave uses 1003 again.
            random = new RandomNumberGeneration.Random(RunStateFactory.Instance.RandomGeneratorForRun.Seed
                                                       + RAGameManager.FindInstance().WaveInfo.WaveNumber);
        }

        private void shuffleItems()
        {
            var slots = this.baseItemSlotManager.Slots;
            shuffleStuff(slots, itemInventory, itemList);
            
            GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<BaseSlotsPanel>().Refresh();
        }

        private void shufflePowers()
        {
            var slots = this.powerSlotManager.Slots;
            shuffleStuff(slots, powerInventory, powerList);
            
            GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<SpecialPowerSlotsPanel>().UpdatePowers();
        }

        private void shuffleWeapons()
        {
            initializeRandom();
            
            var survivors = GameObjectSingleton<SurvivorManager>.Instance.AliveSurvivorsInTeam;
            var weapons = this.weaponInventory.EquipablesInInventory
                .OfType<InventoryWeapon>()
                .Where(t => t.BuildInformation.WeaponType.Rarity != ignoredRarity)
                .ToArray();
            
            var count = weapons.Length;
            // The count, the repaired total and the level list are all taken before the weapons
            // are removed. Each old level is later used exactly once.
            var repairedWeaponCount = weapons.Count(w => w.IsRepaired);
            var levels = new List<int>(weapons.Select(w => w.BuildInformation.Level));
            // Captured before the weapons are detached, so it lists the survivors who held a
            // weapon before the shuffle. Their order decides who receives which new weapon.
            var assignedSurvivors = 
                survivors.Where(s => s.Character.Stats.WeaponItemSlot != null).ToArray();
            
            // remove from inventory
            foreach (var weapon in weapons)
            {
                weapon.Detach();
                this.weaponInventory.RemoveFromInventory(weapon);
            }

            // make new stuff
            var weaponPool =
                weaponList.Objects<WeaponTypeSpecification>()
                    .Where(t => t.Rarity != ignoredRarity).ToArray();
            // Each level is drawn from the remaining list and then removed, so levels 1, 1, 4 come
            // back as some ordering of 1, 1, 4. Weapon types can repeat, because weaponPool is
            // never reduced.
            for (int i = 0; i < count; i++)
            {
                var weaponSpec = weaponPool[random.Next(0, weaponPool.Length)];
                var level = levels[random.Next(0, levels.Count)];
                levels.Remove(level);
                var wp = new InventoryWeapon(weaponSpec, level, 0);
                this.weaponInventory.AddToInventory(wp, true);
            }
            
            // The repaired count is reapplied to the first replaced weapons in OrderedWeapons order;
            // weapons of the ignored rarity are skipped.
            var weps = InventoryWeapon.OrderedWeapons(this.weaponInventory.EquipablesInInventory.OfType<InventoryWeapon>()).ToArray();
            var replacedWeps = weps.Where(w => w.BuildInformation.WeaponType.Rarity != ignoredRarity).ToArray();
            for (int i = 0; i < repairedWeaponCount; i++)
                replacedWeps[i].Repair(true);

            for (int i = 0; i < assignedSurvivors.Length; i++)
            {
                // weps is not filtered by rarity, so weapons of ignoredRarity also take part in
                // this assignment, in OrderedWeapons order.
                weps[i].Assign(assignedSurvivors[i]);
            }
            
            GameObjectSingleton<SingletonLookup>
                .Instance.InstanceOfType<CharacterPanel>().UpdateSurvivors();
        }

        /// <summary>
        /// Replaces every inventory item with a distinct random pick from lookup, refills the
        /// previously occupied slots from the new items, and reapplies as many upgrades as were
        /// equipped. Example: with 3 inventory items, 2 occupied slots and 1 upgraded, the result
        /// is 3 new distinct items, 2 random ones placed in those same slots, and 1 random
        /// upgradable item marked upgraded.
        /// </summary>
        private void shuffleStuff<T>(GenericSlot<T>[] slots, Inventory inventory, 
            AbstractScriptableObjectList lookup) where T : class, IEquipable
        {
            initializeRandom();
            
            List<GenericSlot<T>> equippedSlots = new List<GenericSlot<T>>();

            var upgradeCount = 0;
            foreach (GenericSlot<T> slot in slots)
            {
                T content = slot.EquippedContent;
                // Empty slots stay empty; only slots that had content are refilled.
                if (content == null) continue;

                slot.Unequip();
                equippedSlots.Add(slot);

                // Only upgrades on equipped content are counted, not upgrades on items sitting
                // unequipped in the inventory.
                if (content is IEquipUpgradable eq && eq.IsUpgraded)
                    upgradeCount++;
            }

            var invItems = inventory.EquipablesInInventory.ToArray();
            var lookupItems = new List<T>(lookup.Objects<T>());

            foreach (IEquipable item in invItems)
            {
                if (item is IEquipUpgradable eq1)
                    eq1.IsUpgraded = false;
                
                inventory.RemoveFromInventory(item);

                // The outgoing item cannot replace itself, but it may be drawn as the replacement
                // for a later item. Removing each pick from lookupItems keeps the new items
                // distinct.
                var randomItemPool = lookupItems.Where(t => t != item).ToArray();
                var newItem = randomItemPool[random.Next(0, randomItemPool.Length)];
                inventory.AddToInventory(newItem, true);
                lookupItems.Remove(newItem);
            }

            var shuffledItems = inventory.EquipablesInInventory.ToArray();

            var shuffledItemsPool = new List<IEquipable>(shuffledItems);
            
            // mix it up

            initializeRandom();
            foreach (GenericSlot<T> slot in equippedSlots)
            {
                var item =
                    shuffledItemsPool[random.Next(0, shuffledItemsPool.Count)];
                slot.Equip(item as T);

                // Removing the drawn item stops two slots from receiving the same item.
                shuffledItemsPool.Remove(item);
            }
            
            initializeRandom();
            
            var upgradables = new List<IEquipUpgradable>(shuffledItems.OfType<IEquipUpgradable>());
            for (var i = 0; i < upgradeCount; i++)
            {
                // Stops early when there are fewer upgradable items than upgrades to restore.
                if (upgradables.Count == 0) break;
                var upgrade = upgradables[random.Next(0, upgradables.Count)];
                upgrade.IsUpgraded = true;
                upgradables.Remove(upgrade);
            }
        }

        public override void DisableModifier()
        {
            // Unhooks from the truck event; items that were already shuffled stay as they are.
            if (this.truck != null)
                this.truck.OnArrivedAtBase -= OnArrivedAtBase;
        }
    }
}
