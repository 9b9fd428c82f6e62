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
            new GameObject("Run Modifier Manager").AddComponent<RunModifierManager>()
                .Set("challengeModModifierList", ChallengeModifiers());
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
            return MenuAsset<RunModifierList>("Run Modifiers").Set("objects", new ScriptableObject[] { fewerSurvivors, limitedShop });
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
