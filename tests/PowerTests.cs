/*
 * Checks the special powers: using a slot's power on the map, equipping powers from the inventory
 * in the base, buying slots, gamepad input, the basic heal, single powers and their upgrades, and
 * the generator on the map. StartWaveFromBase and GoOutWithPowerInFirstSlot take the squad out,
 * and Found adds powers to the run's inventory. Slots and Overlay read the slot panel and its
 * not-available overlay. Target places a DamageTarget, a bare damageable on the enemy layer with
 * 100 health. Tests compare its health, or a spawned butcher's, before and after a power to see
 * where the power hit.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class PowerTests : EngineTest
    {
        [Fact]
        public void ThePowerInASlotIsUsedOnTheMapForItsEnergyHitsThereAndIsBackOnceItsEnergyRefilled()
        {
            Load("Game");
            StartWaveFromBase();
            // The spot is 3 units below the truck, and the far target sits 8 units to its right,
            // beyond the power's reach.
            var spot = Find<SurvivorTruck>().transform.position + Vector3.down * 3f;
            var zombie = Target(spot);
            var farAway = Target(spot + Vector3.right * 8f);
            var slot = SpecialPowerSlotManager.Instance.Slots[0];
            // The first slot starts a wave with 10 tokens, and one use spends all of them.
            Assert.Equal(10, slot.EnergyTypeToUse.AvailableTokens);

            Start.Scenes.UsePowerOnMap();
            Assert.Equal(0, slot.EnergyTypeToUse.AvailableTokens);
            EngineLoop.Run(2f);
            Assert.True(zombie.Health < 100f);
            Assert.Equal(100f, farAway.Health);
            // The overlay marks the slot as unusable while its energy is refilling.
            Assert.True(Overlay(0).activeSelf);

            var health = zombie.Health;
            // Clears the record of played clips, so the check below only sees sounds from the next
            // click.
            AudioSource.AllPlayed.Clear();
            Start.Scenes.Click(Slots().SpawnedItems[0].MyButton);
            Start.Scenes.ClickOnMap(spot);
            EngineLoop.Run(2f);
            // With no energy the attempt does nothing to the target and plays the "Not Enough
            // Energy" clip instead.
            Assert.Equal(health, zombie.Health);
            Assert.Contains(AudioSource.AllPlayed, c => c.name == "Not Enough Energy");

            // Eleven seconds after the use, the energy is back at 10 and the overlay is gone.
            EngineLoop.Run(7f);
            Assert.Equal(10, slot.EnergyTypeToUse.AvailableTokens);
            Assert.False(Overlay(0).activeSelf);
            // Only the map is clicked here: the power armed by the failed attempt is still active
            // and now fires.
            Start.Scenes.ClickOnMap(spot);
            EngineLoop.Run(2f);
            Assert.True(zombie.Health < health);
            Assert.Empty(EngineLoop.Errors);
        }

        [Fact]
        public void InTheBaseASlotTakesAFoundPowerFromThePickerAndItsEmptyCellEmptiesTheSlot()
        {
            Load("Game");
            EngineLoop.Run(0.5f);
            var slot = SpecialPowerSlotManager.Instance.Slots[0];
            // The panel shows the one unlocked slot plus the next slot for sale.
            Assert.Equal(2, Slots().SpawnedItems.Count);
            Assert.Equal("airstrike", slot.EquippedContent.Id);
            Found("heal", "orbital_laser");

            Start.Scenes.Click(Slots().SpawnedItems[0].MyButton);
            EngineLoop.Run(0.5f);
            var picker = Find<SpecialPowerInventoryPanel>();
            var cells = picker.SpawnedItems.Cast<SpecialPowerRepresentation>().ToArray();
            Assert.True(picker.IsExpanded);
            // The picker lists an empty cell first (null), then the found powers not already
            // equipped, so airstrike is left out.
            Assert.Equal(new[] { null, "heal", "orbital_laser" }, cells.Select(c => c.SpecialPower?.Id));
            Start.Scenes.Click(cells[2].MyButton);
            EngineLoop.Run(0.5f);
            Assert.False(picker.IsExpanded);
            // Picking a cell equips that power, collapses the picker, and gives the slot the
            // power's own usable and energy maximum of 15.
            Assert.Equal("orbital_laser", slot.EquippedContent.Id);
            Assert.Equal("Orbital Laser", ((Component)slot.MyUsable).name);
            Assert.Equal(15, slot.EnergyTypeToUse.MaxAmount);
            // The power taken out of the slot is no longer marked as equipped.
            Assert.False(Start.Scenes.Power("airstrike").IsEquipped);

            Start.Scenes.Click(Slots().SpawnedItems[0].MyButton);
            EngineLoop.Run(0.5f);
            // Opening the picker again lists airstrike among the free powers and leaves out the
            // laser in the slot.
            Assert.Equal(new[] { null, "airstrike", "heal" }, picker.SpawnedItems.Cast<SpecialPowerRepresentation>().Select(c => c.SpecialPower?.Id));
            Start.Scenes.Click(picker.SpawnedItems[0].MyButton);
            EngineLoop.Run(0.5f);
            Assert.Null(slot.EquippedContent);
            // The empty cell unequips the slot, which then shows its emptyObject.
            Assert.True(((GameObject)Start.Fields.Get(Slots().SpawnedItems[0], "emptyObject")).activeSelf);
            Assert.Empty(EngineLoop.Errors);
        }

        [Theory]
        [InlineData(80f, false)]
        [InlineData(90f, true)]
        public void TheNextPowerSlotUnlocksForItsPartsCost(float parts, bool unlocks)
        {
            Load("Game");
            EngineLoop.Run(0.5f);
            GameBalance.Instance.PartsBalance.AddAmount(parts);
            Start.Scenes.Click(Slots().SpawnedItems[1].MyButton);
            EngineLoop.Run(0.5f);
            Assert.Equal(unlocks ? "Unlock power slot" : "Not enough parts", Popup.Instance.Title);
            // The popup's confirm button is reached through its private field.
            Start.Scenes.Click((Button)Start.Fields.Get(Popup.Instance, "confirmButton"));
            EngineLoop.Run(0.5f);
            Assert.Equal(unlocks ? 0f : parts, GameBalance.Instance.PartsBalance.Amount);
            Assert.Equal(unlocks ? 2 : 1, SpecialPowerSlotManager.Instance.UnlockedSlotCount);
            Assert.Equal(unlocks ? 3 : 2, Slots().SpawnedItems.Count);
        }

        [Fact]
        public void TheGamepadUsesTheSelectedSlotsPowerAtTheScreenCentreButOnlyDuringAWave()
        {
            Load("Game");
            EngineLoop.Run(0.5f);
            // In the base, outside a wave, the gamepad's power button arms nothing.
            UiKitTests.Press(RewiredButtonKey.UseSpecialPower1);
            Assert.Null(Find<UsableManager>().CurrentActiveUsable);

            StartWaveFromBase();
            // The point on the map under the screen centre, where the gamepad aims.
            var centre = Find<WorldMouseClicker>().FindWorldPositionAtScreenTarget(WorldMouseClicker.ScreenCenterPosition());
            var zombie = Target(centre);
            // Pressing the selected-power button arms the first slot's Precise Airstrike.
            UiKitTests.Press(RewiredButtonKey.UseSelectedSpecialPower);
            Assert.Equal("Precise Airstrike", ((Component)Find<UsableManager>().CurrentActiveUsable).name);
            UiKitTests.Press(RewiredButtonKey.UseRegroup);
            // The regroup press leaves no usable active, yet the target at the centre is still hit
            // afterwards.
            Assert.Null(Find<UsableManager>().CurrentActiveUsable);
            EngineLoop.Run(2f);
            Assert.True(zombie.Health < 100f);
            Assert.Empty(EngineLoop.Errors);
        }

        [Fact]
        public void TheHealToggleArmsTheBasicHealWhichHealsTheMostInjuredSurvivorAtTheClickOnly()
        {
            Load("Game");
            StartWaveFromBase();
            var survivors = SurvivorManager.Instance.AliveSurvivorsInTeam;
            // The one hurt most has the lowest health whichever of them leads (the leader has more maximum health).
            survivors[0].Character.Stats.ApplyDamage(80f, null);
            // Survivor 0 is missing 80 health and survivor 1 is missing 20.
            survivors[1].Character.Stats.ApplyDamage(20f, null);
            var energy = Find<UsableManager>().HealUsable.TokenType;
            var category = Find<BasicPowerCategoryPortrait>();

            // The toggle arms the heal usable.
            Start.Scenes.Click(category.toggle);
            Assert.Same(Find<UsableManager>().HealUsable, Find<UsableManager>().CurrentActiveUsable);
            Start.Scenes.ClickOnMap(survivors[0].transform.position + Vector3.right * 5f);
            // A click five units away from the survivor heals no one and spends no energy.
            Assert.Equal(10, energy.AvailableTokens);
            Start.Scenes.ClickOnMap(survivors[0].transform.position);
            // A click on the survivor spends all 10 tokens and switches the toggle off.
            Assert.Equal(0, energy.AvailableTokens);
            Assert.False(category.toggle.isOn);
            var stats = survivors.Select(s => s.Character.Stats).ToArray();
            // Only the most injured survivor is healed, by 30: 80 missing becomes 50, while the
            // other is still missing 20.
            Assert.Equal(stats[0].MaxHealth - 50f, stats[0].CurrentHealth);
            Assert.Equal(stats[1].MaxHealth - 20f, stats[1].CurrentHealth);
            Assert.Empty(EngineLoop.Errors);
        }

        [Fact]
        public void TheOrbitalLaserBurnsWhatIsBelowItOnlyAfterItsStartDelay()
        {
            // The squad leaves the zombie alone, so only the laser hurts it.
            var spot = GoOutWithPowerInFirstSlot("orbital_laser");
            var zombie = Butcher(spot);

            Start.Scenes.Click(Slots().SpawnedItems[0].MyButton);
            Start.Scenes.ClickOnMap(spot);
            // The laser object appears on the click itself.
            Assert.NotNull(Find<OrbitalLaser>());
            EngineLoop.Run(0.8f);
            // No damage after 0.8 seconds; by 1.8 seconds the butcher has been hurt.
            Assert.Equal(zombie.MaxHealth, zombie.CurrentHealth);
            EngineLoop.Run(1f);
            Assert.True(zombie.CurrentHealth < zombie.MaxHealth);
            Assert.Empty(EngineLoop.Errors);
        }

        [Fact]
        public void TheFreezeBombStopsTheZombiesInItsRadiusUnhurtAndVulnerableUntilTheyThaw()
        {
            var spot = GoOutWithPowerInFirstSlot("freeze_bomb");
            var near = Butcher(spot);
            var far = Butcher(spot + Vector3.right * 8f);

            Start.Scenes.Click(Slots().SpawnedItems[0].MyButton);
            Start.Scenes.ClickOnMap(spot);
            EngineLoop.Run(1f);
            // A frozen zombie has a speed factor product of 0 and takes 50% extra damage through a
            // vulnerability sum of 0.5, but the bomb itself deals no damage.
            Assert.Equal(0f, near.BuffAccounting.ReadBuffProduct(BuffType.SpeedFactor));
            Assert.Equal(0.5f, near.BuffAccounting.ReadBuffSum(BuffType.VulnerabilitySum));
            Assert.Equal(near.MaxHealth, near.CurrentHealth);
            Assert.NotNull(near.GetComponentInChildren<FreezeEffect>());
            // The far zombie is outside the radius, so its speed factor stays 1.
            Assert.Equal(1f, far.BuffAccounting.ReadBuffProduct(BuffType.SpeedFactor));

            EngineLoop.Run(4f);
            // Five seconds after the bomb, the freeze and the vulnerability have both worn off.
            Assert.Equal(1f, near.BuffAccounting.ReadBuffProduct(BuffType.SpeedFactor));
            Assert.Equal(0f, near.BuffAccounting.ReadBuffSum(BuffType.VulnerabilitySum));
            Assert.Empty(EngineLoop.Errors);
        }

        // The truck teleport takes every survivor back to the truck, wherever the click was.
        [Fact]
        public void TheTruckTeleportBringsTheSquadBackToTheTruck()
        {
            Load("Game");
            StartWaveFromBase();
            var truck = Find<SurvivorTruck>().transform.position;
            // Equips the power straight into the slot, without going through the picker.
            SpecialPowerSlotManager.Instance.Slots[0].Equip(Start.Scenes.Power("truck_teleport"));
            var squad = SurvivorManager.Instance.AliveSurvivorsInTeam;
            foreach (var survivor in squad)
            {
                // Each survivor is moved six units right and six down from the truck, well away
                // from it.
                survivor.GetComponent<Pathfinding.AIPathDD>().Teleport(truck + new Vector3(6f, -6f, 0f));
            }

            Start.Scenes.Click(Slots().SpawnedItems[0].MyButton);
            // The click lands below the truck, not near the squad.
            Start.Scenes.ClickOnMap(truck + Vector3.down * 3f);
            EngineLoop.Run(2f);
            // Vector2.Distance drops z, so the check is a flat distance of under 3 units.
            Assert.All(squad, s => Assert.True(Vector2.Distance(s.transform.position, truck) < 3f));
            Assert.Empty(EngineLoop.Errors);
        }

        [Fact]
        public void APowersUpgradeChangesItsUsableOnceWhileTheUpgradeIsEquipped()
        {
            Load("Game");
            EngineLoop.Run(0.5f);
            var nuke = Start.Scenes.Power("nuke");
            var usable = SpecialPowerSlotProxy.SearchUsableForPower(nuke);
            var slot = SpecialPowerSlotManager.Instance.Slots[0];
            slot.Equip(nuke);
            // The nuke needs 20 tokens normally and 12 once upgraded.
            Assert.Equal(20, usable.RequiredAmountOfTokens);

            nuke.IsUpgraded = true;
            Assert.Equal(12, usable.RequiredAmountOfTokens);
            nuke.IsEquipped = true;
            // Marking it as equipped again does not lower the cost a second time.
            Assert.Equal(12, usable.RequiredAmountOfTokens);
            slot.Equip(null);
            // Unequipping removes the upgrade effect and the cost returns to 20.
            Assert.Equal(20, usable.RequiredAmountOfTokens);

            // A perk power's upgrade too: two guard dogs instead of one.
            var guard = Start.Scenes.Power("guard_dog");
            var spawner = SpecialPowerSlotProxy.SearchUsableForPower(guard).GetComponent<AtPositionSpawner>();
            slot.Equip(guard);
            guard.IsUpgraded = true;
            // The upgraded guard dog spawner brings out two dogs.
            Assert.Equal(2, spawner.Amount);

            // The companion's upgrade reaches the dog that is already out: twice the bite.
            slot.Equip(Start.Scenes.Power("companion"));
            Start.Scenes.ClickStartWave();
            Start.Scenes.UsePowerOnMap();
            EngineLoop.Run(0.5f);
            // The pet that is out bites for 5, then for 10 once the companion is upgraded while it
            // is still out.
            Assert.Equal(5f, Start.Fields.Get(Find<PlayerPetUnit>(), "_damagePerAttack"));
            Start.Scenes.Power("companion").IsUpgraded = true;
            EngineLoop.Run(0.5f);
            Assert.Equal(10f, Start.Fields.Get(Find<PlayerPetUnit>(), "_damagePerAttack"));
            Assert.Empty(EngineLoop.Errors);
        }

        [Theory]
        [InlineData(10f, true)]
        [InlineData(5f, false)]
        public void TheGeneratorOnTheMapRechargesTheFirstSlotForItsPartsThenCoolsDown(float parts, bool activates)
        {
            WaveTests.StartWave();
            EngineLoop.Run(2f);
            var energy = SpecialPowerSlotManager.Instance.Slots[0].EnergyTypeToUse;
            // Spends all 10 tokens, so a recharge shows up as a return to 10.
            energy.UseTokens(10);
            // Adds the difference, which can be negative, so the balance ends at exactly the
            // test's amount.
            GameBalance.Instance.PartsBalance.AddAmount(parts - GameBalance.Instance.PartsBalance.Amount);
            var generator = (EventBasedActivatable)Find<ActivatableSpawner>().ActivatableWithId("generator");
            var map = Find<MapGeneration.MapGenerationCoordinator>();
            // Every placed activatable must lie inside the map bounds and be reachable from the
            // survivors' spawn point.
            Assert.All(Find<ActivatableSpawner>().Activatables.Cast<Component>(), a => Assert.True(map.MapBounds.Contains(a.transform.position) && a.transform.IsReachableFrom(map.SurvivorSpawnPoint.position)));

            Start.Scenes.ClickOnMap(generator.transform.position);
            // With 10 parts the generator takes all of them and refills the slot to 10; with 5 it
            // takes nothing and refills nothing.
            Assert.Equal(activates ? 0f : parts, GameBalance.Instance.PartsBalance.Amount);
            Assert.Equal(activates ? 10 : 0, energy.AvailableTokens);
            // The generator's image is enabled only after a successful activation.
            Assert.Equal(activates, generator.GetComponentInChildren<Image>().enabled);

            if (activates)
            {
                GameBalance.Instance.PartsBalance.AddAmount(10f);
                // Clicked again right after use, the generator is cooling down and takes none of
                // the fresh 10 parts.
                Start.Scenes.ClickOnMap(generator.transform.position);
                Assert.Equal(10f, GameBalance.Instance.PartsBalance.Amount);
            }
            Assert.Empty(EngineLoop.Errors);
        }

        // The start button, the first mission, and the truck's drive to the map.
        /// <summary>
        /// Equips a found power in the first slot, goes out on the map and holds the squad still;
        /// returns a spot below the truck.
        /// </summary>
        private static Vector3 GoOutWithPowerInFirstSlot(string power)
        {
            Load("Game");
            EngineLoop.Run(0.5f);
            // The power must be in the inventory before the picker can list it.
            Found(power);
            Start.Scenes.Click(Slots().SpawnedItems[0].MyButton);
            EngineLoop.Run(0.5f);
            // First throws if the picker shows no cell for that power.
            Start.Scenes.Click(Find<SpecialPowerInventoryPanel>().SpawnedItems.Cast<SpecialPowerRepresentation>().First(c => c.SpecialPower?.Id == power).MyButton);
            StartWaveFromBase();
            foreach (var survivor in SurvivorManager.Instance.AliveSurvivorsInTeam)
            {
                // Each survivor is held in place, so the squad neither walks into nor attacks what
                // the power targets.
                CombatTests.HoldStill(survivor);
            }
            return Find<SurvivorTruck>().transform.position + Vector3.down * 3f;
        }

        private static void StartWaveFromBase()
        {
            Start.Scenes.ClickStartWave();
            var truck = Find<SurvivorTruck>();
            // Waits for the wave to run and for the truck to stop driving, then half a second more
            // so the squad is out.
            EngineLoop.RunUntil(() => RAGameManager.FindInstance().WaveInfo.IsWaveRunning && !truck.IsDriving, 30f);
            EngineLoop.Run(0.5f);
        }

        // A zombie the squad leaves alone, standing at the point.
        private static StupidEnemy Butcher(Vector3 position)
        {
            // Takes a butcher from the pool using its first leveled prefab, then moves it to the
            // point.
            var zombie = GameObjectSingleton<DDPoolFactory>.Instance.Pool.RequestInstance(Start.Scenes.Zombie("butcher").LeveledPrefabs[0].transform).GetComponent<StupidEnemy>();
            zombie.transform.position = position;
            return zombie;
        }

        // Powers the player found on the run, besides the airstrike the run started with.
        internal static void Found(params string[] powers)
        {
            foreach (var power in powers)
            {
                // Adds each id to the run's power inventory, so the picker lists it.
                Start.Scenes.PowerInventory().AddToInventory(Start.Scenes.Power(power));
            }
        }

        private static SpecialPowerSlotsPanel Slots()
        {
            return Find<SpecialPowerSlotsPanel>();
        }

        private static GameObject Overlay(int slot)
        {
            // The overlay object is a private field of the slot's PowerNotAvailableOverlay.
            return (GameObject)Start.Fields.Get(Slots().SpawnedItems[slot].GetComponentInChildren<PowerNotAvailableOverlay>(), "overlay");
        }

        // Something on the map the powers hit: it takes the damage it is dealt.
        private static DamageTarget Target(Vector3 position)
        {
            // A new object with a circle collider and a DamageTarget; the EnemyUnit layer makes
            // powers treat it as an enemy.
            var go = new GameObject("Target", typeof(CircleCollider2D), typeof(DamageTarget));
            go.layer = LayerMask.NameToLayer("EnemyUnit");
            go.transform.position = position;
            return go.GetComponent<DamageTarget>();
        }

        /// <summary>
        /// Health starts at 100 and is lowered by each hit's damage.
        /// </summary>
        private class DamageTarget : MonoBehaviour, IDamagable
        {
            public float Health = 100f;

            public event Action<IDamagable, Damage> ReceivedDamage;

            public event Action<IDamagable, Damage> BeforeDamage;

            public bool IsCompletelyDamaged => Health <= 0f;

            /// <summary>
            /// Assumes a maximum of 100, so 40 health reads as 0.4.
            /// </summary>
            public float RemainingLifePercentage => Health / 100f;

            public Vector3 Position => transform.position;

            public void DealDamage(Damage damage)
            {
                // BeforeDamage fires before the subtraction and ReceivedDamage after it. Nothing
                // clamps health, so it can go below zero, and IsCompletelyDamaged is true at 0 or
                // less.
                BeforeDamage?.Invoke(this, damage);
                Health -= damage.damage;
                ReceivedDamage?.Invoke(this, damage);
            }
        }
    }
}
