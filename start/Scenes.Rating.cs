/*
 * Builds the run's rating and its end-of-run recap in code. RunRater puts the rated stats into one
 * ratable list and keeps the difficulty bonus apart in a multiplier list. RunRecap hands that
 * rater, the shared day tracking asset and a tree of prefabs to the recap panel. Each prefab
 * builder makes its root with EngineLoop.NewPrefab, adds one component, and fills that component's
 * fields through chained Set calls that name each field. DayCard pulls in the mission card,
 * survivor and found item prefabs, so the whole prefab tree is built whenever RunRecap runs.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Start
{
    // The run recap and rating: the run's rated stats with the difficulty bonus, the day history
    // kept with the run, and the panel shown when the run ends, with its way back to the menu.
    public static partial class Scenes
    {
        // The objectives completed in the run: rated, and read by the training ground.
        private static CompleteSingleObjectiveRatable CompletedObjectives()
        {
            // The asset is fetched by name through ProjectAsset, so the rater and the training
            // ground get the asset of that name. Each completed objective is worth 25 points.
            return ProjectAsset<CompleteSingleObjectiveRatable>("Completed Objectives", r => r.Set("nameKey", "rating/objectives").Set("pointsPerObjective", 25));
        }

        /// <summary>
        /// Builds a new rater on every call. Every rated stat is a fresh instance, except the
        /// completed objectives asset, which is shared by name, and the tool rating, which comes
        /// from FoundOneTool.
        /// </summary>
        private static RunRater RunRater()
        {
            // The win rating is kept in a variable because the days rating below takes this same
            // instance as its iswon field, so both entries refer to one object.
            var win = ScriptableObject.CreateInstance<WinRatingPoints>().Set("nameKey", "rating/win").Set("pointsForWin", 1000);
            // Parts score 5 points per 10 found and items 20 points per 5 found, counted across
            // the weapon, power and base item inventories. Bosses count only kills of the Boss
            // rarity, at 200 points each.
            var ratables = new ScriptableObject[]
            {
                win,
                ScriptableObject.CreateInstance<SurvivedDaysRatingPoints>().Set("nameKey", "rating/days").Set("pointsPerDay", 100).Set("iswon", win),
                ScriptableObject.CreateInstance<NightSurvivalRating>().Set("nameKey", "rating/nights").Set("ratingInterval", 1).Set("pointsPerInterval", 50f),
                ScriptableObject.CreateInstance<FoundPartsRatingPoints>().Set("nameKey", "rating/parts").Set("interval", 10).Set("perIntervalPoints", 5),
                ScriptableObject.CreateInstance<KillRatingPoints>().Set("nameKey", "rating/bosses").Set("ratingInterval", 1).Set("pointsPerInterval", 200f)
                    .Set("raritiesToCount", new[] { ProjectAsset<Rarity>("Boss") }).Set("persistencyId", "boss"),
                FoundOneTool(),
                ScriptableObject.CreateInstance<NegativeModifierRunRating>().Set("nameKey", "rating/challenges").Set("filteredBuffList", ChallengeModifiers()),
                CompletedObjectives(),
                ScriptableObject.CreateInstance<CompletedAllObjectivesRunRating>().Set("nameKey", "rating/objective_days").Set("pointsPerCompletedDay", 100),
                ScriptableObject.CreateInstance<FoundItemRatingPoints>().Set("nameKey", "rating/items").Set("countInterval", 5).Set("pointsPerInterval", 20)
                    .Set("inventoriesToTrack", new[] { WeaponInventory(), PowerInventory(), BaseItemInventory() }).Set("persistencyId", "all"),
                ScriptableObject.CreateInstance<OpenedCratesRatingPoints>().Set("nameKey", "rating/crates").Set("pointsPerCrate", 50),
                ScriptableObject.CreateInstance<RepairedWeaponsRatingPoints>().Set("nameKey", "rating/repairs").Set("weaponInventory", WeaponInventory()).Set("pointsPerWeapon", 20),
                ScriptableObject.CreateInstance<RocketWinRating>().Set("nameKey", "rating/rocket").Set("pointsForWin", 2000),
                ScriptableObject.CreateInstance<SecretHouseRatable>().Set("nameKey", "rating/secrets").Set("ratingInterval", 1).Set("pointsPerInterval", 100f),
                ScriptableObject.CreateInstance<TutorialCompleteRatable>().Set("nameKey", "rating/tutorial").Set("pointsForComplete", 500),
            };
            // Each difficulty's bonus comes from its position in the Difficulties list: index 0
            // gets 0, index 1 gets 0.5 and index 2 gets 1.0, so the bonus rises by half per step.
            // The row name is rating/difficulty_ followed by the difficulty's id.
            var bonus = Difficulties().Objects<Difficulty>().Select((d, i) => new DifficultyToMutliplierMapping { diff = d, bonusMultiplier = i * 0.5f, nameOverride = "rating/difficulty_" + d.DifficultyId });
            // The Select above is lazy, and ToArray runs it once here. The difficulty rating goes
            // into the rater's multiplier list, apart from the ratable entries.
            var difficulty = ScriptableObject.CreateInstance<DifficultyRating>().Set("nameKey", "rating/difficulty").Set("_difficultyToMutliplier", bonus.ToArray());
            return ScriptableObject.CreateInstance<RunRater>()
                .Set("multiplierList", RunDatabase<RunMultiplierList>(difficulty))
                .Set("ratableList", RunDatabase<RunRatableList>(ratables));
        }

        // The history of the run's days, kept in the save with the run.
        private static DayTrackingPersistency DayTracking(RunPersistencyManager persistency, MissionSelectionManager missions)
        {
            SaveGame();
            // The asset is fetched by name through MenuAsset, and this scene's mission manager is
            // set on it on every call.
            return MenuAsset<DayTrackingPersistency>("Day Tracking").Set("missionManager", missions);
        }

        // The Game scene's side: the run's day history and rating stats saved with the run, the day
        // tracker, the experience the run earns, and the recap shown when the run ends.
        private static void RunRecap(RectTransform canvas, MissionSelectionManager missions, RunPersistencyManager runPersistency, SaveGameManager saves, RunRater rater, Inventory weapons)
        {
            // One day tracking asset is shared by the tracker and the recap panel.
            var dayTracking = DayTracking(runPersistency, missions);
            // The tracker gets two new, empty inventories for items and powers, but the run's
            // shared weapons inventory. It skips the pistol, which RunSquad gives as the only
            // starting weapon.
            new GameObject("Day Tracker").AddComponent<DayTracker>()
                .Set("itemInventory", ScriptableObject.CreateInstance<Inventory>()).Set("powerInventory", ScriptableObject.CreateInstance<Inventory>())
                .Set("weaponInventory", weapons).Set("weaponsToIgnore", new[] { Pistol() })
                .Set("missionManager", missions).Set("trackingPersistency", dayTracking);

            // The recap and its content cover 1920 by 1080. The ratings column is 800 by 800, and
            // the day cards sit in a 1000 by 800 list.
            var recap = UI("Run Recap", canvas, new Vector2(1920f, 1080f));
            var content = UI("Recap Content", recap, new Vector2(1920f, 1080f));
            var ratings = UI("Ratings", content, new Vector2(800f, 800f));
            // The kill dash is a detached prefab, not a canvas child. Its Image is what
            // KillsToDashes receives as its prefab.
            var dash = (RectTransform)EngineLoop.NewPrefab("Kill Dash", typeof(RectTransform), typeof(Image)).transform;
            var kills = UI("Kill Dashes", content, new Vector2(400f, 60f));
            var daysView = UI("Days View", content, new Vector2(1000f, 800f));
            var days = UI("Days", daysView, new Vector2(1000f, 800f));
            // Days is the ScrollRect's content inside Days View, and AutoScroll drives that same
            // ScrollRect at speed 0.5.
            var scroll = daysView.gameObject.AddComponent<ScrollRect>();
            scroll.content = days;
            daysView.gameObject.AddComponent<AutoScroll>().Set("scroll", scroll).Set("speed", 0.5f);
            var back = MenuButton(content, "Back To Menu");
            // The BackToMenuButton is added to the button's own object, and its OnPressed is
            // hooked to the click.
            back.onClick.AddListener(back.gameObject.AddComponent<BackToMenuButton>().OnPressed);
            // The rating row prefab has no parent, while the final score row is built inside the
            // content. Each of the five kill dash sprites is a separate blank sprite.
            recap.gameObject.AddComponent<RunRecapPanel>()
                .Set("runRater", rater).Set("dayTracking", dayTracking).Set("experienceRewarder", RunExperience(saves, rater))
                .Set("content", content.gameObject)
                .Set("ratingPrefab", RatingRow("Rating Row", null)).Set("ratingContainer", ratings)
                .Set("finalScoreText", RatingRow("Final Score", content))
                .Set("daySummaryPrefab", DayCard()).Set("daySummaryContainer", days)
                .Set("killDashes", kills.gameObject.AddComponent<KillsToDashes>().Set("prefab", dash.GetComponent<Image>()).Set("target", kills)
                    .Set("s1", RunBlankSprite()).Set("s2", RunBlankSprite()).Set("s3", RunBlankSprite()).Set("s4", RunBlankSprite()).Set("s5", RunBlankSprite()));
        }

        // A score row: the stat's name and its points rolling up. Without a parent it is a prefab.
        private static RatingText RatingRow(string name, Transform parent)
        {
            // With no parent the root is a detached prefab; with a parent it is a UI child of zero
            // size. Either way the next line sets its size to 800 by 60.
            var root = parent == null ? (RectTransform)EngineLoop.NewPrefab(name, typeof(RectTransform)).transform : UI(name, parent, Vector2.zero);
            root.sizeDelta = new Vector2(800f, 60f);
            return root.gameObject.AddComponent<RatingText>()
                .Set("titleTextField", MetaText("Title", root)).Set("scoreTextField", MetaText("Score", root))
                .Set("multipleColor", Color.yellow).Set("tickingDuration", 1f);
        }

        // The recap card of one day: the mission, the survivors, the resources and the found items.
        private static DaySummary DayCard()
        {
            var root = (RectTransform)EngineLoop.NewPrefab("Day Summary", typeof(RectTransform)).transform;
            // The auto scroll view starts disabled, and the card keeps a reference to it as
            // autoScroll.
            var scroll = UI("Scroll", root, new Vector2(400f, 600f)).gameObject.AddComponent<AutoScrollView>();
            scroll.enabled = false;
            // The parts, food and tools objects and their text fields are children of this one
            // group, which the card also holds as currencyObject.
            var currency = UI("Currency", root, Vector2.one);
            return root.gameObject.AddComponent<DaySummary>()
                .Set("dayObjectCanvas", UI("Day", root, Vector2.one).gameObject.AddComponent<CanvasGroup>())
                .Set("dayField", MetaText("Day Text", root))
                .Set("foundItemPrefab", FoundItemIcon())
                .Set("foundItemsContainer", UI("Found Items", root, Vector2.one))
                .Set("foundItemsSpacer", UI("Found Items Spacer", root, Vector2.one).gameObject)
                .Set("foundItemsTitle", UI("Found Items Title", root, Vector2.one).gameObject)
                .Set("missionCardContainer", UI("Mission", root, Vector2.one))
                .Set("missionCardPrefab", RecapMissionCard())
                .Set("partsTitleObject", UI("Parts Title", root, Vector2.one).gameObject)
                .Set("partsSpacerObject", UI("Parts Spacer", root, Vector2.one).gameObject)
                .Set("currencyObject", currency.gameObject)
                .Set("partsObject", UI("Parts", currency, Vector2.one).gameObject).Set("partsField", MetaText("Parts Text", currency))
                .Set("foodObject", UI("Food", currency, Vector2.one).gameObject).Set("foodField", MetaText("Food Text", currency))
                .Set("toolsObject", UI("Tools", currency, Vector2.one).gameObject).Set("toolsField", MetaText("Tools Text", currency))
                .Set("survivorTitleObject", UI("Survivors Title", root, Vector2.one).gameObject)
                .Set("survivorContainer", UI("Survivors", root, Vector2.one))
                .Set("survivorPrefab", RecapSurvivor())
                .Set("autoScroll", scroll)
                .Set("loadingCanvas", UI("Loading", root, Vector2.one).gameObject.AddComponent<CanvasGroup>())
                .Set("contentCanvas", UI("Content", root, Vector2.one).gameObject.AddComponent<CanvasGroup>());
        }

        /// <summary>
        /// Builds the recap's mission card prefab. It has five difficulty colors running from green
        /// through yellow, orange and red to magenta, and three stat bars for size, loot and
        /// threat.
        /// </summary>
        private static MissionCard RecapMissionCard()
        {
            var root = (RectTransform)EngineLoop.NewPrefab("Mission Card", typeof(RectTransform)).transform;
            var stats = UI("Stats", root, Vector2.one);
            var votes = UI("Votes", root, Vector2.one);
            return root.gameObject.AddComponent<MissionCard>()
                .Set("missionTitleField", MetaText("Title", root)).Set("missionImageField", MetaImage("Picture", root))
                .Set("canvasGroup", root.gameObject.AddComponent<CanvasGroup>())
                .Set("difficultyColors", new[] { Color.green, Color.yellow, new Color(1f, 0.5f, 0f), Color.red, Color.magenta })
                .Set("statsObject", stats.gameObject)
                .Set("sizeBar", RecapStatBar("Size", stats)).Set("lootBar", RecapStatBar("Loot", stats)).Set("difficultyBar", RecapStatBar("Threat", stats))
                .Set("bossField", MetaImage("Boss", root)).Set("bossReference", ZombieBoss())
                .Set("voteObject", votes.gameObject).Set("voteField", MetaText("Vote Text", votes))
                .Set("cardBackground", MetaImage("Background", root)).Set("descriptionField", MetaText("Description", root));
        }

        private static MissionCardStatBar RecapStatBar(string name, Transform parent)
        {
            var bar = UI(name, parent, Vector2.one);
            // Five dot images named Dot 0 to Dot 4, kept in that order in the DotFills array.
            var dots = Enumerable.Range(0, 5).Select(i => MetaImage("Dot " + i, bar)).ToArray();
            return bar.gameObject.AddComponent<MissionCardStatBar>().Set("DotFills", dots);
        }

        private static DaySummarySurvivor RecapSurvivor()
        {
            var root = (RectTransform)EngineLoop.NewPrefab("Day Summary Survivor", typeof(RectTransform)).transform;
            // The thresholds run from 0.5 (green) down to 0 (red). The group asset is fetched by
            // name, and its list is replaced on every call.
            var health = MenuAsset<HealthThresholdGroup>("Health Colors").Set("healthColors", new[]
            {
                new HealthColorThreshhold { percentage = 0.5f, color = Color.green },
                new HealthColorThreshhold { percentage = 0f, color = Color.red },
            });
            var badge = MetaImage("Level Badge", root);
            var deadOverlay = UI("Dead", root, Vector2.one).gameObject;
            var newOverlay = UI("New", root, Vector2.one).gameObject;
            // Both overlays start hidden in the prefab.
            deadOverlay.SetActive(false);
            newOverlay.SetActive(false);
            return root.gameObject.AddComponent<DaySummarySurvivor>()
                .Set("characterField", MetaImage("Character", root)).Set("deadColor", Color.black)
                .Set("characterBackground", MetaImage("Background", root)).Set("healthThresholdGroup", health)
                .Set("characterLevelBadge", badge).Set("levelField", MetaText("Level", badge.transform))
                .Set("overLevelField", MetaText("Over Level", root))
                .Set("badgesList", MenuAsset<CharacterBadgesList>("Badges"))
                .Set("deadOverlay", deadOverlay).Set("newOverlay", newOverlay);
        }

        private static DaySummaryFoundItem FoundItemIcon()
        {
            var root = (RectTransform)EngineLoop.NewPrefab("Day Summary Found Item", typeof(RectTransform)).transform;
            // The power mask is a new, empty Sprite, not one made from a texture like
            // RunBlankSprite.
            return root.gameObject.AddComponent<DaySummaryFoundItem>()
                .Set("imageField", MetaImage("Icon", root)).Set("maskField", MetaImage("Mask", root))
                .Set("weaponRarity", MetaImage("Rarity", root)).Set("powerMaskImage", new Sprite());
        }
    }
}
