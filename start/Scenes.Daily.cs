using System.Linq;
using Assets.Scripts.Daily;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Start
{
    public static partial class Scenes
    {
        private static Servers.DailySeedServer dailySeedServer;

        // The stand-in daily-seed server, started once for the program on 127.0.0.1.
        public static Servers.DailySeedServer DailySeedServer
        {
            get
            {
                if (dailySeedServer == null)
                {
                    dailySeedServer = new Servers.DailySeedServer(0);
                    dailySeedServer.Start();
                }
                return dailySeedServer;
            }
        }

        // The daily controller of the Main Menu, kept across scenes: its seed provider is the
        // stand-in server, and the day is drawn from the game's items, powers, skins, leader buffs,
        // difficulties and daily modifiers.
        private static void MenuDailyMode(DifficultyList difficulties)
        {
            var daily = DailyModeFields(new GameObject("Daily Mode").AddComponent<DailyModeController>(), difficulties);
            daily.DailyInformationReceived += day => Debug.Log($"Daily challenge of {day.StartTime:yyyy-MM-dd} from {DailySeedServer.Url}: seed {day.seed}, "
                + $"modifiers {string.Join(", ", day.DailyModifiers.Select(m => m.Id))}, {day.StartSkins.Length} survivors, difficulty {day.difficulty.DifficultyId}");
        }

        private static DailyModeController DailyModeFields(DailyModeController daily, DifficultyList difficulties)
        {
            var boosts = Enumerable.Range(1, 4).Select(tier => new LeaderBuffTier
            {
                availableLeaderBuffs = new AbstractCharacterBoostEffect[]
                {
                    ProjectAsset<LeaderBuffBoostEffect>("Leader Buff " + tier, b => b.Set("buffs", new BuffDefinition[0]).Set("description", "leader_buff_" + tier))
                }
            }).ToArray();
            return daily.Set("clientVersionCode", 1)
                .Set("dailyInfoProvider", DailySeedServer.Url)
                .Set("dailyInfoProviderSwitch", DailySeedServer.Url)
                .Set("itemList", BaseItems())
                .Set("powerList", SpecialPowers())
                .Set("dailyModifierList", DailyModifiers())
                .Set("signatureFilters", new RunSpecializationSignatureFilter[0])
                .Set("skinList", RunPersistency().Skins)
                .Set("tieredLeaderBoosts", boosts)
                .Set("difficultyList", difficulties)
                .Set("unlockedFilters", new ScriptableObject[0])
                .Set("itemBlacklist", ProjectAsset<BlackListFilter>("Item Blacklist"))
                .Set("powerBlacklist", ProjectAsset<BlackListFilter>("Power Blacklist"))
                .Set("skinBlacklist", ProjectAsset<BlackListFilter>("Skin Blacklist"))
                .Set("rarityFiltersToReset", new WeaponRarityFilter[0])
                .Set("connectionTimeout", new TimeoutTimer());
        }

        private static DailyModifierLookup DailyModifiers()
        {
            return ProjectAsset<DailyModifierLookup>("Daily Modifiers", l => l.Set("objects", new ScriptableObject[]
            {
                DailyMod<StartingResources>("Extra Parts", DailyModType.Positive).Set("economyAmount", new GameBalance.GameEconomyAmount { Parts = 20 }),
                DailyMod<StartingResources>("Extra Food", DailyModType.Positive).Set("economyAmount", new GameBalance.GameEconomyAmount { Food = 5 }),
                DailyMod<ReduceStartingMaxHealth>("Frail Survivors", DailyModType.Negative),
                ProjectAsset<MoreSurvivorsMod>("More Survivors", m => m.Set("modType", DailyModType.Positive).Set("blacklist", new ScriptableObject[0])
                    .Set("generates", new ScriptableObject[0]).Set("id", "more_survivors").Set("name", "daily/more_survivors").Set("minExtraThings", 1).Set("maxExtraThings", 2))
            }));
        }

        private static T DailyMod<T>(string name, DailyModType type) where T : AbstractDailyGameModifier
        {
            return ProjectAsset<T>(name, m => m.Set("modType", type).Set("blacklist", new ScriptableObject[0]).Set("generates", new ScriptableObject[0])
                .Set("name", "daily/" + name.ToLowerInvariant().Replace(' ', '_')));
        }

        // The Main Menu's daily panel: its open button, the day's survivors, items, powers,
        // modifiers, boss and difficulty, the connection and version messages, the reconnect,
        // reroll and start buttons, and the day's leaderboard.
        static partial void MainMenuDaily(GameObject camera, RectTransform canvas)
        {
            var tween = ProjectAsset<PanelTweenSetting>("Panel Tween", t => t.ExpandingDuration = t.ShrinkingDuration = 0.2f);
            var root = UI("Daily Mode Panel", canvas, new Vector2(1600f, 900f));
            var main = UI("Main", root, new Vector2(1600f, 800f));
            var start = MenuButton(root, "Start Daily");
            start.gameObject.AddComponent<CanvasGroup>();
            start.gameObject.AddComponent<DailyModeStartButton>().Set("existingScoreTextObject", UI("Already Played", root, Vector2.one).gameObject);
            var reconnect = MenuButton(root, "Reconnect");
            var reconnector = reconnect.gameObject.AddComponent<ReconnectDailyButton>();
            reconnect.onClick.AddListener(reconnector.DoReconnect);
            var reroll = MenuButton(root, "Reroll");
            var rerollInput = UI("Reroll Seed", root, Vector2.one).gameObject.AddComponent<TMP_InputField>();
            reroll.gameObject.AddComponent<DailyModeRerollButton>().Set("displayField", UI("Reroll Text", reroll.transform, Vector2.one).gameObject.AddComponent<Text>())
                .Set("input", rerollInput).Set("alsoDestroy", new GameObject[0]);
            var cancel = MenuButton(root, "Close Daily");

            var boss = EngineLoop.NewPrefab("Daily Boss", typeof(SpriteRenderer), typeof(StupidEnemy));
            boss.GetComponent<StupidEnemy>().Set("typeStats", ProjectAsset<ZombieType>("Boss", z => z.Set("id", "boss").Set("icon", RunBlankSprite())));
            var panel = root.gameObject.AddComponent<DailyModePanel>();
            panel.Set("tweenSetting", tween).Set("canvasGroup", root.gameObject.AddComponent<CanvasGroup>()).Set("cancelButton", cancel)
                .Set("newRunButton", start.gameObject).Set("mainPanel", main.gameObject)
                .Set("connectingMessage", Text("Connecting", root)).Set("connectionErrorMessage", UI("Connection Error", root, Vector2.one).gameObject)
                .Set("versionErrorMessage", UI("Version Error", root, Vector2.one).gameObject).Set("ReconnectButton", reconnect.gameObject)
                .Set("persistency", RunPersistency())
                .Set("characterPrefab", DailyIcon<DailyModeIcon>("Daily Survivor")).Set("baseItemPrefab", DailyIcon<DailyModeIcon>("Daily Item"))
                .Set("powerPrefab", DailyIcon<DailyModeIcon>("Daily Power")).Set("modifierPrefab", DailyModifierIcon())
                .Set("characterContainer", UI("Survivors", main, Vector2.one)).Set("baseItemsContainer", UI("Items", main, Vector2.one))
                .Set("powersContainer", UI("Powers", main, Vector2.one)).Set("modifierContainer", UI("Modifiers", main, Vector2.one))
                .Set("bossReference", ProjectAsset<GenericSpawnEvent>("Daily Boss Event", e => e.Set("possibleSpawns", new[] { boss.transform })))
                .Set("bossField", UI("Boss", main, Vector2.one).gameObject.AddComponent<Image>())
                .Set("casseteField", UI("Cassette", main, Vector2.one).gameObject.AddComponent<Image>())
                .Set("difficultyStampField", UI("Difficulty Stamp", main, Vector2.one).gameObject.AddComponent<Image>());
            start.onClick.AddListener(panel.HandleConfirmButton);
            cancel.onClick.AddListener(panel.HandleCancelButton);
            MenuButton(UI("Daily", canvas, new Vector2(300f, 80f)), "Daily Challenge").onClick.AddListener(panel.OpenPanel);

            var board = Leaderboard(main, "Daily Leaderboard", LeaderboardUi.BoardType.AlwaysDaily, tween);
            var date = Text("Daily Date", board.transform).gameObject.AddComponent<DailyModeDateDisplay>();
            var navigation = board.gameObject.AddComponent<DailyModeLeaderboardNavigation>()
                .Set("nextButton", MenuButton(board.transform, "Next Day").gameObject)
                .Set("previousButton", MenuButton(board.transform, "Previous Day").gameObject)
                .Set("dateDisplay", date);
            board.transform.Find("Next Day").GetComponent<Button>().onClick.AddListener(navigation.HandleNextButton);
            board.transform.Find("Previous Day").GetComponent<Button>().onClick.AddListener(navigation.HandlePreviousButton);
        }

        // In the Game scene: the run modifiers of a daily run and their display. The daily
        // controller comes from the Main Menu; a Game scene loaded on its own has the blank one
        // its run made, given the daily's assets here.
        static partial void GameDaily(GameObject camera, RectTransform canvas)
        {
            var daily = DailyModeController.Instance;
            if (daily.DailyModifierList == null)
            {
                DailyModeFields(daily, Difficulties());
            }
            var display = UI("Daily Modifiers", canvas, new Vector2(400f, 100f));
            display.gameObject.AddComponent<CurrentDailyModsDisplay>().Set("container", UI("Modifiers", display, Vector2.one)).Set("prefab", DailyModifierIcon());
        }

        private static T DailyIcon<T>(string name) where T : DailyModeIcon
        {
            var root = EngineLoop.NewPrefab(name, typeof(RectTransform));
            Button("Button", root.transform);
            return root.AddComponent<T>().Set("imageField", UI("Image", root.transform, Vector2.one).gameObject.AddComponent<Image>());
        }

        private static DailyModeModifierDisplay DailyModifierIcon()
        {
            var icon = DailyIcon<DailyModeModifierDisplay>("Daily Modifier");
            return icon.Set("textField", Text("Name", icon.transform))
                .Set("iconField", UI("Mood", icon.transform, Vector2.one).gameObject.AddComponent<Image>())
                .Set("backgroundField", UI("Background", icon.transform, Vector2.one).gameObject.AddComponent<Image>())
                .Set("goodTextColor", Color.green).Set("neutralTextColor", Color.white).Set("badTextColor", Color.red);
        }
    }
}
