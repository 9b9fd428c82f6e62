/*
 * Builds the run part of the Game scene in code, and gives tests helpers that drive it like a
 * player. GameRun creates the game manager with its companion components, the truck, the squad,
 * the recap, the base gate and night mode, then hands off to the builders for buttons, the time
 * display and truck parts. Anything that needs objects from the loaded scene is deferred through
 * RunOnLoaded, which runs once on the next sceneLoaded event. Builders find each other's objects
 * by path under the canvas, so RunTimeDisplay must run before RunTruckParts. ClickStartWave and
 * ClickBackToTruck click through the built UI, and RunLog turns the game's events into log lines.
 */
using System.Linq;
using Com.LuisPedroFonseca.ProCamera2D;
using Pathfinding;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Start
{
    public static partial class Scenes
    {
        // The run of the Game scene: the game manager with its data assets, the squad, the truck
        // between the base gate and the map, the GUI state with the start and back-to-truck
        // buttons, the day timer display and the night mode.
        static partial void GameRun(GameObject camera, RectTransform canvas)
        {
            // The EnemyUnit layer must exist before anything else is built. If it is missing, the
            // first unnamed layer from 8 to 31 gets the name (Range(8, 24) yields 8 through 31),
            // and First throws when all of those layers are named.
            if (LayerMask.NameToLayer("EnemyUnit") < 0)
            {
                LayerMask.SetLayerName(Enumerable.Range(8, 24).First(l => LayerMask.LayerToName(l) == ""), "EnemyUnit");
            }
            var saves = SaveGame();
            var runPersistency = RunPersistency();
            var pieces = ProjectAsset<MapPieceManager>("Map Pieces");
            var rocket = ProjectAsset<RocketManager>("Rocket");
            var weapons = WeaponInventory();
            var missions = Missions(pieces, rocket, weapons);
            var skins = runPersistency.Skins;
            // One rater goes both to the game manager and to the recap panel. RunLog later reads
            // the score back through the game manager's runRater field.
            var rater = RunRater();

            var game = new GameObject("Game Manager");
            // Night comes 60 after a wave starts, and night ticks come every 5. RunLog logs the
            // first as the time until night and counts the second as night ticks.
            game.AddComponent<RAGameManager>()
                .Set("missionManager", missions)
                .Set("saveGameManager", saves)
                .Set("runPersistency", runPersistency)
                .Set("runRater", rater)
                .Set("timeUntilNight", 60f)
                .Set("nightWaveTickInterval", 5f);
            game.AddComponent<LightManager>();
            game.AddComponent<ExtraMissionManager>();
            game.AddComponent<GUIStateManager>();
            game.AddComponent<BackToTruckManager>();
            game.AddComponent<SpecialPowerSlotManager>();
            // The transition gets no inventories. Night mode below reads it back with
            // GetComponent, so it must be added first.
            game.AddComponent<GameBalanceTempToPermTransition>().Set("inventories", new Inventory[0]);

            // The truck is built first because night mode, the log, the back-to-truck button and
            // the truck parts all take it.
            var truck = RunTruck();
            RunSquad(saves, skins, weapons);
            RunRecap(canvas, missions, runPersistency, saves, rater, weapons);
            // An existing DailyModeController, even an inactive one, is kept. A new one, with an
            // empty modifier list, is built only when none is found.
            if (Object.FindObjectOfType<DailyModeController>(true) == null)
            {
                new GameObject("Daily Mode").AddComponent<DailyModeController>().Set("connectionTimeout", new TimeoutTimer())
                    .Set("dailyModifierList", RunDatabase<RunModifierList>());
            }

            var gate = new GameObject("Base Gate");
            // The door moves between the closed point (0, 20) and the open point two units to the
            // right over one second. The closed point matches the truck's gate point in RunTruck.
            gate.AddComponent<GateController>()
                .Set("gate", new GameObject("Gate Door").transform)
                .Set("closedTarget", RunPoint("Gate Closed", gate.transform, new Vector3(0f, 20f, 0f)))
                .Set("openTarget", RunPoint("Gate Open", gate.transform, new Vector3(2f, 20f, 0f)))
                .Set("tweenDuration", 1f)
                .Set("closeDelayOnArrriveAtBase", 0.5f);
            // The base entrance sits one unit below the gate, at (0, 19).
            RunPoint("Base Entrance", gate.transform, new Vector3(0f, 19f, 0f)).gameObject.AddComponent<BaseEntrance>();

            var nightMode = game.AddComponent<NightMode>()
                .Set("duration", 1f)
                .Set("gameBalanceTempToPermTransition", game.GetComponent<GameBalanceTempToPermTransition>())
                .Set("nightSpriteAnimators", new Animator[0])
                .Set("truck", truck);
            RunOnLoaded(() =>
            {
                // Uses the loaded scene's ZoomToBase when one exists, and otherwise builds one
                // with RunCamera on the given camera.
                nightMode.Set("cam", Object.FindObjectOfType<ZoomToBase>() ?? RunCamera(camera));
                // RunLog waits for load too, because it looks up the leader manager, the food
                // effect and the powers in the loaded scene.
                RunLog(truck, camera);
            });

            // Zoom in and zoom out are both 6, the same zoom as the camera preset in RunCamera.
            var enabler = new GameObject("Base Canvas Enabler").AddComponent<BaseCanvasEnabler>()
                .Set("mainCanvas", canvas.GetComponent<Canvas>())
                .Set("mainCanvasGroup", canvas.gameObject.AddComponent<CanvasGroup>())
                .Set("startButtonsPanel", RunStartButton(canvas, weapons))
                .Set("zoomOutSize", 6f)
                .Set("zoomInSize", 6f);
            // Needs a ControllerBaseNavigation in the loaded scene; without one, reading its
            // gameObject throws.
            RunOnLoaded(() => enabler.Set("controllerNavigation", Object.FindObjectOfType<ControllerBaseNavigation>().gameObject));
            RunBackToTruckButton(truck.transform, missions);
            // Must come before RunTruckParts, whose top bar finds Game Time/Sun Moon Bar under the
            // canvas.
            RunTimeDisplay(canvas);
            RunTruckParts(truck, canvas);
            // The wave parts look up the HUD, the Day Info and the Campfire from the loaded scene,
            // so they wait for load.
            RunOnLoaded(() => RunWaveParts(canvas));
        }

        // What the days and nights change: the day bar of the HUD's day counter, the day info shown
        // in the first days only, the campfire's light at night, and the base's props sorted once
        // before each wave.
        private static void RunWaveParts(RectTransform canvas)
        {
            // Each part is added only when its object is found, so a scene without a day counter,
            // day info or campfire still builds.
            var counter = canvas.Find("HUD/Day Counter");
            if (counter != null)
            {
                // The number prefab is a detached text object given to the DayBar, and each number
                // is 40 wide.
                var number = EngineLoop.NewPrefab("Day Number", typeof(RectTransform)).AddComponent<TextMeshProUGUI>();
                var days = UI("Days", counter, new Vector2(40f, 40f));
                Wired(days.gameObject, () => days.gameObject.AddComponent<DayBar>()
                    .Set("numberPrefab", number).Set("content", UI("Numbers", days, Vector2.zero))
                    .Set("numberWidth", 40f).Set("updateDelayAfterBase", 0.5f).Set("tweenDuration", 0.3f));
            }
            var info = canvas.Find("Game Time/Day Info");
            if (info != null)
            {
                // The day info is visible from wave 1 through wave 3.
                info.gameObject.AddComponent<ShowElementInCertainWaves>().Set("minWaveVisible", 1).Set("maxWaveVisible", 3);
            }

            var campfire = GameObject.Find("Campfire");
            if (campfire != null)
            {
                // The light is a child of the campfire, with an inner radius of 1 and an outer
                // radius of 4.
                var light = new GameObject("Campfire Light").AddComponent<UnityEngine.Experimental.Rendering.Universal.Light2D>();
                light.transform.SetParent(campfire.transform, false);
                light.pointLightInnerRadius = 1f;
                light.pointLightOuterRadius = 4f;
                Wired(campfire, () => campfire.AddComponent<DisableLightDuringDay>().Set("lightComponents", new UnityEngine.Experimental.Rendering.Universal.Light2D[0]));
            }

            var props = new GameObject("Base Props");
            // Two props stand at (-3, 26) and (3, 26), one on each side of the truck's parking
            // point at (0, 26). Each has a sprite and a perspective sort order and is marked
            // static.
            foreach (var (name, position) in new[] { ("Crate", new Vector3(-3f, 26f, 0f)), ("Barrel", new Vector3(3f, 26f, 0f)) })
            {
                var prop = new GameObject(name, typeof(SpriteRenderer), typeof(Evrivik.PerspectiveSortOrder)) { isStatic = true };
                prop.transform.SetParent(props.transform, false);
                prop.transform.position = position;
            }
            // The cleanup component goes on the props' parent only after both props are placed
            // under it.
            props.AddComponent<AddPerspectiveCleanupBeforeWaveStart>();
        }

        // The truck's own parts (its bumper that hurts the zombies it touches, the dirt it throws up),
        // the top bar that shows the day timer only out on a run, the settings window's section
        // tabs, the bus driving off in the victory bubble, and the road wrecks the arriving truck
        // clears.
        private static void RunTruckParts(SurvivorTruck truck, RectTransform canvas)
        {
            // A trigger only reports contacts when one side has a Rigidbody2D. The kinematic body
            // keeps physics from moving the bumper, so it follows the truck as a child. The
            // trigger is 2 by 1.
            var bumper = new GameObject("Bumper", typeof(BoxCollider2D), typeof(Rigidbody2D));
            bumper.transform.SetParent(truck.transform, false);
            bumper.GetComponent<BoxCollider2D>().isTrigger = true;
            bumper.GetComponent<BoxCollider2D>().size = new Vector2(2f, 1f);
            bumper.GetComponent<Rigidbody2D>().isKinematic = true;
            bumper.AddComponent<BusContactDamage>();
            truck.gameObject.AddComponent<SetTargetToTruck>().Set("truck", truck);

            // Both dirt sprites start fully transparent and inactive under the truck. The spawner
            // gets them with a speed threshold of 0.05 and a road start at (-30, 24).
            var leftDirt = new GameObject("Left Dirt").AddComponent<SpriteRenderer>();
            var rightDirt = new GameObject("Right Dirt").AddComponent<SpriteRenderer>();
            foreach (var dirt in new[] { leftDirt, rightDirt })
            {
                dirt.transform.SetParent(truck.transform, false);
                dirt.color = new Color(1f, 1f, 1f, 0f);
                dirt.gameObject.SetActive(false);
            }
            truck.gameObject.AddComponent<BusDirtSpawner>()
                .Set("leftDirt", leftDirt).Set("rightDirt", rightDirt)
                .Set("speedThreshhold", 0.05f)
                .Set("startPoint", RunPoint("Dirt Road Start", null, new Vector3(-30f, 24f, 0f)))
                .Set("truckTrans", truck.transform);

            var topBar = UI("Top Bar", canvas, new Vector2(1920f, 100f));
            // The path exists only because RunTimeDisplay has already run; otherwise Find returns
            // null and reading gameObject throws.
            topBar.gameObject.AddComponent<TopBarManager>().Set("GameplayTimer", canvas.Find("Game Time/Sun Moon Bar").gameObject);

            // The canvas must already have a Settings Window with Audio and Display children. Each
            // loop pass captures its own section, so each tab's click switches to that tab's
            // section.
            var window = canvas.Find("Settings Window");
            var sections = new[] { window.Find("Audio").gameObject, window.Find("Display").gameObject };
            var switcher = window.gameObject.AddComponent<GUIPanelSwitcher>().Set("GUIPanels", sections);
            foreach (var section in sections)
            {
                Button(section.name + " Tab", window).onClick.AddListener(() => switcher.SwitchPanels(section));
            }

            var bus = new GameObject("Loading Bubble Bus", typeof(AudioSource));
            // The bus starts far left of the base, at (-80, 30).
            bus.transform.position = new Vector3(-80f, 30f, 0f);
            var animation = new GameObject("Bus", typeof(Animator)).AddComponent<SurvivorTruckAnimation>();
            animation.transform.SetParent(bus.transform, false);
            animation.Set("animator", animation.GetComponent<Animator>());
            var loadingBus = bus.AddComponent<LoadingBubbleBus>()
                .Set("audio", bus.GetComponent<AudioSource>())
                .Set("survivorTruckAnimation", animation);
            // For each direction, the animation gets a side object under a name such as upObject,
            // and the bus gets a matching inactive parallax object such as upParallaxObject.
            foreach (var direction in new[] { "up", "down", "left", "right" })
            {
                var side = new GameObject("Bus " + direction, typeof(SpriteRenderer));
                side.transform.SetParent(animation.transform, false);
                animation.Set(direction + "Object", side);
                var parallax = new GameObject("Parallax " + direction, typeof(SpriteRenderer));
                parallax.transform.SetParent(bus.transform, false);
                parallax.SetActive(false);
                loadingBus.Set(direction + "ParallaxObject", parallax);
            }

            // A wreck on each road of the map's tiles, cleared where the truck arrives.
            RunOnLoaded(() =>
            {
                // Needs a TileMapGenerator in the loaded scene. Every tile in every bank is
                // visited, but only a tile's direct children are checked. The first child whose
                // name starts with "Road " sets the wreck's local position, and tiles without such
                // a child get no wreck.
                foreach (var tile in Object.FindObjectOfType<global::TileMapGenerator>().Settings.tileBank.SelectMany(b => b.Tiles))
                {
                    var road = tile.transform.Cast<Transform>().FirstOrDefault(t => t.name.StartsWith("Road "));
                    if (road != null)
                    {
                        var wreck = new GameObject("Road Wreck", typeof(SpriteRenderer));
                        wreck.transform.SetParent(tile.transform, false);
                        wreck.transform.localPosition = road.localPosition;
                        wreck.AddComponent<DestroyIfTruckNearby>();
                    }
                }
            });
        }

        // What the player does in the base to start the next wave: the start button, a warning's
        // confirm, then the first mission card.
        public static void ClickStartWave()
        {
            // A StartButton must be in the scene, or the next line throws. With no active button
            // nothing is clicked, but the popup and mission steps below still run.
            var start = Object.FindObjectOfType<StartButton>();
            var button = start.GetActiveButton();
            if (button != null)
            {
                Click(button);
            }
            // A visible warning prompt is confirmed after 0.5 of engine time, through the popup's
            // private confirmButton field.
            if (Popup.Instance != null && Popup.Instance.PromptIsVisible)
            {
                EngineLoop.Run(0.5f);
                Click((Button)Fields.Get(Popup.Instance, "confirmButton"));
            }
            // The first mission card is chosen only once the GUI has reached mission select;
            // otherwise the method ends after the clicks above.
            if (GUIStateManager.Instance.CurrentState != GUIState.MissionSelect)
            {
                return;
            }
            ClickMission(0);
        }

        // What the player does on the map to end the wave: waits for the back-to-truck button's
        // engine cooldown and clicks it.
        public static void ClickBackToTruck()
        {
            // The button is found even while inactive. The wait ends when its canvas group becomes
            // interactable or at the limit of 120. The 0.6 hold is longer than the 0.5 the
            // HoldButton needs, so the hold completes.
            var button = Object.FindObjectOfType<BackToTruckButton>(true);
            var group = button.GetComponent<CanvasGroup>();
            EngineLoop.RunUntil(() => group.interactable, 120f);
            Hold(button.gameObject, 0.6f);
        }

        // The run's course in the log: preparation, day, night and its ticks, the end of the wave,
        // and the truck's trips with the squad and the camera.
        private static void RunLog(SurvivorTruck truck, GameObject camera)
        {
            // Runs after load. If the leader manager, food effect or encyclopedia lookup finds
            // nothing, its subscription throws.
            var game = RAGameManager.FindInstance();
            // ticks is shared by the handlers below. It is reset to 0 at each wave start and
            // incremented before logging, so the first night tick of every wave logs 1.
            var ticks = 0;
            game.OnMissionSelected += () => Debug.Log($"Mission card chosen: {game.MissionManager.SelectedMission.Name}");
            game.BeginPrepareWave += wave => Debug.Log($"Wave {wave} prepared, run saved");
            game.WaveStarted += wave =>
            {
                ticks = 0;
                Debug.Log($"Wave {wave} started: day {wave}, night in {game.TimeUntilNight:F0} s");
            };
            game.DangerTimeStarted += () => Debug.Log($"Night of wave {game.WaveInfo.WaveNumber}: the danger rises");
            game.NightDifficultyIncrease += () => Debug.Log($"Night tick {++ticks}");
            var squad = SurvivorManager.Instance;
            // The leader's name is trimmed, and a skin without a skill logs "no" in place of a
            // skill id.
            Object.FindObjectOfType<LeaderManager>().NewLeaderAssigned += leader => Debug.Log($"Squad leader: {leader.Character.Name.Trim()} ({leader.Character.Representation.SkinId}, {leader.Character.Representation.Skin.Skill?.SkillId ?? "no"} skill), {leader.Character.Stats.MaxHealth} max health with the leader's boosts");
            // Survivors that are alive but not visible are counted as back in the truck.
            game.WaveWon += wave => Debug.Log($"Wave {wave} won: {squad.AliveSurvivorsInTeam.Count(s => !s.IsVisible)} of {squad.AliveSurvivorsInTeam.Length} survivors are back in the truck");
            // Reads the same rater that GameRun set on the game manager's private runRater field.
            game.WaveWon += wave => Debug.Log($"Rating after wave {wave}: {((RunRater)Fields.Get(game, "runRater")).PointsScore} points");
            game.GameFinished += won => Debug.Log(won ? "Game won" : "Game over: all survivors are lost, the run is cleared");
            truck.OnLeavingBase += () => Debug.Log("Truck leaves the base");
            truck.OnAppearedOnMap += position => Debug.Log("Truck arrives on the map");
            truck.OnArrivedAtBase += () => Debug.Log("Truck is back in the base");
            truck.OnStartedUnloadingCharacters += () => Debug.Log($"Camera follows the truck {(truck.IsOnMap ? "to the map" : "back to the base")}: camera at {(Vector2)camera.transform.position}, truck at {(Vector2)truck.transform.position}");
            // Logs once per unloading, when the last living survivor of the team is shown, and
            // counts the survivors that are visible.
            truck.OnCharacterShown += survivor =>
            {
                if (survivor == squad.AliveSurvivorsInTeam.Last())
                {
                    Debug.Log($"{squad.AliveSurvivorsInTeam.Count(s => s.IsVisible)} survivors get out of the truck {(truck.IsOnMap ? "on the map" : "in the base")} around {(Vector2)truck.transform.position}");
                }
            };
            GUIStateManager.Instance.OnStateChange += state => Debug.Log($"GUI state: {state}");
            Object.FindObjectOfType<FoodResourceEffect>().OnFoodDistributed += starved => Debug.Log($"Squad fed{(starved ? ", a survivor starved" : "")}: {GameBalance.Instance.FoodBalance.Amount} food left");
            Encyclopedia().OnUnlockStateChanged += (entry, state) => Debug.Log($"Encyclopedia: {entry.Name} {state}");
            // Hooks only the powers present at load; powers added later aren't logged.
            Object.FindObjectsOfType<ClickerUsable>().ToList().ForEach(p => p.UsedAtPosition += at => Debug.Log($"Power {Loca.Get(p.Meta.name)} used at {(Vector2)at} for {p.RequiredAmountOfTokens} of its {p.TokenType.AvailableTokens} energy"));
            // The killer's name falls back from the character's name to the dealer's type name,
            // and to "the map" when there is no dealer.
            KillObserver.Instance.DestroyedDamagable += (zombie, dealer) => Debug.Log($"{(zombie as IEnemy)?.TypeStats.Name} killed by {(dealer as CharacterBehaviour)?.Character.Name ?? dealer?.GetType().Name ?? "the map"} at {(Vector2)zombie.Position}");
        }

        private static SurvivorTruck RunTruck()
        {
            // The truck parks where it starts, at (0, 26), drives to the gate point at (0, 20) in
            // one second, and carries a 1 by 1 cooldown marker.
            var go = new GameObject("Survivor Truck");
            go.transform.position = new Vector3(0f, 26f, 0f);
            UI("Cooldown Marker", go.transform, new Vector2(1f, 1f)).gameObject.AddComponent<TruckCooldownMarker>();
            var truck = go.AddComponent<SurvivorTruck>()
                .Set("baseParkingPoint", RunPoint("Truck Parking", null, go.transform.position))
                .Set("baseGatePoint", RunPoint("Truck Gate", null, new Vector3(0f, 20f, 0f)))
                .Set("driveDuration", 1f);
            new GameObject("Truck Dispatcher").AddComponent<SurvivorTruckDispatcher>();
            return truck;
        }

        // A project asset: saves refer to it by name, so every scene finds the one that exists.
        public static WeaponTypeSpecification Pistol()
        {
            // A loaded WeaponTypeSpecification named Pistol is returned first, so repeated calls
            // give the same object.
            var existing = Object.FindObjectsOfType<WeaponTypeSpecification>().FirstOrDefault(w => w.name == "Pistol");
            if (existing != null)
            {
                return existing;
            }
            // When none is loaded, a new one is made: damage 10, range 5, one attack per second,
            // six rounds per clip, a 1.5 reload, bullet speed 12 and precision 70, with common
            // rarity and no modifiers.
            var pistol = ScriptableObject.CreateInstance<WeaponInformation>().Set("id", "pistol").Set("baseStats", new BaseWeaponStats { _damage = 10f, _range = 5f, _attacksPerSeconds = 1f, _ammoInClip = 6f, _reloadDuration = 1.5f, _bulletSpeed = 12f, _precision = 70f })
                .Set("bulletPrefab", CombatBullet("Pistol Bullet"));
            var pistolType = ScriptableObject.CreateInstance<WeaponTypeSpecification>()
                .Set("weaponType", pistol)
                .Set("rarity", WeaponRarity("Common"))
                .Set("availableEffectModifiers", new WeaponModifierDefinition[0])
                .Set("availableStatModifiers", new WeaponModifierDefinition[0])
                .Set("forcedModifiers", new WeaponModifierDefinition[0])
                .Set("guid", "pistol");
            // The object's name is what the lookup above matches on the next call.
            pistolType.name = "Pistol";
            pistolType.__SetGUID("pistol");
            return pistolType;
        }

        private static void RunSquad(SaveGameManager saves, AvailableCharacterSkins skins, Inventory weapons)
        {
            // The survivor prefab has a sprite, sort order, visibility, a pathfinding seeker with
            // an AI path, and the character behaviour, plus a Sprite child. SquadSurvivor and
            // CombatSurvivor then add to it.
            var survivor = EngineLoop.NewPrefab("Survivor", typeof(SpriteRenderer), typeof(Evrivik.PerspectiveSortOrder), typeof(IsVisible), typeof(Seeker), typeof(AIPathDD), typeof(CharacterBehaviour));
            new GameObject("Sprite", typeof(SpriteRenderer)).transform.SetParent(survivor.transform, false);
            SquadSurvivor(survivor, weapons);
            CombatSurvivor(survivor);
            // Survivors spawn at (0, 28), two units past the truck's parking point.
            var manager = new GameObject("Survivor Manager").AddComponent<SurvivorManager>()
                .Set("characterPrefab", survivor)
                .Set("spawnpoints", new[] { RunPoint("Survivor Spawn", null, new Vector3(0f, 28f, 0f)) });
            var pistolType = Pistol();
            // The run starts with two survivors and the pistol as its only starting weapon. The
            // tutorial skins are all skins that aren't special.
            new GameObject("Initial Survivor Spawner").AddComponent<InitialSurvivorSpawner>()
                .Set("availableSkins", skins)
                .Set("initialSurvivorCount", 2)
                .Set("saveGameManager", saves)
                .Set("startingWeaponList", RunDatabase<WeaponTypeList>(pistolType))
                .Set("survivorManager", manager)
                .Set("tutorialSkins", skins.Objects<CharacterSkinDefinition>().Where(s => !s.IsSpecialSkin).ToArray())
                .Set("weaponInventory", weapons)
                .Set("skinUnlockPersistency", ProjectAsset<CharacterSkinUnlockPersistency>("Skin Unlocks"));
        }

        private static GameObject RunStartButton(RectTransform canvas, Inventory weapons)
        {
            // The panel's Content holds the one start button, whose click calls
            // HandleFirstWaveStart. The warning checks the power, base item and weapons
            // inventories. The panel is returned so the base canvas enabler can take it.
            var panel = UI("Start Panel", canvas, new Vector2(300f, 100f));
            var content = UI("Content", panel, new Vector2(300f, 100f));
            var button = content.gameObject.AddComponent<Button>();
            var start = panel.gameObject.AddComponent<StartButton>()
                .Set("Content", content.gameObject)
                .Set("startButtons", new[] { button });
            panel.gameObject.AddComponent<UnequippedWarning>()
                .Set("specialPowerInventory", PowerInventory())
                .Set("baseItemInventory", BaseItemInventory())
                .Set("baseItemSlotManager", BaseItemSlots())
                .Set("weaponInventory", weapons);
            button.onClick.AddListener(start.HandleFirstWaveStart);
            return panel.gameObject;
        }

        // The button over the truck, which the bus breakdown turns off with the truck's others.
        private static void RunBackToTruckButton(Transform truck, MissionSelectionManager missions)
        {
            // The button is a child of the truck's transform, so it moves with the truck.
            var go = UI("Back To Truck", truck, new Vector2(200f, 80f)).gameObject;
            var button = go.AddComponent<Button>();
            var text = UI("Text", go.transform, new Vector2(200f, 80f)).gameObject.AddComponent<TextMeshProUGUI>();
            var back = go.AddComponent<BackToTruckButton>()
                .Set("missionManager", missions)
                .Set("button", button)
                .Set("canvasGroup", go.AddComponent<CanvasGroup>())
                .Set("displayText", text)
                .Set("showCooldown", true);
            // It is held to drive back: a short click shows the bubble that says so.
            var progress = UI("Hold Progress", go.transform, new Vector2(200f, 8f)).gameObject.AddComponent<Image>();
            var bubble = UI("Hold Info Bubble", go.transform, new Vector2(240f, 60f));
            bubble.gameObject.AddComponent<CanvasGroup>();
            UI("Text", bubble, new Vector2(240f, 60f)).gameObject.AddComponent<TextMeshProUGUI>().gameObject.AddComponent<I2.Loc.Localize>().Term = "interface/hold_back_to_truck";
            button.onClick.AddListener(bubble.gameObject.AddComponent<BackToBaseHoldInfoBubble>().Set("tweenSetting", PanelTween(0.2f, 0.2f)).Set("ignoreTimeScale", true).Set("bubbleStayDuration", 2f).ShowBubble);
            // The held event calls HandlePressFromSelf only after 0.5 of holding, with progress
            // drawn on the progress image. A plain click shows the bubble for 2, ignoring time
            // scale.
            var held = new UnityEngine.Events.UnityEvent();
            held.AddListener(back.HandlePressFromSelf);
            var hold = go.AddComponent<HoldButton>().Set("holdTimeNeeded", 0.5f).Set("minSimulatedTime", 0.25f).Set("progressImages", new[] { progress }).Set("buttonAction", held);
            // Pointer down starts the hold through an entry added here, and pointer up stops it
            // through EconomyTrigger.
            var trigger = go.AddComponent<UnityEngine.EventSystems.EventTrigger>();
            var down = new UnityEngine.EventSystems.EventTrigger.Entry { eventID = UnityEngine.EventSystems.EventTriggerType.PointerDown };
            down.callback.AddListener(hold.StartPressing);
            trigger.triggers.Add(down);
            EconomyTrigger(trigger, UnityEngine.EventSystems.EventTriggerType.PointerUp, hold.StopPressing);
        }

        private static void RunTimeDisplay(RectTransform canvas)
        {
            // These names form the Game Time/Sun Moon Bar path that RunTruckParts looks up. The
            // bar's least x is 40, and the time text is white by day and red by night.
            var panel = UI("Game Time", canvas, new Vector2(200f, 100f));
            var bar = UI("Sun Moon Bar", panel, new Vector2(50f, 50f)).gameObject.AddComponent<SunMoonBar>()
                .Set("minXPos", 40f)
                .Set("tweenDuration", 0.5f);
            panel.gameObject.AddComponent<GameTimeDisplay>()
                .Set("waveTime", UI("Time", panel, new Vector2(200f, 50f)).gameObject.AddComponent<TextMeshProUGUI>())
                .Set("sunMoonBar", bar)
                .Set("daytimeColor", Color.white)
                .Set("nighttimeColor", Color.red);
        }

        private static CharacterSkinDefinition RunSkin(string id)
        {
            // Makes a new skin on every call. The id is also its skin name and object name, its
            // description key is skins/ plus the id plus _description, and it gets a blank sprite.
            var skin = ScriptableObject.CreateInstance<CharacterSkinDefinition>()
                .Set("id", id)
                .Set("skinName", id)
                .Set("description", "skins/" + id + "_description")
                .Set("characterSkin", RunBlankSprite())
                .Set("firstNames", new[] { "Alex", "Sam", "Robin", "Jordan", "Casey", "Morgan", "Riley", "Jamie" })
                .Set("lastNames", new[] { "Miller", "Baker", "Carter", "Hayes", "Stone", "Walsh", "Reed", "Fisher" });
            skin.name = id;
            return skin;
        }

        private static T RunDatabase<T>(params ScriptableObject[] entries) where T : AbstractScriptableObjectDatabase
        {
            // The entries become the database's objects in the given order; with no entries the
            // list is empty, as with the daily modifier list.
            return ScriptableObject.CreateInstance<T>().Set("objects", entries);
        }

        private static Transform RunPoint(string name, Transform parent, Vector3 position)
        {
            var point = new GameObject(name).transform;
            // The parent is set first without keeping world position, then the world position is
            // set, so the point lands at the given world spot under any parent. A null parent
            // leaves it at the scene root.
            point.SetParent(parent, false);
            point.position = position;
            return point;
        }

        // A reference to an object another part of the scene builds, set once the scene is loaded.
        private static void RunOnLoaded(System.Action wire)
        {
            // handler starts as null so the lambda can refer to itself. It unsubscribes before
            // calling wire, so wire runs exactly once, on the next load of any scene.
            UnityEngine.Events.UnityAction<Scene, LoadSceneMode> handler = null;
            handler = (scene, mode) =>
            {
                SceneManager.sceneLoaded -= handler;
                wire();
            };
            SceneManager.sceneLoaded += handler;
        }

        // The camera's base and map presets, for a scene that has no camera part of its own.
        private static ZoomToBase RunCamera(GameObject camera)
        {
            // The camera follows the Camera Target kept on the map. One preset, zoom 6 with max
            // zoom in and out of 1, serves the base, bus driving, rocket and defeat views alike.
            new GameObject("Base Camera Target").AddComponent<BaseCameraTarget>();
            var keeper = new GameObject("Camera Target").AddComponent<KeepTargetPointOnMap>();
            camera.AddComponent<ProCamera2DPanAndZoom>();
            var proCam = camera.AddComponent<ProCamera2D>();
            proCam.CameraTargets.Add(new CameraTarget { TargetTransform = keeper.transform });
            var view = new CamSetting { camZoom = 6f, maxZoomin = 1f, maxZoomout = 1f };
            return camera.AddComponent<ZoomToBase>()
                .Set("cam", camera.GetComponent<Camera>())
                .Set("camera2D", proCam)
                .Set("baseCam", view)
                .Set("busDrivingCam", view)
                .Set("rocketCam", view)
                .Set("defeatCam", view)
                .Set("targetPointKeeper", keeper);
        }

        private static Sprite RunBlankSprite()
        {
            // Each call makes a new 16 by 16 texture. At 16 pixels per unit with a centred pivot,
            // the sprite is one unit wide.
            return Sprite.Create(new Texture2D(16, 16), new Rect(0f, 0f, 16f, 16f), new Vector2(0.5f, 0.5f), 16f);
        }
    }
}
