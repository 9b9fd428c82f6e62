/*
 * Checks run modifiers tied to path level and difficulty, and holds the helpers other tests use to
 * start runs. SaveLevel writes a path's level into the save and marks the player as returning.
 * OpenTree goes from the main menu through the difficulty choice to the meta tree, and NewRun
 * continues from there into the Game scene, accepting any popup on the way. Tests read the active
 * modifiers through Challenge and the saved run through WaveTests.SavedRun, then compare path,
 * difficulty and challenge effects at different levels.
 */
using System.Linq;
using PS.SaveX;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    public class RunModsTests : EngineTest
    {
        [Fact]
        public void AHardChaosRunStartsWithItsUnlockedChallengesAndKeepsItsDifficulty()
        {
            SaveLevel("chaos", 3);

            NewRun("Hard", "chaos");

            // At level 3, a hard chaos run starts with one survivor and challenge 1 reduces the
            // shop's draw.
            Assert.Single(SurvivorManager.Instance.AliveSurvivorsInTeam);
            Assert.True(((ShopItemsDefinition)Start.Fields.Get(Challenge(1), "shopItems")).DrawReduced);
            EngineLoop.Run(0.5f);
            var run = WaveTests.SavedRun();
            // The saved difficulty id is lowercase even though the clicked button is named "Hard".
            Assert.Equal("hard", (string)run["DifficultyId"]);
            Assert.Equal("chaos", (string)run["SpecializationId"]);
            Assert.Empty(EngineLoop.Errors);
        }

        [Fact]
        public void ChallengesComeOnlyOnTheUnlockedChaosPathAndOnlyAsFarAsItsLevel()
        {
            SaveLevel("chaos", 2);
            NewRun("Hard", "chaos");
            Assert.Equal(2, SurvivorManager.Instance.AliveSurvivorsInTeam.Length);
            // At level 2 with no recorded wins, the chosen chaos path is saved as the survivor
            // path and the squad keeps two members.
            Assert.Equal("survivor", (string)WaveTests.SavedRun()["SpecializationId"]);

            // One recorded win in the encrypted save makes chaos take effect on the next run.
            SaveFactory.CryptedSaveFile.SetInt("totalWins", 1);
            NewRun("Hard", "chaos");
            Assert.Single(SurvivorManager.Instance.AliveSurvivorsInTeam);
            // At level 2, chaos shrinks the squad but challenge 1 stays off, unlike at level 3.
            Assert.False(((ShopItemsDefinition)Start.Fields.Get(Challenge(1), "shopItems")).DrawReduced);
            Assert.Empty(EngineLoop.Errors);
        }

        [Fact]
        public void TheChallengesOfAChaosRunAreResetForTheNextRunOnAnotherPath()
        {
            SaveLevel("chaos", 14);
            var burgers = Start.Scenes.RunModifiers().Objects<MoreBurgerBosses>()[0];
            // The modifier objects are fetched once, so the same objects show their values being
            // reset after the second run.
            var vanishing = Start.Scenes.RunModifiers().Objects<SetAutoDestroyChance>()[0];
            NewRun("Hard", "chaos");
            // At chaos level 14 the values are 1, 0.3 and a repair cost of 20; the survivor run
            // after it reads 0, 0 and 10.
            Assert.Equal((1f, 0.3f, 20f), (burgers.Modifier, vanishing.DestroyChance, WeaponInventoryRepairCost()));

            NewRun("Hard", "survivor");
            Assert.Equal((0f, 0f, 10f), (burgers.Modifier, vanishing.DestroyChance, WeaponInventoryRepairCost()));
            Assert.Empty(EngineLoop.Errors);
        }

        private static float WeaponInventoryRepairCost()
        {
            // Reads the repair cost of the first weapon in the inventory; First throws if there is
            // none.
            return Start.Scenes.WeaponInventory().EquipablesInInventory.OfType<InventoryWeapon>().First().RepairCost;
        }

        [Fact]
        public void ANewPlayerSkipsTheLockedDifficultyChoiceAndPlaysTheDefault()
        {
            ReturningPlayer();
            Load("Main Menu");
            // Waits up to 5 seconds for the day's mode information before clicking.
            EngineLoop.RunUntil(() => Find<DailyModeController>().CurrentDailyModeInformation != null, 5f);
            Start.Scenes.Click(GameObject.Find("New Run"));
            EngineLoop.Run(0.5f);

            // With no path level saved, the difficulty panel stays closed, the tree opens
            // directly, and easy is the difficulty.
            Assert.False(Find<DifficultyUI>().IsExpanded);
            Assert.True(Find<MetaTreePanel>().IsExpanded);
            Assert.Equal("easy", DifficultySelectionState.Instance.CurrentDifficulty.DifficultyId);
        }

        internal static AbstractRunModifier Challenge(int index)
        {
            return Start.Scenes.RunModifiers().Objects<AbstractRunModifier>()[index];
        }

        internal static void SaveLevel(string path, int level, long experience = 0)
        {
            ((ES3SaveFile)SaveFactory.SaveFile).ES.Save("runSpecializationProgress_" + path, new Leveling(level, experience));
            ReturningPlayer();
            // Writing the save makes the level visible to the scene loads that follow.
            SaveFactory.SaveFile.Save();
        }

        private static void ReturningPlayer()
        {
            // Marks the tutorial as done and the intro cutscene as played.
            SaveFactory.SaveFile.SetInt(TutorialManager.SaveKey, 1);
            SaveFactory.CryptedSaveFile.SetInt("introCutscenePlayed", 1);
        }

        // The tree a player reaches from the menu's new run button on the difficulty they click.
        internal static MetaTreePanel OpenTree(string difficulty)
        {
            Load("Main Menu");
            // The day's challenge arrives from the seed server in its own time and resets the
            // difficulty; the player picks one once it is in.
            for (var i = 0; i < 2000 && GameObjectSingleton<DailyModeController>.Instance.CurrentDailyModeInformation == null; i++)
            {
                EngineLoop.Step(EngineLoop.FrameTime);
                System.Threading.Thread.Sleep(5);
            }
            Start.Scenes.Click(GameObject.Find("New Run"));
            EngineLoop.RunUntil(() => Find<DifficultyUI>().IsExpanded, 5f);
            EngineLoop.Run(0.5f);
            // The difficulty button is found by its GameObject name.
            Start.Scenes.Click(GameObject.Find(difficulty));
            var tree = Find<MetaTreePanel>();
            EngineLoop.RunUntil(() => tree.IsExpanded, 5f);
            EngineLoop.Run(0.5f);
            // After the tutorial the tree's first opening brings the teacher's hints over it.
            if (Find<TeacherBubble>().IsExpanded)
            {
                // The hints are played through before the tree is used.
                TutorialTests.Hints(2f);
            }
            return tree;
        }

        // A player's new run from the menu on the difficulty and path they click.
        internal static void NewRun(string difficulty, string path)
        {
            var tree = OpenTree(difficulty);
            // First throws if the tree has no toggle for the requested path.
            Start.Scenes.Click(tree.SpawnedToggles.First(t => t.Specialization.SpecializationId == path).MyToggle);
            EngineLoop.Run(0.5f);
            Start.Scenes.Click((GameObject)Start.Fields.Get(tree, "confirmButton"));
            // Up to 2000 frames are stepped, confirming any visible popup, until the Game scene is
            // active and loading has finished.
            for (int frame = 0; frame < 2000 && !(SceneManager.GetActiveScene().name == "Game" && !TransitionManager.Instance.VisibleLoading); frame++)
            {
                if (Popup.Instance != null && Popup.Instance.PromptIsVisible)
                {
                    Start.Scenes.Click((Component)Start.Fields.Get(Popup.Instance, "confirmButton"));
                }
                EngineLoop.Step(EngineLoop.FrameTime);
            }
            // Fails the test if the loop ran out before reaching the Game scene.
            Assert.Equal("Game", SceneManager.GetActiveScene().name);
        }
    }
}
