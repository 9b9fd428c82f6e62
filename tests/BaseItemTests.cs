using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class BaseItemTests : EngineTest
    {
        [Fact]
        public void SandbagsInASlotProtectTheSurvivorsTheirUpgradeAddsToItAndTakingThemOutEndsBoth()
        {
            Load("Game");
            EngineLoop.Run(0.5f);
            GameBalance.Instance.PartsBalance.AddAmount(60);
            Assert.Equal("medkit", Slots().SpawnedItems.Cast<BaseSlotPortrait>().First().Slot.EquippedContent.Id);
            UiKitTests.Found(Start.Scenes.BaseItem("sandbags"));
            Pick(0, "sandbags");
            Assert.All(SurvivorManager.Instance.AliveSurvivorsInTeam, s => Assert.Equal(0.25f, Resistance(s)));

            ExecuteEvents.Execute(Slots().SpawnedItems[0].MyButton.gameObject, new PointerEventData(EventSystem.current), ExecuteEvents.pointerEnterHandler);
            UiKitTests.Press(RewiredButtonKey.UpgradeBaseItem);
            Assert.True(Popup.Instance.PromptIsVisible);
            EngineLoop.Run(0.5f);
            Start.Scenes.Click((Button)Start.Fields.Get(Popup.Instance, "confirmButton"));
            EngineLoop.Run(0.5f);
            Assert.Equal(10f, GameBalance.Instance.PartsBalance.Amount);
            Assert.True(((GameObject)Start.Fields.Get(Slots().SpawnedItems[0], "upgradeObject")).activeSelf);
            Assert.All(SurvivorManager.Instance.AliveSurvivorsInTeam, s => Assert.Equal(0.5f, Resistance(s)));

            Pick(0, null);
            Assert.All(SurvivorManager.Instance.AliveSurvivorsInTeam, s => Assert.Equal(0f, Resistance(s)));

            // A free slot with spare items: the start button warns before the wave.
            Start.Scenes.Click(Find<StartButton>().GetActiveButton());
            Assert.Equal("Warning", Popup.Instance.Title);
            Assert.Empty(EngineLoop.Errors);
        }

        [Theory]
        [InlineData(30f, false)]
        [InlineData(40f, true)]
        public void TheNextSlotUnlocksOnlyForItsPartsCost(float parts, bool unlocks)
        {
            Load("Game");
            EngineLoop.Run(0.5f);
            GameBalance.Instance.PartsBalance.AddAmount(parts);
            Start.Scenes.Click(Slots().SpawnedItems[1].MyButton);
            EngineLoop.Run(0.5f);
            Assert.Equal(unlocks ? "Unlock item slot" : "Not enough parts", Popup.Instance.Title);
            Start.Scenes.Click((Button)Start.Fields.Get(Popup.Instance, "confirmButton"));
            EngineLoop.Run(0.5f);
            Assert.Equal(unlocks ? 0f : parts, GameBalance.Instance.PartsBalance.Amount);
            Assert.Equal(unlocks ? 2 : 1, Slots().SpawnedItems.Cast<BaseSlotPortrait>().Count(p => p.Slot.IsUnlocked));
        }

        // Picks the item with the given id, or the empty cell for null, for the given slot.
        internal static void Pick(int slot, string item)
        {
            Start.Scenes.Click(Slots().SpawnedItems[slot].MyButton);
            EngineLoop.Run(0.5f);
            var picker = Find<BaseItemInventoryPanel>();
            Start.Scenes.Click(picker.SpawnedItems.Cast<BaseItemRepresentation>().First(i => i.BaseItem?.Id == item).MyButton);
            EngineLoop.Run(0.5f);
        }

        private static BaseSlotsPanel Slots()
        {
            return Find<BaseSlotsPanel>();
        }

        private static float Resistance(CharacterBehaviour survivor)
        {
            return survivor.BuffAccounting.ReadBuffSum(BuffType.DamageResistance);
        }
    }
}
