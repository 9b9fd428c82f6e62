// Unity engine stand-in: AudioClip, a named clip with a length; no sound data is decoded (plain stand-in).
namespace UnityEngine
{
    public enum AudioDataLoadState
    {
        Unloaded = 0,
        Loading = 1,
        Loaded = 2,
        Failed = 3
    }

    public partial class AudioClip : Object
    {
        [SerializeField] private int clipSamples;
        [SerializeField] private int clipChannels = 1;
        [SerializeField] private int clipFrequency = 44100;

        public float length => clipFrequency > 0 ? clipSamples / (float)clipFrequency : 0f;

        public int samples => clipSamples;

        public int channels => clipChannels;

        public int frequency => clipFrequency;

        public AudioDataLoadState loadState => AudioDataLoadState.Loaded;

        public bool preloadAudioData => true;

        public bool LoadAudioData()
        {
            return true;
        }

        public bool UnloadAudioData()
        {
            return true;
        }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, clipSamples = lengthSamples, clipChannels = channels, clipFrequency = frequency };
        }

        public static AudioClip Create(string name, float seconds)
        {
            return Create(name, (int)(seconds * 44100f), 1, 44100, false);
        }
    }
}
