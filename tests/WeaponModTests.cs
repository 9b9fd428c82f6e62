/*
 * Checks weapon mods from rolling through display to their effect on the equipped weapon. Most
 * tests build an InventoryWeapon of a named type, roll or set its mods, repair it and add it to
 * the inventory from WeaponTests.LoadBase, then equip it by clicking its cell in the first
 * survivor's panel or by Assign. Results are read back from the weapon slot, the survivor's buff
 * sums, the popup text or fired bullets.
 */
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using Start;
using Xunit;

namespace Game.Tests
{
    public class WeaponModTests : EngineTest
    {
        [Fact]
        public void AGeneratedWeaponRollsItsModsInTheirRangesShowsThemAndTheyBuffItWhileEquipped()
        {
            var inventory = WeaponTests.LoadBase();
            var found = new InventoryWeapon(WeaponTests.Type("Rocket Launcher"), 0, 0);
            found.Repair(false);
            inventory.AddToInventory(found);
            var mods = found.BuildInformation.ModSpecifications;
            // A Rocket Launcher is expected to roll exactly two mods, each within its first
            // parameter's range and none a bonus mod.
            Assert.Equal(2, mods.Length);
            foreach (var mod in mods)
            {
                var range = mod.ModFactory.ModParameters[0];
                Assert.InRange(mod.ModInputs[0].value, range.minValue, range.maxValue);
                Assert.False(mod.IsBonusMod);
            }

            var panel = WeaponTests.OpenInventory(0);
            // Cell 1 holds the added weapon; cell 0 is the empty cell the unequip test clicks.
            WeaponTests.Hover(panel.SpawnedItems[1]);
            var lines = Find<CharacterInfoBubble>().GetComponent<PopupWeaponDisplay>().GetComponentsInChildren<TextMeshProUGUI>()
                .Where(t => t.transform.parent.name == "Mod Lines").Select(t => t.text);
            // Each expected line is the mod's description with yellow values, uppercased, compared
            // in mod order.
            Assert.Equal(mods.Select(m => m.ModFactory.ModDescription(m.ModInputs, Color.yellow).ToUpper()), lines);
            // The closing colour tag is uppercased too, so uppercasing covers the markup.
            Assert.All(lines, l => Assert.Contains("</COLOR>", l));

            Scenes.Click(panel.SpawnedItems[1].MyButton);
            EngineLoop.Run(0.5f);
            var equipped = SurvivorManager.Instance.AliveSurvivorsInTeam[0].Character.Stats.WeaponItemSlot;
            // Summing lets repeated mods add up: a Damage roll of 0.2 gives 30 × 1.2 = 36, a
            // Reload roll of 0.1 gives 3 × 0.9 = 2.7.
            var bonus = mods.Where(m => m.ModFactory.name == "Damage").Sum(m => m.ModInputs[0].value);
            var faster = mods.Where(m => m.ModFactory.name == "Reload").Sum(m => m.ModInputs[0].value);
            // The comparisons round to 3 decimal places.
            Assert.Equal(30f * (1f + bonus), equipped.Damage, 3);
            Assert.Equal(3f * (1f - faster), equipped.ReloadDuration, 3);
        }

        [Fact]
        public void TheEmptyCellUnequipsAndTheWeaponLosesItsModsWithItsSurvivor()
        {
            var inventory = WeaponTests.LoadBase();
            var found = new InventoryWeapon(WeaponTests.Type("Shotgun"), 0, 0);
            found.BuildInformation.ModSpecifications = new[] { WeaponTests.Mod("Damage", 0.5f) };
            found.Repair(false);
            inventory.AddToInventory(found);
            Scenes.Click(WeaponTests.OpenInventory(0).SpawnedItems[1].MyButton);
            EngineLoop.Run(0.5f);
            // A Shotgun's base damage of 6 with a 0.5 Damage mod gives 6 × 1.5 = 9 while equipped;
            // after unequipping it must read 6 again.
            Assert.Equal(9f, found.InspectionInstance.Damage);

            Scenes.Click(WeaponTests.OpenInventory(0).SpawnedItems[0].MyButton);
            EngineLoop.Run(0.5f);
            Assert.False(found.IsEquipped);
            // The slot and the portrait must both be empty after the empty cell is clicked.
            Assert.Null(SurvivorManager.Instance.AliveSurvivorsInTeam[0].Character.Stats.WeaponItemSlot);
            Assert.Equal(6f, found.InspectionInstance.Damage);
            Assert.Null(((CharacterPortrait)Find<CharacterPanel>().SpawnedItems[0]).EquippedWeapon);
        }

