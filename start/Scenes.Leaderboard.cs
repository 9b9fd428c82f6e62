using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Start
{
    public static partial class Scenes
    {
        // The Main Menu's leaderboards: the score submitter the boards listen to, the panel with
        // the main and win-streak boards and its open button, the platform highscore button, and
        // the win streak with its reset warning beside the continue button.
        static partial void MainMenuLeaderboard(GameObject camera, RectTransform canvas)
        {
            new GameObject("Leaderboard Manager").AddComponent<LeaderboardManager>();
            var tween = ProjectAsset<PanelTweenSetting>("Panel Tween", t => t.ExpandingDuration = t.ShrinkingDuration = 0.2f);
            var root = UI("Leaderboards Panel", canvas, new Vector2(1600f, 900f));
            var close = MenuButton(root, "Close Leaderboards");
            var panel = root.gameObject.AddComponent<WinStreakScoresPanel>();
            panel.Set("tweenSetting", tween).Set("canvasGroup", root.gameObject.AddComponent<CanvasGroup>()).Set("cancelButton", close);
            Leaderboard(root, "Main Leaderboard", LeaderboardUi.BoardType.AlwaysStandard, tween);
            Leaderboard(root, "Win Streak Leaderboard", LeaderboardUi.BoardType.WinStreak, tween);
            close.onClick.AddListener(panel.HandleCancelButton);

            var menu = UI("Leaderboard Buttons", canvas, new Vector2(600f, 80f));
            MenuButton(menu, "Leaderboards").onClick.AddListener(panel.OpenPanel);
            var highscores = MenuButton(menu, "Highscores");
            highscores.onClick.AddListener(highscores.gameObject.AddComponent<HighscoreButton>().ShowLeaderboard);

            var streak = UI("Win Streak", canvas, new Vector2(300f, 60f));
            UI("Win Streak Text", streak, Vector2.one).gameObject.AddComponent<TextMeshProUGUI>();
            streak.gameObject.AddComponent<WinStreakDisplay>().Set("persistency", RunPersistency()).Set("needsRunInProgress", true).Set("hideable", streak.Find("Win Streak Text").gameObject)
                .Set("textField", streak.GetComponentInChildren<TextMeshProUGUI>());
            UI("Win Streak Reset Warning", canvas, new Vector2(300f, 60f)).gameObject.AddComponent<WinStreakResetWarning>().Set("persistency", RunPersistency());
        }

        // In the Game scene: the score submitter at the end of a run, the win count, and the run's
        // leaderboard that lists the board once the score is in.
        static partial void GameLeaderboard(GameObject camera, RectTransform canvas)
        {
            var manager = new GameObject("Leaderboard Manager").AddComponent<LeaderboardManager>();
            RunOnLoaded(() => manager.Set("runRater", Fields.Get(RAGameManager.FindInstance(), "runRater")));
            new GameObject("Wins Tracker Notifier").AddComponent<WinsTrackerNotifier>();
            var tween = ProjectAsset<PanelTweenSetting>("Panel Tween", t => t.ExpandingDuration = t.ShrinkingDuration = 0.2f);
            Leaderboard(UI("Game Over", canvas, new Vector2(1600f, 900f)), "Run Leaderboard", LeaderboardUi.BoardType.Dynamic, tween);
        }

        // A board of the top 100: title, global and friends toggles, the list and its entry prefabs.
        private static LeaderboardUi Leaderboard(Transform parent, string name, LeaderboardUi.BoardType type, PanelTweenSetting tween)
        {
            var root = UI(name, parent, new Vector2(600f, 800f));
            var toggles = UI("Scope", root, Vector2.one).gameObject.AddComponent<ToggleGroup>();
            var global = UI("Global", toggles.transform, Vector2.one).gameObject.AddComponent<Toggle>();
            var friends = UI("Friends", toggles.transform, Vector2.one).gameObject.AddComponent<Toggle>();
            global.group = friends.group = toggles;
            global.isOn = true;
            friends.isOn = false;
            var scores = UI("Scores", root, new Vector2(600f, 700f));
            // The board's views while the platform's highscores reconnect or are lost; on a platform
            // that cannot report that, the reconnecter removes itself.
            var disconnected = UI("Disconnected", root, Vector2.one).gameObject;
            var reconnecting = UI("Reconnecting", root, Vector2.one).gameObject;
            disconnected.SetActive(false);
            reconnecting.SetActive(false);
            root.gameObject.AddComponent<LeaderboardReconnecter>().Set("mainView", scores.gameObject).Set("disconnectedView", disconnected).Set("reconnectingView", reconnecting);
            return root.gameObject.AddComponent<LeaderboardUi>()
                .Set("tweenSetting", tween).Set("canvasGroup", root.gameObject.AddComponent<CanvasGroup>())
                .Set("dailyDayObject", UI("Daily Day", root, Vector2.one).gameObject)
                .Set("leaderboardTitleField", Text("Title", root))
                .Set("friendsToggle", friends).Set("globalToggle", global)
                .Set("entryPrefab", HighscoreEntry("Highscore Entry")).Set("ownEntryPrefab", HighscoreEntry("Own Highscore Entry"))
                .Set("loadingPrefab", EngineLoop.NewPrefab("Loading Scores", typeof(RectTransform)))
                .Set("emptyPrefab", EngineLoop.NewPrefab("No Scores", typeof(RectTransform)))
                .Set("target", scores)
                .Set("boardType", type);
        }

        private static HighscoreUIEntry HighscoreEntry(string name)
        {
            var root = EngineLoop.NewPrefab(name, typeof(RectTransform));
            return root.AddComponent<HighscoreUIEntry>()
                .Set("titleTextField", Text("Name", root.transform))
                .Set("scoreTextField", Text("Score", root.transform))
                .Set("RankingNameColors", new[] { Color.yellow, Color.white, Color.red })
                .Set("rankingColor", Color.gray);
        }
    }
}
