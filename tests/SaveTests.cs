/*
 * Checks that a run survives a simulated process restart through its save files alone.
 * PlayToFirstWave starts a new run as a returning player, lets a callback change the base, and
 * captures a description of the run when the first wave begins preparing. Restart resets the
 * engine and the static run state but leaves persistentDataPath untouched, and Continue clicks the
 * menu's Continue button and waits for the Game scene. Describe puts the characters before a "|"
 * and the run-wide values after it, so a test can compare either half on its own.
 */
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
            // In the base the player takes the kit's medkit out of its slot and puts a found heal
            // into the airstrike's power slot.
            var saved = PlayToFirstWave(() =>
            {
                // The heal is found first so the power inventory already holds it when the picker
                // opens; the final inventory assertion expects it beside the airstrike.
                PowerTests.Found("heal");
                // The cells are passed as functions so they are looked up only after the slot's
                // click has opened the picker and half a second has run.
                Pick(Find<BaseSlotsPanel>().SpawnedItems[0], () => Find<BaseItemInventoryPanel>().SpawnedItems[0]);
                Pick(Find<SpecialPowerSlotsPanel>().SpawnedItems[0], () => Find<SpecialPowerInventoryPanel>().SpawnedItems[1]);
            });

            // Restart clears the injected run instance, so the menu can only get the run back from
            // the files.
            Restart();
            Load("Main Menu");
            Continue();

            var run = RunStateFactory.Instance;
            // An identical description means every character's GUID, name, skin and max health,
            // and the seed, day, food, parts, difficulty and specialization, came back unchanged.
            Assert.Equal(saved, Describe(run));
            Assert.Equal("easy", DifficultySelectionState.Instance.CurrentDifficulty.DifficultyId);
            // Both sides are sorted, so each character must own exactly one weapon in the restored
            // inventory; a missing or doubled weapon breaks the sequence match.
            Assert.Equal(run.Characters.Select(c => c.GUID).OrderBy(g => g), Weapons().Select(w => w.CharacterID).OrderBy(g => g));
            Assert.All(Weapons(), w => Assert.Equal("Pistol", w.BuildInformation.WeaponType.name));
            Assert.Equal(2, SurvivorManager.Instance.AliveSurvivorsInTeam.Length);
            // The kit slot the medkit was taken from is still empty after loading, and the
            // assertion below finds the medkit back in the base inventory.
            Assert.Null(Find<BaseSlotsPanel>().SpawnedItems.Cast<BaseSlotPortrait>().First().Slot.EquippedContent);
            Assert.Equal(new[] { "medkit" }, Ids(Find<BaseItemInventoryPanel>(), "inventory"));
            Assert.Equal("heal", SpecialPowerSlotManager.Instance.Slots[0].EquippedContent.Id);
            Assert.Equal(new[] { "airstrike", "heal" }, Ids(Find<SpecialPowerInventoryPanel>(), "inventory"));
            Assert.Empty(EngineLoop.Errors);
        }

        [Fact]
        public void ACorruptSaveFallsBackToItsBackupAndKeepsTheCorruptCopy()
        {
            var saved = PlayToFirstWave();
            var file = Path.Combine(Application.persistentDataPath, SaveFactory.SaveFileName);
            // The ".back" copy has to exist after one save, or the corrupt save below has nothing
            // to fall back on.
            Assert.True(File.Exists(file + ".back"));

            // Replaces the main save with text that does not parse as a save.
            File.WriteAllText(file, "--c|--not a save");
            Restart();
            Load("Main Menu");

            // Exactly one copy carrying the "_corrupted_" suffix is kept, and the backup no longer
            // exists under its own name.
            Assert.Single(Directory.GetFiles(Application.persistentDataPath, SaveFactory.SaveFileName + "_corrupted_*"));
            Assert.False(File.Exists(file + ".back"));
            Continue();
            // Only the part before "|", the characters, is compared with the run seen at wave
            // preparation; the run-wide values after it are not checked.
            Assert.Equal(saved.Split('|')[0], Describe(RunStateFactory.Instance).Split('|')[0]);
        }

        [Fact]
        public void AnOutdatedSaveOffersNoRunToContinue()
        {
            PlayToFirstWave();
            // Sets the persistency's field by name after the run was saved; the two checks below
            // require both that no run is offered and that the "runState" key is gone from the
            // save file.
            Start.Fields.Set(Start.Scenes.RunPersistency(), "clearWhenBelowVersion", 111);

            Assert.False(Start.Scenes.RunPersistency().IsThereRunToContinue());
            Assert.False(((ES3SaveFile)SaveFactory.SaveFile).ES.KeyExists("runState"));
        }

        // A returning player's new run up to the first wave, saved as it is prepared; gives the run
        // as it was saved.
        internal static string PlayToFirstWave(System.Action inBase = null)
        {
            SaveFactory.SaveFile.SetInt(TutorialManager.SaveKey, 1);
            SaveFactory.CryptedSaveFile.SetInt("introCutscenePlayed", 1);
            Load("Main Menu");
            Start.Scenes.ClickNewRun();
            inBase?.Invoke();
            string saved = null;
            // Attached after the base callback and before the wave starts, so the description
            // reflects the base changes; saved stays null if the event does not fire within the
            // one second run below.
            RAGameManager.FindInstance().BeginPrepareWave += wave => saved = Describe(RunStateFactory.Instance);
            Start.Scenes.ClickStartWave();
            EngineLoop.Run(1f);
            return saved;
        }

        // A new process: the engine, its scenes and the game's static run state start afresh; only
        // the files stay.
        internal static void Restart()
        {
            // The order matters: the engine is reset first, then the static run and rating state,
            // and the scenes are registered again before any later Load.
            EngineLoop.Reset();
            RunStateFactory.InjectInstance(null);
            RunRatingStatsFactory.ResetInstance();
            Start.Scenes.Register();
        }

        internal static void Continue()
        {
            Start.Scenes.Click(GameObject.Find("Continue"));
            // Waits up to 10 seconds for the Game scene to be active with the loading overlay
            // hidden, then runs one more second.
            EngineLoop.RunUntil(() => SceneManager.GetActiveScene().name == "Game" && !TransitionManager.Instance.VisibleLoading, 10f);
            EngineLoop.Run(1f);
        }

        private static string Describe(RunState run)
        {
            // Two characters give "guid name skin maxHealth,guid name skin maxHealth|seed day food
            // parts difficulty specialization".
            return string.Join(",", run.Characters.Select(c => c.GUID + " " + c.Representation.Fullname + " " + c.Representation.SkinId + " " + c.Stats.MaxHealth))
                + $"|{run.Seed} {run.CurrentDay} {run.FoodAmount} {run.Parts} {run.DifficultyId} {run.SpecializationId}";
        }

        // A slot's icon clicked, then the picker's cell.
        private static void Pick(AbstractSelectableIcon slot, System.Func<AbstractSelectableIcon> cell)
        {
            // Half a second after each click gives the picker time to open and then to close.
            Start.Scenes.Click(slot.MyButton);
            EngineLoop.Run(0.5f);
            Start.Scenes.Click(cell().MyButton);
            EngineLoop.Run(0.5f);
        }

        private static string[] Ids(Object panel, string inventory)
        {
            // Reads the panel's inventory field by the given name and sorts the equipables' asset
            // names, so the assertions do not depend on inventory order.
            return ((Inventory)Start.Fields.Get(panel, inventory)).EquipablesInInventory.Select(e => ((ScriptableObject)e).name).OrderBy(i => i).ToArray();
        }

        private static InventoryWeapon[] Weapons()
        {
            return Start.Scenes.WeaponInventory().EquipablesInInventory.OfType<InventoryWeapon>().ToArray();
        }
    }
}
