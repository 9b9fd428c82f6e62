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
        public const string IntroCutscene = "Intro Cutscene";

        static partial void MainMenu(GameObject camera, RectTransform canvas)
        {
            EngineLoop.Scenes[IntroCutscene] = BuildIntroCutscene;
            var tween = ScriptableObject.CreateInstance<PanelTweenSetting>();
            tween.ExpandingDuration = tween.ShrinkingDuration = 0.2f;

            new GameObject("Pause").AddComponent<PauseManager>();

            var easy = MenuAsset<Difficulty>("Easy").Set("difficultyId", "easy").Set("enemyDMGMultiplier", 1f).Set("enemyHealthMultiplier", 1f);
            var hard = MenuAsset<Difficulty>("Hard").Set("difficultyId", "hard").Set("enemyDMGMultiplier", 2f).Set("enemyHealthMultiplier", 2f);
            var difficulties = MenuAsset<DifficultyList>("Difficulties").Set("objects", new ScriptableObject[] { easy, hard });
            var specialization = MenuAsset<RunSpecialization>("Survivor").Set("specializationId", "survivor")
                .Set("initials", new ScriptableObject[0]).Set("unlockables", new ScriptableObject[0]).Set("signatures", new ScriptableObject[0]);
            var specializations = MenuAsset<RunSpecializationList>("Specializations").Set("objects", new ScriptableObject[] { specialization });
            var persistency = MenuRunPersistency(difficulties, specializations);
            var saves = MenuAsset<SaveGameManager>("Save Game Manager").Set("versionCode", 110)
                .Set("subPersisterProviders", new ScriptableObject[] { MenuAsset<RunSpecializationPersistency>("Specialization Progress").Set("runSpecializations", specializations), persistency, Encyclopedia() });

            MenuDailyMode(difficulties);
            new GameObject("Run Specialization").AddComponent<RunSpecializationSelection>().Set("runSpecialization", specialization);
            new GameObject("Tutorial Check").AddComponent<TutorialCompletedChecker>().Set("runSpecializations", specializations);

            var menu = UI("Menu", canvas, new Vector2(600f, 400f));
            new GameObject("Cutscene Loader").AddComponent<CutsceneLoader>().Set("toHide", new[] { menu.gameObject });
            var controller = menu.gameObject.AddComponent<MainMenuController>();
            MenuButton(menu, "New Run").onClick.AddListener(controller.StartNewRun);
            var continueButton = MenuButton(menu, "Continue");
            continueButton.onClick.AddListener(controller.ContinueGame);

            var difficultyUi = MenuPanel<DifficultyUI>("Difficulty", canvas, tween);
            var pointer = UI("Pointer", difficultyUi.transform, Vector2.one).gameObject.AddComponent<MissionPointer>();
            MenuSelector(difficultyUi, easy, 1, specializations);
            var hardSelector = MenuSelector(difficultyUi, hard, 2, specializations);
            difficultyUi.Set("mustBeUnlockedToShow", hardSelector).Set("pointer", pointer);

            MenuMetaTree(canvas, tween, persistency, specializations);
            MenuPanel<Popup>("Popup", canvas, tween);

            controller.Set("saveGameManager", saves).Set("persistency", persistency)
                .Set("continueButton", continueButton.gameObject).Set("diffUi", difficultyUi);
        }

        // A player's new run from the loaded menu: the new run button, then whatever the menu asks
        // (the difficulty, the specialization, losing the saved run, the intro cutscene), until the
        // "Game" scene has loaded and the transition is over.
        public static void ClickNewRun()
        {
            MenuClick("New Run");
            var transition = TransitionManager.Instance;
            for (int frame = 0; frame < 2000 && !(UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "Game" && !transition.VisibleLoading); frame++)
            {
                EngineLoop.Step(EngineLoop.FrameTime);
                var difficulty = Object.FindObjectOfType<DifficultyUI>();
                var meta = Object.FindObjectOfType<MetaTreePanel>();
                var popup = Popup.Instance;
                var cutscene = Object.FindObjectOfType<PlayNextCutscene>();
                if (popup != null && popup.PromptIsVisible)
                {
                    popup.Confirm();
                }
                else if (difficulty != null && difficulty.IsExpanded)
                {
                    Click(difficulty.GetComponentInChildren<DifficultySelector>().MyButton);
                }
                else if (meta != null && meta.IsExpanded)
                {
                    MenuClick("Confirm");
                }
                else if (cutscene != null && !transition.VisibleLoading)
                {
                    cutscene.GetComponent<PlayableDirector>().Stop();
                }
            }
        }

        private static void MenuClick(string button)
        {
            Click(GameObject.Find(button));
        }

        private static RunPersistencyManager MenuRunPersistency(DifficultyList difficulties, RunSpecializationList specializations)
        {
            var skin = MenuAsset<CharacterSkinDefinition>("Survivor Skin");
            return MenuAsset<RunPersistencyManager>("Run Persistency")
                .Set("_skins", MenuAsset<AvailableCharacterSkins>("Skins").Set("objects", new ScriptableObject[] { skin }))
                .Set("difficultyList", difficulties).Set("runSpecializationList", specializations)
                .Set("mapPieceManager", MenuAsset<MapPieceManager>("Map Pieces")).Set("rocketManager", MenuAsset<RocketManager>("Rocket"))
                .Set("subPersisterProviders", new ScriptableObject[] { MenuAsset<DayTrackingPersistency>("Day Tracking"), MenuAsset<RunRatingStatsPersistency>("Rating Stats") });
        }

        private static void MenuDailyMode(DifficultyList difficulties)
        {
            new GameObject("Daily Mode").AddComponent<DailyModeController>()
                .Set("difficultyList", difficulties)
                .Set("signatureFilters", new RunSpecializationSignatureFilter[0])
                .Set("unlockedFilters", new ScriptableObject[0])
                .Set("itemBlacklist", MenuAsset<BlackListFilter>("Item Blacklist"))
                .Set("powerBlacklist", MenuAsset<BlackListFilter>("Power Blacklist"))
                .Set("skinBlacklist", MenuAsset<BlackListFilter>("Skin Blacklist"))
                .Set("rarityFiltersToReset", new WeaponRarityFilter[0])
                .Set("connectionTimeout", new TimeoutTimer());
        }

        private static DifficultySelector MenuSelector(DifficultyUI ui, Difficulty difficulty, int level, RunSpecializationList specializations)
        {
            var button = MenuButton(ui.transform.Find("Panel"), difficulty.name);
            var selector = button.gameObject.AddComponent<DifficultySelector>()
                .Set("difficultyToSelect", difficulty).Set("neededUserLevel", level).Set("runSpecializationList", specializations)
                .Set("lockState", UI("Lock", button.transform, Vector2.one).gameObject)
                .Set("lockText", UI("Lock Text", button.transform, Vector2.one).gameObject.AddComponent<TextMeshProUGUI>())
                .Set("pointPivot", UI("Pivot", button.transform, Vector2.one));
            button.onClick.AddListener(selector.selectDifficulty);
            return selector;
        }

        // The specialization tree opened before a run starts; its confirm button starts the run.
        private static void MenuMetaTree(RectTransform canvas, PanelTweenSetting tween, RunPersistencyManager persistency, RunSpecializationList specializations)
        {
            var bubble = UI("Info Bubble", canvas, Vector2.one).gameObject;
            bubble.AddComponent<CanvasGroup>();
            bubble.AddComponent<EncyclopediaInfoBubble>().Set("tweenSetting", tween);

            var tree = UI("Meta Tree", canvas, new Vector2(1600f, 900f));
            tree.gameObject.AddComponent<CanvasGroup>();
            var meta = tree.gameObject.AddComponent<MetaTreePanel>();
            var unlocks = UI("Meta Unlocks", canvas, new Vector2(1600f, 900f)).gameObject;
            unlocks.AddComponent<CanvasGroup>();
            var unlocksPanel = unlocks.AddComponent<MetaUnlocksPanel>().Set("metaTreePanel", meta).Set("tweenSetting", tween).Set("canvasGroup", unlocks.GetComponent<CanvasGroup>());

            var toggle = EngineLoop.NewPrefab("Path Toggle", typeof(RectTransform));
            toggle.AddComponent<Toggle>();
            var togglePrefab = toggle.AddComponent<MetaTreePathToggle>().Set("myToggle", toggle.GetComponent<Toggle>());
            var view = UI("View", tree, Vector2.one).gameObject.AddComponent<CanvasGroup>();
            var confirm = MenuButton(tree, "Confirm");
            confirm.onClick.AddListener(meta.HandleConfirmButton);
            meta.Set("tweenSetting", tween).Set("canvasGroup", tree.GetComponent<CanvasGroup>())
                .Set("unlocksPanel", unlocksPanel).Set("viewCanvasGroup", view)
                .Set("scrollRect", UI("Scroll", tree, Vector2.one).gameObject.AddComponent<ScrollRect>())
                .Set("content", UI("Nodes", tree, Vector2.one))
                .Set("chaosDescriptionObject", UI("Chaos", tree, Vector2.one).gameObject)
                .Set("nextUnlockPreview", UI("Next Unlock", tree, Vector2.one).gameObject.AddComponent<MetaTreeNode>())
                .Set("persistency", persistency).Set("runSpecializationList", specializations)
                .Set("toggleGroup", UI("Toggles", tree, Vector2.one).gameObject.AddComponent<ToggleGroup>())
                .Set("togglePrefab", togglePrefab).Set("toggleContainer", tree.Find("Toggles"))
                .Set("specColorBar", UI("Color Bar", tree, Vector2.one).gameObject.AddComponent<Image>())
                .Set("confirmButton", confirm.gameObject).Set("cancelButton", MenuButton(tree, "Cancel").gameObject)
                .Set("changePagesContainer", UI("Pages", tree, Vector2.one).gameObject);
        }

        private static T MenuPanel<T>(string name, RectTransform canvas, PanelTweenSetting tween) where T : AbstractExpandablePanelWithBackground
        {
            var root = UI(name, canvas, new Vector2(1920f, 1080f));
            var background = UI("Background", root, new Vector2(1920f, 1080f)).gameObject.AddComponent<CanvasGroup>();
            var panel = UI("Panel", root, new Vector2(800f, 600f));
            var component = root.gameObject.AddComponent<T>();
            component.Set("canvasGroup", root.gameObject.AddComponent<CanvasGroup>()).Set("background", background)
                .Set("panel", panel).Set("tweenSetting", tween);
            return component;
        }

        private static Button MenuButton(Transform parent, string name)
        {
            var button = UI(name, parent, new Vector2(300f, 80f)).gameObject.AddComponent<Button>();
            UI("Label", button.transform, new Vector2(300f, 80f)).gameObject.AddComponent<TextMeshProUGUI>().text = name;
            return button;
        }

        private static T MenuAsset<T>(string name) where T : ScriptableObject
        {
            var asset = ScriptableObject.CreateInstance<T>();
            asset.name = name;
            return asset;
        }

        // The intro cutscene: a timeline whose end hands the run start back to the menu.
        private static void BuildIntroCutscene()
        {
            var timeline = ScriptableObject.CreateInstance<PlayableAsset>();
            var end = new GameObject("Cutscene End");
            end.SetActive(false);
            end.AddComponent<CutsceneFinishNotifier>();
            var cutscene = new GameObject("Cutscene");
            cutscene.AddComponent<PlayableDirector>().playableAsset = timeline;
            cutscene.AddComponent<PlayNextCutscene>().Set("nextObject", end);
        }
    }
}
