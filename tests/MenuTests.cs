/*
 * Drives the main menu and pause flow in the running scenes. It covers a new run or a continued
 * saved run through the loading transition, and the intro and tutorial on a first run. It also
 * covers leaving a wave for the menu, the loading bubble's callback order, and how pause and
 * slowdown requests combine into Time.timeScale. SaveRun writes a run state under RunKey and
 * flushes the file. ContinueButton and SavedFile expose a private field and the file on disk for
 * the assertions.
 */
using PS.SaveX;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    public class MenuTests : EngineTest
    {
        /// <summary>
        /// Key of the saved run state. SaveRun writes it, and the Continue test checks it is still
        /// there after loading.
        /// </summary>
        private const string RunKey = "runState";

        [Fact]
        public void NewRunFromTheMenuLoadsGameThroughTheTransitionAndClearsTheSavedRun()
        {
            // The test presets the tutorial key, a path's progress, a saved run and a win streak
            // of 3, so it can see what a new run clears.
            SaveFactory.SaveFile.SetInt(TutorialManager.SaveKey, 1);
            ((ES3SaveFile)SaveFactory.SaveFile).ES.Save("runSpecializationProgress_survivor", new Leveling(2, 0));
            SaveRun();
            SaveFactory.CryptedSaveFile.SetInt("currentStreakWins", 3);
            Load("Main Menu");
            Assert.True(ContinueButton().activeSelf);

            Start.Scenes.ClickNewRun();

            Assert.Equal("Game", SceneManager.GetActiveScene().name);
            Assert.False(TransitionManager.Instance.VisibleLoading);
            Assert.False(PauseManager.Instance.DisabledPausing);
            // A day other than 4 shows the saved run was not loaded.
            Assert.NotEqual(4, RunStateFactory.Instance.CurrentDay);
            // The new run resets the win streak to 0.
            Assert.Equal(0, SaveFactory.CryptedSaveFile.GetInt("currentStreakWins"));
            Assert.Empty(EngineLoop.Errors);
        }

        [Fact]
        public void FirstNewRunPlaysTheIntroCutsceneAndStartsTheTutorial()
        {
            Load("Main Menu");

            Start.Scenes.ClickNewRun();

            Assert.Equal("Game", SceneManager.GetActiveScene().name);
            Assert.False(TransitionManager.Instance.VisibleLoading);
            Assert.True(TutorialManager.Instance.Active);
            // The intro is marked played in the encrypted save file.
            Assert.Equal(1, SaveFactory.CryptedSaveFile.GetInt("introCutscenePlayed"));
            Assert.Empty(EngineLoop.Errors);

            // Seen for good: the next launch reads it back from the saved file.
            Application.Quit();
            SaveFactory.Reset();
            Assert.Equal(1, SaveFactory.CryptedSaveFile.GetInt("introCutscenePlayed"));
        }

        [Fact]
        public void ContinueShowsOnlyWithASavedRunAndLoadsIt()
        {
            Load("Main Menu");
            Assert.False(ContinueButton().activeSelf);
            EngineLoop.Run(0.2f);

            SaveRun();
            Load("Main Menu");
            Assert.True(ContinueButton().activeSelf);
            // The menu reads the saved run back with day 4 and food 12, as SaveRun wrote them.
            Assert.Equal(4, RunStateFactory.Instance.CurrentDay);
            Assert.Equal(12f, GameBalance.Instance.FoodBalance.Amount);

            Start.Scenes.Click(ContinueButton());
            EngineLoop.Run(0.1f);
            Assert.True(TransitionManager.Instance.VisibleLoading);
            // While the loading screen shows, pausing is refused: TogglePause returns false.
            Assert.False(PauseManager.Instance.TogglePause());
            EngineLoop.RunUntil(() => !TransitionManager.Instance.VisibleLoading, 10f);

            Assert.Equal("Game", SceneManager.GetActiveScene().name);
            Assert.Equal(4, RunStateFactory.Instance.CurrentDay);
            // Continuing keeps the saved run in the file.
            Assert.True(SavedFile().ES.KeyExists(RunKey));
            // Once loading ends, pausing works again and stops time.
            Assert.True(PauseManager.Instance.TogglePause());
            Assert.Equal(0f, Time.timeScale);
            Assert.Empty(EngineLoop.Errors);
        }

        [Fact]
        public void BackToMenuFromThePauseMenuAsksDuringAWaveThenReturnsToTheMenuAndResumesTime()
        {
            SaveFactory.SaveFile.SetInt(TutorialManager.SaveKey, 1);
            SaveFactory.CryptedSaveFile.SetInt("introCutscenePlayed", 1);
            Load("Main Menu");
            Start.Scenes.ClickNewRun();
            Start.Scenes.ClickStartWave();
            // The test waits for the Game GUI state with no loading screen before opening the
            // pause menu.
            EngineLoop.RunUntil(() => GUIStateManager.Instance.CurrentState == GUIState.Game && !TransitionManager.Instance.VisibleLoading, 30f);
            var button = Find<PauseMenu>().GetComponentInChildren<BackToMenuButton>(true);
            int presses = 0;
            // Counts how often the button actually fires.
            button.WasPressed += () => presses++;

            UiKitTests.Press(RewiredButtonKey.Menu);
            Assert.True(Find<PauseMenu>().IsExpanded);
            Assert.Equal(0f, Time.timeScale);
            Start.Scenes.Click(button);
            EngineLoop.Run(0.3f);
            // During a wave, the first click only raises a confirm prompt and does not count as a
            // press.
            Assert.True(Popup.Instance.PromptIsVisible);
            Assert.Equal(0, presses);

            Start.Scenes.Click((Component)Start.Fields.Get(Popup.Instance, "confirmButton"));
            // After confirming, a second click fires the button once, so presses ends at 1.
            Start.Scenes.Click(button);
            EngineLoop.RunUntil(() => SceneManager.GetActiveScene().name == "Main Menu" && !TransitionManager.Instance.VisibleLoading, 10f);

            Assert.Equal("Main Menu", SceneManager.GetActiveScene().name);
            Assert.False(TransitionManager.Instance.VisibleLoading);
            Assert.Equal(1, presses);
            // Returning to the menu leaves the game unpaused at normal speed.
            Assert.False(PauseManager.Instance.Paused);
            Assert.Equal(1f, Time.timeScale);
            Assert.Empty(EngineLoop.Errors);
        }

        [Fact]
        public void ALoadingBubbleRunsBehindTheCoverThenUncoversTheScreen()
        {
            Load("Main Menu");
            var transition = TransitionManager.Instance;
            var animator = (Animator)Start.Fields.Get(transition, "animator");
            var calls = new System.Collections.Generic.List<string>();
            // The game is paused first so the covered callback can show whether the pause was
            // lifted by then.
            PauseManager.Instance.SetPaused(true);
            transition.SetLoadingBubble(() => calls.Add("covered " + PauseManager.Instance.Paused), () => calls.Add("finished " + animator.GetInteger("visibility")));

            transition.RegisterActionForLoadingScreen(done => { calls.Add("action"); done(); });
            EngineLoop.RunUntil(() => animator.GetInteger("visibility") == 2, 10f);

            // The order must be covered, then the registered action, then finished. The recorded
            // values are "False" for the pause and 0 for the animator's visibility.
            Assert.Equal(new[] { "covered False", "action", "finished 0" }, calls);
            Assert.False(transition.VisibleLoading);
            Assert.False(PauseManager.Instance.DisabledPausing);
            Assert.Empty(EngineLoop.Errors);
        }

        [Fact]
        public void PauseStopsScaledTimeAndResumesTheRequestedSlowdown()
        {
            Load("Main Menu");
            var pause = PauseManager.Instance;
            var slowdown = TimeScaleManager.Instance;
            var fixedStep = Time.fixedDeltaTime;
            // A slowdown of 0.5 scales both timeScale and the fixed step: a step of 0.02 becomes
            // 0.01.
            slowdown.SetTimeScaleRequest(this, 0.5f);
            Assert.Equal(0.5f, Time.timeScale);
            Assert.Equal(fixedStep * 0.5f, Time.fixedDeltaTime, 5);

            var requester = new object();
            pause.SetPaused(true);
            // Two pause sources are held together: the flag and a request object.
            pause.RequestPause(requester);
            slowdown.SetTimeScaleRequest(slowdown, 0.2f);
            float time = Time.time;
            EngineLoop.Run(1f);
            // Running one second while paused leaves Time.time unchanged.
            Assert.Equal(time, Time.time);

            pause.SetPaused(false);
            // Clearing the flag alone keeps time stopped while the request is held.
            Assert.Equal(0f, Time.timeScale);
            pause.RemovePauseRequest(requester);
            // With requests of 0.5 and 0.2 both held, the scale comes back as 0.2.
            Assert.Equal(0.2f, Time.timeScale);

            slowdown.RemoveTimeScaleRequest(this);
            slowdown.RemoveTimeScaleRequest(slowdown);
            // With no requests left, the scale and fixed step return to their starting values.
            Assert.Equal(1f, Time.timeScale);
            Assert.Equal(fixedStep, Time.fixedDeltaTime, 5);
        }

        [Fact]
        public void PauseButtonIsRefusedWhileAPanelIsOpenAndInTheFrameItCloses()
        {
            var picker = UiKitTests.OpenPicker();
            var pauseMenu = Find<PauseMenu>();
            UiKitTests.Press(RewiredButtonKey.Menu);
            // The Menu key is refused while the picker is open.
            Assert.False(pauseMenu.IsExpanded);
            Assert.Equal(1f, Time.timeScale);

            Start.Scenes.Click(picker.CancelButton);
            // It is also refused in the frame the panel closes. Only the next press opens the
            // pause menu, and another press closes it.
            UiKitTests.Press(RewiredButtonKey.Menu);
            Assert.False(pauseMenu.IsExpanded);
            UiKitTests.Press(RewiredButtonKey.Menu);
            Assert.True(pauseMenu.IsExpanded);
            Assert.Equal(0f, Time.timeScale);
            UiKitTests.Press(RewiredButtonKey.Menu);
            Assert.False(pauseMenu.IsExpanded);
            Assert.Equal(1f, Time.timeScale);
        }

        private static void SaveRun()
        {
            var file = (ES3SaveFile)SaveFactory.SaveFile;
            // The run is saved with day 4, 12 food, the "survivor" path, easy difficulty and one
            // character.
            var state = new RunState(7) { CurrentDay = 4, FoodAmount = 12, SpecializationId = "survivor", DifficultyId = "easy" };
            state.AddCharacter(new Character(new CharacterStats(5, 1, 1, 1, 1), new CharacterRepresentation()));
            file.ES.Save(RunKey, state);
            // Save flushes to disk, so a fresh file instance or a reloaded menu sees the run.
            file.Save();
        }

        private static GameObject ContinueButton()
        {
            return (GameObject)Start.Fields.Get(Find<MainMenuController>(), "continueButton");
        }

        private static ES3SaveFile SavedFile()
        {
            // A new instance reads the file from disk rather than the cached save.
            return new ES3SaveFile(SaveFactory.SaveFileName);
        }
    }
}