        [Fact]
        public void AnEffectModIsRolledAtMostOnceOnAWeaponWhileAStatModMayRepeat()
        {
            Load("Game");
            foreach (var type in new[] { "Crossbow", "Flamethrower", "Ice Gun", "Machete" })
            {
                for (var i = 0; i < 20; i++)
                {
                    // Twenty rolls per type give the duplicate check several chances.
                    var mods = WeaponBuilder.RollModifiers(WeaponTests.Type(type)).Select(m => m.ModFactory).ToArray();
                    // The distinct count equals the total only when no effect mod appears twice;
                    // stat mods are not checked here.
                    Assert.Equal(mods.Where(m => m.IsEffectMod).Distinct().Count(), mods.Count(m => m.IsEffectMod));
                }
            }
            Assert.False(WeaponTests.Type("Crossbow").AllAvailableModifiers.Single(m => m.modFactory.name == "Explosive Hits").modFactory.CanBeUsedMultipleTimes());
            Assert.True(WeaponTests.Type("Crossbow").AllAvailableModifiers.Single(m => m.modFactory.name == "Damage").modFactory.CanBeUsedMultipleTimes());
        }

        [Fact]
        public void LastStandBuffsTheSurvivorsDamageOnlyWhileItsHealthIsBelowTheRolledFraction()
        {
            var inventory = WeaponTests.LoadBase();
            var survivor = SurvivorManager.Instance.AliveSurvivorsInTeam[0];
            var shotgun = new InventoryWeapon(WeaponTests.Type("Shotgun"), 0, 0);
            var lastStand = WeaponTests.Mod("Last Stand", 1f);
            // Keeps the first input at 1 and adds a second input named health set to 0.5, the
            // threshold fraction.
            lastStand.ModInputs = new[] { lastStand.ModInputs[0], new WeaponModInput { name = "health", value = 0.5f } };
            shotgun.BuildInformation.ModSpecifications = new[] { lastStand };
            shotgun.Repair(false);
            inventory.AddToInventory(shotgun);
            Scenes.Click(WeaponTests.OpenInventory(0).SpawnedItems[1].MyButton);
            EngineLoop.Run(0.5f);
            var stats = survivor.Character.Stats;

            // At 70% health, above the 0.5 threshold, the buff sum is the baseline.
            stats.SetCurrentHealth(stats.MaxHealth * 0.7f);
            var unbuffed = survivor.BuffAccounting.ReadBuffSum((int)BuffType.DamageFactorSum);
            stats.SetCurrentHealth(stats.MaxHealth * 0.4f);
            // At 40% the sum rises by the mod's 1; back at 60% it returns to the baseline.
            Assert.Equal(unbuffed + 1f, survivor.BuffAccounting.ReadBuffSum((int)BuffType.DamageFactorSum));
            stats.SetCurrentHealth(stats.MaxHealth * 0.6f);
            Assert.Equal(unbuffed, survivor.BuffAccounting.ReadBuffSum((int)BuffType.DamageFactorSum));
        }

        [Fact]
        public void AFireTrailFollowsEachShotAndAReloadTurretFiresAtEachReload()
        {
            var inventory = WeaponTests.LoadBase();
            var survivor = SurvivorManager.Instance.AliveSurvivorsInTeam[0];
            var crossbow = new InventoryWeapon(WeaponTests.Type("Crossbow"), 0, 0);
            crossbow.BuildInformation.ModSpecifications = new[] { WeaponTests.Mod("Fire Trail", 1f), WeaponTests.Mod("Reload Turret", 1f) };
            crossbow.Repair(true);
            inventory.AddToInventory(crossbow);
            // The survivor's current weapon is detached first, as in CombatTests.Equip.
            inventory.EquipablesInInventory.Cast<InventoryWeapon>().Single(w => w.CharacterAssignedTo == survivor).Detach();
            crossbow.Assign(survivor);
            EngineLoop.Run(0.2f);
            // The Reload Turret mod is expected to add a BulletShooter under the survivor.
            var turret = survivor.GetComponentInChildren<BulletShooter>();
            Assert.NotNull(turret);
            var bolts = new List<GameObject>();
            survivor.GetComponent<AttackExecuter>().BulletFired += bolts.Add;

            // Fires 3 units to the right until the first bolt is reported, for at most 3 seconds.
            EngineLoop.RunUntil(() =>
            {
                survivor.Character.Stats.WeaponItemSlot.ExecuteRangedAttack(survivor.Character, survivor.Position + Vector3.right * 3f, 1f, 1f);
                return bolts.Count > 0;
            }, 3f);
            // One more frame for the trail and the reload's turret shot to appear.
            EngineLoop.Step(EngineLoop.FrameTime);
            Assert.Single(bolts);
            Assert.NotNull(bolts[0].transform.Find("Fire Trail(Clone)"));
            // The one-bolt clip is empty: the reload starts and the turret fires along its right.
            Assert.Contains(Object.FindObjectsOfType<Bullet>(), b => b.name.StartsWith("Turret Bullet") && Vector2.Distance(b.transform.position, turret.transform.position) < 1f);
            Assert.Empty(EngineLoop.Errors);
        }
    }
}
