/*
 * Drives the base's workshop through clicks and half-second engine steps, then checks the tool and
 * parts balances, the mod-card panel and the inventory after each step. Every test starts with
 * OpenWorkshop, which loads the base, sets the tool balance to an exact amount and opens the
 * workshop panel. The tests then use the first custom weapon slot throughout. Labels in the slot
 * and in the popup are found by their child object name through WeaponTests.Text.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Start;
using Xunit;

namespace Game.Tests
{
    public class WorkshopTests : EngineTest
    {
        [Fact]
        public void TheWorkshopBuildsACustomWeaponForToolsWithTheModCardThePlayerPicks()
        {
            // Five tools is exactly the "5" build cost asserted below, so the build should leave
            // the tool balance at zero.
            var inventory = OpenWorkshop(5);
            var slot = Find<WorkshopPanel>().GetComponentsInChildren<CustomWeaponSlot>()[0];
            Assert.Equal("Build", WeaponTests.Text(slot, "slotButtonText"));
            Assert.Equal("5", WeaponTests.Text(slot, "slotCostText"));

            // Every click is followed by half a second of engine time, so the click's effects have
            // run before the state is checked.
            Scenes.Click(slot.SlotButton);
            EngineLoop.Run(0.5f);
            Assert.Equal(0f, GameBalance.Instance.ToolBalance.Amount);
            var cards = Find<WorkshopModCardsPanel>();
            Assert.True(cards.IsExpanded);
            Assert.Equal(3, cards.SpawnedItems.Count);
            // Card index 1 of the three offered is chosen, and its Mod is the one the built weapon
            // must carry.
            var card = (WeaponModCard)cards.SpawnedItems[1];
            Assert.Equal(card.Mod.ModFactory.ModName, WeaponTests.Text(card, "missionTitleField"));

            Scenes.Click(card.MyButton);
            EngineLoop.Run(0.5f);
            Assert.False(cards.IsExpanded);
            // Single throws unless exactly one weapon of the slot's type is in the inventory, so
            // this also proves that only one weapon was built.
            var built = inventory.EquipablesInInventory.Cast<InventoryWeapon>().Single(w => w.BuildInformation.WeaponType == slot.SlotType);
            Assert.Equal(new[] { card.Mod }, built.BuildInformation.ModSpecifications);
            Assert.True(built.BuildInformation.ModSpecifications[0].IsBonusMod);
            Assert.True(built.IsRepaired);
            // The build information stores tier 2, but the slot label reads "Tier 1", so the label
            // is one below the stored tier.
            Assert.Equal(2, built.BuildInformation.Tier);
            Assert.Equal("Tier 1", WeaponTests.Text(slot, "tierText"));
            // Once built, the slot button switches to adding a mod for 10 tools, and the second
            // slot's build cost is 30.
            Assert.Equal("Add mod", WeaponTests.Text(slot, "slotButtonText"));
            Assert.Equal("10", WeaponTests.Text(slot, "slotCostText"));
            Assert.Equal("30", WeaponTests.Text(Find<WorkshopPanel>().GetComponentsInChildren<CustomWeaponSlot>()[1], "slotCostText"));

            // The next mod's cards are left with Cancel: nothing is paid or added.
            GameBalance.Instance.ToolBalance.AddAmount(10);
            Scenes.Click(slot.SlotButton);
            EngineLoop.Run(0.5f);
            Scenes.Click(cards.CancelButton);
            EngineLoop.Run(0.5f);
            Assert.False(cards.IsExpanded);
            Assert.Equal(10f, GameBalance.Instance.ToolBalance.Amount);
            Assert.Equal("Tier 1", WeaponTests.Text(slot, "tierText"));
            // The run must end with no errors collected by EngineLoop.
            Assert.Empty(EngineLoop.Errors);
        }

        [Fact]
        public void WithoutEnoughToolsNothingIsBuiltAndThePlayerIsTold()
        {
            // Four tools is one short of the build cost of 5.
            var inventory = OpenWorkshop(4);
            var slot = Find<WorkshopPanel>().GetComponentsInChildren<CustomWeaponSlot>()[0];
            Scenes.Click(slot.SlotButton);
            EngineLoop.Run(0.5f);
            // A failed build leaves the balance, the card panel and the inventory untouched, and
            // only the prompt appears.
            Assert.Equal(4f, GameBalance.Instance.ToolBalance.Amount);
            Assert.False(Find<WorkshopModCardsPanel>().IsExpanded);
            Assert.DoesNotContain(inventory.EquipablesInInventory, w => ((InventoryWeapon)w).BuildInformation.WeaponType == slot.SlotType);
            Assert.True(Popup.Instance.PromptIsVisible);
            Assert.Equal("Not enough parts, food or tools", WeaponTests.Text(Popup.Instance, "titleField"));
        }

        [Fact]
        public void TheLevelButtonRaisesTheBuiltWeaponFiveLevelsForItsParts()
        {
            var inventory = OpenWorkshop(5);
            var slot = Find<WorkshopPanel>().GetComponentsInChildren<CustomWeaponSlot>()[0];
            // The level button stays hidden until a weapon has been built in the slot.
            Assert.False(slot.LevelButton.gameObject.activeSelf);
            Scenes.Click(slot.SlotButton);
            EngineLoop.Run(0.5f);
            Scenes.Click(Find<WorkshopModCardsPanel>().SpawnedItems[0].MyButton);
            EngineLoop.Run(0.5f);
            Assert.Equal("30", WeaponTests.Text(slot, "levelButtonCost"));
            // Sets parts to exactly 30 by adding the difference, the same way OpenWorkshop sets
            // tools. For example, holding 45 parts gives AddAmount(-15).
            GameBalance.Instance.PartsBalance.AddAmount(30f - GameBalance.Instance.PartsBalance.Amount);

            Scenes.Click(slot.LevelButton);
            EngineLoop.Run(0.5f);
            Assert.Equal(0f, GameBalance.Instance.PartsBalance.Amount);
            var built = inventory.EquipablesInInventory.Cast<InventoryWeapon>().Single(w => w.BuildInformation.WeaponType == slot.SlotType);
            // The stored level 5 is shown as "Level 6", and the next level step now costs 180.
            Assert.Equal(5, built.BuildInformation.Level);
            Assert.Equal("Level 6", WeaponTests.Text(slot, "levelText"));
            Assert.Equal("180", WeaponTests.Text(slot, "levelButtonCost"));

            // With parts at zero, a second click must leave the level at 5 and show the prompt
            // instead.
            Scenes.Click(slot.LevelButton);
            EngineLoop.Run(0.5f);
            Assert.Equal(5, built.BuildInformation.Level);
            Assert.True(Popup.Instance.PromptIsVisible);
        }

        // The base's workshop button is clicked with the given tools in store.
        private static Inventory OpenWorkshop(int tools)
        {
            var inventory = WeaponTests.LoadBase();
            // Adding tools minus the current amount sets the balance to exactly tools, whatever
            // the loaded base held. For example, holding 3 and asking for 5 adds 2.
            GameBalance.Instance.ToolBalance.AddAmount(tools - GameBalance.Instance.ToolBalance.Amount);
            Scenes.Click(GameObject.Find("Workshop Button"));
            EngineLoop.Run(0.5f);
            // Fails early if the button click did not open the panel, before any test touches the
            // slot.
            Assert.True(Find<WorkshopPanel>().IsExpanded);
            return inventory;
        }
    }
}
