/*
 * Covers scores and win streaks on a test social platform. A rival's score is reported first, then
 * the game plays to a wave or opens the menu. The rows on each leaderboard panel are read back
 * from each HighscoreUIEntry's title text with the markup removed. WinsTracker's counters are
 * checked after wins, a streak end and a game over.
 */
using System.Linq;
using PS.SaveX;
using PS.Social;
using TMPro;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class LeaderboardTests : EngineTest
    {
        [Fact]
        public void AtGameOverTheScoreGoesToTheMainBoardWhichTheRunsLeaderboardListsAndTheStreakEnds()
        {
            SocialPlatformFactory.Instance.AddUser("rival", "Rival");
            SocialPlatformFactory.Instance.ReportScoreFor("rival", 500, LeaderboardManager.leaderboardId);
            // A saved streak of one lets the game over show the streak ending. The current streak
            // drops to 0, the best stays 1, and 1 is reported to the streak board.
            SaveFactory.CryptedSaveFile.SetInt("currentStreakWins", 1);
            SaveFactory.CryptedSaveFile.SetInt("highestStreakWins", 1);
            SaveTests.PlayToFirstWave();
            EngineLoop.RunUntil(() => RAGameManager.FindInstance().WaveInfo.IsWaveRunning, 30f);

            // Every survivor takes lethal damage, which ends the run.
            foreach (var survivor in SurvivorManager.Instance.AliveSurvivorsInTeam)
            {
                survivor.DealDamage(new Damage { damage = 10000f });
            }
            EngineLoop.Run(2f);

            Assert.Contains(SocialPlatformFactory.Instance.ReportedScores, s => s.leaderboardID == LeaderboardManager.leaderboardId && s.userID == "local");
            Assert.Contains(SocialPlatformFactory.Instance.ReportedScores, s => s.leaderboardID == LeaderboardManager.winStreakLeaderboard && s.value == 1);
            // The run board shows the player's own row first, then the ranked list with the rival
            // at rank 1.
            Assert.Equal(new[] { "2) Player", "1) Rival", "2) Player" }, Rows("Run Leaderboard"));
            Assert.Equal(0, WinsTracker.Instance.CurrentWonGamesStreak);
            Assert.Equal(1, WinsTracker.Instance.HighestWonGamesStreak);
        }

        [Fact]
        public void TheMenusLeaderboardsPanelListsTheMainAndStreakBoardsAndTheHighscoreButtonOpensThePlatformBoard()
        {
            SocialPlatformFactory.Instance.AddUser("rival", "Rival");
            SocialPlatformFactory.Instance.ReportScoreFor("rival", 500, LeaderboardManager.leaderboardId);
            // A streak of 7 reported for the local player.
            SocialPlatformFactory.Instance.ReportScore(7, LeaderboardManager.winStreakLeaderboard, null);
            Load("Main Menu");

            Start.Scenes.Click(GameObject.Find("Leaderboards"));
            EngineLoop.Run(1f);
            Assert.Equal(new[] { "1) Rival" }, Rows("Main Leaderboard"));
            // The main board lists only the rival. The streak board shows the player at rank 1,
            // once as its own row and once in the list.
            Assert.Equal(new[] { "1) Player", "1) Player" }, Rows("Win Streak Leaderboard"));

            Start.Scenes.Click(GameObject.Find("Highscores"));
            // The Highscores button opens the main board through SocialAccess.
            Assert.Equal(LeaderboardManager.leaderboardId, SocialAccess.Instance.LastShownLeaderboard);
        }

        [Fact]
        public void WinsRaiseTheStreakWhoseBestOnlyRisesAndTheMenuShowsTheStreakWithItsResetWarning()
        {
            var wins = WinsTracker.Instance;
            // Two wins, a streak end and one more win give 3 in total, a current streak of 1 and a
            // best of 2.
            wins.RegisterGameWin();
            wins.RegisterGameWin();
            wins.EndWinStreak();
            wins.RegisterGameWin();
            Assert.Equal((3, 1, 2), (wins.TotalGamesWon, wins.CurrentWonGamesStreak, wins.HighestWonGamesStreak));

            SaveTests.PlayToFirstWave();
            // After a game and a restart, the menu shows the current streak of 1 after its
            // localized label, and the reset warning is active.
            SaveTests.Restart();
            Load("Main Menu");
            Assert.Equal(Loca.Get("interface/win_streak") + ": 1", GameObject.Find("Win Streak Text").GetComponent<TextMeshProUGUI>().text);
            Assert.True(Find<WinStreakResetWarning>().gameObject.activeSelf);
        }

        private static string[] Rows(string board)
        {
            // Reads the private titleTextField of each entry under the board's Scores child.
            return GameObject.Find(board).transform.Find("Scores").GetComponentsInChildren<HighscoreUIEntry>()
                .Select(e => StripTags(((TextMeshProUGUI)Start.Fields.Get(e, "titleTextField")).text)).ToArray();
        }

        private static string StripTags(string text)
        {
            // Removes every <...> tag, such as colour markup, so only the plain row text is left.
            return System.Text.RegularExpressions.Regex.Replace(text, "<[^>]*>", "");
        }
    }
}
