using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class TruckTests : EngineTest
    {
        [Fact]
        public void StartButtonSendsTheTruckToTheMapAndBackToTruckBringsTheSquadHome()
        {
            Load("Game");
            var truck = Find<SurvivorTruck>();
            var parking = truck.transform.position;
            var gate = (Transform)Start.Fields.Get(Find<GateController>(), "gate");
            var openGate = (Transform)Start.Fields.Get(Find<GateController>(), "openTarget");
            var states = new List<GUIState>();
            GUIStateManager.Instance.OnStateChange += states.Add;
            Assert.Equal(GUIState.Base, GUIStateManager.Instance.CurrentState);
            Assert.True(truck.IsInBase);

            Start.Scenes.ClickStartWave();
            Assert.False(truck.IsInBase);
            Assert.False(Find<StartButton>().transform.Find("Content").gameObject.activeSelf);
            EngineLoop.RunUntil(() => RAGameManager.FindInstance().WaveInfo.IsWaveRunning && !truck.IsDriving, 30f);
            Assert.Equal(new[] { GUIState.MissionSelect, GUIState.GoingToGame, GUIState.Game }, states);
            Assert.True(truck.IsOnMap);
            Assert.Equal(openGate.position, gate.position);
            var entry = Find<MapGeneration.MapGenerationCoordinator>().SurvivorSpawnPoint.position;
            Assert.Equal(entry + Vector3.up * truck.MapMoveDistance, truck.transform.position);

            WaveTests.ReturnByTruck();
            Assert.Equal(GUIState.Base, states[states.Count - 1]);
            Assert.Equal(parking, truck.transform.position);
            Assert.False(truck.IsOnMap);
            Assert.True(Find<StartButton>().transform.Find("Content").gameObject.activeSelf);
            EngineLoop.Run(2f);
            Assert.NotEqual(openGate.position, gate.position);
            Assert.Empty(EngineLoop.Errors);
        }

        [Theory]
        [InlineData(GUIState.Game, true)]
        [InlineData(GUIState.Base, false)]
        public void TheStartButtonOnlyWorksInTheBaseWithTheTruckHome(GUIState state, bool truckHome)
        {
            Load("Game");
            var start = Find<StartButton>();
            GUIStateManager.Instance.ChangeState(state);
            start.TruckIsInBase = truckHome;

            start.HandleFirstWaveStart();
            EngineLoop.Run(1f);
            Assert.Equal(state, GUIStateManager.Instance.CurrentState);
            Assert.True(Find<SurvivorTruck>().IsInBase);
        }

        [Fact]
        public void TheBackToTruckButtonCountsDownTheEngineCooldownBeforeItCanBePressed()
        {
            WaveTests.StartWave();
            var button = Find<BackToTruckButton>();
            var group = button.GetComponent<CanvasGroup>();
            Assert.False(button.gameObject.activeSelf);

            EngineLoop.Run(10f);
            Assert.True(button.gameObject.activeSelf);
            Assert.False(group.interactable);
            Start.Scenes.Click(button);
            EngineLoop.Run(5f);
            Assert.True(RAGameManager.FindInstance().WaveInfo.IsWaveRunning);

            EngineLoop.Run(50f);
            Assert.True(group.interactable);
            var won = 0;
            RAGameManager.FindInstance().WaveWon += w => won++;
            Start.Scenes.Click(button);
            EngineLoop.Run(2f);
            Assert.Equal(0, won);
            EngineLoop.Run(2f);
            Assert.Equal(1, won);
        }
    }
}
