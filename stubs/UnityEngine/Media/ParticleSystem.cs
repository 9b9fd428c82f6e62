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

    public enum ParticleSystemShapeType
    {
        Sphere = 0,
        Hemisphere = 2,
        Cone = 4,
        Box = 5,
        Mesh = 6,
        ConeVolume = 7,
        Circle = 10,
        SingleSidedEdge = 12,
        MeshRenderer = 13,
        SkinnedMeshRenderer = 14,
        BoxShell = 15,
        BoxEdge = 16,
        Donut = 17,
        Rectangle = 18,
        Sprite = 19,
        SpriteRenderer = 20
    }

    public enum ParticleSystemRenderMode
    {
        Billboard = 0,
        Stretch = 1,
        HorizontalBillboard = 2,
        VerticalBillboard = 3,
        Mesh = 4,
        None = 5
    }

    public partial class ParticleSystem : Component
    {
        private static readonly List<ParticleSystem> active = new List<ParticleSystem>();
        private static bool tickerAdded;

        private readonly List<float> particles = new List<float>();
        [SerializeField] private MainData mainData = MainData.Default;
        [SerializeField] private EmissionData emissionData = EmissionData.Default;
        [SerializeField] private ShapeData shapeData = ShapeData.Default;
        [SerializeField] private VelocityData velocityData = VelocityData.Default;
        [SerializeField] private TextureSheetData textureSheetData = TextureSheetData.Default;
        [SerializeField] private ColorOverLifetimeData colorData = ColorOverLifetimeData.Default;
        [SerializeField] private SizeOverLifetimeData sizeData = SizeOverLifetimeData.Default;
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

        public ShapeModule shape => new ShapeModule(this);

        public VelocityOverLifetimeModule velocityOverLifetime => new VelocityOverLifetimeModule(this);

        public TextureSheetAnimationModule textureSheetAnimation => new TextureSheetAnimationModule(this);

        public ColorOverLifetimeModule colorOverLifetime => new ColorOverLifetimeModule(this);

        public SizeOverLifetimeModule sizeOverLifetime => new SizeOverLifetimeModule(this);

        public bool isPlaying => playing && !paused;

        public bool isPaused => paused;

        public bool isEmitting => playing && emitting && !paused;

        public bool isStopped => !playing && !paused && particles.Count == 0;

        public int particleCount => particles.Count;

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

        public float totalTime => playTime;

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

        public void Simulate(float t)
        {
            Simulate(t, true, true);
        }

        public void Simulate(float t, bool withChildren)
        {
            Simulate(t, withChildren, true);
        }

        public void Simulate(float t, bool withChildren, bool restart)
        {
            foreach (var ps in Family(withChildren))
            {
                if (restart)
                {
                    ps.particles.Clear();
                    ps.playing = false;
                    ps.PlaySelf();
                }
                ps.Advance(t);
                ps.paused = true;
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

            public float constantMin
            {
                get => m_ConstantMin;
                set => m_ConstantMin = value;
            }

            public float constantMax
            {
                get => m_ConstantMax;
                set => m_ConstantMax = value;
            }

            public float curveMultiplier
            {
                get => m_CurveMultiplier;
                set => m_CurveMultiplier = value;
            }

            public AnimationCurve curve
            {
                get => m_CurveMax;
                set => m_CurveMax = value;
            }

            public AnimationCurve curveMin
            {
                get => m_CurveMin;
                set => m_CurveMin = value;
            }

            public AnimationCurve curveMax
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

            public Color colorMin
            {
                get => m_ColorMin;
                set => m_ColorMin = value;
            }

            public Color colorMax
            {
                get => m_ColorMax;
                set => m_ColorMax = value;
            }

            public Gradient gradient
            {
                get => m_GradientMax;
                set => m_GradientMax = value;
            }

            public Gradient gradientMin
            {
                get => m_GradientMin;
                set => m_GradientMin = value;
            }

            public Gradient gradientMax
            {
                get => m_GradientMax;
                set => m_GradientMax = value;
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
            [SerializeField] private float m_RepetitionInterval;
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
                m_RepetitionInterval = repeatInterval;
            }

            public Burst(float time, MinMaxCurve count)
            {
                m_Time = time;
                m_Count = count;
                m_RepetitionCount = 1;
                m_RepetitionInterval = 0.01f;
                m_Probability = 1f;
            }

            public Burst(float time, MinMaxCurve count, int cycleCount, float repeatInterval) : this(time, count)
            {
                m_RepetitionCount = cycleCount;
                m_RepetitionInterval = repeatInterval;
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

            public short minCount
            {
                get => (short)m_Count.constantMin;
                set => m_Count.constantMin = value;
            }

            public short maxCount
            {
                get => (short)m_Count.constantMax;
                set => m_Count.constantMax = value;
            }

            public int cycleCount
            {
                get => m_RepetitionCount;
                set => m_RepetitionCount = value;
            }

            public float repeatInterval
            {
                get => m_RepetitionInterval;
                set => m_RepetitionInterval = value;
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
            public bool prewarm;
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
            public ParticleSystemSimulationSpace simulationSpace;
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
        private struct ShapeData
        {
            public bool enabled;
            public ParticleSystemShapeType shapeType;
            public float radius;
            public float angle;
            public float arc;
            public Vector3 position;
            public Vector3 rotation;
            public Vector3 scale;

            public static ShapeData Default => new ShapeData { enabled = true, shapeType = ParticleSystemShapeType.Cone, radius = 1f, angle = 25f, arc = 360f, scale = Vector3.one };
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

        [Serializable]
        private struct ColorOverLifetimeData
        {
            public bool enabled;
            public MinMaxGradient color;

            public static ColorOverLifetimeData Default => new ColorOverLifetimeData { color = Color.white };
        }

        [Serializable]
        private struct SizeOverLifetimeData
        {
            public bool enabled;
            public MinMaxCurve size;
            public float sizeMultiplier;

            public static SizeOverLifetimeData Default => new SizeOverLifetimeData { size = 1f, sizeMultiplier = 1f };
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

            public bool prewarm
            {
                get => system.mainData.prewarm;
                set => system.mainData.prewarm = value;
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

            public float startLifetimeMultiplier
            {
                get => system.mainData.startLifetimeMultiplier;
                set => system.mainData.startLifetimeMultiplier = value;
            }

            public MinMaxCurve startSpeed
            {
                get => system.mainData.startSpeed;
                set => system.mainData.startSpeed = value;
            }

            public float startSpeedMultiplier
            {
                get => system.mainData.startSpeedMultiplier;
                set => system.mainData.startSpeedMultiplier = value;
            }

            public MinMaxCurve startSize
            {
                get => system.mainData.startSize;
                set => system.mainData.startSize = value;
            }

            public float startSizeMultiplier
            {
                get => system.mainData.startSizeMultiplier;
                set => system.mainData.startSizeMultiplier = value;
            }

            public MinMaxCurve startRotation
            {
                get => system.mainData.startRotation;
                set => system.mainData.startRotation = value;
            }

            public MinMaxGradient startColor
            {
                get => system.mainData.startColor;
                set => system.mainData.startColor = value;
            }

            public MinMaxCurve gravityModifier
            {
                get => system.mainData.gravityModifier;
                set => system.mainData.gravityModifier = value;
            }

            public float simulationSpeed
            {
                get => system.mainData.simulationSpeed;
                set => system.mainData.simulationSpeed = value;
            }

            public bool useUnscaledTime
            {
                get => system.mainData.useUnscaledTime;
                set => system.mainData.useUnscaledTime = value;
            }

            public bool playOnAwake
            {
                get => system.mainData.playOnAwake;
                set => system.mainData.playOnAwake = value;
            }

            public int maxParticles
            {
                get => system.mainData.maxParticles;
                set => system.mainData.maxParticles = value;
            }

            public ParticleSystemSimulationSpace simulationSpace
            {
                get => system.mainData.simulationSpace;
                set => system.mainData.simulationSpace = value;
            }

            public ParticleSystemStopAction stopAction
            {
                get => system.mainData.stopAction;
                set => system.mainData.stopAction = value;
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

            public MinMaxCurve rateOverTime
            {
                get => system.emissionData.rateOverTime;
                set => system.emissionData.rateOverTime = value;
            }

            public float rateOverTimeMultiplier
            {
                get => system.emissionData.rateOverTimeMultiplier;
                set => system.emissionData.rateOverTimeMultiplier = value;
            }

            public MinMaxCurve rateOverDistance
            {
                get => system.emissionData.rateOverDistance;
                set => system.emissionData.rateOverDistance = value;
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

            public void SetBursts(Burst[] bursts)
            {
                var copy = bursts != null ? (Burst[])bursts.Clone() : new Burst[0];
                Array.Sort(copy, (a, b) => a.time.CompareTo(b.time));
                system.emissionData.bursts = copy;
            }

            public void SetBursts(Burst[] bursts, int size)
            {
                var copy = new Burst[Math.Min(size, bursts.Length)];
                Array.Copy(bursts, copy, copy.Length);
                SetBursts(copy);
            }

            public int GetBursts(Burst[] bursts)
            {
                int n = Math.Min(bursts.Length, burstCount);
                Array.Copy(system.emissionData.bursts, bursts, n);
                return n;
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

            public Burst GetBurst(int index)
            {
                return system.emissionData.bursts[index];
            }
        }

        public partial struct ShapeModule
        {
            private readonly ParticleSystem system;

            internal ShapeModule(ParticleSystem system)
            {
                this.system = system;
            }

            public bool enabled
            {
                get => system.shapeData.enabled;
                set => system.shapeData.enabled = value;
            }

            public ParticleSystemShapeType shapeType
            {
                get => system.shapeData.shapeType;
                set => system.shapeData.shapeType = value;
            }

            public float radius
            {
                get => system.shapeData.radius;
                set => system.shapeData.radius = value;
            }

            public float angle
            {
                get => system.shapeData.angle;
                set => system.shapeData.angle = value;
            }

            public float arc
            {
                get => system.shapeData.arc;
                set => system.shapeData.arc = value;
            }

            public Vector3 position
            {
                get => system.shapeData.position;
                set => system.shapeData.position = value;
            }

            public Vector3 rotation
            {
                get => system.shapeData.rotation;
                set => system.shapeData.rotation = value;
            }

            public Vector3 scale
            {
                get => system.shapeData.scale;
                set => system.shapeData.scale = value;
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

            public float speedModifierMultiplier
            {
                get => system.velocityData.speedModifier.constant;
                set => system.velocityData.speedModifier.constant = value;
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

            public int numTilesX
            {
                get => system.textureSheetData.numTilesX;
                set => system.textureSheetData.numTilesX = value;
            }

            public int numTilesY
            {
                get => system.textureSheetData.numTilesY;
                set => system.textureSheetData.numTilesY = value;
            }

            public int cycleCount
            {
                get => system.textureSheetData.cycleCount;
                set => system.textureSheetData.cycleCount = value;
            }

            public MinMaxCurve frameOverTime
            {
                get => system.textureSheetData.frameOverTime;
                set => system.textureSheetData.frameOverTime = value;
            }

            public MinMaxCurve startFrame
            {
                get => system.textureSheetData.startFrame;
                set => system.textureSheetData.startFrame = value;
            }
        }

        public partial struct ColorOverLifetimeModule
        {
            private readonly ParticleSystem system;

            internal ColorOverLifetimeModule(ParticleSystem system)
            {
                this.system = system;
            }

            public bool enabled
            {
                get => system.colorData.enabled;
                set => system.colorData.enabled = value;
            }

            public MinMaxGradient color
            {
                get => system.colorData.color;
                set => system.colorData.color = value;
            }
        }

        public partial struct SizeOverLifetimeModule
        {
            private readonly ParticleSystem system;

            internal SizeOverLifetimeModule(ParticleSystem system)
            {
                this.system = system;
            }

            public bool enabled
            {
                get => system.sizeData.enabled;
                set => system.sizeData.enabled = value;
            }

            public MinMaxCurve size
            {
                get => system.sizeData.size;
                set => system.sizeData.size = value;
            }

            public float sizeMultiplier
            {
                get => system.sizeData.sizeMultiplier;
                set => system.sizeData.sizeMultiplier = value;
            }
        }
    }

    public partial class ParticleSystemRenderer : Renderer
    {
        [SerializeField] private ParticleSystemRenderMode particleRenderMode;
        [SerializeField] private float particleSortingFudge;
        [SerializeField] private Mesh particleMesh;

        public ParticleSystemRenderMode renderMode
        {
            get
            {
                return particleRenderMode;
            }
            set
            {
                particleRenderMode = value;
            }
        }

        public float sortingFudge
        {
            get
            {
                return particleSortingFudge;
            }
            set
            {
                particleSortingFudge = value;
            }
        }

        public Mesh mesh
        {
            get
            {
                return particleMesh;
            }
            set
            {
                particleMesh = value;
            }
        }
    }
}
