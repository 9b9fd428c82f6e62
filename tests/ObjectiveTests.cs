/*
 * Checks the objective panels shown during a mission, both in the tutorial's first mission and for
 * an objective list built in the test. Entries collects objective rows under a panel after a short
 * engine run; Text reads a named child label of a row. SquadOut waits until the squad is on the
 * map, because the wave panels and the power clicks depend on that. UsePower fills the first
 * slot's energy and fires its power at the map origin, so each call counts as one use of a special
 * power.
 */
using PS.SaveX;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Start;
using Xunit;

namespace Game.Tests
{
    public class ObjectiveTests : EngineTest
    {
        [Fact]
        public void TheTutorialsFirstMissionShowsItsObjectivesForTheDay()
        {
            // Starting from the main menu with a new run puts the game into the tutorial.
            Load("Main Menu");
            Start.Scenes.ClickNewRun();
            TutorialTests.Hints(15f);
            var game = RAGameManager.FindInstance();
            // The tutorial deals two mission cards instead of the usual choice.
            Assert.Equal(2, MissionTests.OpenMissionCards().Length);
            Start.Scenes.ClickMission(0);
            EngineLoop.RunUntil(() => game.WaveInfo.IsWaveRunning, 30f);
            Assert.Equal(TutorialState.FirstMap, TutorialManager.Instance.currentState);
            SquadOut();

            var panel = Find<TutorialObjectivePanel>();
            Assert.Equal("Objectives", panel.Title);
            // The compact panel lists the day's two objectives in order.
            var entries = Entries(Find<CompactObjectiveStatusUI>().transform);
            Assert.Equal(2, entries.Length);
            var entry = entries[0];
            Assert.Equal("Walk to the marked place", Text(entry, "Description"));
            Assert.Equal("Loot 1 house during this mission", Text(entries[1], "Description"));
            // No progress has been made yet, so the first objective reads 0% and its completed
            // mark is hidden.
            Assert.Equal("0%", Text(entry, "Progress Text"));
            Assert.False(entry.transform.Find("Completed").gameObject.activeSelf);

            // Show All opens the overview with the same two entries; the tutorial shows no Skip
            // button there.
            Start.Scenes.Click(panel.transform.Find("Show All"));
            var overview = Find<ObjectiveOverViewUI>();
            Assert.True(overview.Visible);
            Assert.Equal(2, Entries(overview.transform).Length);
            Assert.False(overview.transform.Find("Window/Skip").gameObject.activeSelf);
            // Closing hides the overview's Window child.
            Start.Scenes.Click(overview.transform.Find("Window/Close"));
            Assert.False(overview.transform.Find("Window").gameObject.activeSelf);
            Assert.Empty(EngineLoop.Errors);
        }

        [Fact]
        public void APowerObjectiveCountsEachUseAgainstItsRaisedTargetReportsCompletionOnceAndEndsWithTheDay()
        {
            // Written before Load, so the value is already in the save when the scene starts.
            SaveFactory.SaveFile.SetInt(TutorialManager.SaveKey, 1);
            Load("Game");
            var game = RAGameManager.FindInstance();
            var system = Find<MissionBasedObjectiveSysten>();
            // Set writes the named private field and returns the same instance, so the objective
            // is built and kept in one expression.
            var objective = ScriptableObject.CreateInstance<UseSpecialPowerObjetive>().Set("descriptionKey", "objectives/use_special_power");
            var objectives = ScriptableObject.CreateInstance<ObjectiveList>().Set("objectives", new[] { objective });
            var completed = new List<ObjectiveSlot>();
            var allCompleted = 0;
            // The list's Add serves as the handler, so each completion report is recorded in
            // order.
            system.ObjectiveCompleted += completed.Add;
            system.AllObjectivesCompleted += () => allCompleted++;

            // The target is raised before the wave starts, and no objective is current until the
            // wave begins.
            system.SetupObjectivesForDay(objectives);
            system.IncreaseTargetForDynamicObjective(objective);
            Assert.Empty(system.CurrentObjectives);
            Start.Scenes.ClickStartWave();
            EngineLoop.RunUntil(() => game.WaveInfo.IsWaveRunning, 30f);
            var entry = Entries(Find<CompactObjectiveStatusUI>().transform).Single();
            // The raised target is two uses.
            Assert.Equal(2, objective.Quantity);

            // One use out of two shows 50% and reports nothing yet.
            UsePower();
            Assert.Equal("50%", Text(entry, "Progress Text"));
            Assert.Empty(completed);
            // The third use goes past the target; completion and the all-completed event must
            // still each be reported only once.
            UsePower();
            UsePower();
            Assert.Equal("100%", Text(entry, "Progress Text"));
            Assert.True(entry.transform.Find("Completed").gameObject.activeSelf);
            Assert.Single(completed);
            Assert.Equal(1, allCompleted);

            // Ending the day clears the current objectives and hides their row.
            WaveTests.ReturnByTruck();
            Assert.Empty(system.CurrentObjectives);
            Assert.False(entry.gameObject.activeSelf);
        }

        // The screen shows the wave's panels once the squad is out of the truck.
        private static void SquadOut()
        {
            // Waits up to 10 seconds for every team survivor to be shown.
            EngineLoop.RunUntil(() => SurvivorManager.Instance.AliveSurvivorsInTeam.All(s => s.IsVisible), 10f);
        }

        // The power in the first slot, used on the map with its energy full once the squad is out.
        private static void UsePower()
        {
            SquadOut();
            // Tops the slot's energy up to its maximum, so the power can always be used.
            var energy = SpecialPowerSlotManager.Instance.Slots[0].EnergyTypeToUse;
            energy.AddTokens(energy.MaxAmount);
            // Clicks the slot to arm its power, then clicks the map origin to use it.
            Start.Scenes.Click(Object.FindObjectOfType<SpecialPowerSlotsPanel>().SpawnedItems[0].MyButton);
            Start.Scenes.ClickOnMap(Vector3.zero);
            EngineLoop.Run(0.1f);
        }

        private static ObjectiveProgressUIInstance[] Entries(Transform parent)
        {
            EngineLoop.Run(0.1f);
            // The true argument includes inactive rows, so a row hidden after completion is still
            // found.
            return parent.GetComponentsInChildren<ObjectiveProgressUIInstance>(true).Where(e => e != null).ToArray();
        }

        private static string Text(Component entry, string child)
        {
            // Labels are TextMeshPro components on named children of the row.
            return entry.transform.Find(child).GetComponent<TextMeshProUGUI>().text;
        }
    }
}
