/*
 * Sets up the daily challenge. A lazily started DailySeedServer is the info provider, and
 * DailyModeFields fills a DailyModeController with filters, leader buffs, difficulties and the
 * modifier pool that DailyModifiers builds with its exclusions. On the Main Menu, MenuDailyMode
 * creates the controller and logs each received day, and MainMenuDaily builds the panel, preview
 * and leaderboard. In the Game scene, GameDaily reuses DailyModeController.Instance and fills it
 * when its modifier list is null, and DailyModifierTargets points scene-bound modifiers at scene
 * objects. Assets come from ProjectAsset by name, and helpers such as ItemBlacklist are called
 * several times.
 */
using System.Linq;
using Assets.Scripts.Daily;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Start
{
    public static partial class Scenes
    {
        /// <summary>
        /// Static backing field, so one server is shared by every caller for the life of the
        /// program.
        /// </summary>
        private static Servers.DailySeedServer dailySeedServer;

        // The stand-in daily-seed server, started once for the program on 127.0.0.1.
        public static Servers.DailySeedServer DailySeedServer
        {
            get
            {
                // The first read creates the server with argument 0 and starts it before
                // returning, so every later read, including the Url reads, gets the already
                // started instance.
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
            // DailyModeFields returns the controller it was given, so the new component can be
            // filled and kept in one expression.
            var daily = DailyModeFields(new GameObject("Daily Mode").AddComponent<DailyModeController>(), difficulties);
            // Each received day is logged with its start date as year-month-day, seed, modifier
            // ids joined by a comma and space, survivor count and difficulty id.
            daily.DailyInformationReceived += day => Debug.Log($"Daily challenge of {day.StartTime:yyyy-MM-dd} from {DailySeedServer.Url}: seed {day.seed}, "
                + $"modifiers {string.Join(", ", day.DailyModifiers.Select(m => m.Id))}, {day.StartSkins.Length} survivors, difficulty {day.difficulty.DifficultyId}");
        }

        private static DailyModeController DailyModeFields(DailyModeController daily, DifficultyList difficulties)
        {
            // Range(1, 4) yields tiers 1 to 4. Each tier holds one LeaderBuffBoostEffect with no
            // buffs; tier 3, for example, becomes asset "Leader Buff 3" with description
            // "leader_buff_3".
            var boosts = Enumerable.Range(1, 4).Select(tier => new LeaderBuffTier
            {
                availableLeaderBuffs = new AbstractCharacterBoostEffect[]
                {
                    ProjectAsset<LeaderBuffBoostEffect>("Leader Buff " + tier, b => b.Set("buffs", new BuffDefinition[0]).Set("description", "leader_buff_" + tier))
                }
            }).ToArray();
            // Both the provider and its switch point at the same server Url. itemList and
            // itemBlacklist both come from ItemBlacklist(), and powerList and powerBlacklist from
            // PowerBlacklist().
            return daily.Set("clientVersionCode", 1)
                .Set("dailyInfoProvider", DailySeedServer.Url)
                .Set("dailyInfoProviderSwitch", DailySeedServer.Url)
                .Set("itemList", ItemBlacklist())
                .Set("powerList", PowerBlacklist())
                .Set("dailyModifierList", DailyModifiers())
                .Set("signatureFilters", new RunSpecializationSignatureFilter[0])
                .Set("skinList", SurvivorWhitelist())
                .Set("tieredLeaderBoosts", boosts)
                .Set("difficultyList", difficulties)
                .Set("unlockedFilters", new ScriptableObject[] { UnlockedWeaponTypes() })
                .Set("itemBlacklist", ItemBlacklist())
                .Set("powerBlacklist", PowerBlacklist())
                .Set("skinBlacklist", SkinBlacklist())
                .Set("rarityFiltersToReset", LootWeaponRarities())
                .Set("connectionTimeout", new TimeoutTimer());
        }

        // What a day draws its items, powers and survivors from: blacklists that are on in a daily,
        // and the survivors' whitelist a modifier may turn on.
        private static BlackListFilter ItemBlacklist()
        {
            // Each blacklist's input is the full list it filters: base items here, special powers
            // and the run's skins in the next two.
            return ProjectAsset<BlackListFilter>("Item Blacklist", f => f.Set("input", BaseItems()));
        }

        private static BlackListFilter PowerBlacklist()
        {
            return ProjectAsset<BlackListFilter>("Power Blacklist", f => f.Set("input", SpecialPowers()));
        }

        private static BlackListFilter SkinBlacklist()
        {
            return ProjectAsset<BlackListFilter>("Skin Blacklist", f => f.Set("input", RunPersistency().Skins));
        }

        private static MapObjectCreation.WhiteListFilter SurvivorWhitelist()
        {
            // The whitelist's input is the skin blacklist itself, so the survivor filters are
            // chained rather than both reading the skin list.
            return ProjectAsset<MapObjectCreation.WhiteListFilter>("Survivor Whitelist", w => w.Set("input", SkinBlacklist()));
        }

        private static WeaponRarityFilter[] LootWeaponRarities()
        {
            // Cast requires every loot weapon list to be a WeaponRarityFilter; any other element
            // would throw InvalidCastException when ToArray enumerates.
            return LootWeaponLists().Cast<WeaponRarityFilter>().ToArray();
        }

        // The daily modifiers: a day draws three (and what they generate) from this pool. Those
        // that act on the Game scene's own objects get them in DailyModifierTargets.
        private static DailyModifierLookup DailyModifiers()
        {
            return ProjectAsset<DailyModifierLookup>("Daily Modifiers", l =>
            {
                // types feeds the shotgun-only spec below, and mods wraps every weapon mod factory
                // so one array serves as both the ranged and melee pools.
                var types = WeaponTypes().Objects<WeaponTypeSpecification>();
                var mods = ProjectAsset<WeaponModList>("Weapon Mods").Objects<AbstractWeaponModFactory>()
                    .Select(f => new WeaponModifierDefinition { modFactory = f }).ToArray();
                var bomb = EngineLoop.NewPrefab("Heavy Airstrike Bomb", typeof(SpriteRenderer), typeof(Airstrike));
                // GetMask returns an int bitmask, which is cast to LayerMask so the field gets its
                // declared type.
                bomb.GetComponent<Airstrike>().Set("targetLayer", (LayerMask)LayerMask.GetMask("EnemyUnit")).Set("explosionSound", Sound("Explosion"));
                var nuke = EngineLoop.NewPrefab("Death Nuke", typeof(Animator), typeof(Nuke));
                // The nuke drives its own Animator, and its typesToKill array is empty.
                nuke.GetComponent<Nuke>().Set("nukeAnimator", nuke.GetComponent<Animator>()).Set("skipSound", true)
                    .Set("ExplosionSound", Sound("Nuke")).Set("warningSound", Sound("Nuke Warning")).Set("typesToKill", new ZombieType[0]);
                // Both text keys are built from key, e.g. "shotguns_only" gives
                // "daily/shotguns_only" and "daily/shotguns_only_description". A null rarity is
                // passed for the shotgun spec, and an empty weapon list with Uncommon for the
                // other.
                WeaponTypeMod.WeaponTypeModSpec Spec(string key, WeaponInformation[] weapons, Rarity rarity) => new WeaponTypeMod.WeaponTypeModSpec
                {
                    availableWeapons = weapons, orRarity = rarity, blacklistForRarity = new WeaponInformation[0],
                    nameOverride = "daily/" + key, descriptionOverride = "daily/" + key + "_description"
                };
                // Generation modifiers come from DailyGenMod and run modifiers from DailyMod; the
                // false third argument turns off needsReset. Amounts and their description values
                // are set in pairs so the text matches the effect, e.g. Parts 20 with
                // descriptionAmount 20. Filters such as PowerBlacklist, SkinBlacklist and
                // WeaponWhitelist are passed in so a modifier can act on the day's draw. The
                // Weapon Type spec needs an asset named Shotgun among the weapon types, or First
                // throws.
                l.Set("objects", new ScriptableObject[]
                {
                    DailyMod<StartingResources>("Extra Parts", DailyModType.Positive, false).Set("economyAmount", new GameBalance.GameEconomyAmount { Parts = 20 }).Set("descriptionAmount", 20),
                    DailyMod<StartingResources>("Extra Food", DailyModType.Positive, false).Set("economyAmount", new GameBalance.GameEconomyAmount { Food = 5 }).Set("descriptionAmount", 5),
                    DailyMod<ReduceStartingMaxHealth>("Frail Survivors", DailyModType.Negative, false),
                    DailyGenMod<MoreSurvivorsMod>("More Survivors", DailyModType.Positive).Set("minExtraThings", 1).Set("maxExtraThings", 2),
                    DailyGenMod<ExtraStartingItemDailyMod>("Extra Items", DailyModType.Positive).Set("minExtraThings", 1).Set("maxExtraThings", 2),
                    DailyGenMod<ExtraStartingPowerDailyMod>("Extra Powers", DailyModType.Positive).Set("minExtraThings", 1).Set("maxExtraThings", 1),
                    DailyGenMod<MoreModsMod>("More Modifiers", DailyModType.Neutral).Set("numOfModsToAdd", 2),
                    DailyMod<AllHousesLootableDailyMod>("All Houses Lootable", DailyModType.Positive),
                    DailyMod<ChaoticInventoryMod>("Chaotic Inventory", DailyModType.Neutral).Set("itemInventory", BaseItemInventory()).Set("itemList", BaseItems())
                        .Set("powerInventory", PowerInventory()).Set("powerList", SpecialPowers()).Set("weaponInventory", WeaponInventory()).Set("weaponList", WeaponTypes())
                        .Set("baseItemSlotManager", BaseItemSlots()).Set("ignoredRarity", WeaponRarity("Custom")),
                    DailyMod<DailyWeaponRarityAdjusterMod>("Better Weapons", DailyModType.Positive).Set("shouldIncrease", true).Set("weaponInventory", WeaponInventory())
                        .Set("weaponLookup", WeaponTypes()).Set("validRarities", new[] { WeaponRarity("Common"), WeaponRarity("Uncommon"), WeaponRarity("Rare") }),
                    DailyMod<DogsAtNightMod>("Dogs At Night", DailyModType.Negative),
                    DailyMod<FastFinalWaveMod>("Fast Final Wave", DailyModType.Neutral).Set("mapPieceManager", ProjectAsset<MapPieceManager>("Map Pieces")),
                    DailyMod<FeedingWithScrapDailyMod>("Feeding With Scrap", DailyModType.Neutral).Set("startingScrap", 30).Set("feedingCost", 5)
                        .Set("levelupFlatCost", 10).Set("levelupScalingCost", 5),
                    DailyMod<Assets.Scripts.Daily.Modifiers.GlobalDamageMultiplier>("Double Damage", DailyModType.Neutral).Set("multiplier", 2f),
                    DailyMod<HealingRequiresApplesDailyMod>("Healing Requires Apples", DailyModType.Negative).Set("healAmountMultiplier", 3f)
                        .Set("powerBlacklist", PowerBlacklist()).Set("powersToBlacklist", new[] { Power("heal") }),
                    DailyMod<IncreasedFeedingRequirementDailyMod>("Hungry Survivors", DailyModType.Negative).Set("foodCost", 2),
                    DailyMod<IncreasedRareMissionsMod>("Rare Missions", DailyModType.Positive).Set("increase", 1f),
                    DailyMod<IncreasedWeaponModsMod>("More Weapon Mods", DailyModType.Positive).Set("weaponInventory", WeaponInventory()).Set("increase", 1),
                    DailyMod<ItemInventoryUpgradeDailyMod>("Upgraded Items", DailyModType.Positive).Set("inventory", BaseItemInventory()),
                    DailyMod<PowerInventoryUpgradeDailyMod>("Upgraded Powers", DailyModType.Positive).Set("inventory", PowerInventory()),
                    DailyMod<LevelUpSurvivorsDaildMod>("Daily Level Ups", DailyModType.Positive),
                    DailyMod<NukeOnDeath>("Nuke On Death", DailyModType.Positive).Set("nukePrefab", nuke.GetComponent<Nuke>()),
                    DailyMod<OnlyOneSurvivorType>("One Survivor Type", DailyModType.Neutral).Set("whitelists", new[] { SurvivorWhitelist() })
                        .Set("blacklistSurvivor", new CharacterSkinDefinition[0]).Set("survivorList", RunPersistency().Skins),
                    DailyMod<PreBuiltRooms>("Prebuilt Rooms", DailyModType.Positive).Set("amountOfPrebuiltRooms", 2).Set("blacklistedRooms", new RoomDefinition[0]),
                    DailyMod<ReduceItemSlotsDailyMod>("Fewer Item Slots", DailyModType.Negative).Set("newAmount", 1).Set("slotManager", BaseItemSlots()),
                    DailyMod<ReducePowerSlotsDailyMod>("Fewer Power Slots", DailyModType.Negative).Set("newAmount", 1)
                        .Set("itemFilter", ItemBlacklist()).Set("itemsToBlacklist", new BaseItemDefinition[0])
                        .Set("powersFilter", PowerBlacklist()).Set("powersToBlacklist", new SpecialPowerDefinition[0]),
                    DailyMod<ReloadingCostsScrapDailyMod>("Reloading Costs Scrap", DailyModType.Negative).Set("startingScrap", 20).Set("scrapCost", 1),
                    DailyMod<ReplaceAirstrikeDailyMod>("Heavy Airstrike", DailyModType.Positive).Set("newAirstrikePrefab", bomb),
                    DailyMod<ScrapOnlyAtEndOfDay>("Scrap Only At End Of Day", DailyModType.Negative).Set("baseScrapAmount", 10),
                    DailyMod<SurpriseAirdrop>("Surprise Airdrop", DailyModType.Positive, false).Set("airdrop", LootCratePrefab().gameObject).Set("dayIntervall", 2),
                    DailyMod<SurvivorChainDeath>("Chain Death", DailyModType.Negative, false).Set("skinFilter", SkinBlacklist())
                        .Set("skinsToBlacklist", new CharacterSkinDefinition[0]),
                    DailyMod<ThornyScrapMod>("Thorny Scrap", DailyModType.Negative).Set("thornyPrefab", LootPickups().Parts),
                    DailyMod<ThreatEveryDay>("Threat Every Day", DailyModType.Negative, false).Set("threatValueIncrease", 1),
                    DailyMod<ThreatOnNightfall>("Threat At Nightfall", DailyModType.Negative, false).Set("amount", 1),
                    DailyMod<ThreeMusketeersMod>("Three Musketeers", DailyModType.Neutral).Set("whiteListFilter", WeaponWhitelist()).Set("weaponInventory", WeaponInventory()),
                    DailyMod<WeaponModPoolModifier>("Weapon Mod Pool", DailyModType.Neutral).Set("rangedModDefinitions", mods).Set("meleeModDefinitions", mods)
                        .Set("weaponInventory", WeaponInventory()).Set("targetRarity", WeaponRarity("Uncommon")),
                    DailyMod<WeaponTypeMod>("Weapon Type", DailyModType.Neutral).Set("weaponTypeList", WeaponTypes()).Set("whiteListFilter", WeaponWhitelist())
                        .Set("modSpecs", new[] { Spec("shotguns_only", new[] { types.First(t => t.name == "Shotgun").WeaponInformation }, null), Spec("uncommon_weapons_only", new WeaponInformation[0], WeaponRarity("Uncommon")) })
                        .Set("startingRarity", WeaponRarity("Uncommon")).Set("rarityFilterToIgnore", LootWeaponRarities())
                });
                // Modifiers that drive the same whitelist, survivor count or food need are not drawn together.
                ScriptableObject Mod(string name) => l.Objects<ScriptableObject>().First(m => m.name == name);
                // Mod finds a pooled modifier by its asset name and throws if none matches. These
                // calls replace the empty blacklist that DailyMod gave each modifier. Exclusions
                // are set on one side only: Feeding With Scrap lists Hungry Survivors, but Hungry
                // Survivors lists nothing.
                Mod("Three Musketeers").Set("blacklist", new[] { Mod("Weapon Type"), Mod("More Survivors") });
                Mod("Feeding With Scrap").Set("blacklist", new[] { Mod("Hungry Survivors") });
                Mod("Healing Requires Apples").Set("blacklist", new[] { Mod("Hungry Survivors"), Mod("Feeding With Scrap") });
            });
        }

        // A modifier that acts in the run; one whose reset needs it to have run first is not reset.
        private static T DailyMod<T>(string name, DailyModType type, bool needsReset = true) where T : AbstractDailyGameModifier
        {
            // Lowercases the name and turns spaces into underscores; "Chain Death" gives
            // "daily/chain_death" and "daily/chain_death_description". Only spaces are replaced.
            var key = "daily/" + name.ToLowerInvariant().Replace(' ', '_');
            // blacklist and generates start empty, and needsReset defaults to true unless a caller
            // passes false.
            return ProjectAsset<T>(name).Set("modType", type).Set("blacklist", new ScriptableObject[0]).Set("generates", new ScriptableObject[0])
                .Set("name", key).Set("description", key + "_description").Set("needsReset", needsReset);
        }

        // A modifier that changes the day as it is drawn.
        private static T DailyGenMod<T>(string name, DailyModType type) where T : AbstractDailyGenModifier
        {
            // Uses the same key scheme as DailyMod, but also writes the key to id and has no
            // needsReset.
            var key = "daily/" + name.ToLowerInvariant().Replace(' ', '_');
            return ProjectAsset<T>(name).Set("modType", type).Set("blacklist", new ScriptableObject[0]).Set("generates", new ScriptableObject[0])
                .Set("id", key).Set("name", key).Set("description", key + "_description");
        }

        // The squad's level-up mission, pointless on a day that levels everyone after each wave.
        private static NotAvailableForDailyMod NotWithDailyLevelUps()
        {
            // The pool is built first and its result discarded, so Daily Level Ups is configured
            // before the asset is fetched by that name.
            DailyModifiers();
            return ProjectAsset<NotAvailableForDailyMod>("Not With Daily Level Ups", c => c.Set("dailyMod", ProjectAsset<LevelUpSurvivorsDaildMod>("Daily Level Ups")));
        }

        // The loot weapons a daily may narrow down to some types (off unless a modifier turns it on).
        public static MapObjectCreation.WhiteListFilter WeaponWhitelist()
        {
            // The input is the unlocked weapon types filter, which DailyModeFields also lists
            // under unlockedFilters.
            return ProjectAsset<MapObjectCreation.WhiteListFilter>("Weapon Whitelist", w => w.Set("input", UnlockedWeaponTypes()));
        }

        // The day's modifiers that act on the Game scene's own objects: the workshop's found tool
        // and the basic airstrike's bomb.
        private static void DailyModifierTargets()
        {
            // The badge is found including inactive objects and its ratable field is read by name;
            // the UsableManager search has no true argument, so it only finds an active one. The
            // airstrike usable is cast to Component to reach its AirstrikeLauncher.
            var ratable = Fields.Get(Object.FindObjectOfType<WorkshopNewBadge>(true), "ratable");
            var airstrike = ((Component)Object.FindObjectOfType<UsableManager>().AirstrikeUsable).GetComponent<AirstrikeLauncher>();
            // Walks the whole pool. Only PreBuiltRooms and ThreeMusketeersMod get the workshop's
            // ratable, and only ReplaceAirstrikeDailyMod gets the scene's current airstrike prefab
            // as the one to replace.
            foreach (var mod in DailyModifiers().Objects<ScriptableObject>())
            {
                if (mod is PreBuiltRooms || mod is ThreeMusketeersMod)
                {
                    mod.Set("foundToolRatable", ratable);
                }
                if (mod is ReplaceAirstrikeDailyMod)
                {
                    mod.Set("airstrikeToReplace", airstrike.AirstrikePrefab);
                }
            }
        }

        // The Main Menu's daily panel: its open button, the day's survivors, items, powers,
        // modifiers, boss and difficulty, the connection and version messages, the reconnect,
        // reroll and start buttons, and the day's leaderboard.
        static partial void MainMenuDaily(GameObject camera, RectTransform canvas)
        {
            // The chained assignment sets both the expanding and shrinking durations to 0.2
            // seconds.
            var tween = ProjectAsset<PanelTweenSetting>("Panel Tween", t => t.ExpandingDuration = t.ShrinkingDuration = 0.2f);
            var root = UI("Daily Mode Panel", canvas, new Vector2(1600f, 900f));
            var main = UI("Main", root, new Vector2(1600f, 800f));
            var start = MenuButton(root, "Start Daily");
            start.gameObject.AddComponent<CanvasGroup>();
            // The Already Played object is a 1 by 1 element under the panel root, handed to the
            // start button as its existing-score text.
            start.gameObject.AddComponent<DailyModeStartButton>().Set("existingScoreTextObject", UI("Already Played", root, Vector2.one).gameObject);
            var reconnect = MenuButton(root, "Reconnect");
            var reconnector = reconnect.gameObject.AddComponent<ReconnectDailyButton>();
            reconnect.onClick.AddListener(reconnector.DoReconnect);
            var reroll = MenuButton(root, "Reroll");
            // The reroll button reads its seed from this input field and shows its text in a Text
            // child.
            var rerollInput = UI("Reroll Seed", root, Vector2.one).gameObject.AddComponent<TMP_InputField>();
            reroll.gameObject.AddComponent<DailyModeRerollButton>().Set("displayField", UI("Reroll Text", reroll.transform, Vector2.one).gameObject.AddComponent<Text>())
                .Set("input", rerollInput).Set("alsoDestroy", new GameObject[0]);
            var cancel = MenuButton(root, "Close Daily");

            // The boss prefab's type has id "boss", and this prefab is the only possible spawn of
            // the Daily Boss Event given to the panel as bossReference.
            var boss = EngineLoop.NewPrefab("Daily Boss", typeof(SpriteRenderer), typeof(StupidEnemy));
            boss.GetComponent<StupidEnemy>().Set("typeStats", ProjectAsset<ZombieType>("Boss", z => z.Set("id", "boss").Set("icon", RunBlankSprite())));
            var panel = root.gameObject.AddComponent<DailyModePanel>();
            // The panel's cancelButton is Close Daily and its newRunButton is Start Daily. Its
            // icon prefabs all come from DailyIcon, and the four containers are children of main
            // named Survivors, Items, Powers and Modifiers.
            panel.Set("tweenSetting", tween).Set("canvasGroup", root.gameObject.AddComponent<CanvasGroup>()).Set("cancelButton", cancel)
                .Set("newRunButton", start.gameObject).Set("mainPanel", main.gameObject)
                .Set("connectingMessage", Text("Connecting", root)).Set("connectionErrorMessage", UI("Connection Error", root, Vector2.one).gameObject)
                .Set("versionErrorMessage", UI("Version Error", root, Vector2.one).gameObject).Set("ReconnectButton", reconnect.gameObject)
                .Set("persistency", RunPersistency())
                .Set("characterPrefab", DailyIcon<DailyModeIcon>("Daily Survivor")).Set("baseItemPrefab", DailyItemIcon())
                .Set("powerPrefab", DailyIcon<DailyModeIcon>("Daily Power")).Set("modifierPrefab", DailyModifierIcon())
                .Set("characterContainer", UI("Survivors", main, Vector2.one)).Set("baseItemsContainer", UI("Items", main, Vector2.one))
                .Set("powersContainer", UI("Powers", main, Vector2.one)).Set("modifierContainer", UI("Modifiers", main, Vector2.one))
                .Set("bossReference", ProjectAsset<GenericSpawnEvent>("Daily Boss Event", e => e.Set("possibleSpawns", new[] { boss.transform })))
                .Set("bossField", UI("Boss", main, Vector2.one).gameObject.AddComponent<Image>())
                .Set("casseteField", UI("Cassette", main, Vector2.one).gameObject.AddComponent<Image>())
                .Set("difficultyStampField", UI("Difficulty Stamp", main, Vector2.one).gameObject.AddComponent<Image>());
            // Start Daily confirms and Close Daily cancels through the panel; the Daily Challenge
            // button, under its own Daily holder on the canvas, opens it.
            start.onClick.AddListener(panel.HandleConfirmButton);
            cancel.onClick.AddListener(panel.HandleCancelButton);
            var open = MenuButton(UI("Daily", canvas, new Vector2(300f, 80f)), "Daily Challenge");
            open.onClick.AddListener(panel.OpenPanel);
            UI("New Badge", open.transform, new Vector2(24f, 24f)).gameObject.AddComponent<DailyModeNewNotification>();

            var day = UI("Day", main, Vector2.one);
            day.gameObject.AddComponent<TextMeshProUGUI>();
            // The Day object carries a TextMeshProUGUI next to the split date display, whose date,
            // month and year fields are Text children.
            day.gameObject.AddComponent<DailyModeSplitDateDisplay>().Set("dateField", Text("Date", day)).Set("monthField", Text("Month", day)).Set("yearField", Text("Year", day));
            // The remaining time is built from the panel and the localization key in baseString.
            Text("Time Remaining", main).gameObject.AddComponent<DailyTimeRemainingDisplay>().Set("panel", panel).Set("baseString", "interface/daily_time_remaining");
            var preview = MenuButton(root, "Preview");
            var endPreview = MenuButton(root, "End Preview");
            // End Preview starts hidden; the navigator gets preview as its open button and
            // endPreview as its cancel button, and reselects preview on close.
            endPreview.gameObject.SetActive(false);
            main.gameObject.AddComponent<PS.Input.ScrollWithUserInput>().Set("content", main);
            // navigationContainers are looked up by child name under main, so these four names
            // must match the containers created for the panel above. Only Modifiers navigates
            // vertically.
            var navigator = preview.gameObject.AddComponent<DailyModePreviewNavigator>().Set("autoScroller", main.GetComponent<PS.Input.ScrollWithUserInput>())
                .Set("dailyModeCancelButton", cancel.gameObject).Set("myOpenButtonButton", preview.gameObject).Set("myCancelButton", endPreview.gameObject)
                .Set("selectOnClose", preview).Set("navigationContainers", new[] { "Survivors", "Items", "Powers", "Modifiers" }
                    .Select(c => new DailyModePreviewNavigator.NavigationContainer { Container = main.Find(c), vertical = c == "Modifiers" }).ToArray());
            preview.onClick.AddListener(navigator.StartPreview);
            endPreview.onClick.AddListener(navigator.EndPreview);

            // The leaderboard is fixed to the daily board type and shares the panel's tween asset.
            var board = Leaderboard(main, "Daily Leaderboard", LeaderboardUi.BoardType.AlwaysDaily, tween);
            var date = Text("Daily Date", board.transform).gameObject.AddComponent<DailyModeDateDisplay>();
            var navigation = board.gameObject.AddComponent<DailyModeLeaderboardNavigation>()
                .Set("nextButton", MenuButton(board.transform, "Next Day").gameObject)
                .Set("previousButton", MenuButton(board.transform, "Previous Day").gameObject)
                .Set("dateDisplay", date);
            // The Next Day and Previous Day lookups depend on MenuButton placing objects with
            // those names directly under the board.
            board.transform.Find("Next Day").GetComponent<Button>().onClick.AddListener(navigation.HandleNextButton);
            board.transform.Find("Previous Day").GetComponent<Button>().onClick.AddListener(navigation.HandlePreviousButton);
        }

        // In the Game scene: the run modifiers of a daily run, the squad level-up they may turn on,
        // and their display (shown in a daily only). The daily
        // controller comes from the Main Menu; a Game scene loaded on its own has the blank one
        // its run made, given the daily's assets here.
        static partial void GameDaily(GameObject camera, RectTransform canvas)
        {
            // A null DailyModifierList shows that the controller was never filled, so
            // DailyModeFields gives it the daily's assets along with Difficulties().
            var daily = DailyModeController.Instance;
            if (daily.DailyModifierList == null)
            {
                DailyModeFields(daily, Difficulties());
            }
            // The squad level-up object is created in every Game scene.
            new GameObject("Squad Level Up").AddComponent<IncreaseLevelOnWaveWon>();
            var display = UI("Daily Modifiers", canvas, new Vector2(400f, 100f));
            display.gameObject.AddComponent<HideIfDailyMode>().Set("inverse", true);
            // The in-game display uses the same DailyModifierIcon prefab as the menu panel.
            display.gameObject.AddComponent<CurrentDailyModsDisplay>().Set("container", UI("Modifiers", display, Vector2.one)).Set("prefab", DailyModifierIcon());
        }

        private static T DailyIcon<T>(string name) where T : DailyModeIcon
        {
            // Every icon is a prefab whose root has a RectTransform, a Button child and an Image
            // child; T is added to the root, so the modifier display shares this layout.
            var root = EngineLoop.NewPrefab(name, typeof(RectTransform));
            Button("Button", root.transform);
            return root.AddComponent<T>().Set("imageField", UI("Image", root.transform, Vector2.one).gameObject.AddComponent<Image>());
        }

        private static DailyModeIcon DailyItemIcon()
        {
            // The item icon is the plain icon plus DailyPanelItemRepresentation on the same
            // object.
            var icon = DailyIcon<DailyModeIcon>("Daily Item");
            icon.gameObject.AddComponent<DailyPanelItemRepresentation>();
            return icon;
        }

        private static DailyModeModifierDisplay DailyModifierIcon()
        {
            var icon = DailyIcon<DailyModeModifierDisplay>("Daily Modifier");
            // Name text, mood icon and background are children of the icon, and text colours are
            // set for good, neutral and bad modifiers.
            return icon.Set("textField", Text("Name", icon.transform))
                .Set("iconField", UI("Mood", icon.transform, Vector2.one).gameObject.AddComponent<Image>())
                .Set("backgroundField", UI("Background", icon.transform, Vector2.one).gameObject.AddComponent<Image>())
                .Set("goodTextColor", Color.green).Set("neutralTextColor", Color.white).Set("badTextColor", Color.red);
        }
    }
}
