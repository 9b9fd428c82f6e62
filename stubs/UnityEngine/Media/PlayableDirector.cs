// Unity engine stand-in: UnityEngine.Playables PlayableDirector, whose time runs on the engine clock and raises stopped; nothing is animated (plain stand-in).
using System;
using System.Collections.Generic;

namespace UnityEngine.Playables
{
    public enum PlayState
    {
        Paused = 0,
        Playing = 1,
        Delayed = 2
    }

    public enum DirectorWrapMode
    {
        Hold = 0,
        Loop = 1,
        None = 2
    }

    public enum DirectorUpdateMode
    {
        DSPClock = 0,
        GameTime = 1,
        UnscaledGameTime = 2,
        Manual = 3
    }

    public partial class PlayableAsset : ScriptableObject
    {
        [SerializeField] private double assetDuration = 1.0;

        public virtual double duration
        {
            get => assetDuration;
            set => assetDuration = value;
        }
    }

    public partial class PlayableDirector : Behaviour
    {
        private static readonly List<PlayableDirector> running = new List<PlayableDirector>();
        private static bool tickerAdded;

        [SerializeField] private PlayableAsset asset;
        [SerializeField] private bool directorPlayOnAwake = true;
        [SerializeField] private DirectorWrapMode wrapMode = DirectorWrapMode.None;
        [SerializeField] private DirectorUpdateMode directorUpdateMode = DirectorUpdateMode.GameTime;
        [SerializeField] private double directorInitialTime;
        private double directorTime;
        private PlayState playState = PlayState.Paused;
        private bool graphValid;

        [field: NonSerialized]
        public event Action<PlayableDirector> stopped;

        public PlayableAsset playableAsset
        {
            get => asset;
            set => asset = value;
        }

        public bool playOnAwake
        {
            get => directorPlayOnAwake;
            set => directorPlayOnAwake = value;
        }

        public double time
        {
            get => directorTime;
            set => directorTime = value;
        }

        public double duration => asset != null ? asset.duration : 0.0;

        public PlayState state => playState;

        private static void EnsureTicker()
        {
            if (tickerAdded)
            {
                return;
            }
            tickerAdded = true;
            EngineLoop.AddTicker(Tick, TickPhase.Update);
            EngineLoop.ResetHooks += () => running.Clear();
        }

        private static void Tick()
        {
            foreach (var director in running.ToArray())
            {
                if (director.isDestroyed || !director.isActiveAndEnabled)
                {
                    director.Stop();
                    continue;
                }
                if (director.playState != PlayState.Playing || director.directorUpdateMode == DirectorUpdateMode.Manual)
                {
                    continue;
                }
                // In DSPClock mode time still advances by the game's deltaTime here, unlike Unity,
                // which follows the audio DSP clock.
                director.Advance(director.directorUpdateMode == DirectorUpdateMode.UnscaledGameTime ? Time.unscaledDeltaTime : Time.deltaTime);
            }
        }

        private void Advance(double dt)
        {
            directorTime += dt;
            double length = duration;
            if (directorTime < length)
            {
                return;
            }
            switch (wrapMode)
            {
                case DirectorWrapMode.Loop:
                    directorTime = length > 0 ? directorTime % length : 0;
                    break;
                case DirectorWrapMode.Hold:
                    directorTime = length;
                    break;
                default:
                    Stop();
                    break;
            }
        }

        public void Play()
        {
            if (playState == PlayState.Playing)
            {
                return;
            }
            EnsureTicker();
            if (!graphValid)
            {
                graphValid = true;
                directorTime = directorInitialTime;
            }
            playState = PlayState.Playing;
            if (!running.Contains(this))
            {
                running.Add(this);
            }
        }

        public void Play(PlayableAsset playableAsset)
        {
            asset = playableAsset;
            Play();
        }

        public void Play(PlayableAsset playableAsset, DirectorWrapMode mode)
        {
            wrapMode = mode;
            Play(playableAsset);
        }

        private bool awoken;

        // As the engine does when the director wakes with playOnAwake set.
        internal void PlayOnAwake()
        {
            if (!awoken && gameObject.IsLive)
            {
                awoken = true;
                if (directorPlayOnAwake && asset != null)
                {
                    Play();
                }
            }
        }

        public void Pause()
        {
            if (playState != PlayState.Playing)
            {
                return;
            }
            playState = PlayState.Paused;
        }

        public void Stop()
        {
            bool wasValid = graphValid;
            running.Remove(this);
            graphValid = false;
            playState = PlayState.Paused;
            directorTime = directorInitialTime;
            if (wasValid)
            {
                stopped?.Invoke(this);
            }
        }

        /// <summary>
        /// Evaluate does nothing here, unlike Unity, which evaluates the playable graph at the
        /// current time and applies the results.
        /// </summary>
        public void Evaluate()
        {
        }
    }
}
