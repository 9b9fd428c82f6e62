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
            Assert.Equal(2, mods.Length);
            foreach (var mod in mods)
            {
                var range = mod.ModFactory.ModParameters[0];
                Assert.InRange(mod.ModInputs[0].value, range.minValue, range.maxValue);
                Assert.False(mod.IsBonusMod);
            }

            var panel = WeaponTests.OpenInventory(0);
            WeaponTests.Hover(panel.SpawnedItems[1]);
            var lines = Find<CharacterInfoBubble>().GetComponent<PopupWeaponDisplay>().GetComponentsInChildren<TextMeshProUGUI>()
                .Where(t => t.transform.parent.name == "Mod Lines").Select(t => t.text);
            Assert.Equal(mods.Select(m => m.ModFactory.ModDescription(m.ModInputs, Color.yellow).ToUpper()), lines);
            Assert.All(lines, l => Assert.Contains("</COLOR>", l));

            Scenes.Click(panel.SpawnedItems[1].MyButton);
            EngineLoop.Run(0.5f);
            var equipped = SurvivorManager.Instance.AliveSurvivorsInTeam[0].Character.Stats.WeaponItemSlot;
            var bonus = mods.Where(m => m.ModFactory.name == "Damage").Sum(m => m.ModInputs[0].value);
            var faster = mods.Where(m => m.ModFactory.name == "Reload").Sum(m => m.ModInputs[0].value);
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
            Assert.Equal(9f, found.InspectionInstance.Damage);

            Scenes.Click(WeaponTests.OpenInventory(0).SpawnedItems[0].MyButton);
            EngineLoop.Run(0.5f);
            Assert.False(found.IsEquipped);
            Assert.Null(SurvivorManager.Instance.AliveSurvivorsInTeam[0].Character.Stats.WeaponItemSlot);
            Assert.Equal(6f, found.InspectionInstance.Damage);
            Assert.Null(((CharacterPortrait)Find<CharacterPanel>().SpawnedItems[0]).EquippedWeapon);
        }
    }
}
