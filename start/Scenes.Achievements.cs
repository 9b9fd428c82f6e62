using System.Linq;
using UnityEngine;

namespace Start
{
    public static partial class Scenes
    {
        // The achievements the run's play unlocks: surviving the night, finishing the tutorial and
        // stockpiling food. Each unlocks on the platform and in the encyclopedia.
        static partial void GameAchievements(GameObject camera, RectTransform canvas)
        {
            var persistency = Encyclopedia();
            var achievements = Achievements().Objects<AchievementData>();
            var watcher = new GameObject("Achievements");
            watcher.AddComponent<SurviveNightTimeAchievement>().Set("persistency", persistency).Set("data", achievements[0]).Set("timeNeeded", 5f);
            watcher.AddComponent<FinishTutorialAchievement>().Set("persistency", persistency).Set("data", achievements[1]);
            watcher.AddComponent<StockpileFoodAchievement>().Set("persistency", persistency).Set("data", achievements[2]).Set("amountNeeded", 50);
            watcher.AddComponent<DefeatSpecificZombieAchievement>().Set("persistency", persistency).Set("data", achievements[3]).Set("requirements", new[]
            {
                new DefeatSpecificZombieAchievement.ZombieKillRequirement { IdSuffix = "walker", targetTypes = new[] { Zombie("walker") }, TargetAmount = 10 }
            });

            // The achievements of the run's play, looking up the managers, shop, map and slots they
            // watch once every part of the scene stands. Each takes its entry of the list by id.
            RunOnLoaded(() =>
            {
                var play = new GameObject("Gameplay Achievements");
                play.SetActive(false);
                T Add<T>(string id) where T : AbstractAchievement => play.AddComponent<T>().Set("persistency", persistency).Set("data", achievements.First(a => a.Id == id));
                var rare = WeaponRarity("Rare");
                var slots = BaseItemSlots();
                Add<BananaAchievement>("banana");
                Add<BuySomethingAchievement>("buy_something").Set("inventories", new[] { WeaponInventory(), PowerInventory(), BaseItemInventory() });
                Add<CompleteEncyclopediaAchievement>("complete_encyclopedia").Set("categories", new EncyclopediaCategory[] { EncyclopediaCategory("encyclopedia/achievements", Achievements(), new Vector2Int(3, 2)) });
                Add<CompleteSpecializationAchievement>("complete_specialization").Set("specializations", Specializations().Objects<RunSpecialization>()).Set("amountNeeded", 1);
                Add<DailyScrapAchievement>("daily_scrap").Set("scrapNeeded", 200);
                Add<DestroyTreesAchievement>("destroy_trees");
                Add<EquipTeamWithRarityAchievement>("rare_team").Set("minimumSurvivorsNeeded", 3).Set("targetRarity", rare);
                Add<FindWeaponAchievement>("find_rare_weapon").Set("targetRarity", rare).Set("targetAmount", 1).Set("weaponInventory", WeaponInventory());
                Add<FullyCustomizedWeaponAchievement>("custom_weapon").Set("maxTier", 4);
                Add<HaveItemsEquippedAchievement>("equip_items").Set("slotManager", slots).Set("possibleItems", BaseItems().Objects<BaseItemDefinition>()).Set("amountNeeded", 2f);
                Add<HealAlmostDead>("heal_almost_dead");
                Add<KillsInTimeframeAchievement>("kill_spree").Set("zombieKillsNeeded", 5).Set("timeFrame", 2f);
                Add<LootBillboardAchievement>("loot_billboard").Set("targetAmount", 1).Set("persistencySuffix", "billboards");
                Add<LootSecretAchievement>("loot_secret");
                Add<MapPiecesAchievement>("map_pieces").Set("manager", ProjectAsset<MapPieceManager>("Map Pieces")).Set("needed", 3);
                Add<NoHealDayAchievement>("no_heal_day");
                Add<PersistentLootHousesAchievement>("loot_houses").Set("persistencySuffix", "houses").Set("housesNeeded", 25);
                Add<RocketVictoryAchievement>("rocket_victory").Set("rocketManager", ProjectAsset<RocketManager>("Rocket"));
                Add<SearchHousesAchievement>("search_houses");
                Add<StockpileScrapAchievement>("stockpile_scrap").Set("amountNeeded", 50);
                Add<StockpileToolsAchievement>("stockpile_tools").Set("amountNeeded", 20);
                Add<ThreatLevelAchievement>("threat_level").Set("needed", 10);
                Add<UnlockAllItemSlotsAchievement>("all_item_slots").Set("slotManager", slots);
                play.SetActive(true);

                // The rocket's blast is the explosion that the banana easter egg waits for.
                var launcher = WeaponTypes().Objects<WeaponTypeSpecification>().First(t => t.name == "Rocket Launcher");
                var rocket = (GameObject)Fields.Get(Fields.Get(launcher, "weaponType"), "bulletPrefab");
                ((Explodable)Fields.Get(rocket.GetComponent<Rocket>(), "explosionPrefab")).gameObject.AddComponent<BananaAchievementTrigger>();
            });
        }

        // The game's achievements, a project asset: the encyclopedia lists them by id.
        public static AchievementList Achievements()
        {
            var existing = Object.FindObjectOfType<AchievementList>();
            if (existing != null)
            {
                return existing;
            }
            var list = ScriptableObject.CreateInstance<AchievementList>().Set("objects", new ScriptableObject[]
            {
                Achievement("survive_night"), Achievement("finish_tutorial"), Achievement("stockpile_food"), Achievement("kill_walkers")
            }.Concat(new[]
            {
                "banana", "buy_something", "complete_encyclopedia", "complete_specialization", "daily_scrap", "destroy_trees", "rare_team",
                "find_rare_weapon", "custom_weapon", "equip_items", "heal_almost_dead", "kill_spree", "loot_billboard", "loot_secret", "map_pieces",
                "no_heal_day", "loot_houses", "rocket_victory", "search_houses", "stockpile_scrap", "stockpile_tools", "threat_level", "all_item_slots", "fill_room_slots"
            }.Select(Achievement)).ToArray());
            list.name = "Achievements";
            return list;
        }

        private static AchievementData Achievement(string id)
        {
            var data = ScriptableObject.CreateInstance<AchievementData>()
                .Set("id", "achievements." + id)
                .Set("title", "Achievements/" + id)
                .Set("description", "Achievements/" + id + "_description")
                .Set("icon", RunBlankSprite());
            data.name = id;
            return data;
        }
    }
}
