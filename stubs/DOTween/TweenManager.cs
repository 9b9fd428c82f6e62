// DOTween stand-in: the scheduler that advances every live tween on the engine clock (working replacement).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening.Core
{
    internal static class TweenManager
    {
        internal static readonly List<Tween> Active = new List<Tween>();
        internal static System.Random Rng = new System.Random(1723);
        private static bool registered;
        private static bool hooked;

        internal static T Register<T>(T t) where T : Tween
        {
            EnsureTicker();
            t.active = true;
            t.createdFrame = EngineLoop.InFrame ? Time.frameCount : -1;
            Active.Add(t);
            return t;
        }

        internal static void ApplyDefaults(Tween t, bool isSequence)
        {
            t.autoKill = true;
            t.loopType = LoopType.Restart;
            t.isIndependentUpdate = false;
            t.updateType = UpdateType.Normal;
            t.easeType = isSequence ? Ease.Linear : Ease.OutQuad;
            t.easeOvershootOrAmplitude = 1.70158f;
            t.easePeriod = 0f;
        }

        internal static void EnsureHooked()
        {
            if (!hooked)
            {
                hooked = true;
                EngineLoop.ResetHooks += OnReset;
            }
        }

        private static void EnsureTicker()
        {
            EnsureHooked();
            if (!registered)
            {
                registered = true;
                // Every tween is advanced here in the Update phase and updateType is never read,
                // so unlike DOTween, Fixed tweens do not move in FixedUpdate, Late tweens do not
                // wait for LateUpdate, and Manual tweens advance each frame instead of only on
                // DOTween.ManualUpdate.
                EngineLoop.AddTicker(Tick, TickPhase.Update);
            }
        }

        private static void OnReset()
        {
            foreach (var t in Active)
            {
                t.KillNested();
            }
            Active.Clear();
            EngineLoop.RemoveTicker(Tick);
            registered = false;
            Rng = new System.Random(1723);
            DOTween.ResetDefaults();
        }

        internal static void Detach(Tween t)
        {
            Active.Remove(t);
        }

        internal static void Kill(Tween t, bool complete)
        {
            if (t == null || !t.active || t.IsNested)
            {
                return;
            }
            if (complete)
            {
                t.CompleteNow(true);
                if (!t.active)
                {
                    return;
                }
            }
            t.KillNested();
            Tween.Fire(t.onKill);
        }

        internal static bool Matches(Tween t, object targetOrId)
        {
            if (targetOrId == null)
            {
                return false;
            }
            return ReferenceEquals(t.target, targetOrId) || Equals(t.id, targetOrId)
                || targetOrId is string s && t.stringId == s
                || targetOrId is int i && t.intId == i;
        }

        internal static List<Tween> Live()
        {
            var list = new List<Tween>();
            foreach (var t in Active)
            {
                if (t.active && !t.IsNested)
                {
                    list.Add(t);
                }
            }
            return list;
        }

        internal static List<Tween> Find(object targetOrId)
        {
            var list = new List<Tween>();
            foreach (var t in Active)
            {
                if (t.active && !t.IsNested && Matches(t, targetOrId))
                {
                    list.Add(t);
                }
            }
            return list;
        }

        private static void Tick()
        {
            if (Active.Count == 0)
            {
                return;
            }
            int frame = Time.frameCount;
            var snapshot = Active.ToArray();
            foreach (var t in snapshot)
            {
                if (!t.active || t.IsNested || t.createdFrame == frame)
                {
                    continue;
                }
                if (t.target is UnityEngine.Object o && o == null)
                {
                    Kill(t, false);
                    continue;
                }
                float dt = t.isIndependentUpdate
                    ? Time.unscaledDeltaTime
                    : Time.deltaTime * DOTween.timeScale;
                try
                {
                    t.UpdateTop(dt * t.timeScale);
                }
                catch (Exception e)
                {
                    // Safe mode captures a tween whose target or field is missing (a destroyed or null
                    // target's getter or setter fails) and kills it with a warning.
                    if (DOTween.useSafeMode)
                    {
                        Debug.LogWarning("Target or field is missing/null, the tween was killed: " + e.Message);
                    }
                    else
                    {
                        Debug.LogException(e);
                    }
                    t.KillNested();
                }
            }
            Active.RemoveAll(t => !t.active || t.IsNested);
        }
    }
}
