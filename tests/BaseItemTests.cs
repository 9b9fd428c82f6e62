/*
 * Checks the base item slots in the Game scene: the sandbags' resistance and its upgrade, the
 * parts cost of unlocking a slot, item logic that runs only while the item is slotted, and the
 * upgraded copycat. Pick clicks a slot, waits for the picker panel, then clicks the entry whose
 * item id matches, with null meaning the empty cell. Each click is followed by a 0.5-second run so
 * panels and popups can open or close before the next step. Slots and Resistance are short lookups
 * for the slot panel and a survivor's DamageResistance buff sum.
 */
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
            // 60 parts cover the sandbags upgrade later: the balance drops to 10, so the upgrade
            // costs 50.
            GameBalance.Instance.PartsBalance.AddAmount(60);
            Assert.Equal("medkit", Slots().SpawnedItems.Cast<BaseSlotPortrait>().First().Slot.EquippedContent.Id);
            // The medkit has no upgrade: the upgrade key on it asks nothing.
            ExecuteEvents.Execute(Slots().SpawnedItems[0].MyButton.gameObject, new PointerEventData(EventSystem.current), ExecuteEvents.pointerEnterHandler);
            UiKitTests.Press(RewiredButtonKey.UpgradeBaseItem);
            Assert.False(Popup.Instance.PromptIsVisible);
            // Marks the sandbags as found so that Pick can find them in the picker.
            UiKitTests.Found(Start.Scenes.BaseItem("sandbags"));
            Pick(0, "sandbags");
            // Each survivor gets 0.25 resistance from the plain sandbags, 0.5 once they are
            // upgraded, and 0 after the slot is emptied.
            Assert.All(SurvivorManager.Instance.AliveSurvivorsInTeam, s => Assert.Equal(0.25f, Resistance(s)));

            ExecuteEvents.Execute(Slots().SpawnedItems[0].MyButton.gameObject, new PointerEventData(EventSystem.current), ExecuteEvents.pointerEnterHandler);
            UiKitTests.Press(RewiredButtonKey.UpgradeBaseItem);
            // With sandbags in the slot, the same key now opens the upgrade prompt, which the
            // confirm button (read by reflection) accepts.
            Assert.True(Popup.Instance.PromptIsVisible);
            EngineLoop.Run(0.5f);
            Start.Scenes.Click((Button)Start.Fields.Get(Popup.Instance, "confirmButton"));
            EngineLoop.Run(0.5f);
            Assert.Equal(10f, GameBalance.Instance.PartsBalance.Amount);
            // The upgrade shows through the slot portrait's upgradeObject being active.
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
            // 30 parts fall short and 40 are enough; the unlock leaves exactly 0, so the second
            // slot costs 40.
            Assert.Equal(unlocks ? "Unlock item slot" : "Not enough parts", Popup.Instance.Title);
            Start.Scenes.Click((Button)Start.Fields.Get(Popup.Instance, unlocks ? "confirmButton" : "cancelButton"));
            EngineLoop.Run(0.5f);
            Assert.False(Popup.Instance.PromptIsVisible);
            // Cancelling leaves the parts untouched, and only a confirmed unlock raises the count
            // of unlocked slots from 1 to 2.
            Assert.Equal(unlocks ? 0f : parts, GameBalance.Instance.PartsBalance.Amount);
            Assert.Equal(unlocks ? 2 : 1, Slots().SpawnedItems.Cast<BaseSlotPortrait>().Count(p => p.Slot.IsUnlocked));
        }

        // An item's logic in the base acts while the item is in a slot: each kill raises every
        // survivor's damage for a while with the domino, the burger's survivors grow tougher when
        // the wave is won; taken out, both stop, and the food recycler taken out adds no food.
        [Fact]
        public void AnItemsLogicActsOnlyWhileTheItemIsInASlot()
        {
            Load("Game");
            EngineLoop.Run(0.5f);
            UiKitTests.Found(Start.Scenes.BaseItem("domino"));
            UiKitTests.Found(Start.Scenes.BaseItem("burger"));
            // The recycler, sure to pay while in a slot, is put in and taken out again before the wave.
            UiKitTests.Found(Start.Scenes.BaseItem("recycler"));
            Start.Fields.Set(Find<FoodRecycler>(), "chanceToRecycle", 100);
            Pick(0, "recycler");
            Pick(0, "domino");
            // Exactly the second slot's cost, as found by the test above, so the unlock leaves no
            // parts.
            GameBalance.Instance.PartsBalance.AddAmount(40f);
            Start.Scenes.Click(Slots().SpawnedItems[1].MyButton);
            EngineLoop.Run(0.5f);
            Start.Scenes.Click((Button)Start.Fields.Get(Popup.Instance, "confirmButton"));
            EngineLoop.Run(0.5f);
            Pick(1, "burger");
            var squad = SurvivorManager.Instance.AliveSurvivorsInTeam;
            // Max health and food are recorded before the wave so that the changes after it can be
            // compared.
            var health = squad.Select(s => s.Character.Stats.MaxHealth).ToArray();
            var food = GameBalance.Instance.FoodBalance.Amount;

            LootingTests.WithoutKillDrops();
            Start.Scenes.ClickStartWave();
            EngineLoop.RunUntil(() => RAGameManager.FindInstance().WaveInfo.IsWaveRunning, 30f);
            var feedbacks = Find<ItemFeedbackManager>();
            var zombie = GameObjectSingleton<KillObserver>.Instance.AllStupidEnemies.First();
            // The damage buff sums are recorded just before the kill, so only the domino's
            // increase is measured.
            var damage = squad.Select(s => s.BuffAccounting.ReadBuffSum(BuffType.DamageFactorSum)).ToArray();
            // A 10000-damage hit credited to the first survivor counts as that survivor's kill.
            zombie.DealDamage(new Damage { damage = 10000f, dealer = squad[0] });
            // Every survivor's damage factor rises by about 0.05 (0.049 to 0.051), not just the
            // killer's, and a bar feedback whose text starts with "x" appears.
            Assert.All(squad.Select((s, i) => s.BuffAccounting.ReadBuffSum(BuffType.DamageFactorSum) - damage[i]), d => Assert.InRange(d, 0.049f, 0.051f));
            Assert.StartsWith("x", ((TMPro.TMP_Text)Start.Fields.Get(feedbacks.BarFeedbacks.Single(), "textField")).text);

            WaveTests.ReturnByTruck();
            // The burger adds 5 max health to each survivor once the truck is home after the wave.
            Assert.Equal(health.Select(h => h + 5), squad.Select(s => s.Character.Stats.MaxHealth));
            Pick(0, null);
            Pick(1, null);
            // Food ends exactly one per survivor below the pre-wave amount; for example, a squad
            // of 3 with 20 food leaves 17, with nothing added back by the recycler that left its
            // slot.
            Assert.Equal(food - squad.Length, GameBalance.Instance.FoodBalance.Amount);
            Assert.Empty(feedbacks.BarFeedbacks);
            // With the items taken out, no bar feedback remains and no survivor has any health
            // increase pending.
            Assert.All(squad, s => Assert.Equal(0, s.GetComponent<IncreaseMaxHealthOnWaveWon>().HealthToIncrease));
            Assert.Empty(EngineLoop.Errors);
        }

        // Copycat+ copies the day's item with its upgrade, and the next day's once the truck is home.
        [Fact]
        public void TheUpgradedCopycatEquipsTheDaysItemWithItsUpgradeOnEachDay()
        {
            Load("Game");
            EngineLoop.Run(0.5f);
            UiKitTests.Found(Start.Scenes.BaseItem("copycat"));
            // Sets the upgrade flag directly, so no parts or prompt are needed.
            Start.Scenes.BaseItem("copycat").IsUpgraded = true;
            Pick(0, "copycat");
            var copycat = Find<CopycatItemLogic>();
            var first = copycat.ChosenItem;
            // Both the chosen item and its upgrade must be equipped.
            Assert.True(first.IsEquipped && first.Upgrade.IsEquipped);

            Start.Scenes.ClickStartWave();
            EngineLoop.RunUntil(() => RAGameManager.FindInstance().WaveInfo.IsWaveRunning, 30f);
            WaveTests.ReturnByTruck();
            // After the truck returns, the copycat must hold a different item, again with its
            // upgrade equipped.
            Assert.NotSame(first, copycat.ChosenItem);
            Assert.True(copycat.ChosenItem.IsEquipped && copycat.ChosenItem.Upgrade.IsEquipped);
            Assert.Empty(EngineLoop.Errors);
        }

        // Picks the item with the given id, or the empty cell for null, for the given slot.
        internal static void Pick(int slot, string item)
        {
            Start.Scenes.Click(Slots().SpawnedItems[slot].MyButton);
            EngineLoop.Run(0.5f);
            var picker = Find<BaseItemInventoryPanel>();
            // For a null id, BaseItem?.Id is null on the empty cell, so that cell is the one
            // chosen; an id absent from the picker makes First throw.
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
