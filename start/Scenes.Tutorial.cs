/*
 * Builds the tutorial's objects in code for the game scene and the main menu: the HUD bars, the
 * teacher overlay, the tutorial components on one "Tutorial" object, the page index, the hint
 * buttons and the two tutorial missions with their hand-built tile maps. Values reach serialized
 * fields through Set by field name, so each string must match a field of the component it is set
 * on. Anything that needs objects of the loaded scene, such as the mission manager, base slots
 * panel, survivor spawner, house spawner or character bubble, is wired later through RunOnLoaded.
 * TutorialPages reuses any loaded TutorialList, so the index and the page button share one list
 * and its pages.
 */
using System.Linq;
using MapGeneration;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Start
{
    public static partial class Scenes
    {
        // The scripted first run: the teacher, the base visits and map days of the tutorial, the
        // tutorial missions with their forced maps and stages, and the markers the hints point at.
        static partial void GameTutorial(GameObject camera, RectTransform canvas)
        {
            // One tween setting is shared by the teacher, the page bubble and the background, so
            // they all animate with the same timing.
            var tween = PanelTween(0.2f, 0.2f);
            // The teacher carries its own override-sorting Canvas, so it draws above the HUD built
            // after it despite the sibling order.
            TutorialTeacher(canvas, tween);

            var hud = UI("HUD", canvas, new Vector2(1920f, 100f));
            // Kept in a variable because FirstBaseTutorial and SecondBaseTutorial must point at
            // the same bar.
            var foodBar = UI("Food Bar", hud, new Vector2(200f, 40f));
            var tutorial = new GameObject("Tutorial");
            tutorial.AddComponent<FirstBaseTutorial>()
                .Set("dayCounter", UI("Day Counter", hud, new Vector2(100f, 40f)))
                .Set("threatCounter", UI("Threat Counter", hud, new Vector2(100f, 40f)))
                .Set("foodBar", foodBar);
            // Order matters: index 0 is the walk objective and index 1 the house-loot objective,
            // and both FirstDayTutorial below and the first mission's map read them by these
            // indexes.
            var firstDay = TutorialObjectives(TutorialObjective<MoveToPositionObjective>("tutorial_reach_target", "objectives/reach_target", 1),
                TutorialObjective<LootHouseObjective>("tutorial_loot_house", "objectives/loot_houses", 0));
            tutorial.AddComponent<FirstDayTutorial>()
                .Set("moveToPositionObjective", firstDay.Objectives[0])
                .Set("lootFirstHouseObjective", firstDay.Objectives[1]);
            // Kept so its base slot manager can be filled once the scene has loaded.
            var secondBase = tutorial.AddComponent<SecondBaseTutorial>()
                .Set("foodBar", foodBar)
                .Set("partsBar", UI("Parts Bar", hud, new Vector2(200f, 40f)));
            // Also filled after load, with the spawner's weapon inventory; the pistol is set now
            // because it is a weapon asset and needs no scene object.
            var secondDay = tutorial.AddComponent<SecondDayTutorial>().Set("fallbackWeaponType", Pistol());
            tutorial.AddComponent<BusBreakdownTutorial>();
            TutorialPageButton(canvas, tween);
            TutorialHints(canvas);

            // These lookups need the scene's own objects, which exist only after loading.
            RunOnLoaded(() =>
            {
                var characterBubble = Object.FindObjectOfType<CharacterInfoBubble>(true);
                // The class marker is optional, since the bubble may be missing; the true argument
                // also finds it while inactive. GameTimeDisplay below has no such check, so the
                // scene must contain one.
                if (characterBubble != null)
                {
                    UI("Class Board", characterBubble.transform, new Vector2(100f, 40f)).gameObject.AddComponent<TutorialSurvivorClassMarker>();
                }
                Object.FindObjectOfType<GameTimeDisplay>().gameObject.AddComponent<TutorialDayTimeMarker>();
                // Reads the game manager's missionManager field, which must hold a
                // MissionSelectionManager or the cast throws.
                var missions = (MissionSelectionManager)Fields.Get(RAGameManager.FindInstance(), "missionManager");
                // The first default generator is the template for both tutorial missions;
                // TutorialMission works on copies of it.
                var expedition = missions.DefaultMissionGenerators[0];
                // Quantity 1 means one map piece completes it; the objective needs the project's
                // map piece manager to track pieces.
                var mapPiece = TutorialObjective<FindMapPieceObjective>("tutorial_find_map_piece", "objectives/find_map_piece", 1).Set("mapPieceManager", ProjectAsset<MapPieceManager>("Map Pieces"));
                // First mission: the first day's objectives, with the loot objective attached to
                // the house, which hides parts and the power. Second mission: find a map piece and
                // use the power, on a map whose house has no objective marker and holds the map
                // piece.
                missions.Set("firstTutorialMissionGenerators", new[] { TutorialMission(expedition, "tutorial_first", TutorialState.FirstMap, firstDay, TutorialMap(firstDay.Objectives[1], MapLoot("Parts"), TutorialPowerLoot())) })
                    .Set("secondTutorialMissionGenerators", new[] { TutorialMission(expedition, "tutorial_second", TutorialState.SecondMap, TutorialObjectives(mapPiece, TutorialObjective<UseSpecialPowerObjetive>("tutorial_use_power", "objectives/use_special_power", 1)), TutorialMap(null, MapPiecePrefab())) });
                // Both lookups read private fields of scene components; a missing component makes
                // Fields.Get work on null.
                secondBase.Set("baseSlotManager", Fields.Get(Object.FindObjectOfType<BaseSlotsPanel>(), "baseItemSlotManager"));
                secondDay.Set("weaponInventory", Fields.Get(Object.FindObjectOfType<InitialSurvivorSpawner>(), "weaponInventory"));
            });
        }

        // The main menu's tutorial index, the reset of the tutorial once it is done, and the
        // specialization hints the teacher gives after the tutorial.
        static partial void MainMenuTutorial(GameObject camera, RectTransform canvas)
        {
            var tween = PanelTween(0.2f, 0.2f);
            var menu = canvas.Find("Menu");
            // The root holds the fading CanvasGroup and the panel, while the "Window" child is the
            // transform the panel scales, so everything inside the window scales with it.
            var index = UI("Tutorial Index", canvas, new Vector2(1200f, 800f));
            var scaled = UI("Window", index, new Vector2(1200f, 800f));
            var close = Button("Close", scaled);
            var panel = index.gameObject.AddComponent<TutorialIndexPanel>()
                .Set("tweenSetting", tween)
                .Set("itemPrefab", TutorialIndexEntry())
                .Set("content", UI("Pages", scaled, new Vector2(1200f, 700f)))
                .Set("cancelButton", close)
                .Set("background", index.gameObject.AddComponent<CanvasGroup>())
                .Set("scaleTransform", scaled)
                .Set("tutorialList", TutorialPages());
            // The panel opens only through the menu's "Tutorials" button and closes through this
            // button.
            close.onClick.AddListener(() => panel.ClosePanel());
            MenuButton(menu, "Tutorials").onClick.AddListener(panel.OpenAndShowTutorials);

            var reset = MenuButton(menu, "Reset Tutorial");
            // The reset button stays hidden until the tutorial is completed and refreshes that
            // state when the tutorial is reset.
            reset.gameObject.AddComponent<HideIfTutorialNotCompleted>().Set("refreshOnTutorialReset", true);
            // The ResetTutorial component sits on the button itself and runs its reset on each
            // click.
            reset.onClick.AddListener(reset.gameObject.AddComponent<ResetTutorial>().TryToResetTutorial);

            TutorialTeacher(canvas, tween);
            new GameObject("Specialization Tutorial").AddComponent<SpecializationTutorial>();
            // Placed inside the scaled window so the instructions appear and scale with the index.
            TutorialInstructions(scaled);
        }

        // The hints of a returning player's runs: a page button on looting, shown until a house is
        // looted, then one on fighting, shown until a zombie is hit. The scripted tutorial gives its
        // own hints, so they hide while it runs.
        private static void TutorialHints(RectTransform canvas)
        {
            var looting = ProjectAsset<TutorialPage>("Tutorial Looting", p => p.Set("tutorialTitle", "tutorials/page_looting_title").Set("content", new[] { new TutorialSegment { tutorialText = "tutorials/page_looting" } }));
            var fighting = ProjectAsset<TutorialPage>("Tutorial Fighting", p => p.Set("tutorialTitle", "tutorials/page_fighting_title").Set("content", new[] { new TutorialSegment { tutorialText = "tutorials/page_fighting" } }));
            var hints = UI("Tutorial Hints", canvas, new Vector2(200f, 80f));
            hints.gameObject.AddComponent<HideIfTutorial>();
            // Each hint button gets its own TutorialButton that opens its page in a bubble coming
            // from the button.
            Button HintButton(string name, TutorialPage page)
            {
                var button = Button(name, hints);
                button.onClick.AddListener(button.gameObject.AddComponent<TutorialButton>().Set("tutorial", page).Set("bubbleOrigin", button.transform).HandlePress);
                return button;
            }
            HintButton("Looting Tutorial", looting);
            // The fighting hint starts inactive; EnableWhenTutorialFinished activates it once the
            // looting page is finished, which gives the looting-then-fighting order.
            var fight = HintButton("Fighting Tutorial", fighting).gameObject;
            fight.SetActive(false);
            hints.gameObject.AddComponent<EnableWhenTutorialFinished>().Set("tutorial", looting).Set("target", fight);
            RunOnLoaded(() =>
            {
                // Attached to the house spawner's prefab, so every spawned house carries the hint
                // and looting any of them finishes the looting page.
                var house = (GameObject)Fields.Get(Object.FindObjectOfType<LootableHouseSpawner>(), "lootableHousePrefab");
                new GameObject("Looting Hint").AddComponent<RemoveTutorialOnLooted>().Set("tutorial", looting).transform.SetParent(house.transform, false);
                // Only the level-0 walker prefab gets the fighting hint; the check, which includes
                // inactive children, keeps repeated loads from adding a second one.
                var walker = Zombie("walker").LeveledPrefabs[0];
                if (walker.GetComponentInChildren<RemoveTutorialOnDamage>(true) == null)
                {
                    new GameObject("Fighting Hint").AddComponent<RemoveTutorialOnDamage>().Set("tutorial", fighting).transform.SetParent(walker.transform, false);
                }
            });
        }

        // The index's instructions: two pages with next and previous buttons.
        private static void TutorialInstructions(RectTransform window)
        {
            var root = UI("Instructions", window, new Vector2(600f, 400f));
            var pages = new[] { UI("Instructions Page 1", root, new Vector2(600f, 300f)).gameObject, UI("Instructions Page 2", root, new Vector2(600f, 300f)).gameObject };
            var next = Button("Next Instructions", root);
            var previous = Button("Previous Instructions", root);
            // The array order is the page order the next and previous buttons step through.
            var panel = root.gameObject.AddComponent<InstructionsPanel>().Set("nextButton", next).Set("previousButton", previous).Set("pages", pages);
            next.onClick.AddListener(panel.NextPage);
            previous.onClick.AddListener(panel.PrevoiusPage);
        }

        // The tutorial pages, project assets whose names their read state is saved under.
        public static TutorialList TutorialPages()
        {
            // Returning the loaded list keeps one set of page objects, so read state saved under
            // their names is not split across copies.
            var existing = Object.FindObjectOfType<TutorialList>();
            if (existing != null)
            {
                return existing;
            }
            // Built first because the base items page chains to it; the upgrades page is reached
            // only after base items and is not a top-level list entry.
            var upgrades = TutorialPage("Tutorial Item Upgrades", "tutorials/page_item_upgrades", null);
            var items = TutorialPage("Tutorial Base Items", "tutorials/page_base_items", upgrades);
            // A looping two-frame animation at 4 frames per second built from blank sprites.
            var gif = ScriptableObject.CreateInstance<Gif>();
            gif.Loop = true;
            gif.FrameRate = 4f;
            gif.Frames = new[] { RunBlankSprite(), RunBlankSprite() };
            // Content[0] is the single segment TutorialPage creates.
            items.Content[0].tutorialGif = gif;
            // Index 0 is the base items page, which TutorialPageButton takes as its page.
            var list = ScriptableObject.CreateInstance<TutorialList>().Set("objects", new ScriptableObject[] { items, TutorialPage("Tutorial Powers", "tutorials/page_powers", null) });
            list.name = "Tutorials";
            return list;
        }

        /// <summary>
        /// The title key is the text key plus "_title", e.g. "tutorials/page_powers" gives
        /// "tutorials/page_powers_title"; the content is one segment, and a null follower ends the
        /// chain.
        /// </summary>
        private static TutorialPage TutorialPage(string name, string key, TutorialPage following)
        {
            var page = ScriptableObject.CreateInstance<TutorialPage>()
                .Set("tutorialTitle", key + "_title")
                .Set("content", new[] { new TutorialSegment { tutorialText = key } });
            page.followingTutorial = following;
            page.name = name;
            return page;
        }

        // An entry of the index: the title and room for the texts and GIFs of a page and the pages
        // chained after it.
        private static TutorialIndexBubble TutorialIndexEntry()
        {
            // Built as a prefab, so the index panel can copy one entry per page.
            var root = (RectTransform)EngineLoop.NewPrefab("Tutorial Index Bubble", typeof(RectTransform)).transform;
            var texts = new TextMeshProUGUI[2];
            var gifs = new GifPlayer[2];
            // Two text and GIF slots each, all starting inactive, so slots a page does not use
            // stay hidden.
            for (int i = 0; i < 2; i++)
            {
                texts[i] = Text("Text " + i, root);
                texts[i].gameObject.SetActive(false);
                gifs[i] = TutorialGifPlayer("Gif " + i, root);
            }
            return root.gameObject.AddComponent<TutorialIndexBubble>()
                .Set("title", Text("Title", root))
                .Set("bodyTexts", texts)
                .Set("gifPlayers", gifs);
        }

        private static GifPlayer TutorialGifPlayer(string name, RectTransform parent)
        {
            // Starts inactive, with a LayoutElement so the parent's layout can size it once shown.
            var player = UI(name, parent, new Vector2(200f, 100f)).gameObject;
            player.SetActive(false);
            player.AddComponent<LayoutElement>();
            // The default GIF is a single blank frame.
            var still = ScriptableObject.CreateInstance<Gif>();
            still.Frames = new[] { RunBlankSprite() };
            return player.AddComponent<GifPlayer>().Set("gifToPlay", still).Set("playArea", player.AddComponent<Image>());
        }

        // A page's button beside the base's item slots: it shows the page in the tutorial bubble,
        // whose next button marks it read.
        private static void TutorialPageButton(RectTransform canvas, PanelTweenSetting tween)
        {
            // The CanvasGroup lets the bubble fade with the shared tween; one text and one GIF
            // slot means it shows one segment at a time.
            var bubble = UI("Tutorial Info Bubble", canvas, new Vector2(600f, 400f));
            bubble.gameObject.AddComponent<CanvasGroup>();
            bubble.gameObject.AddComponent<TutorialInfoBubble>()
                .Set("tweenSetting", tween)
                .Set("title", Text("Title", bubble))
                .Set("bodyTexts", new[] { Text("Text", bubble) })
                .Set("gifPlayers", new[] { TutorialGifPlayer("Gif", bubble) })
                .Set("PageNumberField", Text("Page Number", bubble));

            // A full-screen background behind the bubble; the manager fades it through its
            // CanvasGroup and shows the Next button.
            var background = UI("Tutorial Background", canvas, new Vector2(1920f, 1080f));
            var next = Button("Next", background);
            var manager = new GameObject("Tutorial Pages").AddComponent<OldTutorialManager>()
                .Set("backgroundPanel", background.gameObject.AddComponent<CanvasGroup>())
                .Set("backgroundTween", tween)
                .Set("button", next.gameObject);
            next.onClick.AddListener(manager.HandleNextButton);

            // Takes the first list entry, the base items page, whose chain continues to item
            // upgrades.
            var page = TutorialPages().Objects<TutorialPage>()[0];
            var button = Button("Base Items Tutorial", canvas);
            var tutorialButton = button.gameObject.AddComponent<TutorialButton>()
                .Set("tutorial", page)
                .Set("bubbleOrigin", button.transform);
            button.onClick.AddListener(tutorialButton.HandlePress);
        }

        // The teacher who talks through the hints: its poses, speech bubbles, the hole it points
        // through and the click prompt, saved closed (faded out). The hole and its fill are the
        // overlay over the whole screen around the hint, drawn above the base's panels, which takes
        // the pointer's clicks.
        private static TeacherBubble TutorialTeacher(RectTransform canvas, PanelTweenSetting tween)
        {
            var root = UI("Teacher Bubble", canvas, new Vector2(400f, 400f));
            // Alpha 0 keeps the teacher invisible until it is opened.
            root.gameObject.AddComponent<CanvasGroup>().alpha = 0f;
            // Override sorting at order 10 draws the teacher layer above the canvas's other
            // content.
            var layer = root.gameObject.AddComponent<Canvas>();
            layer.overrideSorting = true;
            layer.sortingOrder = 10;
            // At 4000 by 4000 the hole and its fill are larger than a 1920 by 1080 screen, so they
            // still cover it wherever the hole is moved.
            var hole = UI("Hole", root, new Vector2(4000f, 4000f));
            hole.gameObject.AddComponent<Image>();
            var holeFill = UI("Hole Fill", root, new Vector2(4000f, 4000f));
            holeFill.gameObject.AddComponent<Image>();
            var teacher = UI("Teacher", root, new Vector2(200f, 200f));
            var prompt = UI("Click Prompt", root, new Vector2(60f, 60f)).gameObject.AddComponent<CanvasGroup>();
            return root.gameObject.AddComponent<TeacherBubble>()
                .Set("tweenSetting", tween)
                .Set("teacher", teacher)
                .Set("teacherImage", teacher.gameObject.AddComponent<Image>())
                .Set("teacherLeftPivot", TutorialPoint("Left Pivot", root, new Vector2(-300f, 0f)))
                .Set("teacherRightPivot", TutorialPoint("Right Pivot", root, new Vector2(300f, 0f)))
                .Set("teacherCenterPivot", TutorialPoint("Center Pivot", root, new Vector2(0f, -150f)))
                .Set("leftSpeechBubble", TutorialSpeech("Left Speech", root, tween))
                .Set("rightSpeechBubble", TutorialSpeech("Right Speech", root, tween))
                .Set("centerSpeechBubble", TutorialSpeech("Center Speech", root, tween))
                .Set("middleSprite", RunBlankSprite())
                .Set("sideSprite", RunBlankSprite())
                .Set("centerEyes", UI("Center Eyes", teacher, Vector2.one).gameObject)
                .Set("sideEyes", UI("Side Eyes", teacher, Vector2.one).gameObject)
                .Set("hole", hole.gameObject)
                .Set("holeFill", holeFill.gameObject)
                .Set("holeTransform", hole)
                .Set("clickPrompt", prompt);
        }

        private static TeacherSpeechBubble TutorialSpeech(string name, RectTransform parent, PanelTweenSetting tween)
        {
            var bubble = UI(name, parent, new Vector2(500f, 200f));
            // The CanvasGroup lets each speech bubble fade with the shared tween.
            bubble.gameObject.AddComponent<CanvasGroup>();
            return bubble.gameObject.AddComponent<TeacherSpeechBubble>()
                .Set("tweenSetting", tween)
                .Set("textField", Text("Text", bubble))
                .Set("speechSound", Sound("Teacher Speech"));
        }

        private static RectTransform TutorialPoint(string name, RectTransform parent, Vector2 position)
        {
            // The position is local, so it is an offset from the parent's origin.
            var point = UI(name, parent, Vector2.one);
            point.localPosition = position;
            return point;
        }

        // A tutorial mission: the expedition on the tutorial map, without its game events (a map
        // event could take the tutorial tile's place), which puts the tutorial into the stage of
        // its day and sets the day's objectives.
        private static MapMissionGenerator TutorialMission(MapMissionGenerator expedition, string id, TutorialState state, ObjectiveList objectives, TileMapGenSetting map)
        {
            // A 3 by 3 mission whose adjuster sets the tutorial map, the day's objectives and the
            // forced tutorial state.
            var adjuster = ScriptableObject.CreateInstance<TutorialMissionAdjuster>()
                .Set("missionSize", new Vector2Int(3, 3))
                .Set("mapGenSettings", map)
                .Set("Objectives", objectives)
                .Set("forcedState", state);
            // Instantiating works on a copy, so the shared expedition generator keeps its game
            // events and settings; the copy's name is the mission id.
            var mission = Object.Instantiate(expedition).Set("missionId", id).Set("beforeStartModifier", adjuster).Set("gameEventProgression", null);
            mission.name = id;
            return mission;
        }

        // The power the first day's house hides (the tutorial run starts with none), for the second
        // base visit to equip and the second day to use.
        private static GameObject TutorialPowerLoot()
        {
            // The forced airstrike makes the power always the airstrike, which the tutorial map's
            // airstrike tree marker pairs with.
            return LootPickup<LootablePower>("Tutorial Power Loot").Set("inventory", PowerInventory()).Set("powerList", SpecialPowers()).Set("forcedPower", Power("airstrike")).gameObject;
        }

        // A tutorial day's objectives: walking to the target area, looting the first house (its
        // target raised by the house's marker), finding a map piece, using a power.
        private static ObjectiveList TutorialObjectives(params AbstractObjectiveDefinition[] objectives)
        {
            return ScriptableObject.CreateInstance<ObjectiveList>().Set("objectives", objectives);
        }

        private static T TutorialObjective<T>(string id, string description, int quantity) where T : AbstractObjectiveDefinition
        {
            return ScriptableObject.CreateInstance<T>().Set("id", id).Set("descriptionKey", description).Set("quantity", quantity);
        }

        // The tutorial's map: crossings, and placed first the one that holds the place to walk to,
        // the house to loot with what the day hides in it, the tree for the air strike, the
        // zombies' spawn point and the car barricade.
        private static TileMapGenSetting TutorialMap(AbstractObjectiveDefinition houseObjective, params GameObject[] loot)
        {
            // One obstacle layer is shared by the house and the car barricade.
            var obstacles = MapObstacleLayer();
            var tile = TutorialCrossing("Tutorial Crossing");
            // Marker positions are local to the tile: target (8,2), house (2,8), tree (8,8), spawn
            // (1,1), barricade (2,2).
            var target = TutorialMarker<TargetArea>("Target Area", tile.transform, new Vector3(8f, 2f, 0f));
            // A radius-2 trigger marks the area to reach; the kinematic Rigidbody2D gives the
            // trigger a body without physics moving it.
            var area = target.AddComponent<CircleCollider2D>();
            area.radius = 2f;
            area.isTrigger = true;
            target.AddComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
            target.AddComponent<RemoveFog>();
            var house = MapHouse(tile.transform, new Vector2(2f, 8f), obstacles, null, false).gameObject;
            house.AddComponent<TutorialHouseSpawnMarker>().Set("forcedPrefabs", loot);
            if (houseObjective != null)
            {
                house.AddComponent<HouseObjectiveMarker>().Set("houseObjective", houseObjective);
            }
            TutorialMarker<TutorialAirstrikeTreeMarker>("Airstrike Tree", tile.transform, new Vector3(8f, 8f, 0f)).AddComponent<RemoveFog>();
            TutorialMarker<TutorialZombieSpawnMarker>("Zombie Spawn", tile.transform, new Vector3(1f, 1f, 0f));
            MapCarBarricade(tile.transform, new Vector2(2f, 2f), obstacles);

            // The first pass offers only the marked crossing, so that tile is placed first; the
            // rest comes from the tile bank's plain "Tutorial Road" crossing, which has no
            // markers.
            var first = ScriptableObject.CreateInstance<FirstPassTile>();
            first.SubTiles.Add(new FirstPassTile.SubTile { tilePrefab = tile });
            var settings = ScriptableObject.CreateInstance<TileMapGenSetting>();
            // Tiles are 10 by 10, the space the marker offsets are laid out in.
            settings.TileSize = new Vector2(10f, 10f);
            settings.tileBank.Add(new TileMapGenSetting.TileBank { Tiles = { TutorialCrossing("Tutorial Road") } });
            settings.firstPasses.Add(new TileMapGenSetting.FirstPass { possibleTiles = new[] { first } });
            return settings;
        }

        private static TilePrefab TutorialCrossing(string name)
        {
            var tile = EngineLoop.NewPrefab(name, typeof(TilePrefab)).GetComponent<TilePrefab>();
            // A road connection in every map direction lets the crossing join neighbors on all
            // sides; the joiner list is new and empty.
            tile.Connections = MapDirections.Select(d => new ConnectionSpecification(ConnectionType.Road, d)).ToList();
            tile.joiners = new System.Collections.Generic.List<TileJoiner>();
            return tile;
        }

        private static GameObject TutorialMarker<T>(string name, Transform parent, Vector3 position) where T : Component
        {
            var marker = new GameObject(name);
            // Parenting with false keeps the local transform, so the next line sets the position
            // relative to the tile.
            marker.transform.SetParent(parent, false);
            marker.transform.localPosition = position;
            marker.AddComponent<T>();
            return marker;
        }
    }
}
