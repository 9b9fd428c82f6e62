/*
 * Builds the main menu scene in code and drives a new run through it. MainMenu registers the intro
 * cutscene's builder, creates the managers and the menu with its two buttons, then adds the
 * difficulty panel with one selector per difficulty. Last, it hands the MainMenuController its
 * save manager, persistency, continue button and difficulty panel. ClickNewRun steps the engine
 * frame by frame, answering whichever menu panel is open, until the Game scene is active. The
 * helper builders give each object a name, so later lookups by name find it, and one tween setting
 * is shared per scene.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.UI;

namespace Start
{
    // The main menu: new run and continue through the screen transition, difficulty and
    // specialization choice, the intro cutscene, the prompt and the pause.
    public static partial class Scenes
    {
        /// <summary>
        /// Key under which MainMenu registers BuildIntroCutscene in EngineLoop.Scenes, so that
        /// scene can be built by name.
        /// </summary>
        public const string IntroCutscene = "Intro Cutscene";

        static partial void MainMenu(GameObject camera, RectTransform canvas)
        {
            // The indexer assignment replaces any earlier entry for this key, so building the menu
            // again still leaves one builder registered.
            EngineLoop.Scenes[IntroCutscene] = BuildIntroCutscene;
            // One tween setting of 0.2 and 0.2, shared by the difficulty panel and the scene
            // popup.
            var tween = PanelTween(0.2f, 0.2f);

            new GameObject("Pause").AddComponent<PauseManager>();
            new GameObject("Menu Map", typeof(GenerateMenuMap));

            var difficulties = Difficulties();
            // The list's order decides which is which: index 0 becomes the easy selector needing
            // user level 1, and index 1 the hard one needing level 2.
            var easy = difficulties.Objects<Difficulty>()[0];
            var hard = difficulties.Objects<Difficulty>()[1];
            var specializations = Specializations();
            // The first specialization is the default choice, the same index RunExperience takes
            // in the Game scene.
            var specialization = specializations.Objects<RunSpecialization>()[0];
            var saves = SaveGame();
            var persistency = RunPersistency();

            MenuDailyMode(difficulties);
            new GameObject("Run Specialization").AddComponent<RunSpecializationSelection>().Set("runSpecialization", specialization);
            new GameObject("Tutorial Check").AddComponent<TutorialCompletedChecker>().Set("runSpecializations", specializations);

            var menu = UI("Menu", canvas, new Vector2(600f, 400f));
            // The loader is handed the menu's object as the one to hide.
            new GameObject("Cutscene Loader").AddComponent<CutsceneLoader>().Set("toHide", new[] { menu.gameObject });
            var controller = menu.gameObject.AddComponent<MainMenuController>();
            MenuButton(menu, "New Run").onClick.AddListener(controller.StartNewRun);
            // The continue button is kept so the controller can be given it at the end.
            var continueButton = MenuButton(menu, "Continue");
            continueButton.onClick.AddListener(controller.ContinueGame);

            var difficultyUi = MenuPanel<DifficultyUI>("Difficulty", canvas, tween);
            var pointer = UI("Pointer", difficultyUi.transform, Vector2.one).gameObject.AddComponent<MissionPointer>();
            MenuSelector(difficultyUi, easy, 1, specializations);
            var hardSelector = MenuSelector(difficultyUi, hard, 2, specializations);
            // Only the hard selector is set as the one that must be unlocked before it shows.
            difficultyUi.Set("mustBeUnlockedToShow", hardSelector).Set("pointer", pointer);

            ScenePopup(canvas, tween);
            MenuOnlySettings(canvas);
            UI("Blood Drop", menu, new Vector2(40f, 60f)).gameObject.AddComponent<Image>().gameObject.AddComponent<MainMenuBloodDrop>();

            // Wired last because it needs the difficulty panel built above. MainMenuMeta later
            // reads this controller's persistency field, so this must run before that part of the
            // scene is built.
            controller.Set("saveGameManager", saves).Set("persistency", persistency)
                .Set("continueButton", continueButton.gameObject).Set("diffUi", difficultyUi);
        }

        // A player's new run from the loaded menu: the new run button, then whatever the menu asks
        // (the difficulty, the specialization, losing the saved run, the intro cutscene), until the
        // "Game" scene has loaded and the transition is over.
        public static void ClickNewRun()
        {
            // Found by object name, which MenuButton gave the button.
            MenuClick("New Run");
            var transition = TransitionManager.Instance;
            // Runs at most 2000 frames. It ends once the active scene is Game and the transition
            // no longer shows loading, or simply returns when the limit runs out.
            for (int frame = 0; frame < 2000 && !(UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "Game" && !transition.VisibleLoading); frame++)
            {
                EngineLoop.Step(EngineLoop.FrameTime);
                var difficulty = Object.FindObjectOfType<DifficultyUI>();
                var meta = Object.FindObjectOfType<MetaTreePanel>();
                var popup = Popup.Instance;
                var cutscene = Object.FindObjectOfType<PlayNextCutscene>();
                // Only one action per frame, in this order: a visible prompt is confirmed before
                // anything else, then an open difficulty panel, then an open meta tree. A cutscene
                // is stopped only while no loading screen is visible.
                if (popup != null && popup.PromptIsVisible)
                {
                    Click((Button)Fields.Get(popup, "confirmButton"));
                }
                else if (difficulty != null && difficulty.IsExpanded)
                {
                    // GetComponentInChildren returns the first selector in hierarchy order, which
                    // with MainMenu's layout is the easy one under Panel.
                    Click(difficulty.GetComponentInChildren<DifficultySelector>().MyButton);
                }
                else if (meta != null && meta.IsExpanded)
                {
                    Click((GameObject)Fields.Get(meta, "confirmButton"));
                }
                else if (cutscene != null && !transition.VisibleLoading)
                {
                    // Stopping the director ends the timeline at once instead of waiting for it to
                    // play out.
                    cutscene.GetComponent<PlayableDirector>().Stop();
                }
            }
        }

        private static void MenuClick(string button)
        {
            // GameObject.Find only sees active objects, so a button hidden at this moment is not
            // found.
            Click(GameObject.Find(button));
        }

        private static DifficultySelector MenuSelector(DifficultyUI ui, Difficulty difficulty, int level, RunSpecializationList specializations)
        {
            // The button goes under the child named Panel that MenuPanel creates, and is labelled
            // with the difficulty asset's name.
            var button = MenuButton(ui.transform.Find("Panel"), difficulty.name);
            var selector = button.gameObject.AddComponent<DifficultySelector>()
                .Set("difficultyToSelect", difficulty).Set("neededUserLevel", level).Set("runSpecializationList", specializations)
                .Set("lockState", UI("Lock", button.transform, Vector2.one).gameObject)
                .Set("lockText", UI("Lock Text", button.transform, Vector2.one).gameObject.AddComponent<TextMeshProUGUI>())
                .Set("pointPivot", UI("Pivot", button.transform, Vector2.one));
            button.onClick.AddListener(selector.selectDifficulty);
            return selector;
        }

        private static T MenuPanel<T>(string name, RectTransform canvas, PanelTweenSetting tween) where T : AbstractExpandablePanelWithBackground
        {
            // Root and background span 1920 by 1080, with an 800 by 600 child named Panel that
            // MenuSelector looks up by that name.
            var root = UI(name, canvas, new Vector2(1920f, 1080f));
            var background = UI("Background", root, new Vector2(1920f, 1080f)).gameObject.AddComponent<CanvasGroup>();
            var panel = UI("Panel", root, new Vector2(800f, 600f));
            var component = root.gameObject.AddComponent<T>();
            // The root gets its own CanvasGroup, separate from the background's, and the component
            // receives both along with the panel and the tween.
            component.Set("canvasGroup", root.gameObject.AddComponent<CanvasGroup>()).Set("background", background)
                .Set("panel", panel).Set("tweenSetting", tween);
            return component;
        }

        private static Button MenuButton(Transform parent, string name)
        {
            var button = UI(name, parent, new Vector2(300f, 80f)).gameObject.AddComponent<Button>();
            // The label shows the button's own name as its text.
            UI("Label", button.transform, new Vector2(300f, 80f)).gameObject.AddComponent<TextMeshProUGUI>().text = name;
            return button;
        }

        private static T MenuAsset<T>(string name) where T : ScriptableObject
        {
            return ProjectAsset<T>(name);
        }

        // The intro cutscene: a timeline whose end hands the run start back to the menu.
        private static void BuildIntroCutscene()
        {
            // The timeline is an empty PlayableAsset created at run time.
            var timeline = ScriptableObject.CreateInstance<PlayableAsset>();
            var end = new GameObject("Cutscene End");
            // Kept inactive so its CutsceneFinishNotifier stays dormant until the object is
            // activated. PlayNextCutscene receives it as nextObject.
            end.SetActive(false);
            end.AddComponent<CutsceneFinishNotifier>();
            var cutscene = new GameObject("Cutscene");
            cutscene.AddComponent<PlayableDirector>().playableAsset = timeline;
            cutscene.AddComponent<PlayNextCutscene>().Set("nextObject", end);

            // Zombies shamble across the street behind the cutscene, along one of its two paths.
            var zombie = EngineLoop.NewPrefab("Cutscene Zombie", typeof(SpriteRenderer));
            // Two paths, each with two waypoints running from x 6 to x 12. The first climbs from y
            // 0 to 1 and the second drops from y -2 to -3. Every point becomes its own waypoint
            // object.
            var paths = new[] { new[] { new Vector3(6f, 0f, 0f), new Vector3(12f, 1f, 0f) }, new[] { new Vector3(6f, -2f, 0f), new Vector3(12f, -3f, 0f) } }
                .Select(points => new WaypointsStruct { DestinationTransform = points.Select(p => new GameObject("Cutscene Waypoint") { transform = { position = p } }.transform).ToArray() }).ToArray();
            // They start a second into the cutscene.
            var spawner = new GameObject("Cutscene Zombies");
            // Inactive, so the spawner does nothing until the timer switches it on.
            spawner.SetActive(false);
            // A new UnityEvent is placed in OnTimerFinished before the listener is added, so the
            // listener lands on the event this timer holds. After one second it activates the
            // spawner.
            new GameObject("Cutscene Zombies Timer").AddComponent<GenericEventAfterTimer>().Set("timerLength", 1f).Set("autoStart", true)
                .Set("OnTimerFinished", new UnityEngine.Events.UnityEvent()).OnTimerFinished.AddListener(() => spawner.SetActive(true));
            // Zombies start from x -12, left of both paths, varied by 1 at the start and by 0.5 at
            // the destination.
            spawner.transform.position = new Vector3(-12f, 0f, 0f);
            // Each zombie waits 1 to 3 seconds after the previous one and moves at a speed of 1 to
            // 2.
            spawner.AddComponent<CutsceneZombieSpawner>()
                .Set("minDelay", 1f).Set("maxDelay", 3f).Set("minSpeed", 1f).Set("maxSpeed", 2f)
                .Set("startingPositionVariance", 1f).Set("destinationPositionVariance", 0.5f)
                .Set("destinationStructs", paths).Set("zombiePrefab", zombie);
        }
    }
}
