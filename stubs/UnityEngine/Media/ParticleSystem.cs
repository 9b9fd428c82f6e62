// Unity engine stand-in: ParticleSystem, its modules' values kept and a particle count simulated on the engine clock; nothing is drawn (plain stand-in).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ParticleSystemCurveMode
    {
        Constant = 0,
        Curve = 1,
        TwoCurves = 2,
        TwoConstants = 3
    }

    public enum ParticleSystemStopBehavior
    {
        StopEmittingAndClear = 0,
        StopEmitting = 1
    }

    public partial class ParticleSystem : Component
    {
        private static readonly List<ParticleSystem> active = new List<ParticleSystem>();
        private static bool tickerAdded;

        /// <summary>
        /// Each particle is only its remaining lifetime in seconds. Unlike Unity, a particle has no
        /// position, velocity, size or colour, so the velocity and texture-sheet values set below
        /// change nothing.
        /// </summary>
        private readonly List<float> particles = new List<float>();
        [SerializeField] private MainData mainData = MainData.Default;
        [SerializeField] private EmissionData emissionData = EmissionData.Default;
        [SerializeField] private VelocityData velocityData = VelocityData.Default;
        [SerializeField] private TextureSheetData textureSheetData = TextureSheetData.Default;
        private bool playing;
        private bool paused;
        private bool emitting;
        private float playTime;
        private float emitAccumulator;
        private int nextBurst;

        public int playCount { get; private set; }

        public MainModule main => new MainModule(this);

        public EmissionModule emission => new EmissionModule(this);

        public VelocityOverLifetimeModule velocityOverLifetime => new VelocityOverLifetimeModule(this);

        public TextureSheetAnimationModule textureSheetAnimation => new TextureSheetAnimationModule(this);

        public bool isPlaying => playing && !paused;

        public bool isStopped => !playing && !paused && particles.Count == 0;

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

        private IEnumerable<ParticleSystem> Family(bool withChildren)
        {
            if (!withChildren || gameObject == null)
            {
                yield return this;
                yield break;
            }
            foreach (var ps in gameObject.GetComponentsInChildren<ParticleSystem>(true))
            {
                yield return ps;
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
            EngineLoop.ResetHooks += () => active.Clear();
        }

        private static void Tick()
        {
            foreach (var ps in active.ToArray())
            {
                if (ps.isDestroyed || ps.gameObject == null || !ps.gameObject.activeInHierarchy)
                {
                    ps.playing = false;
                    ps.paused = false;
                    ps.particles.Clear();
                    active.Remove(ps);
                    continue;
                }
                if (!ps.paused)
                {
                    float dt = Time.deltaTime;
                    ps.Advance(dt);
                }
                if (!ps.playing && ps.particles.Count == 0)
                {
                    active.Remove(ps);
                }
            }
        }

        private void Advance(float dt)
        {
            for (int i = particles.Count - 1; i >= 0; i--)
            {
                particles[i] -= dt;
                if (particles[i] <= 0f)
                {
                    particles.RemoveAt(i);
                }
            }
            if (!playing)
            {
                return;
            }
            playTime += dt;
            if (emitting)
            {
                if (emissionData.enabled)
                {
                    // The emission rate is always read at time 0. A Curve-mode rate therefore
                    // emits at its starting value for the whole cycle, while Unity evaluates the
                    // rate curve across the system's duration.
                    emitAccumulator += emissionData.rateOverTime.Evaluate(0f) * dt;
                    int n = (int)emitAccumulator;
                    emitAccumulator -= n;
                    AddParticles(n);
                    EmitDueBursts();
                }
                if (playTime >= mainData.duration)
                {
                    if (mainData.loop)
                    {
                        playTime -= mainData.duration;
                        nextBurst = 0;
                        if (emissionData.enabled)
                        {
                            EmitDueBursts();
                        }
                    }
                    else
                    {
                        emitting = false;
                    }
                }
            }
            if (!emitting && particles.Count == 0)
            {
                playing = false;
            }
        }

        private void EmitDueBursts()
        {
            var bursts = emissionData.bursts ?? new Burst[0];
            while (nextBurst < bursts.Length && bursts[nextBurst].time <= playTime)
            {
                // The count is evaluated with lerpFactor 1, so a min/max count always gives
                // maxCount here. Unity picks a random count between min and max for each burst.
                AddParticles((int)Math.Round(bursts[nextBurst].count.Evaluate(0f, 1f)));
                nextBurst++;
            }
        }

        private void AddParticles(int count)
        {
            int room = Math.Max(0, mainData.maxParticles - particles.Count);
            // The lifetime is evaluated once with lerpFactor 1, so a TwoConstants lifetime always
            // gives its maximum and every particle in the call gets the same value. Unity picks a
            // random lifetime between the two constants for each particle.
            float life = mainData.startLifetime.Evaluate(0f, 1f);
            for (int i = 0; i < Math.Min(count, room); i++)
            {
                particles.Add(life);
            }
        }

        public void Play()
        {
            Play(true);
        }

        public void Play(bool withChildren)
        {
            foreach (var ps in Family(withChildren))
            {
                ps.PlaySelf();
            }
        }

        private void PlaySelf()
        {
            EnsureTicker();
            playCount++;
            if (paused)
            {
                paused = false;
                return;
            }
            if (playing && emitting)
            {
                return;
            }
            playing = true;
            emitting = true;
            playTime = 0f;
            emitAccumulator = 0f;
            nextBurst = 0;
            if (emissionData.enabled)
            {
                EmitDueBursts();
            }
            if (!active.Contains(this))
            {
                active.Add(this);
            }
        }

        public void Stop()
        {
            Stop(true, ParticleSystemStopBehavior.StopEmitting);
        }

        public void Stop(bool withChildren)
        {
            Stop(withChildren, ParticleSystemStopBehavior.StopEmitting);
        }

        public void Stop(bool withChildren, ParticleSystemStopBehavior stopBehavior)
        {
            foreach (var ps in Family(withChildren))
            {
                ps.emitting = false;
                ps.paused = false;
                if (stopBehavior == ParticleSystemStopBehavior.StopEmittingAndClear)
                {
                    ps.particles.Clear();
                }
                ps.playing = false;
                ps.playTime = 0f;
            }
        }

        public void Pause()
        {
            Pause(true);
        }

        public void Pause(bool withChildren)
        {
            foreach (var ps in Family(withChildren))
            {
                ps.paused = true;
            }
        }

        public void Clear()
        {
            Clear(true);
        }

        public void Clear(bool withChildren)
        {
            foreach (var ps in Family(withChildren))
            {
                ps.particles.Clear();
            }
        }

        public bool IsAlive()
        {
            return IsAlive(true);
        }

        public bool IsAlive(bool withChildren)
        {
            foreach (var ps in Family(withChildren))
            {
                if (ps.playing || ps.particles.Count > 0)
                {
                    return true;
                }
            }
            return false;
        }

        public void Emit(int count)
        {
            EnsureTicker();
            AddParticles(count);
            if (!active.Contains(this))
            {
                active.Add(this);
            }
        }

        [Serializable]
        public partial struct MinMaxCurve
        {
            [SerializeField] private ParticleSystemCurveMode m_Mode;
            [SerializeField] private float m_CurveMultiplier;
            [SerializeField] private AnimationCurve m_CurveMin;
            [SerializeField] private AnimationCurve m_CurveMax;
            [SerializeField] private float m_ConstantMin;
            [SerializeField] private float m_ConstantMax;

            public MinMaxCurve(float constant)
            {
                m_Mode = ParticleSystemCurveMode.Constant;
                m_CurveMultiplier = 1f;
                m_CurveMin = null;
                m_CurveMax = null;
                m_ConstantMin = constant;
                m_ConstantMax = constant;
            }

            public MinMaxCurve(float min, float max) : this(max)
            {
                m_Mode = ParticleSystemCurveMode.TwoConstants;
                m_ConstantMin = min;
            }

            public MinMaxCurve(float multiplier, AnimationCurve curve) : this(0f)
            {
                m_Mode = ParticleSystemCurveMode.Curve;
                m_CurveMultiplier = multiplier;
                m_CurveMax = curve;
            }

            public MinMaxCurve(float multiplier, AnimationCurve min, AnimationCurve max) : this(0f)
            {
                m_Mode = ParticleSystemCurveMode.TwoCurves;
                m_CurveMultiplier = multiplier;
                m_CurveMin = min;
                m_CurveMax = max;
            }

            public ParticleSystemCurveMode mode
            {
                get => m_Mode;
                set => m_Mode = value;
            }

            public float constant
            {
                get => m_ConstantMax;
                set => m_ConstantMax = value;
            }

            public AnimationCurve curve
            {
                get => m_CurveMax;
                set => m_CurveMax = value;
            }

            public float Evaluate(float time)
            {
                return Evaluate(time, 1f);
            }

            public float Evaluate(float time, float lerpFactor)
            {
                switch (m_Mode)
                {
                    case ParticleSystemCurveMode.Constant:
                        return m_ConstantMax;
                    case ParticleSystemCurveMode.TwoConstants:
                        return Mathf.Lerp(m_ConstantMin, m_ConstantMax, lerpFactor);
                    case ParticleSystemCurveMode.Curve:
                        return (m_CurveMax != null ? m_CurveMax.Evaluate(time) : 0f) * m_CurveMultiplier;
                    default:
                        float a = m_CurveMin != null ? m_CurveMin.Evaluate(time) : 0f;
                        float b = m_CurveMax != null ? m_CurveMax.Evaluate(time) : 0f;
                        return Mathf.Lerp(a, b, lerpFactor) * m_CurveMultiplier;
                }
            }

            public static implicit operator MinMaxCurve(float constant)
            {
                return new MinMaxCurve(constant);
            }
        }

        [Serializable]
        public partial struct Burst
        {
            [SerializeField] private float m_Time;
            [SerializeField] private MinMaxCurve m_Count;

            public Burst(float time, short count) : this(time, new MinMaxCurve(count))
            {
            }

            public Burst(float time, short minCount, short maxCount) : this(time, new MinMaxCurve(minCount, maxCount))
            {
            }

            /// <summary>
            /// cycleCount and repeatInterval are ignored here, so the burst fires once per loop.
            /// Unity repeats it cycleCount times, repeatInterval seconds apart.
            /// </summary>
            public Burst(float time, short minCount, short maxCount, int cycleCount, float repeatInterval) : this(time, new MinMaxCurve(minCount, maxCount))
            {
            }

            public Burst(float time, MinMaxCurve count)
            {
                m_Time = time;
                m_Count = count;
            }

            /// <summary>
            /// cycleCount and repeatInterval are dropped here as well, so the burst fires only once
            /// per loop, unlike Unity.
            /// </summary>
            public Burst(float time, MinMaxCurve count, int cycleCount, float repeatInterval) : this(time, count)
            {
            }

            public float time
            {
                get => m_Time;
                set => m_Time = value;
            }

            public MinMaxCurve count
            {
                get => m_Count;
                set => m_Count = value;
            }
        }

        [Serializable]
        private struct MainData
        {
            public float duration;
            public bool loop;
            public MinMaxCurve startLifetime;
            public float startSizeMultiplier;
            public int maxParticles;

            public static MainData Default => new MainData
            {
                duration = 5f,
                loop = true,
                startLifetime = 5f,
                startSizeMultiplier = 1f,
                maxParticles = 1000
            };
        }

        [Serializable]
        private struct EmissionData
        {
            public bool enabled;
            public MinMaxCurve rateOverTime;
            public Burst[] bursts;

            public static EmissionData Default => new EmissionData { enabled = true, rateOverTime = 10f, bursts = new Burst[0] };
        }

        [Serializable]
        private struct VelocityData
        {
            public MinMaxCurve speedModifier;

            public static VelocityData Default => new VelocityData { speedModifier = 1f };
        }

        [Serializable]
        private struct TextureSheetData
        {
            public bool enabled;
            public int cycleCount;

            public static TextureSheetData Default => new TextureSheetData { cycleCount = 1 };
        }

        public partial struct MainModule
        {
            private readonly ParticleSystem system;

            internal MainModule(ParticleSystem system)
            {
                this.system = system;
            }

            public MinMaxCurve startLifetime
            {
                get => system.mainData.startLifetime;
                set => system.mainData.startLifetime = value;
            }

            public float startSizeMultiplier
            {
                get => system.mainData.startSizeMultiplier;
                set => system.mainData.startSizeMultiplier = value;
            }
        }

        public partial struct EmissionModule
        {
            private readonly ParticleSystem system;

            internal EmissionModule(ParticleSystem system)
            {
                this.system = system;
            }

            public bool enabled
            {
                get => system.emissionData.enabled;
                set => system.emissionData.enabled = value;
            }

            public int burstCount
            {
                get => system.emissionData.bursts?.Length ?? 0;
                set
                {
                    var resized = new Burst[Math.Max(0, value)];
                    if (system.emissionData.bursts != null)
                    {
                        Array.Copy(system.emissionData.bursts, resized, Math.Min(resized.Length, system.emissionData.bursts.Length));
                    }
                    system.emissionData.bursts = resized;
                }
            }

            public void SetBurst(int index, Burst burst)
            {
                if (index >= burstCount)
                {
                    burstCount = index + 1;
                }
                var copy = (Burst[])system.emissionData.bursts.Clone();
                copy[index] = burst;
                system.emissionData.bursts = copy;
            }
        }

        public partial struct VelocityOverLifetimeModule
        {
            private readonly ParticleSystem system;

            internal VelocityOverLifetimeModule(ParticleSystem system)
            {
                this.system = system;
            }

            public MinMaxCurve speedModifier
            {
                get => system.velocityData.speedModifier;
                set => system.velocityData.speedModifier = value;
            }
        }

        public partial struct TextureSheetAnimationModule
        {
            private readonly ParticleSystem system;

            internal TextureSheetAnimationModule(ParticleSystem system)
            {
                this.system = system;
            }

            public bool enabled
            {
                get => system.textureSheetData.enabled;
                set => system.textureSheetData.enabled = value;
            }

            public int cycleCount
            {
                get => system.textureSheetData.cycleCount;
                set => system.textureSheetData.cycleCount = value;
            }
        }
    }

    public partial class ParticleSystemRenderer : Renderer
    {
    }
}
