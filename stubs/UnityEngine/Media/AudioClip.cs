// Unity engine stand-in: AudioClip, a named clip with a length; no sound data is decoded (plain stand-in).
namespace UnityEngine
{
    public partial class AudioClip : Object
    {
        [SerializeField] private int clipSamples;
        [SerializeField] private int clipFrequency = 44100;

        public float length => clipFrequency > 0 ? clipSamples / (float)clipFrequency : 0f;

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, clipSamples = lengthSamples, clipFrequency = frequency };
        }

        public static AudioClip Create(string name, float seconds)
        {
            return Create(name, (int)(seconds * 44100f), 1, 44100, false);
        }
    }
}
