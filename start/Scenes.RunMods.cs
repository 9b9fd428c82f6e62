using System.Linq;
using UnityEngine;

namespace Start
{
    // Run modifiers and difficulty: the difficulties a save names, the challenge modifiers the
    // chaos specialization unlocks, the chosen difficulty carried from the menu into the run, and
    // the run's modifier manager that switches the unlocked challenges on.
    public static partial class Scenes
    {
        static partial void MainMenuRunMods(GameObject camera, RectTransform canvas)
        {
            DifficultyState();
        }

        static partial void GameRunMods(GameObject camera, RectTransform canvas)
        {
            DifficultyState();
        }

        // The run's modifier manager, built last: it wakes once the scene is loaded and the
        // challenges and the day's modifiers have the scene's objects they act on, as its assets
        // would reference them.
        static partial void GameModifierManager(GameObject camera, RectTransform canvas)
        {
            var manager = new GameObject("Run Modifier Manager");
            manager.SetActive(false);
            manager.AddComponent<RunModifierManager>().Set("challengeModModifierList", ChallengeModifiers());
            RunOnLoaded(() =>
            {
                RunModifierTargets();
                DailyModifierTargets();
                manager.SetActive(true);
            });
        }

        // The difficulty a run starts with until the player picks one; the menu's choice is kept
        // across scenes.
        private static void DifficultyState()
        {
            new GameObject("Difficulty Selection").AddComponent<DifficultySelectionState>()
                .Set("currentDifficulty", Difficulties().Objects<Difficulty>()[0]);
        }

        // A project asset: saves refer to the difficulties by id, so every scene finds the one that exists.
        public static DifficultyList Difficulties()
        {
            var existing = Object.FindObjectsOfType<DifficultyList>().FirstOrDefault(d => d.name == "Difficulties");
            if (existing != null)
            {
                return existing;
            }
            var easy = MenuAsset<Difficulty>("Easy").Set("difficultyId", "easy").Set("enemyDMGMultiplier", 1f).Set("enemyHealthMultiplier", 1f)
                .Set("spawnAmountModifier", 1f).Set("spawnFrequencyModifier", 1f);
            var hard = MenuAsset<Difficulty>("Hard").Set("difficultyId", "hard").Set("enemyDMGMultiplier", 2f).Set("enemyHealthMultiplier", 2f)
                .Set("spawnAmountModifier", 1.5f).Set("spawnFrequencyModifier", 1.5f);
            return MenuAsset<DifficultyList>("Difficulties").Set("objects", new ScriptableObject[] { easy, hard });
        }

        // The challenges of the chaos path, in the order they unlock.
        public static RunModifierList RunModifiers()
        {
            var existing = Object.FindObjectsOfType<RunModifierList>().FirstOrDefault(d => d.name == "Run Modifiers");
            if (existing != null)
            {
                return existing;
            }
            var fewerSurvivors = MenuAsset<InitialSurvivorModifier>("Fewer Survivors").Set("name", "modifiers/fewer_survivors")
                .Set("description", "modifiers/fewer_survivors_description").Set("reduceAmount", 1);
            var limitedShop = MenuAsset<LimitVendingMachine>("Limited Vending Machine").Set("name", "modifiers/limited_vending")
                .Set("description", "modifiers/limited_vending_description").Set("needsReset", true)
                .Set("shopItems", ShopItems());
            var weakSquad = Challenge<ApplyCharacterBuffToAll>("weak_squad", false).Set("scope", ModifierScope.Character)
                .Set("effect", MenuAsset<LeaderMaxHPModifier>("Weak Squad Health").Set("amount", -20).Set("name", "modifiers/weak_squad").Set("description", "modifiers/weak_squad_description"));
            return MenuAsset<RunModifierList>("Run Modifiers").Set("objects", new ScriptableObject[]
            {
                fewerSurvivors, limitedShop,
                Challenge<MissionNumberModifier>("fewer_missions", false).Set("numberModifier", -1),
                Challenge<ZombieLevelIncrease>("tougher_zombies", false).Set("levelIncrease", 1),
                Challenge<RepairCostModifier>("costly_repairs", true).Set("extraCost", 10).Set("weaponInventory", WeaponInventory()),
                Challenge<UpgradeCostModifier>("costly_upgrades", false).Set("extraCost", 10).Set("itemInventory", BaseItemInventory()),
                Challenge<HouseModifier>("slow_searching", false).Set("searchTimeModifier", 1.5f),
                Challenge<CrateSpawnModifier>("fewer_crates", false).Set("spawnChance", 0.2f),
                Challenge<IncreaseAvailableZombieTypes>("more_zombie_types", false).Set("amount", 1),
                Challenge<IncreaseBasicCooldowns>("costly_basics", false).Set("increaseFactor", 0.5f),
                Challenge<MoreBurgerBosses>("more_burger_bosses", true, "More Burger Bosses").Set("modifier", 1f),
                Challenge<SetAutoDestroyChance>("vanishing_loot", true).Set("destroyChance", 0.3f),
                weakSquad
            });
        }

        // A challenge of the chaos path; one whose reset needs it to have run first is not reset.
        private static T Challenge<T>(string id, bool needsReset, string name = null) where T : AbstractRunModifier
        {
            return MenuAsset<T>(name ?? id).Set("name", "modifiers/" + id).Set("description", "modifiers/" + id + "_description").Set("needsReset", needsReset);
        }

        // The challenges that act on the Game scene's own mission choice and basic powers.
        private static void RunModifierTargets()
        {
            var usables = Object.FindObjectOfType<UsableManager>();
            foreach (var modifier in RunModifiers().Objects<ScriptableObject>())
            {
                if (modifier is MissionNumberModifier)
                {
                    modifier.Set("missionManager", Fields.Get(RAGameManager.FindInstance(), "missionManager"));
                }
                if (modifier is IncreaseBasicCooldowns)
                {
                    modifier.Set("types", new[] { (EnergyType)usables.HealUsable.TokenType, (EnergyType)usables.AirstrikeUsable.TokenType });
                }
            }
        }

        // The challenges in force: those some specialization has unlocked, and only on the path
        // whose signature they are.
        public static RunSpecializationSignatureFilter ChallengeModifiers()
        {
            var existing = Object.FindObjectsOfType<RunSpecializationSignatureFilter>().FirstOrDefault(d => d.name == "Challenge Modifiers");
            if (existing != null)
            {
                return existing;
            }
            var unlocked = MenuAsset<UnlockedScriptableObjectFilter>("Unlocked Modifiers")
                .Set("input", RunModifiers()).Set("runSpecializationList", Specializations());
            return MenuAsset<RunSpecializationSignatureFilter>("Challenge Modifiers")
                .Set("input", unlocked).Set("runSpecializationList", Specializations());
        }
    }
}
