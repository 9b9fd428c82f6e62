using UnityEngine;

namespace Start
{
    public static partial class Scenes
    {
        // The Game scene's sound players, ambience, crickets and music.
        static partial void GameAudio(GameObject camera, RectTransform canvas)
        {
            new GameObject("Sound Spawner").AddComponent<SoundSpawner>();
            new GameObject("Ambient Sound Manager").AddComponent<AmbientSoundManager>();

            var crickets = new GameObject("Crickets");
            Source(crickets, Clip("Crickets", 8f), true);
            crickets.AddComponent<CricketSoundManager>().Set("musicVolume", 0.2f);

            var music = new GameObject("Music");
            music.AddComponent<MusicManager>()
                .Set("musicSource", Source(music, null, true))
                .Set("normalMusic", Clip("Day Music", 60f))
                .Set("bossMusic", Clip("Boss Music", 40f))
                .Set("vendingMachineMusic", Clip("Vending Machine Music", 30f));

            var birds = new GameObject("Ambience Birds");
            birds.transform.position = new Vector3(4f, 3f, 0f);
            birds.AddComponent<AmbientSoundPlayer>()
                .Set("ambientSound", Sound("Bird Calls", 3, Clip("Bird Call 1", 1.5f), Clip("Bird Call 2", 2f)))
                .Set("minDelayBetweenSounds", 2f)
                .Set("maxDelayBetweenSounds", 6f);

            var campfire = new GameObject("Campfire", typeof(Animator));
            Source(campfire, null, false);
            campfire.AddComponent<AudioOnAnimation>().Set("SoundToPlay", Clip("Fire Crackle", 0.5f));
            var burning = new AnimationClip { name = "Campfire Burning", length = 1f, isLooping = true };
            burning.AddEvent(new AnimationEvent { time = 0.25f, functionName = "PlaySound" });
            campfire.GetComponent<Animator>().runtimeAnimatorController = new RuntimeAnimatorController { animationClips = new[] { burning } };
        }

        private static AudioClip Clip(string name, float seconds)
        {
            return AudioClip.Create(name, seconds);
        }

        private static AudioSource Source(GameObject owner, AudioClip clip, bool loop)
        {
            var source = owner.AddComponent<AudioSource>();
            source.clip = clip;
            source.loop = loop;
            source.playOnAwake = false;
            return source;
        }

        private static VariableSound Sound(string name, int maxInstances, params AudioClip[] clips)
        {
            var sound = ScriptableObject.CreateInstance<VariableSound>();
            sound.name = name;
            sound.ManagedMaxInstances = maxInstances;
            return sound
                .Set("sourceClips", clips)
                .Set("minimumPitch", 0.8f)
                .Set("maximumPitch", 1.2f)
                .Set("minimumVolume", 0.6f)
                .Set("maximumVolume", 0.9f);
        }
    }
}
