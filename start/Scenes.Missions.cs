/*
 * Builds the mission choice between waves: the scene objects of the missions panel and the
 * ScriptableObject assets that decide which missions are offered. GameMissions creates the panel,
 * its card row, pointer and back button, and uses MissionCardPrefab as the template the panel
 * spawns cards from. Missions assembles the MissionSelectionManager from a loot progression, a
 * game event progression, the expedition generator and a list of event missions. EventMission and
 * MissionEvent give every asset localization keys and a name derived from one id, so ids must be
 * unique per kind. ClickMission plays the player's side against the panel, so GameMissions must
 * have run before it is called.
 */
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Start
{
    public static partial class Scenes
    {
        // The mission choice between waves: the missions panel with its cards and pointer, the game
        // event manager that runs the events a map mission carries, the base attack targets, and the
        // sun overlay under which event missions play out in the base.
        static partial void GameMissions(GameObject camera, RectTransform canvas)
        {
            // The manager gets no fields here; it only has to exist in the scene.
            new GameObject("Game Event Manager").AddComponent<GameEventManager>();
            var attackTargets = new GameObject("Base Attack Targets");
            attackTargets.AddComponent<BaseAttackUnitSpecifier>();
            // Two identical wall targets are made, mirrored at x = -3 and x = 3 and both 18 units
            // up, under the same parent.
            foreach (var x in new[] { -3f, 3f })
            {
                var target = RunPoint("Base Wall", attackTargets.transform, new Vector3(x, 18f, 0f)).gameObject;
                target.AddComponent<BoxCollider2D>();
                // Both walls get the same part loss settings, the int 20 and the long 5.
                target.AddComponent<BaseAttackable>()
                    .Set("damageNeededForPartLoose", 20)
                    .Set("partLooseAmount", 5L);
            }

            // The overlay spans the full 1920 by 1080 canvas and starts fully transparent, so it
            // shows nothing until its alpha is raised.
            var overlay = UI("Base Overlay", canvas, new Vector2(1920f, 1080f)).gameObject.AddComponent<CanvasGroup>();
            overlay.alpha = 0f;
            overlay.gameObject.AddComponent<BaseOverlayController>().Set("overlay", overlay);

            // The tween setting is built once and passed to the panel below.
            var tween = PanelTween(0.3f, 0.2f, Ease.OutBack, Ease.InBack);

            var panel = UI("Missions Panel", canvas, new Vector2(1500f, 700f));
            var group = panel.gameObject.AddComponent<CanvasGroup>();
            // The panel starts transparent; ClickMission relies on this group's interactable flag
            // to know when cards can be clicked.
            group.alpha = 0f;
            var cards = UI("Cards", panel, new Vector2(1500f, 600f));
            // A spacing of 40 is the normal gap; the panel also receives a compressedSpacing of 10
            // below.
            var layout = cards.gameObject.AddComponent<HorizontalLayoutGroup>();
            layout.spacing = 40f;
            // The pointer is parented to the canvas, not to the panel, and is offset 60 units
            // upward.
            var pointer = UI("Mission Pointer", canvas, new Vector2(60f, 60f)).gameObject.AddComponent<MissionPointer>()
                .Set("offset", new Vector3(0f, 60f, 0f));
            var cancel = Button("Back", panel);
            var missionsPanel = panel.gameObject.AddComponent<MissionsPanel>()
                .Set("tweenSetting", tween)
                .Set("ignoreTimeScale", true)
                .Set("canvasGroup", group)
                .Set("itemPrefab", MissionCardPrefab())
                .Set("content", cards)
                .Set("cancelButton", cancel)
                .Set("pointer", pointer)
                .Set("layout", layout)
                .Set("compressedSpacing", 10f)
                .Set("initialCardDelay", 0.2f)
                .Set("delayPerCard", 0.1f);
            // The listener is added only after the MissionsPanel exists, since it needs that
            // instance's handler.
            cancel.onClick.AddListener(missionsPanel.HandleCancelButton);
        }

        // What the player does in the mission choice: waits for the cards to come in and clicks one.
        public static void ClickMission(int index)
        {
            // Passing true also finds the panel while it is inactive; if GameMissions never ran,
            // panel is null and the next line throws.
            var panel = Object.FindObjectOfType<MissionsPanel>(true);
            var group = panel.GetComponent<CanvasGroup>();
            // Waits, with 10f as the limit, until the group is interactable and enough cards
            // exist: index 2 needs at least three spawned items.
            EngineLoop.RunUntil(() => group.interactable && panel.SpawnedItems.Count > index, 10f);
            Click(panel.SpawnedItems[index].MyButton);
            // Returns only once the GUI has left MissionSelect, so the caller continues after the
            // choice has taken effect.
            EngineLoop.RunUntil(() => GUIStateManager.Instance.CurrentState != GUIState.MissionSelect, 10f);
        }

        /// <summary>
        /// Weights pair by position with MapLootNiveus and zero weights are dropped:
        /// LootWeights(0.25f, 0, 2, 3, 2, 0) keeps only the second to fourth levels, weighted 2, 3,
        /// 2. Fewer weights than levels throws IndexOutOfRangeException.
        /// </summary>
        private static LootLevelWeightForProgression LootWeights(float progression, params int[] weights)
        {
            return new LootLevelWeightForProgression
            {
                forProgression = progression,
                weightedLootLevels = MapLootNiveus.Select((level, i) => new WeightedLootLevel { lootlevel = level, Weight = weights[i] }).Where(w => w.Weight > 0).ToArray()
            };
        }

        // The mission asset: the expedition offered every day, which may carry a game event, the
        // event missions offered once a map piece gives an event choice (each tier with its own
        // missions and availability rules), and the tutorial's missions.
        private static MissionSelectionManager Missions(MapPieceManager pieces, RocketManager rocket, Inventory weapons)
        {
            // Loot levels by the share of map pieces found: weights of lowest, low, normal, good, extraordinary.
            var loot = ScriptableObject.CreateInstance<LootLevelProgression>().Set("weightsForProgression", new[]
            {
                LootWeights(0f, 1, 2, 3, 1, 0), LootWeights(0.25f, 0, 2, 3, 2, 0), LootWeights(0.5f, 0, 1, 3, 2, 1),
                LootWeights(0.75f, 0, 0, 2, 3, 1), LootWeights(1f, 0, 0, 1, 2, 2)
            });
            // Events come with probability 0.3; from progress 0 the pool is the base attack, tier
            // 1 airstrikes, the zombie boss and the map events, and from 0.5 it is only tier 2
            // airstrikes.
            var events = ScriptableObject.CreateInstance<GameEventProgression>()
                .Set("eventProbability", 0.3f)
                .Set("steps", new[]
                {
                    new GameEventProgression.ProgressionStep { fromProgress = 0f, events = new AbstractGameEvent[] { MissionEvent<BaseAttackEvent>("base_attack"), Airstrikes(1, 1.5f), ZombieBoss() }.Concat(MapEvents()).ToArray() },
                    new GameEventProgression.ProgressionStep { fromProgress = 0.5f, events = new AbstractGameEvent[] { Airstrikes(2, 2f) } }
                });
            // The expedition spans the whole loot range from LOWEST to EXTRAORDINARY and threat
            // range from BABY to INSANE, and excludes no map size.
            var expedition = ScriptableObject.CreateInstance<MapMissionGenerator>()
                .Set("missionId", "expedition")
                .Set("nameKey", "mission/expedition_title")
                .Set("potentialPictures", new[] { RunBlankSprite() })
                .Set("unsupportedMapSizes", new MapSize[0])
                .Set("lootLevelProgression", loot)
                .Set("gameEventProgression", events)
                .Set("minLootNiveu", MapLootNiveu.LOWEST)
                .Set("maxLootNiveu", MapLootNiveu.EXTRAORDINARY)
                .Set("minThreatLevel", MapThreatLevel.BABY)
                .Set("maxThreatLevel", MapThreatLevel.INSANE);

            // The chill rating is used only by the chill mission below.
            var chill = ScriptableObject.CreateInstance<ChillRating>().Set("ratingInterval", 10).Set("pointsPerInterval", 4f);
            // Tiers run from 1 to 3. Only chill, clean_up, all_level_up and find_survivor get an
            // availability checker; the others pass null.
            var eventMissions = new GenericEventMissionGenerator[]
            {
                EventMission<RestMissionGenerator>("rest", 1).Set("maxHpBuff", 5),
                EventMission<ChillMissionGenerator>("chill", 1, ScriptableObject.CreateInstance<OnlyAtDayIntervalls>().Set("intervall", 2))
                    .Set("chillAmount", 10).Set("chillRating", chill),
                EventMission<RepairMissionGenerator>("repair", 1).Set("weaponInventory", weapons),
                EventMission<CleanUpMissionGenerator>("clean_up", 2, ScriptableObject.CreateInstance<ThreatMinAvailability>().Set("min", 1))
                    .Set("balance", new GameBalance.GameEconomyAmount { Parts = 20, Food = 10 }),
                EventMission<LevelUpEventMissionGenerator>("training", 2),
                EventMission<WeaponCraftingMissionGenerator>("weapon_crafting", 2).Set("level", 1).Set("possibleItems", new[]
                {
                    new AbstractScriptableListWithAmount { possibleItemList = RunDatabase<WeaponTypeList>(Pistol()), inventory = weapons, amount = 1 }
                }),
                EventMission<AllLevelUpMissionGenerator>("all_level_up", 3, NotWithDailyLevelUps()).Set("level", 1),
                EventMission<WeaponUpgraderEventGenerator>("weapon_upgrade", 3).Set("inventory", weapons).Set("possibleMods", new WeaponStatsModifierFactory[0]),
                EventMission<FindSurvivorGenerator>("find_survivor", 1, ScriptableObject.CreateInstance<GraveyardAvailability>()).Set("survivorLevel", 1),
                EventMission<UpgraderEventGenerator>("item_upgrade", 3).Set("inventory", BaseItemInventory())
            };

            // Expedition is the only default generator and the regular list is empty, so with no
            // event choice the expedition is the map mission on offer.
            return ScriptableObject.CreateInstance<MissionSelectionManager>()
                .Set("defaultMissionGenerators", new[] { expedition })
                .Set("regularMissionGenerators", new MapMissionGenerator[0])
                .Set("eventMissionGenerators", eventMissions)
                .Set("mapPieceManager", pieces)
                .Set("rocketManager", rocket)
                .Set("finalMissionGenerator", FinalWaveMissions())
                .Set("rocketMissionGenerator", RocketMissions());
        }

        /// <summary>
        /// Every event mission gets a chance of 1 and keys built from its id: "rest" gives
        /// "mission/rest_title" and "mission/rest_mission_description".
        /// </summary>
        private static T EventMission<T>(string id, int tier, AbstractAvailabilityChecker availability = null) where T : GenericEventMissionGenerator
        {
            var generator = ScriptableObject.CreateInstance<T>()
                .Set("missionId", id)
                .Set("chanceForMission", 1f)
                .Set("locaName", "mission/" + id + "_title")
                .Set("locaDescription", "mission/" + id + "_mission_description")
                .Set("missionSprite", RunBlankSprite())
                .Set("tier", tier)
                .Set("availabilityChecker", availability);
            // The asset name is set to the id so each generated instance can be told apart by
            // name.
            generator.name = id;
            return generator;
        }

        /// <summary>
        /// Every game event gets the same red override colour and keys from its id: "base_attack"
        /// gives "events/base_attack" and "events/base_attack_description".
        /// </summary>
        private static T MissionEvent<T>(string id) where T : AbstractGameEvent
        {
            var gameEvent = ScriptableObject.CreateInstance<T>()
                .Set("_id", id)
                .Set("_eventName", "events/" + id)
                .Set("_eventDescription", "events/" + id + "_description")
                .Set("overrideColor", true)
                .Set("missionColor", new Color(0.8f, 0.2f, 0.2f));
            gameEvent.name = id;
            return gameEvent;
        }

        // The map events: a garage, a hardware store while an item is still to be found, or a
        // special building drawn for the day placed on the mission's map first, or a quiet day.
        private static AbstractGameEvent[] MapEvents()
        {
            // Tiles are looked up by name; First throws InvalidOperationException if no special
            // tile has that exact name.
            var specials = MapSpecialTiles();
            return new AbstractGameEvent[]
            {
                MissionEvent<AddFirstPassTileEvent>("garage").Set("tile", specials.First(t => t.name == "Garage Block")),
                MissionEvent<AddLootGivingFirstPassTile>("hardware_store").Set("tile", specials.First(t => t.name == "HardwareStore Block"))
                    .Set("restriction", ScriptableObject.CreateInstance<MapEventItemRestriction>().Set("inventory", BaseItemInventory()).Set("items", BaseItems())),
                MissionEvent<AddRandomFirstPassTile>("special_building").Set("tiles", specials),
                MissionEvent<BlankEvent>("quiet_day")
            };
        }

        /// <summary>
        /// The tier becomes part of the id, so Airstrikes(2, 2f) yields "airstrike_2" with a damage
        /// boost of 2.
        /// </summary>
        private static AirstrikedamageModifier Airstrikes(int tier, float damageBoost)
        {
            return MissionEvent<AirstrikedamageModifier>("airstrike_" + tier).Set("tier", tier).Set("damageBoost", damageBoost);
        }

        // A mission card: its button, the entry tween's points, title, picture, description, the
        // size, loot and threat dots, the boss icon and the viewer votes.
        private static MissionCard MissionCardPrefab()
        {
            // The card is built as a prefab, so the panel spawns copies of this object rather than
            // using it directly.
            var root = (RectTransform)EngineLoop.NewPrefab("Mission Card", typeof(RectTransform)).transform;
            root.sizeDelta = new Vector2(400f, 560f);
            var tweened = UI("Card", root, new Vector2(400f, 560f));
            // These two empty markers are reference points for the card's tween: one 600 units
            // below, one offset by -10 and -20.
            UI("Start Position", root, Vector2.zero).localPosition = new Vector3(0f, -600f, 0f);
            UI("Max Offset", root, Vector2.zero).localPosition = new Vector3(-10f, -20f, 0f);
            Button("Button", tweened).GetComponent<RectTransform>().sizeDelta = new Vector2(400f, 560f);
            var stats = UI("Stats", tweened, new Vector2(360f, 120f));
            var boss = UI("Boss", tweened, new Vector2(64f, 64f)).gameObject.AddComponent<Image>();
            // The boss icon starts hidden.
            boss.gameObject.SetActive(false);
            var votes = UI("Votes", tweened, new Vector2(100f, 40f));
            // The CanvasGroup is added to the root here; the LockableCardRepresentation below
            // fetches the same one with GetComponent, so both drive one group and that call must
            // stay after this one.
            var card = root.gameObject.AddComponent<MissionCard>()
                .Set("tweenTransform", tweened.transform)
                .Set("tweenStartPosition", root.Find("Start Position"))
                .Set("maxOffsetReference", root.Find("Max Offset"))
                .Set("canvasGroup", root.gameObject.AddComponent<CanvasGroup>())
                .Set("cardPositionDuration", 0.3f)
                .Set("cardPositionEase", Ease.OutQuad)
                .Set("cardAlphaDuration", 0.2f)
                .Set("cardAlphaEase", Ease.Linear)
                .Set("missionTitleField", Text("Title", tweened))
                .Set("missionImageField", UI("Picture", tweened, new Vector2(360f, 200f)).gameObject.AddComponent<Image>())
                .Set("placingSound", Sound("Card Placing"))
                .Set("defaultColor", Color.white)
                .Set("rareColor", new Color(1f, 0.8f, 0.2f))
                .Set("rocketEventColor", new Color(0.3f, 0.6f, 1f))
                .Set("difficultyColors", new[] { Color.green, Color.cyan, Color.white, new Color(1f, 0.5f, 0f), Color.red })
                .Set("statsObject", stats.gameObject)
                .Set("sizeBar", StatBar("Size", stats))
                .Set("lootBar", StatBar("Loot", stats))
                .Set("difficultyBar", StatBar("Threat", stats))
                .Set("bossField", boss)
                .Set("voteField", Text("Vote Count", votes))
                .Set("voteObject", votes.gameObject)
                .Set("cardBackground", UI("Background", tweened, new Vector2(400f, 560f)).gameObject.AddComponent<Image>())
                .Set("descriptionField", Text("Description", tweened))
                .Set("bossReference", ZombieBoss());
            // The pointer anchor is assigned directly as a field rather than through Set.
            card.bubbleAnchorPoint = UI("Pointer Anchor", tweened, Vector2.zero).transform;
            root.gameObject.AddComponent<LockableCardRepresentation>()
                .Set("canvasGroup", root.GetComponent<CanvasGroup>())
                .Set("lockedAlpha", 0.4f);
            return card;
        }

        private static MissionCardStatBar StatBar(string name, Transform parent)
        {
            var bar = UI(name, parent, new Vector2(360f, 30f));
            // Each bar gets exactly five dots, named "Dot 0" to "Dot 4".
            var dots = Enumerable.Range(0, 5).Select(i => UI("Dot " + i, bar, new Vector2(24f, 24f)).gameObject.AddComponent<Image>()).ToArray();
            return bar.gameObject.AddComponent<MissionCardStatBar>().Set("DotFills", dots);
        }
    }
}
