using System.IO;
using System.Linq;
using PS.SaveX;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    public class SaveTests : EngineTest
    {
        [Fact]
        public void ARunSavedAtWavePreparationIsContinuedAfterARestartWithTheSameState()
        {
            var saved = PlayToFirstWave();

            Restart();
            Load("Main Menu");
            Continue();

            var run = RunStateFactory.Instance;
            Assert.Equal(saved, Describe(run));
            Assert.Equal("easy", DifficultySelectionState.Instance.CurrentDifficulty.DifficultyId);
            Assert.Equal(run.Characters.Select(c => c.GUID).OrderBy(g => g), Weapons().Select(w => w.CharacterID).OrderBy(g => g));
            Assert.All(Weapons(), w => Assert.Equal("Pistol", w.BuildInformation.WeaponType.name));
            Assert.Equal(2, SurvivorManager.Instance.AliveSurvivorsInTeam.Length);
            Assert.Empty(EngineLoop.Errors);
        }

        [Fact]
        public void ACorruptSaveFallsBackToItsBackupAndKeepsTheCorruptCopy()
        {
            var saved = PlayToFirstWave();
            var file = Path.Combine(Application.persistentDataPath, SaveFactory.SaveFileName);
            Assert.True(File.Exists(file + ".back"));

            File.WriteAllText(file, "--c|--not a save");
            Restart();
            Load("Main Menu");

            Assert.Single(Directory.GetFiles(Application.persistentDataPath, SaveFactory.SaveFileName + "_corrupted_*"));
            Assert.False(File.Exists(file + ".back"));
            Continue();
            Assert.Equal(saved.Split('|')[0], Describe(RunStateFactory.Instance).Split('|')[0]);
        }

        [Fact]
        public void AnOutdatedSaveOffersNoRunToContinue()
        {
            PlayToFirstWave();
            Start.Fields.Set(Start.Scenes.RunPersistency(), "clearWhenBelowVersion", 111);

            Assert.False(Start.Scenes.RunPersistency().IsThereRunToContinue());
            Assert.False(((ES3SaveFile)SaveFactory.SaveFile).ES.KeyExists("runState"));
        }

        // A returning player's new run up to the first wave, saved as it is prepared; gives the run
        // as it was saved.
        internal static string PlayToFirstWave()
        {
            SaveFactory.SaveFile.SetInt(TutorialManager.SaveKey, 1);
            SaveFactory.CryptedSaveFile.SetInt("introCutscenePlayed", 1);
            Load("Main Menu");
            Start.Scenes.ClickNewRun();
            string saved = null;
            RAGameManager.FindInstance().BeginPrepareWave += wave => saved = Describe(RunStateFactory.Instance);
            Start.Scenes.ClickStartWave();
            EngineLoop.Run(1f);
            return saved;
        }

        // A new process: the engine, its scenes and the game's static run state start afresh; only
        // the files stay.
        internal static void Restart()
        {
            EngineLoop.Reset();
            RunStateFactory.InjectInstance(null);
            RunRatingStatsFactory.ResetInstance();
            Start.Scenes.Register();
        }

        internal static void Continue()
        {
            Start.Scenes.Click(GameObject.Find("Continue"));
            EngineLoop.RunUntil(() => SceneManager.GetActiveScene().name == "Game" && !TransitionManager.Instance.VisibleLoading, 10f);
            EngineLoop.Run(1f);
        }

        private static string Describe(RunState run)
        {
            return string.Join(",", run.Characters.Select(c => c.GUID + " " + c.Representation.Fullname + " " + c.Representation.SkinId + " " + c.Stats.MaxHealth))
                + $"|{run.Seed} {run.CurrentDay} {run.FoodAmount} {run.Parts} {run.DifficultyId} {run.SpecializationId}";
        }

        private static InventoryWeapon[] Weapons()
        {
            return Start.Scenes.WeaponInventory().EquipablesInInventory.OfType<InventoryWeapon>().ToArray();
        }
    }
}
