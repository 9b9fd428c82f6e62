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
                Achievement("survive_night"), Achievement("finish_tutorial"), Achievement("stockpile_food"), Achievement("kill_walkers"), Achievement("fill_room_slots")
            });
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
