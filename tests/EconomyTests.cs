/*
 * Checks how the end of a wave settles the economy. Temporary gains shown beside each balance are
 * banked when the truck returns, each survivor eats one food, and survivors left without food
 * starve. The tests use WaveTests to start a wave and drive the truck home. Shown then reads each
 * overview's amount, temporary amount and whether the temporary indicator is active.
 */
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

namespace Game.Tests
{
    public class EconomyTests : EngineTest
    {
        [Fact]
        public void WhatTheSquadCarriesHomeIsBankedAndEverySurvivorEatsOneFood()
        {
            WaveTests.StartWave();
            LootingTests.WithoutKillDrops();
            // Stands in for what the squad carries. Kill drops are turned off first so nothing
            // else adds to it.
            GameBalance.Instance.TemporaryBalance = new GameBalance.GameEconomyAmount { Parts = 12, Food = 3, Tools = 1 };
            EngineLoop.Run(0.1f);
            Assert.Equal(("0", "+12", true), Shown<GameBalanceOverview>());
            // Food starts at 10 with 3 carried. After the return, 10 + 3 minus one per survivor
            // (two survivors) leaves 11.
            Assert.Equal(("10", "+3", true), Shown<FoodBalanceOverview>());

            WaveTests.ReturnByTruck();
            EngineLoop.Run(3f);
            Assert.Equal(("12", "+0", false), Shown<GameBalanceOverview>());
            Assert.Equal(("11", "+0", false), Shown<FoodBalanceOverview>());
            Assert.Equal(("1", "+0", false), Shown<ToolBalanceOverview>());
            Assert.Equal(2, SurvivorManager.Instance.AliveSurvivorsInTeam.Length);
            Assert.All(SurvivorManager.Instance.AliveSurvivorsInTeam, s => Assert.NotNull(((SpriteRenderer)Start.Fields.Get(s.GetComponentInChildren<EmoteController>(), "emoteRenderer")).sprite));
            var saved = WaveTests.SavedRun();
            Assert.Equal(12, (int)saved["Parts"]);
            Assert.Equal(11, (int)saved["FoodAmount"]);
            Assert.Empty(EngineLoop.Errors);
        }

        // The forecast warns before the return; then the survivors fed last go without and starve,
        // and a squad that starves to the last one ends the run.
        [Theory]
        [InlineData(1f, 1)]
        [InlineData(0f, 0)]
        public void SurvivorsLeftWithoutFoodStarveAndTheForecastWarnsOfIt(float food, int survivorsLeft)
        {
            var game = WaveTests.StartWave();
            // Sets food to exactly the given amount by adding the difference. For example, 10
            // stored and food 1 adds -9.
            GameBalance.Instance.FoodBalance.AddAmount(food - GameBalance.Instance.FoodBalance.Amount);
            var finished = new List<bool>();
            game.GameFinished += finished.Add;
            var bubble = Find<FoodForecastInfoBubble>();
            // A pointer entering the food overview opens the forecast bubble.
            ExecuteEvents.Execute(Find<FoodBalanceOverview>().gameObject, new PointerEventData(EventSystem.current), ExecuteEvents.pointerEnterHandler);
            EngineLoop.Run(0.5f);
            Assert.True(bubble.IsExpanded);
            // Two survivors need 2 food, more than either case holds, so the starvation warning is
            // active.
            Assert.Equal("2", ((TextMeshProUGUI)Start.Fields.Get(bubble, "foodNeededField")).text);
            Assert.True(((GameObject)Start.Fields.Get(bubble, "starvationWarning")).activeSelf);

            WaveTests.ReturnByTruck();
            EngineLoop.Run(3f);
            // With 1 food one survivor eats and one starves; with 0 both starve. Either way food
            // ends at 0, and one Starved Mark appears per starved survivor.
            Assert.Equal(survivorsLeft, SurvivorManager.Instance.AliveSurvivorsInTeam.Length);
            Assert.Equal(0f, GameBalance.Instance.FoodBalance.Amount);
            Assert.Equal(2 - survivorsLeft, Object.FindObjectsOfType<SpriteRenderer>(true).Count(r => r.name.StartsWith("Starved Mark")));
            // GameFinished must fire once with false only when no survivor is left, and not at all
            // otherwise.
            Assert.Equal(survivorsLeft == 0 ? new[] { false } : new bool[0], finished);
        }

        private static (string, string, bool) Shown<T>() where T : AbstractBalanceOverview
        {
            var overview = Find<T>();
            return (((TextMeshProUGUI)Start.Fields.Get(overview, "amountField")).text,
                ((TextMeshProUGUI)Start.Fields.Get(overview, "temporaryAmountField")).text,
                ((GameObject)Start.Fields.Get(overview, "temporaryAmountObject")).activeSelf);
        }
    }
}
