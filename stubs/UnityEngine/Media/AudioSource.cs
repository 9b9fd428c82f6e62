// Unity engine stand-in: AudioSource, its settings kept and what it played recorded; its play time runs on the engine clock, no sound is made (plain stand-in).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum AudioRolloffMode
    {
        Logarithmic = 0,
        Linear = 1,
        Custom = 2
    }

    public partial class AudioSource : Behaviour
    {
        private static readonly List<AudioSource> playing = new List<AudioSource>();
        private static bool tickerAdded;

        public static readonly List<AudioClip> AllPlayed = new List<AudioClip>();


        [SerializeField] private AudioClip sourceClip;
        [SerializeField] private float sourceVolume = 1f;
        [SerializeField] private float sourcePitch = 1f;
        [SerializeField] private bool sourceLoop;
        [SerializeField] private bool sourcePlayOnAwake = true;
        [SerializeField] private float sourceSpatialBlend;
        [SerializeField] private AudioRolloffMode sourceRolloffMode = AudioRolloffMode.Logarithmic;
        [SerializeField] private float sourceMinDistance = 1f;
        [SerializeField] private float sourceMaxDistance = 500f;
        [SerializeField] private int sourcePriority = 128;
        [SerializeField] private float sourceSpread;
        private bool isPlayingValue;
        private bool isPaused;
        private float playTime;

        public AudioClip lastPlayed { get; private set; }

        public int playCount { get; private set; }

        public int oneShotCount { get; private set; }

        public AudioClip clip
        {
            get
            {
                return sourceClip;
            }
            set
            {
                sourceClip = value;
            }
        }

        public float volume
        {
            get
            {
                return sourceVolume;
            }
            set
            {
                sourceVolume = Mathf.Clamp01(value);
            }
        }

        public float pitch
        {
            get
            {
                return sourcePitch;
            }
            set
            {
                sourcePitch = Mathf.Clamp(value, -3f, 3f);
            }
        }

        public bool loop
        {
            get
            {
                return sourceLoop;
            }
            set
            {
                sourceLoop = value;
            }
        }

        public bool playOnAwake
        {
            get
            {
                return sourcePlayOnAwake;
            }
            set
            {
                sourcePlayOnAwake = value;
            }
        }

        public float spatialBlend
        {
            get
            {
                return sourceSpatialBlend;
            }
            set
            {
                sourceSpatialBlend = Mathf.Clamp01(value);
            }
        }

        public AudioRolloffMode rolloffMode
        {
            get
            {
                return sourceRolloffMode;
            }
            set
            {
                sourceRolloffMode = value;
            }
        }

        public float minDistance
        {
            get
            {
                return sourceMinDistance;
            }
            set
            {
                sourceMinDistance = value;
            }
        }

        public float maxDistance
        {
            get
            {
                return sourceMaxDistance;
            }
            set
            {
                sourceMaxDistance = value;
            }
        }

        public int priority
        {
            get
            {
                return sourcePriority;
            }
            set
            {
                sourcePriority = value;
            }
        }

        public float spread
        {
            get
            {
                return sourceSpread;
            }
            set
            {
                sourceSpread = value;
            }
        }

        public bool isPlaying => isPlayingValue && !isPaused;

        public float time
        {
            get
            {
                return playTime;
            }
            set
            {
                playTime = Math.Max(0f, value);
            }
        }

        private static void EnsureTicker()
        {
            if (tickerAdded)
            {
                return;
            }
            tickerAdded = true;
            EngineLoop.AddTicker(Tick, TickPhase.Update);
            EngineLoop.ResetHooks += () =>
            {
                playing.Clear();
                AllPlayed.Clear();
            };
        }

        private static void Tick()
        {
            foreach (var source in playing.ToArray())
            {
                if (source.isDestroyed || !source.isActiveAndEnabled)
                {
                    source.StopInternal();
                    continue;
                }
                if (source.isPaused)
                {
                    continue;
                }
                float length = source.sourceClip != null ? source.sourceClip.length : 0f;
                source.playTime += Time.unscaledDeltaTime * Math.Abs(source.sourcePitch);
                if (source.playTime >= length)
                {
                    if (source.sourceLoop && length > 0f)
                    {
                        source.playTime %= length;
                    }
                    else
                    {
                        source.StopInternal();
                    }
                }
            }
        }

        private void Record(AudioClip c)
        {
            lastPlayed = c;
            AllPlayed.Add(c);
        }

        public void Play()
        {
            if (!isActiveAndEnabled)
            {
                return;
            }
            EnsureTicker();
            playCount++;
            Record(sourceClip);
            isPlayingValue = sourceClip != null;
            isPaused = false;
            playTime = 0f;
            if (isPlayingValue && !playing.Contains(this))
            {
                playing.Add(this);
            }
        }

        /// <summary>
        /// The delay is ignored and playback starts at once; Unity starts the clip only after the
        /// given delay.
        /// </summary>
        public void Play(ulong delay)
        {
            Play();
        }

        public void PlayOneShot(AudioClip clip)
        {
            PlayOneShot(clip, 1f);
        }

        /// <summary>
        /// volumeScale is ignored and the one-shot is only counted and recorded; Unity plays the
        /// clip at that volume scale.
        /// </summary>
        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if (clip == null || !isActiveAndEnabled)
            {
                return;
            }
            oneShotCount++;
            Record(clip);
        }

        public void Stop()
        {
            StopInternal();
        }

        private void StopInternal()
        {
            isPlayingValue = false;
            isPaused = false;
            playTime = 0f;
            playing.Remove(this);
        }

        public void Pause()
        {
            if (isPlayingValue)
            {
                isPaused = true;
            }
        }
    }
}
