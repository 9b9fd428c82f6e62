/*
 * Checks the game's audio in the Game scene: ambient players and the caps AmbientSoundManager puts
 * on copies of a sound, silencing on damage, crickets between waves, which music clip wins, and a
 * sound tied to an animation. LoadGame loads the scene and steps one frame so scene objects exist
 * before lookups. Random.InitState seeds the timing and variation of the ambient sounds so waits
 * such as 7 seconds are reproducible. Playing finds every playing AudioSource whose clip belongs
 * to a given VariableSound, which is how copies are counted.
 */
using System.Linq;
using Start;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    public class AudioTests : EngineTest
    {
        [Fact]
        public void AmbientSoundPlaysAVariedClipAndTheManagerCapsItsCopies()
        {
            Random.InitState(3);
            LoadGame();
            var birds = Find<AmbientSoundPlayer>();
            var sound = (VariableSound)Start.Fields.Get(birds, "ambientSound");

            EngineLoop.RunUntil(() => Playing(sound).Length > 0, 7f);
            // Single also asserts that exactly one copy is playing at this point.
            var source = Playing(sound).Single();
            Assert.Contains(source.clip, sound.SourceClips);
            // The clip must come from the sound's own list, and its pitch and volume must stay
            // inside the ranges asserted here; the source is fully 3D and sits at the player's
            // position.
            Assert.InRange(source.pitch, 0.8f, 1.2f);
            Assert.InRange(source.volume, 0.6f, 0.9f);
            Assert.Equal(1f, source.spatialBlend);
            Assert.Equal(birds.transform.position, source.transform.position);

            var manager = Find<AmbientSoundManager>();
            // One copy is already playing, and four more requests let only two through, so three
            // copies are playing in total.
            var accepted = Enumerable.Range(0, 4).Count(i => manager.TryToPlaySound(sound, Vector3.zero) != null);
            Assert.Equal(2, accepted);
            Assert.Equal(3, Playing(sound).Length);

            // Waits 2 / 0.8 × 1.01 + 0.1 = 2.625 seconds, using 0.8 as the lowest pitch allowed
            // above; after that a new request must be accepted again.
            EngineLoop.Run(2f / 0.8f * 1.01f + 0.1f);
            Assert.NotNull(manager.TryToPlaySound(sound, Vector3.zero));
            Assert.Empty(EngineLoop.Errors);
        }

        [Fact]
        public void DamageSilencesAnAmbientPlayerUntilItsNextWait()
        {
            Random.InitState(5);
            LoadGame();
            var birds = Find<AmbientSoundPlayer>();
            var sound = (VariableSound)Start.Fields.Get(birds, "ambientSound");
            EngineLoop.RunUntil(() => Playing(sound).Length > 0, 7f);

            // Damage takes a null attacker and an all-default Damage value and must stop the sound
            // at once; the player then stays silent for at least 1.9 seconds and plays again, as a
            // single copy, within 4.2 more seconds.
            birds.TakeDamage(null, default(Damage));
            Assert.Empty(Playing(sound));
            EngineLoop.Run(1.9f);
            Assert.Empty(Playing(sound));

            EngineLoop.RunUntil(() => Playing(sound).Length > 0, 4.2f);
            Assert.Single(Playing(sound));
        }

        [Theory]
        [InlineData(2, false, 2, 2)]
        [InlineData(2, true, 6, 2)]
        [InlineData(0, false, 5, 5)]
        public void ManagerRefusesOrRestartsSoundsOverTheirCap(int maxInstances, bool canRestart, int expectedAccepted, int expectedPlaying)
        {
            LoadGame();
            var sound = Sound(maxInstances, canRestart);
            var manager = Find<AmbientSoundManager>();

            var accepted = Enumerable.Range(0, 6).Count(i => manager.TryToPlaySound(sound) != null);
            // Steps one frame so the playing sources have settled before they are counted.
            EngineLoop.Step(EngineLoop.FrameTime);

            Assert.Equal(expectedAccepted, accepted);
            Assert.Equal(expectedPlaying, Playing(sound).Length);
        }

        [Fact]
        public void CricketsChirpBetweenWavesAndGoQuietWhileAWaveRuns()
        {
            var gameManager = LoadGame();
            var crickets = Find<CricketSoundManager>().GetComponent<AudioSource>();
            Assert.True(crickets.isPlaying);
            // Compares the volume to 3 decimal places.
            Assert.Equal(0.1f, crickets.volume, 3);

            Start.Scenes.ClickStartWave();
            EngineLoop.RunUntil(() => gameManager.WaveInfo.IsWaveRunning, 30f);
            Assert.False(crickets.isPlaying);

            // playCount 2 means the crickets started once at load and once more after the won
            // wave.
            gameManager.WinWave();
            EngineLoop.Step(EngineLoop.FrameTime);
            Assert.True(crickets.isPlaying);
            Assert.Equal(2, crickets.playCount);
        }

        [Fact]
        public void MusicFollowsBossesAndTheVendingMachine()
        {
            LoadGame();
            var music = Find<MusicManager>();
            var normal = music.CurrentClip;
            Assert.Equal("Day Music", normal.name);

            var boss = new GameObject("Boss");
            // Adding the component alone, with no further frame, is enough to switch to the boss
            // clip.
            boss.AddComponent<ForceMucicWhileAlive>();
            Assert.Equal("Boss Music", music.CurrentClip.name);

            // The vending machine clip overrides boss music while it lasts; finishing it returns
            // to the boss clip, not to day music.
            music.PlayVendingMachineMusic();
            Assert.Equal("Vending Machine Music", music.CurrentClip.name);
            music.FinishVendingMachineMusic();
            Assert.Equal("Boss Music", music.CurrentClip.name);

            boss.SetActive(false);
            // Once the boss object is inactive, the exact clip instance from the start must come
            // back, and the source must still be playing.
            Assert.Same(normal, music.CurrentClip);
            Assert.True(music.GetComponent<AudioSource>().isPlaying);
        }

        [Fact]
        public void TheCampfiresBurningClipPlaysItsCrackleOverTheObjectsSourceEachLoop()
        {
            LoadGame();
            var campfire = Find<AudioOnAnimation>();
            var source = campfire.GetComponent<AudioSource>();
            // One crackle one-shot must have played within 0.3 seconds, and a second within the
            // following second.
            EngineLoop.Run(0.3f);
            Assert.Equal("Fire Crackle", source.lastPlayed.name);
            Assert.Equal(1, source.oneShotCount);

            EngineLoop.Run(1f);
            Assert.Equal(2, source.oneShotCount);
        }

        internal static RAGameManager LoadGame()
        {
            SceneManager.LoadScene("Game");
            EngineLoop.Step(EngineLoop.FrameTime);
            // Passing true lets the search also return an inactive manager.
            return Object.FindObjectOfType<RAGameManager>(true);
        }

        private static VariableSound Sound(int maxInstances, bool canRestart)
        {
            // Builds a throwaway sound with one 1-second "Hit" clip, setting its private fields
            // through the Set helper so each theory case controls the cap and the restart flag.
            var sound = ScriptableObject.CreateInstance<VariableSound>()
                .Set("sourceClips", new[] { AudioClip.Create("Hit", 1f) })
                .Set("canRestartInAmbientSoundManager", canRestart);
            sound.ManagedMaxInstances = maxInstances;
            return sound;
        }

        private static AudioSource[] Playing(VariableSound sound)
        {
            // Matches by clip rather than by owner, so copies started by the manager and by
            // ambient players are counted together.
            return Object.FindObjectsOfType<AudioSource>().Where(s => s.isPlaying && sound.SourceClips.Contains(s.clip)).ToArray();
        }
    }
}
