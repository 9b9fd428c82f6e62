/*
 * Checks the end-of-run recap panel through the game's own screens after scripted runs. Each test
 * saves a level on the survivor path and starts a run with RunModsTests.NewRun. The first test
 * loses a hard run, then checks the rating rows, the bonus and final score arithmetic, and the day
 * summary. The second plays a day, returns by truck, continues from the main menu and loses, so
 * the recap must carry the first day's stats and both days. Rows are compared through Texts, and
 * every test ends by asserting the engine logged no errors.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    public class RatingTests : EngineTest
    {
        [Fact]
        public void TheRecapOfALostHardRunShowsItsPointsTheDifficultyBonusAndItsDay()
        {
            RunModsTests.SaveLevel("survivor", 2);
            RunModsTests.NewRun("Hard", "survivor");
            // No recap content exists before the loss, so later lookups only see what the loss
            // builds.
            Assert.Null(GameObject.Find("Recap Content"));

            MetaTests.LoseRunAfter(72f);

            // Each row is flattened to "title score", so the rich-text color tags are part of the
            // compared strings.
            var rows = Find<RunRecapPanel>().GetComponentsInChildren<RatingText>().Select(Texts).ToArray();
            Assert.Contains("NIGHT WAVES SURVIVED<color=#FFEB04> x2</color> 100", rows);
            // A boss the map's event may bring, once killed, counts too; the difficulty adds half.
            var points = 100 + (rows.Contains("BOSSES KILLED<color=#FFEB04> x1</color> 200") ? 200 : 0);
            // Worked numbers: 100 points without a boss give a bonus row of 50 and a final score
            // of 150. With a boss, 300 points give 150 and 450. The points are always even here,
            // so the integer halving is exact.
            Assert.Contains($"HARD<color=#FFEB04> 50%</color> {points / 2}", rows);
            // Texts puts a space between title and score, so the expected leading space means the
            // final score's title text is empty.
            Assert.Equal($" {points * 3 / 2}", Texts(GameObject.Find("Final Score").GetComponent<RatingText>()));
            var day = Find<RunRecapPanel>().GetComponentInChildren<DaySummary>();
            // The day label is read from the summary's dayField by name.
            Assert.Equal("DAY 1", ((TextMeshProUGUI)Start.Fields.Get(day, "dayField")).text);
            Assert.NotNull(day.GetComponentInChildren<MissionCard>().Mission);
            var survivors = day.GetComponentsInChildren<DaySummarySurvivor>();
            Assert.Equal(2, survivors.Length);
            // After the loss, both squad members in the day summary show their dead overlay.
            Assert.All(survivors, s => Assert.True(((GameObject)Start.Fields.Get(s, "deadOverlay")).activeSelf));
            Assert.Empty(EngineLoop.Errors);
        }

        [Fact]
        public void AContinuedRunKeepsItsRatedStatsAndItsDays()
        {
            RunModsTests.SaveLevel("survivor", 2);
            RunModsTests.NewRun("Easy", "survivor");
            var game = RAGameManager.FindInstance();
            Start.Scenes.ClickStartWave();
            // Waits up to 30 seconds for the wave to start, then plays 71 seconds of it before
            // returning by truck. The day ends without a loss, so the run can be continued.
            EngineLoop.RunUntil(() => game.WaveInfo.IsWaveRunning, 30f);
            EngineLoop.Run(71f);
            WaveTests.ReturnByTruck();

            Load("Main Menu");
            Start.Scenes.Click(GameObject.Find("Continue"));
            // Waits up to 10 seconds until the Game scene is active and the loading overlay is
            // gone.
            EngineLoop.RunUntil(() => SceneManager.GetActiveScene().name == "Game" && !TransitionManager.Instance.VisibleLoading, 10f);
            MetaTests.LoseRunAfter(1f);

            var recap = Find<RunRecapPanel>();
            // The x2 from day one appears even though the loss came one second into the continued
            // day, so the count was kept across the reload.
            Assert.Contains("NIGHT WAVES SURVIVED<color=#FFEB04> x2</color> 100", recap.GetComponentsInChildren<RatingText>().Select(Texts));
            var days = recap.GetComponentsInChildren<DaySummary>().Select(d => ((TextMeshProUGUI)Start.Fields.Get(d, "dayField")).text);
            // Days are listed in play order, one summary per day.
            Assert.Equal(new[] { "DAY 1", "DAY 2" }, days);
            Assert.Empty(EngineLoop.Errors);
        }

        /// <summary>
        /// Joins a rating row's title and score texts with a single space, reading both fields by
        /// name.
        /// </summary>
        private static string Texts(RatingText row)
        {
            return ((TextMeshProUGUI)Start.Fields.Get(row, "titleTextField")).text + " " + ((TextMeshProUGUI)Start.Fields.Get(row, "scoreTextField")).text;
        }
    }
}
