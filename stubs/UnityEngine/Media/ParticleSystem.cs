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

    public enum ParticleSystemGradientMode
    {
        Color = 0,
        Gradient = 1,
        TwoColors = 2,
        TwoGradients = 3,
        RandomColor = 4
    }

    public enum ParticleSystemSimulationSpace
    {
        Local = 0,
        World = 1,
        Custom = 2
    }

    public enum ParticleSystemStopBehavior
    {
        StopEmittingAndClear = 0,
        StopEmitting = 1
    }

    public enum ParticleSystemStopAction
    {
        None = 0,
        Disable = 1,
        Destroy = 2,
        Callback = 3
    }

    public partial class ParticleSystem : Component
    {
        private static readonly List<ParticleSystem> active = new List<ParticleSystem>();
        private static bool tickerAdded;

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

        public int emitCount { get; private set; }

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
                    float dt = (ps.mainData.useUnscaledTime ? Time.unscaledDeltaTime : Time.deltaTime) * ps.mainData.simulationSpeed;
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
                    emitAccumulator += emissionData.rateOverTime.Evaluate(0f) * emissionData.rateOverTimeMultiplier * dt;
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
                if (mainData.stopAction == ParticleSystemStopAction.Disable && gameObject != null)
                {
                    gameObject.SetActive(false);
                }
                else if (mainData.stopAction == ParticleSystemStopAction.Destroy && gameObject != null)
                {
                    Destroy(gameObject);
                }
                else if (mainData.stopAction == ParticleSystemStopAction.Callback && gameObject != null)
                {
                    gameObject.SendMessage("OnParticleSystemStopped", null, SendMessageOptions.DontRequireReceiver);
                }
            }
        }

        private void EmitDueBursts()
        {
            var bursts = emissionData.bursts ?? new Burst[0];
            while (nextBurst < bursts.Length && bursts[nextBurst].time <= playTime)
            {
                AddParticles((int)Math.Round(bursts[nextBurst].count.Evaluate(0f, 1f)));
                nextBurst++;
            }
        }

        private void AddParticles(int count)
        {
            int room = Math.Max(0, mainData.maxParticles - particles.Count);
            float life = mainData.startLifetime.Evaluate(0f, 1f) * Math.Max(0f, mainData.startLifetimeMultiplier);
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
            emitCount += count;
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
        public partial struct MinMaxGradient
        {
            [SerializeField] private ParticleSystemGradientMode m_Mode;
            [SerializeField] private Gradient m_GradientMin;
            [SerializeField] private Gradient m_GradientMax;
            [SerializeField] private Color m_ColorMin;
            [SerializeField] private Color m_ColorMax;

            public MinMaxGradient(Color color)
            {
                m_Mode = ParticleSystemGradientMode.Color;
                m_GradientMin = null;
                m_GradientMax = null;
                m_ColorMin = color;
                m_ColorMax = color;
            }

            public MinMaxGradient(Color min, Color max) : this(max)
            {
                m_Mode = ParticleSystemGradientMode.TwoColors;
                m_ColorMin = min;
            }

            public MinMaxGradient(Gradient gradient) : this(Color.white)
            {
                m_Mode = ParticleSystemGradientMode.Gradient;
                m_GradientMax = gradient;
            }

            public MinMaxGradient(Gradient min, Gradient max) : this(Color.white)
            {
                m_Mode = ParticleSystemGradientMode.TwoGradients;
                m_GradientMin = min;
                m_GradientMax = max;
            }

            public ParticleSystemGradientMode mode
            {
                get => m_Mode;
                set => m_Mode = value;
            }

            public Color color
            {
                get => m_ColorMax;
                set => m_ColorMax = value;
            }

            public Color Evaluate(float time)
            {
                return Evaluate(time, 1f);
            }

            public Color Evaluate(float time, float lerpFactor)
            {
                switch (m_Mode)
                {
                    case ParticleSystemGradientMode.Color:
                        return m_ColorMax;
                    case ParticleSystemGradientMode.TwoColors:
                        return Color.Lerp(m_ColorMin, m_ColorMax, lerpFactor);
                    case ParticleSystemGradientMode.Gradient:
                    case ParticleSystemGradientMode.RandomColor:
                        return m_GradientMax != null ? m_GradientMax.Evaluate(time) : Color.white;
                    default:
                        var a = m_GradientMin != null ? m_GradientMin.Evaluate(time) : Color.white;
                        var b = m_GradientMax != null ? m_GradientMax.Evaluate(time) : Color.white;
                        return Color.Lerp(a, b, lerpFactor);
                }
            }

            public static implicit operator MinMaxGradient(Color color)
            {
                return new MinMaxGradient(color);
            }

            public static implicit operator MinMaxGradient(Gradient gradient)
            {
                return new MinMaxGradient(gradient);
            }
        }

        [Serializable]
        public partial struct Burst
        {
            [SerializeField] private float m_Time;
            [SerializeField] private MinMaxCurve m_Count;
            [SerializeField] private int m_RepetitionCount;
            [SerializeField] private float m_Probability;

            public Burst(float time, short count) : this(time, new MinMaxCurve(count))
            {
            }

            public Burst(float time, short minCount, short maxCount) : this(time, new MinMaxCurve(minCount, maxCount))
            {
            }

            public Burst(float time, short minCount, short maxCount, int cycleCount, float repeatInterval) : this(time, new MinMaxCurve(minCount, maxCount))
            {
                m_RepetitionCount = cycleCount;
            }

            public Burst(float time, MinMaxCurve count)
            {
                m_Time = time;
                m_Count = count;
                m_RepetitionCount = 1;
                m_Probability = 1f;
            }

            public Burst(float time, MinMaxCurve count, int cycleCount, float repeatInterval) : this(time, count)
            {
                m_RepetitionCount = cycleCount;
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

            public int cycleCount
            {
                get => m_RepetitionCount;
                set => m_RepetitionCount = value;
            }

            public float probability
            {
                get => m_Probability;
                set => m_Probability = value;
            }
        }

        [Serializable]
        private struct MainData
        {
            public float duration;
            public bool loop;
            public MinMaxCurve startDelay;
            public MinMaxCurve startLifetime;
            public float startLifetimeMultiplier;
            public MinMaxCurve startSpeed;
            public float startSpeedMultiplier;
            public MinMaxCurve startSize;
            public float startSizeMultiplier;
            public MinMaxCurve startRotation;
            public MinMaxGradient startColor;
            public MinMaxCurve gravityModifier;
            public float simulationSpeed;
            public bool useUnscaledTime;
            public bool playOnAwake;
            public int maxParticles;
            public ParticleSystemStopAction stopAction;

            public static MainData Default => new MainData
            {
                duration = 5f,
                loop = true,
                startDelay = 0f,
                startLifetime = 5f,
                startLifetimeMultiplier = 1f,
                startSpeed = 5f,
                startSpeedMultiplier = 1f,
                startSize = 1f,
                startSizeMultiplier = 1f,
                startRotation = 0f,
                startColor = Color.white,
                gravityModifier = 0f,
                simulationSpeed = 1f,
                playOnAwake = true,
                maxParticles = 1000
            };
        }

        [Serializable]
        private struct EmissionData
        {
            public bool enabled;
            public MinMaxCurve rateOverTime;
            public float rateOverTimeMultiplier;
            public MinMaxCurve rateOverDistance;
            public Burst[] bursts;

            public static EmissionData Default => new EmissionData { enabled = true, rateOverTime = 10f, rateOverTimeMultiplier = 1f, rateOverDistance = 0f, bursts = new Burst[0] };
        }

        [Serializable]
        private struct VelocityData
        {
            public bool enabled;
            public MinMaxCurve x;
            public MinMaxCurve y;
            public MinMaxCurve z;
            public MinMaxCurve speedModifier;
            public ParticleSystemSimulationSpace space;

            public static VelocityData Default => new VelocityData { x = 0f, y = 0f, z = 0f, speedModifier = 1f };
        }

        [Serializable]
        private struct TextureSheetData
        {
            public bool enabled;
            public int numTilesX;
            public int numTilesY;
            public int cycleCount;
            public MinMaxCurve frameOverTime;
            public MinMaxCurve startFrame;

            public static TextureSheetData Default => new TextureSheetData { numTilesX = 1, numTilesY = 1, cycleCount = 1, frameOverTime = 0f, startFrame = 0f };
        }

        public partial struct MainModule
        {
            private readonly ParticleSystem system;

            internal MainModule(ParticleSystem system)
            {
                this.system = system;
            }

            public float duration
            {
                get => system.mainData.duration;
                set => system.mainData.duration = value;
            }

            public bool loop
            {
                get => system.mainData.loop;
                set => system.mainData.loop = value;
            }

            public MinMaxCurve startDelay
            {
                get => system.mainData.startDelay;
                set => system.mainData.startDelay = value;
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

            public MinMaxGradient startColor
            {
                get => system.mainData.startColor;
                set => system.mainData.startColor = value;
            }

            public bool playOnAwake
            {
                get => system.mainData.playOnAwake;
                set => system.mainData.playOnAwake = value;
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

            public bool enabled
            {
                get => system.velocityData.enabled;
                set => system.velocityData.enabled = value;
            }

            public MinMaxCurve x
            {
                get => system.velocityData.x;
                set => system.velocityData.x = value;
            }

            public MinMaxCurve y
            {
                get => system.velocityData.y;
                set => system.velocityData.y = value;
            }

            public MinMaxCurve z
            {
                get => system.velocityData.z;
                set => system.velocityData.z = value;
            }

            public MinMaxCurve speedModifier
            {
                get => system.velocityData.speedModifier;
                set => system.velocityData.speedModifier = value;
            }

            public ParticleSystemSimulationSpace space
            {
                get => system.velocityData.space;
                set => system.velocityData.space = value;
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
