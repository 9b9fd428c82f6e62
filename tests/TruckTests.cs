/*
 * Follows the survivor truck through a day: the start button takes the squad aboard and drives to
 * the map, the GUI steps through mission selection and the trip into play, and Back To Truck
 * brings everyone to the parking spot. Event handlers are attached before the action they watch,
 * recording the GUI states, how many survivors were hidden at the moment the wave was won, and
 * which wrecks lay near the truck's arrival point. Waits are EngineLoop runs bounded in seconds of
 * game time, and wave start and the ride home come from the WaveTests helpers.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class TruckTests : EngineTest
    {
        [Fact]
        public void StartButtonSendsTheSquadByTruckToTheMapAndBackToTruckBringsItHome()
        {
            Load("Game");
            var truck = Find<SurvivorTruck>();
            var parking = truck.transform.position;
            // The gate and its open target are read by field name; equal positions are taken to
            // mean the gate is open.
            var gate = (Transform)Start.Fields.Get(Find<GateController>(), "gate");
            var openGate = (Transform)Start.Fields.Get(Find<GateController>(), "openTarget");
            var squad = SurvivorManager.Instance.AliveSurvivorsInTeam;
            var states = new List<GUIState>();
            GUIStateManager.Instance.OnStateChange += states.Add;
            var aboardAtWin = -1;
            // Counts the hidden survivors, the ones aboard, at the moment of the win; it stays -1
            // if the wave is never won.
            RAGameManager.FindInstance().WaveWon += w => aboardAtWin = squad.Count(s => !s.IsVisible);
            Assert.Equal(GUIState.Base, GUIStateManager.Instance.CurrentState);
            Assert.True(truck.IsInBase);
            Assert.All(squad, s => Assert.True(s.IsVisible));

            // The click alone takes the truck out of the base and hides the squad, before any
            // frame has run.
            Start.Scenes.ClickStartWave();
            Assert.False(truck.IsInBase);
            Assert.All(squad, s => Assert.False(s.IsVisible));
            Assert.False(Find<StartButton>().transform.Find("Content").gameObject.activeSelf);
            // Waits up to 30 seconds for the wave to be running with the truck standing still.
            EngineLoop.RunUntil(() => RAGameManager.FindInstance().WaveInfo.IsWaveRunning && !truck.IsDriving, 30f);
            // Exactly these three changes in this order; recording began while the state was Base.
            Assert.Equal(new[] { GUIState.MissionSelect, GUIState.GoingToGame, GUIState.Game }, states);
            Assert.True(truck.IsOnMap);
            Assert.Equal(openGate.position, gate.position);
            var entry = Find<MapGeneration.MapGenerationCoordinator>().SurvivorSpawnPoint.position;
            // The truck stops MapMoveDistance units straight above the survivor spawn point.
            Assert.Equal(entry + Vector3.up * truck.MapMoveDistance, truck.transform.position);
            // The squad is visible again, each survivor within one unit of the truck.
            Assert.All(squad, s => Assert.True(s.IsVisible && Vector2.Distance(s.transform.position, truck.transform.position) <= 1f));

            // Out for a while, the squad is on its way somewhere on the map as it gets in.
            EngineLoop.Run(66f);
            // Sixty-six seconds out, the ride home has to collect the whole squad before the win
            // fires.
            WaveTests.ReturnByTruck();
            Assert.Equal(squad.Length, aboardAtWin);
            Assert.Equal(GUIState.Base, states[states.Count - 1]);
            // The truck ends exactly at the position it had parked at before the wave.
            Assert.Equal(parking, truck.transform.position);
            Assert.False(truck.IsOnMap);
            Assert.All(squad, s => Assert.True(s.IsVisible && Vector2.Distance(s.transform.position, parking) <= 1f));
            Assert.True(Find<StartButton>().transform.Find("Content").gameObject.activeSelf);
            // Fifteen seconds later the gate has moved away from its open position and the squad
            // is still beside the truck.
            EngineLoop.Run(15f);
            Assert.NotEqual(openGate.position, gate.position);
            Assert.All(squad, s => Assert.True(Vector2.Distance(s.transform.position, parking) <= 1f));
            Assert.Empty(EngineLoop.Errors);
        }

        [Fact]
        public void TheStartButtonWaitsForTheTruckToParkInTheBase()
        {
            WaveTests.StartWave();
            var truck = Find<SurvivorTruck>();
            Start.Scenes.ClickBackToTruck();
            // The GUI is back in Base while the truck is still driving in.
            EngineLoop.RunUntil(() => GUIStateManager.Instance.CurrentState == GUIState.Base, 30f);
            Assert.True(truck.IsDriving);

            // A start click while the truck drives leaves the state at Base; the same click after
            // it has parked opens mission selection.
            Start.Scenes.Click(Find<StartButton>().GetActiveButton());
            Assert.Equal(GUIState.Base, GUIStateManager.Instance.CurrentState);
            EngineLoop.RunUntil(() => truck.IsInBase, 10f);
            Start.Scenes.Click(Find<StartButton>().GetActiveButton());
            Assert.Equal(GUIState.MissionSelect, GUIStateManager.Instance.CurrentState);
        }

        // The truck clears the road wrecks within reach of where it arrives, each with its shadow;
        // the others stay; and it runs over the wandering zombie on its road as it drives in.
        [Fact]
        public void TheArrivingTruckClearsTheWrecksNearItWithTheirShadowsAndRunsOverAZombieInItsWay()
        {
            Load("Game");
            var truck = Find<SurvivorTruck>();
            Transform[] near = null, far = null;
            WanderingZombie[] wanderers = null;
            // The wrecks are gathered in this handler, when the truck appears, so the near ones
            // are still found before they are cleared.
            truck.OnAppearedOnMap += at =>
            {
                var wrecks = Object.FindObjectsOfType<DestroyIfTruckNearby>().Select(w => w.transform).ToArray();
                // The reach is 3 plus the truck's map move; with a move of 2, a wreck 4.5 units
                // from the arrival point counts as near and one 5.5 away as far.
                near = wrecks.Where(w => Vector2.Distance(w.position, at) < 3f + truck.MapMoveDistance).ToArray();
                far = wrecks.Except(near).ToArray();
                // One of the map's wandering zombies stands on the road the truck drives in on.
                wanderers = Object.FindObjectsOfType<WanderingZombie>();
                // The first wanderer is put 2 units above the arrival point, in the upward
                // direction the truck drives.
                wanderers[0].GetComponent<Pathfinding.AIPathDD>().Teleport(at + Vector3.up * 2f);
            };
            Start.Scenes.ClickStartWave();
            EngineLoop.RunUntil(() => truck.IsOnMap, 30f);
            EngineLoop.Step(EngineLoop.FrameTime);
            Assert.NotEmpty(near);
            // A destroyed Unity object compares equal to null, so each near wreck must be gone and
            // each far one still present.
            Assert.All(near, w => Assert.True(w == null));
            Assert.All(far, w => Assert.False(w == null));
            // Each remaining wreck keeps one shadow, so the count of "Wreck Shadow" renderers
            // equals the far wrecks.
            Assert.Equal(far.Length, Object.FindObjectsOfType<SpriteRenderer>().Count(r => r.name.StartsWith("Wreck Shadow")));

            EngineLoop.RunUntil(() => !truck.IsDriving, 5f);
            // Only the zombie put on the road is run over; at least one other wanderer survives.
            Assert.True(wanderers[0] == null);
            Assert.Contains(wanderers, z => z != null);
        }

        [Fact]
        public void TheBackToTruckButtonCountsDownTheEngineCooldownBeforeItCanBePressed()
        {
            WaveTests.StartWave();
            var button = Find<BackToTruckButton>();
            var group = button.GetComponent<CanvasGroup>();
            // Hidden at wave start, the button is visible after 10 seconds but not yet
            // interactable.
            Assert.False(button.gameObject.activeSelf);

            EngineLoop.Run(10f);
            Assert.True(button.gameObject.activeSelf);
            Assert.False(group.interactable);
            // A click during the cooldown does nothing: five seconds later the wave is still
            // running.
            Start.Scenes.Click(button);
            EngineLoop.Run(5f);
            Assert.True(RAGameManager.FindInstance().WaveInfo.IsWaveRunning);

            EngineLoop.Run(50f);
            // At 65 seconds into the wave the cooldown is over.
            Assert.True(group.interactable);
            var won = 0;
            RAGameManager.FindInstance().WaveWon += w => won++;
            var recalls = 0;
            Find<BackToTruckManager>().OnCompleted += () => recalls++;
            // The first click only opens the hold info bubble; the 0.6 second hold starts the
            // recall, which wins the wave between one and three seconds later and completes
            // exactly once.
            Start.Scenes.Click(button);
            EngineLoop.Run(1f);
            Assert.True(Find<BackToBaseHoldInfoBubble>().IsExpanded);
            Start.Scenes.Hold(button.gameObject, 0.6f);
            EngineLoop.Run(1f);
            Assert.Equal(0, won);
            EngineLoop.Run(2f);
            Assert.Equal(1, won);
            Assert.Equal(1, recalls);
        }
    }
}
