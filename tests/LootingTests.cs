/*
 * Follows loot from the map to the base. A loot click sends a survivor to search the nearest
 * house, and what it finds goes into carried currency, loot sacks and the weapon inventory. Loot
 * dropped by a downed survivor is dragged to those still standing, and the carried balance is
 * banked when the truck returns. OnTheMap, WithoutKillDrops and Carried are the setup and sums the
 * tests share.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class LootingTests : EngineTest
    {
        [Fact]
        public void ASurvivorSentToTheHouseSearchesItAndItsLootIsCarriedHomeAndBanked()
        {
            var house = OnTheMap();
            // All trees and treasures lie inside the generated map bounds.
            Assert.All(Object.FindObjectsOfType<ProgressLootable>().Where(l => l is LootableTree || l is LootableTreasure), l => Assert.True(Find<MapGeneration.MapGenerationCoordinator>().MapBounds.Contains(l.transform.position)));
            WithoutKillDrops();
            var banner = (GameObject)Start.Fields.Get(house.HouseFeedback, "lootBanner");
            Assert.True(banner.activeSelf);
            // The expected parts and tools are the sums over the house's scrap items, and each
            // contained weapon should add one to the inventory.
            var (parts, tools) = (Carried(house, a => a.Parts), Carried(house, a => a.Tools));
            var weapons = house.ContainedPrefabs.Count(p => p.GetComponent<LootableWeapon>() != null);
            var inventory = Start.Scenes.WeaponInventory();
            var owned = inventory.EquipablesInInventory.Count();

            // The click assigns a looter whose target is the house. The banner hides once the
            // house is searched, and the carried balance then reaches the expected sums.
            Start.Scenes.ClickLoot(house.transform.position);
            Assert.Same(house, house.CurrentLooter.CurrentTarget);
            EngineLoop.RunUntil(() => house.WasLootet, 30f);
            Assert.False(banner.activeSelf);
            EngineLoop.RunUntil(() => GameBalance.Instance.TemporaryBalance.Parts == parts && GameBalance.Instance.TemporaryBalance.Tools == tools, 15f);
            EngineLoop.Run(2f);
            // The parts in all loot sacks together equal the house's parts.
            Assert.Equal(parts, SurvivorManager.Instance.AliveSurvivorsInTeam.SelectMany(s => s.GetComponent<LootSack>().LootInventory).Sum(l => l.GetComponent<ScrapItem>().CurrencyAmount.Parts));
            Assert.Equal(owned + weapons, inventory.EquipablesInInventory.Count());

            // Shots break the boards of the map's boarded-up house and open the house behind them.
            var secret = Object.FindObjectOfType<SecretLootable>();
            var shooter = SurvivorManager.Instance.AliveSurvivorsInTeam[0];
            CombatTests.HoldStill(shooter);
            // The shooter is held still, teleported 3 units below the boards, and fires every
            // frame until they are fully damaged. The house behind them is then active.
            shooter.GetComponent<Pathfinding.AIPathDD>().Teleport(secret.Position + Vector3.down * 3f);
            EngineLoop.RunUntil(() => { shooter.Character.Stats.WeaponItemSlot.ExecuteRangedAttack(shooter.Character, secret.Position, 1f, 1f); return secret.IsCompletelyDamaged; }, 10f);
            Assert.True(secret.transform.parent.GetComponentInChildren<LootableHouse>().gameObject.activeInHierarchy);

            // Back at base, the banked parts and tools equal the house's sums.
            WaveTests.ReturnByTruck();
            EngineLoop.Run(3f);
            Assert.Equal(parts, GameBalance.Instance.PartsBalance.Amount);
            Assert.Equal(tools, GameBalance.Instance.ToolBalance.Amount);
            Assert.Empty(EngineLoop.Errors);
        }

        // What a survivor carries falls out when it goes down, leaves the carried balance, and is
        // dragged to the survivor still standing.
        [Fact]
        public void LootOfASurvivorWhoGoesDownIsDroppedAndPickedUpByAnother()
        {
            var house = OnTheMap();
            WithoutKillDrops();
            Start.Scenes.ClickLoot(house.transform.position);
            EngineLoop.RunUntil(() => house.WasLootet, 30f);
            EngineLoop.Run(8f);
            var carried = GameBalance.Instance.TemporaryBalance;
            // The survivor with the most loot items is the carrier. Its own parts are read before
            // it goes down.
            var carrier = SurvivorManager.Instance.AliveSurvivorsInTeam.OrderByDescending(s => s.GetComponent<LootSack>().LootInventory.Count).First();
            var load = carrier.GetComponent<CharacterLoot>().TemporaryCharacterLoot.Parts;
            Assert.True(carrier.GetComponent<LootSack>().LootInventory.Count > 0);

            // Lethal damage removes its load from the carried balance at once. Eight seconds later
            // the dropped loot has been picked up, and parts and food are back to their earlier
            // totals.
            carrier.DealDamage(new Damage { damage = 10000f });
            Assert.Equal(carried.Parts - load, GameBalance.Instance.TemporaryBalance.Parts);
            EngineLoop.Run(8f);
            Assert.Equal(carried.Parts, GameBalance.Instance.TemporaryBalance.Parts);
            Assert.Equal(carried.Food, GameBalance.Instance.TemporaryBalance.Food);
            Assert.Empty(EngineLoop.Errors);
        }

        // A second loot click on the house calls the survivor off before the search is done.
        [Fact]
        public void ASecondLootClickCallsTheSurvivorOff()
        {
            var house = OnTheMap();
            Start.Scenes.ClickLoot(house.transform.position);
            var survivor = house.CurrentLooter;
            EngineLoop.Run(1f);
            // The second click clears the open command and returns the survivor to autonomous
            // control. Ten seconds later the house is still unlooted, and the survivor targets
            // something else.
            Start.Scenes.ClickLoot(house.transform.position);
            Assert.False(house.OpenCommand);
            Assert.True(survivor.Autonomous);
            EngineLoop.Run(10f);
            Assert.False(house.WasLootet);
            Assert.NotSame(house, survivor.CurrentTarget);
            Assert.Empty(EngineLoop.Errors);
        }

        // Every few kills a zombie drops parts, which are dragged to the squad and carried.
        [Fact]
        public void KilledZombiesNowAndThenDropPartsThatTheSquadCarries()
        {
            OnTheMap();
            var squad = SurvivorManager.Instance.AliveSurvivorsInTeam;
            foreach (var survivor in squad)
            {
                CombatTests.HoldStill(survivor);
            }
            var carried = GameBalance.Instance.TemporaryBalance.Parts;
            // Four pooled walkers next to the squad are killed outright, with the first survivor
            // as dealer. Afterwards the carried parts have risen and equal the sum in the loot
            // sacks.
            for (var i = 0; i < 4; i++)
            {
                var zombie = GameObjectSingleton<DDPoolFactory>.Instance.Pool.RequestInstance(Start.Scenes.Zombie("walker").LeveledPrefabs[0].transform).GetComponent<StupidEnemy>();
                zombie.transform.position = squad[0].Position + Vector3.right;
                zombie.DealDamage(new Damage { damage = 1000f, dealer = squad[0] });
            }
            EngineLoop.Run(5f);
            Assert.True(GameBalance.Instance.TemporaryBalance.Parts > carried);
            Assert.Equal(GameBalance.Instance.TemporaryBalance.Parts, squad.SelectMany(s => s.GetComponent<LootSack>().LootInventory).Sum(l => l.GetComponent<ScrapItem>().CurrencyAmount.Parts));
            Assert.Empty(EngineLoop.Errors);
        }

        // For tests that count the parts: kills drop none.
        internal static void WithoutKillDrops()
        {
            Find<ZombieDropOnDeathManager>().enabled = false;
        }

        // A wave's map, with the squad out of the truck, and the house nearest to it.
        internal static LootableHouse OnTheMap()
        {
            // StartWave puts the squad on the map, and the nearest house is then chosen for
            // looting.
            WaveTests.StartWave();
            return Start.Scenes.LootNearestHouse();
        }

        private static long Carried(ProgressLootable lootable, System.Func<GameBalance.GameEconomyAmount, long> kind)
        {
            // Sums one currency over the house's contained prefabs, skipping prefabs without a
            // ScrapItem.
            return lootable.ContainedPrefabs.Select(p => p.GetComponent<ScrapItem>()).Where(s => s != null).Sum(s => kind(s.CurrencyAmount));
        }
    }
}
