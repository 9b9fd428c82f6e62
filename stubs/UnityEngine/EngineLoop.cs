// Unity engine stand-in: the host-facing frame loop that does the engine's part (working replacement).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public enum TickPhase
    {
        FixedUpdate,
        Update,
        LateUpdate
    }

    public static class EngineLoop
    {
        private static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        private static readonly List<MonoBehaviour> pendingStart = new List<MonoBehaviour>();
        private static readonly List<(Object obj, float due)> pendingDestroy = new List<(Object, float)>();
        private static readonly List<(TickPhase phase, Action tick)> tickers = new List<(TickPhase, Action)>();
        private static readonly List<Action> endOfFrameActions = new List<Action>();

        public static readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action>();

        public static readonly List<Exception> Errors = new List<Exception>();

        public static bool InFrame { get; private set; }

        public static bool QuitRequested { get; internal set; }

        internal static bool InFixedStep { get; private set; }

        public static bool BuildingPrefab { get; private set; }

        /// <summary>
        /// Each frame counts exactly this long, so Time advances by a fixed step, unlike Unity,
        /// which measures each frame's delta from real elapsed time.
        /// </summary>
        public static float FrameTime { get; set; } = 1f / 30f;

        public static GameObject NewPrefab(string name, params Type[] components)
        {
            BuildingPrefab = true;
            try
            {
                return new GameObject(name, components);
            }
            finally
            {
                BuildingPrefab = false;
            }
        }

        public static void AddTicker(Action tick, TickPhase phase = TickPhase.Update)
        {
            tickers.Add((phase, tick));
        }

        public static void RemoveTicker(Action tick)
        {
            tickers.RemoveAll(t => t.tick == tick);
        }

        internal static void AtEndOfFrame(Action action)
        {
            endOfFrameActions.Add(action);
        }

        internal static void Register(MonoBehaviour mb)
        {
            behaviours.Add(mb);
        }

        internal static void QueueStart(MonoBehaviour mb)
        {
            pendingStart.Add(mb);
        }

        internal static void QueueDestroy(Object obj, float delay)
        {
            if (delay <= 0f && obj.destroyQueued)
            {
                return;
            }
            obj.destroyQueued |= delay <= 0f;
            pendingDestroy.Add((obj, Time.time + Math.Max(0f, delay)));
        }

        internal static void OnComponentDestroyed(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                behaviours.Remove(mb);
                pendingStart.Remove(mb);
            }
        }

        public static void Run(float seconds)
        {
            int frames = Math.Max(1, (int)Math.Round(seconds / FrameTime));
            for (int i = 0; i < frames && !QuitRequested; i++)
            {
                Step(FrameTime);
            }
        }

        public static void RunUntil(Func<bool> condition, float maxSeconds)
        {
            float end = Time.unscaledTime + maxSeconds;
            while (!condition() && Time.unscaledTime < end && !QuitRequested)
            {
                Step(FrameTime);
            }
        }

        public static void Step(float deltaTime)
        {
            InFrame = true;
            try
            {
                Time.BeginFrame(deltaTime);
                RunStarts();
                InFixedStep = true;
                while (Time.NextFixedStep())
                {
                    ForEachLive("FixedUpdate");
                    RunTickers(TickPhase.FixedUpdate);
                }
                InFixedStep = false;
                RunStarts();
                ForEachLive("Update");
                RunTickers(TickPhase.Update);
                Coroutines.Tick(false);
                Invokes.Tick();
                ForEachLive("LateUpdate");
                RunTickers(TickPhase.LateUpdate);
                Coroutines.Tick(true);
                foreach (var action in endOfFrameActions.ToList())
                {
                    endOfFrameActions.Remove(action);
                    action();
                }
                ProcessDestroys();
            }
            finally
            {
                InFixedStep = false;
                InFrame = false;
            }
            SceneManager.ProcessPendingLoads();
        }

        private static void RunStarts()
        {
            while (pendingStart.Count > 0)
            {
                var batch = pendingStart.ToList();
                pendingStart.Clear();
                foreach (var mb in batch)
                {
                    mb.startQueued = false;
                    // As in Unity, a behaviour destroyed before its first frame (a singleton's duplicate) never starts.
                    if (mb.started || mb.isDestroyed || mb.destroyQueued || mb.gameObject.destroyQueued)
                    {
                        continue;
                    }
                    if (!mb.isActiveAndEnabled)
                    {
                        continue;
                    }
                    mb.started = true;
                    Lifecycle.Call(mb, "Start");
                }
            }
        }

        private static void ForEachLive(string message)
        {
            foreach (var mb in behaviours.ToList())
            {
                if (mb.started && !mb.isDestroyed && mb.isActiveAndEnabled && Lifecycle.Has(mb, message))
                {
                    Lifecycle.Call(mb, message);
                }
            }
        }

        private static void RunTickers(TickPhase phase)
        {
            foreach (var t in tickers.Where(t => t.phase == phase).ToList())
            {
                try
                {
                    t.tick();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }

        private static void ProcessDestroys()
        {
            var due = pendingDestroy.Where(d => d.due <= Time.time).ToList();
            foreach (var d in due)
            {
                pendingDestroy.Remove(d);
                if (!d.obj.isDestroyed)
                {
                    d.obj.DestroyNow();
                }
            }
        }

        internal static void SendToAll(string message)
        {
            foreach (var mb in behaviours.ToList())
            {
                if (!mb.isDestroyed && mb.isActiveAndEnabled)
                {
                    Lifecycle.Call(mb, message);
                }
            }
        }

        public static void Reset()
        {
            // Objects made while others are torn down (a singleton looked up in OnDisable) go too.
            for (int pass = 0; pass < 10 && GameObject.AllLive.Count > 0; pass++)
            {
                foreach (var go in GameObject.AllLive.ToList())
                {
                    if (go.transform.parent == null)
                    {
                        go.DestroyNow();
                    }
                }
            }
            GameObject.AllLive.Clear();
            ScriptableObject.Live.Clear();
            behaviours.Clear();
            pendingStart.Clear();
            pendingDestroy.Clear();
            endOfFrameActions.Clear();
            Coroutines.Running.Clear();
            Invokes.Clear();
            Errors.Clear();
            QuitRequested = false;
            Time.Reset();
            SceneManager.Reset();
            ResetHooks?.Invoke();
        }

        public static event Action ResetHooks;
    }
}
