/*
 * Runs waves of the Game scene forward in engine time. StartWave clicks start and waits until the
 * wave runs, ReturnByTruck ends a wave by driving back to the base, and SavedRun reads the
 * runState entry back from the save file on disk. The tests follow the day timer into night and
 * count the night difficulty ticks. They also check the lights, the day bar, what a won or lost
 * wave leaves in the save, and how a changed night timer restarts the day.
 */
using System.Collections.Generic;
using System.Text.Json.Nodes;
using PS.SaveX;
using TMPro;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class WaveTests : EngineTest
    {
        [Fact]
        public void AStartedWaveGoesFromDayIntoNightTicksAndAWonWavePreparesAndSavesTheNext()
        {
            var game = StartWave();
            var ticks = 0;
            // Subscribed after the wave starts, so only ticks during this wave are counted.
            game.NightDifficultyIncrease += () => ticks++;
            var timer = Find<GameTimeDisplay>().GetComponentInChildren<TextMeshProUGUI>();
            Assert.Equal(1, game.WaveInfo.WaveNumber);
            Assert.False(game.IsNight());
            // The day lasts one minute on this timer.
            Assert.Equal("01:00", timer.text);
            Assert.False(Find<LightManager>().LightShouldBeActive());

            // Eleven seconds past the minute is deep enough into the night for two ticks.
            EngineLoop.Run(60f + 11f);
            Assert.True(game.IsNight());
            Assert.Equal(2, ticks);
            Assert.True(Find<LightManager>().LightShouldBeActive());
            Assert.Equal(Color.red, timer.color);
            Assert.StartsWith("00:1", timer.text);

            var prepared = new List<int>();
            game.BeginPrepareWave += prepared.Add;
            // After the return by truck the wave is no longer running, and ten more seconds bring
            // no further ticks and no light.
            ReturnByTruck();
            Assert.False(game.WaveInfo.IsWaveRunning);
            EngineLoop.Run(10f);
            Assert.Equal(2, ticks);
            Assert.False(Find<LightManager>().LightShouldBeActive());
            // The won day is already in the save before the next wave starts.
            Assert.Equal(1, (int)SavedRun()["CurrentDay"]);

            Start.Scenes.ClickStartWave();
            // Clicking start raises BeginPrepareWave once, with the next wave number.
            Assert.Equal(new[] { 2 }, prepared);
            Assert.Equal(2, SavedRun()["Characters"].AsArray().Count);
            // The wave runs only after its preparation, so the test waits for it for up to 30
            // seconds.
            EngineLoop.RunUntil(() => game.WaveInfo.IsWaveRunning, 30f);
            Assert.Equal(2, game.WaveInfo.WaveNumber);
            Assert.False(game.IsNight());
            Assert.Empty(EngineLoop.Errors);
        }

        /// <summary>
        /// With a 2-second base interval the data match an interval that drops by 0.0375 seconds
        /// per tick after the twentieth: 2 - 0.0375 × 10 = 1.625 at tick 30, and 1.25 at tick 40.
        /// It reaches 0.5 at tick 60 and stays there, so tick 70 gives 0.5.
        /// </summary>
        [Theory]
        [InlineData(5, 2f)]
        [InlineData(30, 1.625f)]
        [InlineData(40, 1.25f)]
        [InlineData(70, 0.5f)]
        public void NightTicksComeAtTheBaseIntervalForTwentyTicksThenQuickenToHalfASecond(int tick, float interval)
        {
            Load("Game");
            var game = RAGameManager.FindInstance();
            // The interval and a 5-second day are set before the wave starts, so the run uses
            // them.
            Start.Fields.Set(game, "nightWaveTickInterval", 2f);
            game.TimeUntilNight = 5f;
            var times = new List<float>();
            game.NightDifficultyIncrease += () => times.Add(Time.time);
            Start.Scenes.ClickStartWave();
            // The night's zombies would overrun the squad before the last ticks.
            foreach (var survivor in SurvivorManager.Instance.AliveSurvivorsInTeam)
            {
                survivor.BuffAccounting.AddBuff(this, BuffType.Invincible, 1f);
            }

            // Tick 70 comes well inside the 300-second limit. The gap checked is the one just
            // before tick number tick, within 0.05 seconds.
            EngineLoop.RunUntil(() => times.Count >= tick, 300f);
            Assert.InRange(times[tick - 1] - times[tick - 2], interval - 0.05f, interval + 0.05f);
        }

        [Fact]
        public void LosingAllSurvivorsEndsTheGameAndClearsTheSavedRun()
        {
            var game = StartWave();
            var finished = new List<bool>();
            game.GameFinished += finished.Add;
            Assert.NotNull(SavedRun());

            var survivors = SurvivorManager.Instance.AliveSurvivorsInTeam;
            // One dead survivor out of two neither ends the game nor stops the wave.
            survivors[0].DealDamage(new Damage { damage = 10000f });
            EngineLoop.Run(1f);
            Assert.Empty(finished);
            Assert.True(game.WaveInfo.IsWaveRunning);

            survivors[1].DealDamage(new Damage { damage = 10000f });
            EngineLoop.Run(1f);
            // GameFinished is raised once, with false, and the run is then gone from the save and
            // the mission is cleared.
            Assert.Equal(new[] { false }, finished);
            Assert.False(game.WaveInfo.IsWaveRunning);
            Assert.Null(SavedRun());
            Assert.Null(game.MissionManager.SelectedMission);
        }

        [Fact]
        public void ANewNightTimerRestartsTheDayAndTheNightBeginsOncePerWave()
        {
            var game = StartWave();
            var nights = 0;
            game.DangerTimeStarted += () => nights++;
            EngineLoop.Run(30f);
            // ChangeNightTimer starts the day over: 30 seconds have passed, and 45 more are still
            // day.
            game.ChangeNightTimer(60f);
            EngineLoop.Run(45f);
            Assert.False(game.IsNight());
            Assert.Equal(0, nights);

            // Seventy-five seconds after the change the night has begun, and DangerTimeStarted was
            // raised only once.
            EngineLoop.Run(30f);
            Assert.True(game.IsNight());
            Assert.Equal(1, nights);
        }

        // The base's lights and bars follow the day: the campfire's light is off by day, grows in at
        // night and goes off with the won wave; back at the base the day bar moves on to the day won.
        [Fact]
        public void TheCampfireLightBurnsOnlyAtNightAndTheDayBarMovesOnAtTheBase()
        {
            var game = StartWave();
            var light = Find<UnityEngine.Experimental.Rendering.Universal.Light2D>();
            var bar = Find<DayBar>();
            Assert.False(light.enabled);
            Assert.Equal(0f, bar.Percentage);

            // One second into the night the light is on and its radius is still growing.
            EngineLoop.Run(61f);
            Assert.True(game.IsNight());
            Assert.True(light.enabled);
            Assert.InRange(light.pointLightOuterRadius, 0.01f, 3.99f);
            // Four seconds later the radius has reached its full 4.
            EngineLoop.Run(4f);
            Assert.Equal(4f, light.pointLightOuterRadius);

            ReturnByTruck();
            EngineLoop.Run(1f);
            Assert.False(light.enabled);
            Assert.Equal(1f / 49f, bar.Percentage);
            Assert.Empty(EngineLoop.Errors);
        }

        /// <summary>
        /// The start click leads into wave preparation, so the wave may need up to 30 seconds to
        /// run.
        /// </summary>
        internal static RAGameManager StartWave()
        {
            Load("Game");
            var game = RAGameManager.FindInstance();
            Start.Scenes.ClickStartWave();
            EngineLoop.RunUntil(() => game.WaveInfo.IsWaveRunning, 30f);
            Assert.True(game.WaveInfo.IsWaveRunning);
            return game;
        }

        // The back-to-truck button, once its cooldown is over, and the drive home.
        internal static void ReturnByTruck()
        {
            Start.Scenes.ClickBackToTruck();
            var truck = Find<SurvivorTruck>();
            // The return is complete only when the GUI shows the base and the truck is parked
            // there.
            EngineLoop.RunUntil(() => GUIStateManager.Instance.CurrentState == GUIState.Base && truck.IsInBase && !truck.IsDriving, 60f);
        }

        // The run state as the save file on disk holds it, or null when no run is saved.
        internal static JsonNode SavedRun()
        {
            var saved = new ES3SaveFile(SaveFactory.SaveFileName).ES;
            // A missing runState key gives null instead of a parse. Otherwise the entry's value
            // node is returned.
            return saved.KeyExists("runState") ? JsonNode.Parse(saved.LoadRawString())["runState"]["value"] : null;
        }
    }
}
