/*
 * Drives the workshop's room slots through clicks. OpenRoomCards opens the workshop, its rooms tab
 * and a slot's build button, then returns the expanded card panel; Build clicks the card with a
 * given room id. Tests first add tools and parts through GameBalance, then check slot names, build
 * buttons, cost deduction, the popup shown when the cost is missing, which rooms each tier offers,
 * and income or threat effects after a day. Slot lookups find a RoomGuiRepresentation by Index,
 * inactive ones included, and read its fields by name. SavedRoomDays reads the watchtower's day
 * count back from the save file.
 */
using System.Linq;
using PS.SaveX;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class RoomTests : EngineTest
    {
        [Fact]
        public void ARoomBoughtFromItsCardIsBuiltInTheSlotAndBringsItsPartsAfterEachDay()
        {
            Load("Game");
            EngineLoop.Run(0.5f);
            GameBalance.Instance.ToolBalance.AddAmount(1);
            // Clicking the slot's build button before the workshop is opened leaves the card panel
            // closed.
            Start.Scenes.Click(SlotBuildButton(0));
            Assert.False(Find<WorkshopRoomCardsPanel>().IsExpanded);
            var cards = OpenRoomCards(0);
            // Ids are sorted, so the order in which cards spawn doesn't matter.
            Assert.Equal(new[] { "armory", "car_workshop", "scrap_yard", "watchtower" }, cards.SpawnedItems.Cast<RoomCard>().Select(c => c.Definition.Id).OrderBy(i => i));
            // The currency panel stays fully shown while the cards are open.
            Assert.Equal(1f, Find<CurrencyPanel>().GetComponent<CanvasGroup>().alpha);

            Build(cards, "scrap_yard");
            Assert.False(cards.IsExpanded);
            // The single tool added above is used up by the build.
            Assert.Equal(0f, GameBalance.Instance.ToolBalance.Amount);
            Assert.Equal("Scrap yard", SlotName(0));
            // Once slot 0 holds a room, slot 1's build button is shown.
            Assert.True(SlotBuildButton(1).activeSelf);
            Assert.True(Find<ScrapIncomeAfterDay>().gameObject.activeInHierarchy);

            // With no kill drops, the only parts after the day are the scrap yard's income, so
            // exactly 5 can be expected.
            LootingTests.WithoutKillDrops();
            Start.Scenes.ClickStartWave();
            EngineLoop.RunUntil(() => RAGameManager.FindInstance().WaveInfo.IsWaveRunning, 30f);
            // The workshop button is gone while the wave runs.
            Assert.Null(GameObject.Find("Workshop Button"));
            WaveTests.ReturnByTruck();
            Assert.Equal(5f, GameBalance.Instance.PartsBalance.Amount);
            Assert.Contains(Object.FindObjectsOfType<TextMeshProUGUI>(), t => t.text == "+5");
            Assert.Empty(EngineLoop.Errors);
        }

        [Fact]
        public void WithoutTheCostNothingIsBuiltAndTheCardsStayOpen()
        {
            Load("Game");
            EngineLoop.Run(0.5f);
            var cards = OpenRoomCards(0);
            Build(cards, "scrap_yard");
            // No currency was added, so the build fails: the cards stay open and the popup names
            // the missing costs.
            Assert.True(cards.IsExpanded);
            Assert.True(Popup.Instance.PromptIsVisible);
            Assert.Equal("Not enough parts, food or tools", Popup.Instance.Title);
            Assert.Equal("Empty room", SlotName(0));
            // The save's slot manager confirms slot 0 has no equipped content.
            Assert.Null(((RoomSlotManager)Start.Fields.Get(Start.Scenes.RoomSave(), "roomSlotManager")).Slots[0].EquippedContent);
            Assert.False(Find<ScrapIncomeAfterDay>().gameObject.activeInHierarchy);
        }

        [Fact]
        public void TheNextRoomComesFromTheNextTierAndNoBuildButtonIsLeftOnceEverySlotHoldsARoom()
        {
            Load("Game");
            EngineLoop.Run(0.5f);
            GameBalance.Instance.ToolBalance.AddAmount(3);
            // Worked numbers: 60 parts are added and the balance is 0 after both builds, so the
            // watchtower and the salvage depot together cost all 60.
            GameBalance.Instance.PartsBalance.AddAmount(60);
            Build(OpenRoomCards(0), "watchtower");
            var cards = OpenRoomCards(1);
            // Slot 1 offers a different set of rooms from slot 0.
            Assert.Equal(new[] { "rocket_workshop", "salvage_depot", "training_ground" }, cards.SpawnedItems.Cast<RoomCard>().Select(c => c.Definition.Id).OrderBy(i => i));
            Build(cards, "salvage_depot");
            Assert.Equal(0f, GameBalance.Instance.PartsBalance.Amount);
            Assert.Equal("Salvage depot", SlotName(1));
            Assert.False(SlotBuildButton(0).activeSelf);
            // With both slots filled, neither slot shows a build button.
            Assert.False(SlotBuildButton(1).activeSelf);
        }

        // The watchtower counts the won days in the room save, so a continued run keeps its count,
        // and lowers the threat on the second day's return.
        [Fact]
        public void TheWatchtowerCountsItsDaysInTheSaveAndLowersTheThreatEverySecondDay()
        {
            Load("Game");
            EngineLoop.Run(0.5f);
            GameBalance.Instance.ToolBalance.AddAmount(1);
            GameBalance.Instance.PartsBalance.AddAmount(20);
            Build(OpenRoomCards(0), "watchtower");
            var counter = Find<RoomDayCounter>().GetComponentInChildren<TextMeshProUGUI>();
            // Worked trace: the counter starts at 2, shows 1 after one day, and the save holds 1.
            Assert.Equal("2", counter.text);
            PlayDay();
            Assert.Equal("1", counter.text);
            Assert.Equal(1, SavedRoomDays());

            // Reloading the Game scene rebuilds it from the save, so the watchtower is still in
            // slot 0.
            Load("Game");
            EngineLoop.Run(0.5f);
            Assert.Equal("Watchtower", SlotName(0));
            ZombieThreatManager.Instance.ZombieThreatLevel = 10;
            Start.Scenes.DismissThreatBubble();
            PlayDay();
            // On the second day the threat drops from 10 to 5, the counter goes back to 2 and the
            // saved count to 0.
            Assert.Equal(5, ZombieThreatManager.Instance.ZombieThreatLevel);
            Start.Scenes.DismissThreatBubble();
            EngineLoop.Run(1f);
            // The counter is looked up again because the earlier reference belonged to the scene
            // before the reload.
            Assert.Equal("2", Find<RoomDayCounter>().GetComponentInChildren<TextMeshProUGUI>().text);
            Assert.Equal(0, SavedRoomDays());
            Assert.Empty(EngineLoop.Errors);
        }

        /// <summary>
        /// Opens the workshop on its rooms tab, clicks the given slot's build button, and asserts
        /// the card panel is open before returning it.
        /// </summary>
        internal static WorkshopRoomCardsPanel OpenRoomCards(int slot)
        {
            Start.Scenes.Click(GameObject.Find("Workshop Button"));
            Start.Scenes.Click(GameObject.Find("Rooms Tab"));
            EngineLoop.Run(0.5f);
            Start.Scenes.Click(SlotBuildButton(slot));
            EngineLoop.Run(1f);
            var cards = Find<WorkshopRoomCardsPanel>();
            Assert.True(cards.IsExpanded);
            return cards;
        }

        internal static void Build(WorkshopRoomCardsPanel cards, string room)
        {
            // First throws if no card has the requested id.
            Start.Scenes.Click(cards.SpawnedItems.Cast<RoomCard>().First(c => c.Definition.Id == room).MyButton);
            EngineLoop.Run(1f);
        }

        private static void PlayDay()
        {
            Start.Scenes.ClickStartWave();
            EngineLoop.RunUntil(() => RAGameManager.FindInstance().WaveInfo.IsWaveRunning, 30f);
            WaveTests.ReturnByTruck();
            // Runs 3 more seconds after the return before callers read counters and balances.
            EngineLoop.Run(3f);
        }

        private static RoomGuiRepresentation Slot(int index)
        {
            // Passing true includes inactive objects; First throws if no slot has the index.
            return Object.FindObjectsOfType<RoomGuiRepresentation>(true).First(r => r.Index == index);
        }

        private static string SlotName(int index)
        {
            return ((TextMeshProUGUI)Start.Fields.Get(Slot(index), "nameField")).text;
        }

        private static GameObject SlotBuildButton(int index)
        {
            return (GameObject)Start.Fields.Get(Slot(index), "buildButton");
        }

        private static int SavedRoomDays()
        {
            var saved = new ES3SaveFile(SaveFactory.SaveFileName).ES;
            // Opens the save file by name and reads the "threatRoomDays" entry from the saved
            // "roomContents" dictionary; a missing key throws.
            return saved.Load<System.Collections.Generic.Dictionary<string, int>>("roomContents")["threatRoomDays"];
        }
    }
}
