/*
 * Exercises the daily challenge end to end against a local seed server. The menu fetches the day,
 * the panel lists its modifiers and survivors, the start button loads the Game scene with that
 * seed, and losing the run posts a score to that date's leaderboard. Other tests check that
 * ModeInformationForDay expands a seed the same way every time and never pairs blacklisted
 * modifiers. They also cover the panel's already-played, version-error and offline states. Tests
 * that change the server's clock, version or the reachability flag restore them in finally blocks,
 * so later tests see the defaults.
 */
using System;
using System.Linq;
using System.Threading;
using Assets.Scripts.Daily;
using PS.SaveX;
using PS.Social;
using RogueArchitect.Save;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class DailyTests : EngineTest
    {
        private static Servers.DailySeedServer Server => Start.Scenes.DailySeedServer;

        [Fact]
        public void TheDailyPanelShowsTheServersDayAndItsStartButtonBeginsTheDailyRunWithItsModifiers()
        {
            // Set before loading, so the menu starts with the intro flagged as played.
            SaveFactory.CryptedSaveFile.SetInt("introCutscenePlayed", 1);
            Load("Main Menu");
            var day = AwaitDay();
            // The day the client received must carry the seed the server derives from today's UTC
            // date.
            Assert.Equal(Servers.DailySeedServer.SeedFor(DateTime.UtcNow.Date), day.seed);
            // Names are sorted because Shown also sorts the displayed texts, so on-screen order
            // does not matter.
            var modifiers = day.DailyModifiers.Select(m => m.Name).OrderBy(n => n).ToArray();
            Assert.True(modifiers.Length >= 3);
            Assert.All(modifiers, n => Assert.DoesNotContain("/", n));

            OpenPanel();
            Assert.Equal(modifiers, Shown("Canvas/Daily Mode Panel/Main/Modifiers"));
            Assert.Equal(day.StartSkins.Length, GameObject.Find("Canvas/Daily Mode Panel/Main/Survivors").transform.childCount);
            Assert.True(GameObject.Find("Start Daily").GetComponent<Button>().interactable);

            StartDailyRun();
            Assert.True(DailyModeController.Instance.Active);
            Assert.Equal(day.seed, RunStateFactory.Instance.Seed);
            Assert.Equal(modifiers, Shown("Canvas/Daily Modifiers/Modifiers"));
            Assert.Equal(day.StartSkins.Select(s => s.Id), RunStateFactory.Instance.Characters.Select(c => c.Representation.SkinId));
            // Expected parts are the StartingResources bonuses plus the startingScrap of the two
            // scrap modifiers. Expected food is a base of 10, plus bonus food, plus the extra
            // survivors from MoreSurvivorsMod. For example, one StartingResources giving 5 parts
            // and 2 food, no scrap mods and one extra survivor expects (5, 13).
            var bonus = day.DailyModifiers.OfType<StartingResources>().Select(m => (GameBalance.GameEconomyAmount)Start.Fields.Get(m, "economyAmount"));
            var startingScrap = day.DailyModifiers.Where(m => m is FeedingWithScrapDailyMod || m is ReloadingCostsScrapDailyMod).Sum(m => (int)Start.Fields.Get(m, "startingScrap"));
            var extraSurvivors = day.DailyModifiers.OfType<MoreSurvivorsMod>().Sum(m => (int)Start.Fields.Get(m, "cachedNumberOfThings"));
            Assert.Equal((bonus.Sum(b => b.Parts) + startingScrap, 10 + bonus.Sum(b => b.Food) + extraSurvivors), ((long)GameBalance.Instance.PartsBalance.Amount, (long)GameBalance.Instance.FoodBalance.Amount));

            Start.Scenes.ClickStartWave();
            // Once the wave starts, the save file named by SaveFileName must hold no runState key.
            Assert.False(new ES3SaveFile(SaveFactory.SaveFileName).ES.KeyExists("runState"));
            LoseTheRun();
            // Losing with score 1 posts to today's daily board and nothing to the regular
            // leaderboard.
            Assert.Contains(SocialPlatformFactory.Instance.ReportedScores, s => s.leaderboardID == LeaderboardManager.dailyLeaderboardFor(DateTime.UtcNow.Date) && s.value == 1);
            Assert.DoesNotContain(SocialPlatformFactory.Instance.ReportedScores, s => s.leaderboardID == LeaderboardManager.leaderboardId);
        }

        [Fact]
        public void EveryClientExpandsASeedIntoTheSameDayAndOtherSeedsIntoOtherDays()
        {
            Load("Main Menu");
            var daily = DailyModeController.Instance;
            // Expands a seed for a fixed date and version into one comma-joined string of every
            // picked id. Two days can then be compared with a single equality.
            string Day(int seed)
            {
                var d = daily.ModeInformationForDay(seed, "2024-03-01T00:00:00.000Z", 1);
                return string.Join(",", d.DailyModifiers.Select(m => m.Id).Concat(d.Items.Select(i => i.Id)).Concat(d.Powers.Select(p => p.Id))
                    .Concat(d.StartSkins.Select(s => s.Id)).Concat(d.LeaderBuffs.Select(b => b.name)).Append(d.difficulty.DifficultyId));
            }

            // Equal seeds must give equal days on every call. More than five distinct days among
            // 20 seeds shows the seed actually drives the picks.
            Assert.Equal(Day(42), Day(42));
            Assert.Equal(Enumerable.Range(0, 20).Select(Day).ToArray(), Enumerable.Range(0, 20).Select(Day).ToArray());
            Assert.True(Enumerable.Range(0, 20).Select(Day).Distinct().Count() > 5);
            // Computing days must not switch daily mode on.
            Assert.False(daily.Active);
        }

        [Fact]
        public void ADayNeverHoldsTwoModifiersThatDriveTheSameThing()
        {
            Load("Main Menu");
            var daily = DailyModeController.Instance;
            // Over 300 seeds, at least one day must contain a modifier with a non-empty blacklist,
            // so the second check is not vacuous. No day may hold a modifier together with any
            // modifier its blacklist names.
            var days = Enumerable.Range(0, 300).Select(seed => daily.ModeInformationForDay(seed, "2024-03-01T00:00:00.000Z", 1).DailyModifiers).ToArray();
            Assert.Contains(days, d => d.Any(m => m.Blacklist.Length > 0));
            Assert.DoesNotContain(days, d => d.Any(m => m.Blacklist.Intersect(d).Any()));
        }

        [Theory]
        [InlineData(true, false)]
        [InlineData(false, true)]
        public void APlayerWithAScoreTodayOrPastTheDeadlinePlaysWithoutPostingAScore(bool scoredToday, bool pastDeadline)
        {
            // Past the deadline means the date two days back. That date's board is the one counted
            // at the end.
            var date = pastDeadline ? DateTime.UtcNow.Date.AddDays(-2) : DateTime.UtcNow.Date;
            var board = LeaderboardManager.dailyLeaderboardFor(date);
            if (scoredToday)
            {
                // Scored before the relaunch, so the panel for that date must show Already Played.
                SocialPlatformFactory.Instance.ReportScore(50, board, null);
                // A new launch on the same day, on the same data folder.
                EngineLoop.Reset();
                Start.Scenes.Register();
            }
            // The server treats the chosen date as now. The finally block puts the real clock back
            // even if an assertion fails.
            Server.UtcNow = () => date;
            try
            {
                SaveFactory.CryptedSaveFile.SetInt("introCutscenePlayed", 1);
                Load("Main Menu");
                AwaitDay();
                OpenPanel();
                Assert.Equal(scoredToday, Shows("Daily Mode Panel/Already Played"));
                StartDailyRun();
                Start.Scenes.ClickStartWave();
                LoseTheRun();
            }
            finally
            {
                Server.UtcNow = () => DateTime.UtcNow;
            }
            // Only the score posted before the relaunch may be on the board (1 when scored today,
            // 0 past the deadline), so the lost run posted nothing.
            Assert.Equal(scoredToday ? 1 : 0, SocialPlatformFactory.Instance.ReportedScores.Count(s => s.leaderboardID == board));
        }

        [Fact]
        public void ADayForANewerClientIsRefusedWithTheVersionMessage()
        {
            // A server version above the client's makes the fetched day unusable. Resetting it in
            // finally keeps later tests on version 1.
            Server.Version = 2;
            try
            {
                Load("Main Menu");
                AwaitDay();
                OpenPanel();
            }
            finally
            {
                Server.Version = 1;
            }
            // The version error replaces both the day's details and the start button.
            Assert.True(Shows("Daily Mode Panel/Version Error"));
            Assert.False(Shows("Daily Mode Panel/Main"));
            Assert.False(Shows("Daily Mode Panel/Start Daily"));
        }

        [Fact]
        public void OfflineThePanelCountsDownToTheConnectionErrorAndItsReconnectButtonFetchesTheDay()
        {
            // With no reachability the panel counts down from 9. After 10 seconds it gives up and
            // shows the connection error.
            Application.internetReachability = NetworkReachability.NotReachable;
            try
            {
                Load("Main Menu");
                OpenPanel();
                var connecting = GameObject.Find("Canvas/Daily Mode Panel/Connecting").GetComponent<TextMeshProUGUI>();
                Assert.Equal(string.Format(Loca.Get("interface/daily_mode_connecting_withTimeOut"), 9), connecting.text);
                EngineLoop.Run(10f);
                Assert.True(Shows("Daily Mode Panel/Connection Error"));
                Assert.False(Shows("Daily Mode Panel/Main"));
            }
            finally
            {
                Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            }

            // Reachability is restored before the click, so the reconnect can fetch the day.
            Start.Scenes.Click(GameObject.Find("Reconnect"));
            AwaitDay();
            Assert.True(Shows("Daily Mode Panel/Main"));
            Assert.False(Shows("Daily Mode Panel/Connection Error"));
            Assert.False(Shows("Daily Mode Panel/Reconnect"));
        }

        // The seed request goes over the loopback, so frames run until its answer is in.
        internal static DailyModeInformation AwaitDay()
        {
            var daily = DailyModeController.Instance;
            var before = daily.CurrentDailyModeInformation;
            // Steps frames until a day different from the one present on entry arrives, so a
            // refetch after a reconnect also counts. The limit is 2000 iterations with 5 ms
            // sleeps, about 10 seconds of wall time, which lets the loopback answer land between
            // frames.
            for (int i = 0; i < 2000 && (daily.CurrentDailyModeInformation == null || daily.CurrentDailyModeInformation == before); i++)
            {
                EngineLoop.Step(EngineLoop.FrameTime);
                Thread.Sleep(5);
            }
            // Fails here if no day arrived within the limit.
            Assert.NotNull(daily.CurrentDailyModeInformation);
            return daily.CurrentDailyModeInformation;
        }

        internal static void OpenPanel()
        {
            Start.Scenes.Click(GameObject.Find("Daily Challenge"));
            EngineLoop.Run(1f);
        }

        internal static void StartDailyRun()
        {
            Start.Scenes.Click(GameObject.Find("Start Daily"));
            // Waits up to 10 seconds of game time for the Game scene to be active with its loading
            // screen gone, then one more second so the scene can settle.
            EngineLoop.RunUntil(() => SceneManager.GetActiveScene().name == "Game" && !TransitionManager.Instance.VisibleLoading, 10f);
            EngineLoop.Run(1f);
        }

        private static void LoseTheRun()
        {
            // Waits for the wave to run, then deals 10000 damage to each living survivor so the
            // squad dies inside a live wave.
            EngineLoop.RunUntil(() => RAGameManager.FindInstance().WaveInfo.IsWaveRunning, 30f);
            foreach (var survivor in SurvivorManager.Instance.AliveSurvivorsInTeam)
            {
                survivor.DealDamage(new Damage { damage = 10000f });
            }
            EngineLoop.Run(2f);
        }

        private static bool Shows(string path)
        {
            // GameObject.Find only returns active objects, while a transform search under Canvas
            // also reaches inactive ones. Activity in the hierarchy is then checked separately.
            var found = GameObject.Find("Canvas").transform.Find(path);
            return found != null && found.gameObject.activeInHierarchy;
        }

        private static string[] Shown(string container)
        {
            // Reads each modifier display's text field and sorts the results, matching the sorted
            // modifier names.
            return GameObject.Find(container).GetComponentsInChildren<DailyModeModifierDisplay>()
                .Select(d => ((TextMeshProUGUI)Start.Fields.Get(d, "textField")).text).OrderBy(n => n).ToArray();
        }
    }
}
