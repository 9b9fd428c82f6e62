/*
 * Checks meta progression across a run. Enough points earned in a run level up the chosen path,
 * and the unlocks panel shows what the new level opened on return to the menu. Too few points keep
 * the level and experience. The tree shows a path's starting kit and its next unlock preview.
 * LoseRunAfter plays a wave for a set time and then kills the whole squad. BackToMenu, Overlay and
 * SavedLeveling return to the menu and read the results.
 */
using System.Linq;
using PS.SaveX;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    public class MetaTests : EngineTest
    {
        [Fact]
        public void ARunsPointsLevelUpItsPathAndTheMenuShowsWhatTheLevelUnlocked()
        {
            // The path starts at level 1 with 950 experience.
            RunModsTests.SaveLevel("survivor", 1, 950);
            RunModsTests.NewRun("Easy", "survivor");

            // Holding out 72 seconds earns enough for level 2. The next test's 5 seconds does not.
            LoseRunAfter(72f);
            BackToMenu();

            var unlocks = Find<MetaUnlocksPanel>();
            Assert.True(unlocks.IsExpanded);
            var nodes = unlocks.SpawnedItems.Cast<MetaTreeNode>().ToArray();
            // The tree has eight nodes. The first is unlocked with a full "new" badge, and the
            // second is still locked with no badge.
            Assert.Equal(8, nodes.Length);
            Assert.False(Overlay(nodes[0]).activeSelf);
            Assert.True(Overlay(nodes[1]).activeSelf);
            Assert.Equal(1f, ((CanvasGroup)Start.Fields.Get(nodes[0], "newBadge")).alpha);
            Assert.Equal(0f, ((CanvasGroup)Start.Fields.Get(nodes[1], "newBadge")).alpha);
            // The saved level moves from 1 to 2.
            Assert.Equal(2, SavedLeveling("survivor").Level);
            Assert.Null(Find<MenuUnlockShow>());
            Assert.Empty(EngineLoop.Errors);
        }

        [Fact]
        public void ARunWithoutEnoughPointsKeepsItsPathsLevelAndItsNodesLocked()
        {
            RunModsTests.SaveLevel("survivor", 1, 950);
            RunModsTests.NewRun("Easy", "survivor");

            LoseRunAfter(5f);
            BackToMenu();

            // With no level gained, the panel stays closed, and level and experience are
            // unchanged.
            Assert.False(Find<MetaUnlocksPanel>().IsExpanded);
            Assert.Equal(1, SavedLeveling("survivor").Level);
            Assert.Equal(950, SavedLeveling("survivor").Experience);
            Start.Scenes.Click(GameObject.Find("View Unlocks"));
            EngineLoop.Run(0.5f);
            // Opened by hand, the panel shows every node locked.
            Assert.All(Find<MetaUnlocksPanel>().SpawnedItems.Cast<MetaTreeNode>(), n => Assert.True(Overlay(n).activeSelf));
            Assert.Empty(EngineLoop.Errors);
        }

        [Fact]
        public void TheTreeShowsAPathsStartingKitWithItsNextUnlockOrItsReachedChallenges()
        {
            RunModsTests.SaveLevel("chaos", 3);
            var tree = RunModsTests.OpenTree("Easy");
            var preview = (MetaTreeNode)Start.Fields.Get(tree, "nextUnlockPreview");
            // A level 3 "chaos" path shows two kit items and previews the shotgun as its next
            // unlock.
            Assert.Equal(2, tree.SpawnedItems.Count);
            Assert.True(preview.gameObject.activeSelf);
            Assert.Equal("shotgun", ((WeaponInformation)preview.MyObject).Id);

            Start.Scenes.Click(tree.SpawnedToggles[1].MyToggle);
            EngineLoop.Run(0.5f);
            // The second toggle switches to challenges. It shows four items, and the preview
            // becomes a run modifier.
            Assert.Equal(4, tree.SpawnedItems.Count);
            Assert.Equal("ONE SURVIVOR LESS", ((TMPro.TextMeshProUGUI)Start.Fields.Get(tree.SpawnedItems[2], "startingField")).text);
            Assert.Equal("modifiers/fewer_missions", ((AbstractRunModifier)preview.MyObject).Id);
            Assert.Empty(EngineLoop.Errors);
        }

        // The wave is played for the given time, without parts from kills, then every survivor falls.
        internal static void LoseRunAfter(float seconds)
        {
            Start.Scenes.ClickStartWave();
            var game = RAGameManager.FindInstance();
            EngineLoop.RunUntil(() => game.WaveInfo.IsWaveRunning, 30f);
            LootingTests.WithoutKillDrops();
            // The squad holds out until then, however the wave goes, and falls then.
            foreach (var survivor in SurvivorManager.Instance.AliveSurvivorsInTeam)
            {
                // Each living survivor is made invincible so none fall before the chosen time.
                survivor.BuffAccounting.AddBuff(survivor, (int)BuffType.Invincible, 1f);
            }
            EngineLoop.Run(seconds);
            foreach (var survivor in SurvivorManager.Instance.AliveSurvivorsInTeam)
            {
                // 10000 unblockable damage brings down every survivor left.
                survivor.DealDamage(new Damage { damage = 10000f, damageType = DamageType.Unblockable });
            }
            // 1.5 seconds lets the loss register before the caller goes on.
            EngineLoop.Run(1.5f);
        }

        private static void BackToMenu()
        {
            Start.Scenes.Click(GameObject.Find("Back To Menu"));
            // The test waits for the menu scene with no loading screen, then half a second more
            // for panels to open.
            EngineLoop.RunUntil(() => SceneManager.GetActiveScene().name == "Main Menu" && !TransitionManager.Instance.VisibleLoading, 10f);
            EngineLoop.Run(0.5f);
        }

        private static GameObject Overlay(MetaTreeNode node)
        {
            // The locked overlay is a private Image, and its active state shows whether a node is
            // locked.
            return ((UnityEngine.UI.Image)Start.Fields.Get(node, "LockedOverlayField")).gameObject;
        }

        private static Leveling SavedLeveling(string path)
        {
            // Loads the path's progress from a fresh save file, under the same key the menu tests
            // write.
            return new ES3SaveFile(SaveFactory.SaveFileName).ES.Load<Leveling>("runSpecializationProgress_" + path);
        }
    }
}
