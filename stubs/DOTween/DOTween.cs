// DOTween stand-in: the DOTween static class (settings, To, Sequence, control by target or id) (working replacement).
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening
{
    /// <summary>
    /// This interface has no members here. In DOTween the value returned by Init offers SetCapacity
    /// through it.
    /// </summary>
    public interface IDOTweenInit
    {
    }

    public partial class DOTween
    {
        public static readonly string Version = "1.2.765-standin";
        public static bool useSafeMode = true;
        public static float timeScale = 1f;
        public static bool debugMode;
        public static LogBehaviour logBehaviour = LogBehaviour.ErrorsOnly;

        static DOTween()
        {
            TweenManager.EnsureHooked();
        }

        private sealed class Init_ : IDOTweenInit
        {
        }

        internal static void ResetDefaults()
        {
            timeScale = 1f;
        }

        /// <summary>
        /// The recycleAllByDefault argument is ignored in this stub. In DOTween it sets whether new
        /// tweens are recycled by default.
        /// </summary>
        public static IDOTweenInit Init(bool? recycleAllByDefault = null, bool? useSafeMode = null, LogBehaviour? logBehaviour = null)
        {
            if (useSafeMode.HasValue)
            {
                DOTween.useSafeMode = useSafeMode.Value;
            }
            if (logBehaviour.HasValue)
            {
                DOTween.logBehaviour = logBehaviour.Value;
            }
            return new Init_();
        }

        /// <summary>
        /// The destroy argument is ignored here. In DOTween, true also destroys DOTween's object
        /// and resets its initialization and default settings.
        /// </summary>
        public static void Clear(bool destroy = false)
        {
            foreach (var t in TweenManager.Live())
            {
                t.KillNested();
            }
            TweenManager.Active.Clear();
        }

        public static TweenerCore<float, float, FloatOptions> To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return Plugs.Float(getter, setter, endValue, duration);
        }

        public static TweenerCore<double, double, NoOptions> To(DOGetter<double> getter, DOSetter<double> setter, double endValue, float duration)
        {
            return Plugs.Double(getter, setter, endValue, duration);
        }

        public static TweenerCore<int, int, NoOptions> To(DOGetter<int> getter, DOSetter<int> setter, int endValue, float duration)
        {
            return Plugs.Int(getter, setter, endValue, duration);
        }

        public static TweenerCore<Vector2, Vector2, VectorOptions> To(DOGetter<Vector2> getter, DOSetter<Vector2> setter, Vector2 endValue, float duration)
        {
            return Plugs.Vector2(getter, setter, endValue, duration);
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration)
        {
            return Plugs.Vector3(getter, setter, endValue, duration);
        }

        public static TweenerCore<Color, Color, ColorOptions> To(DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration)
        {
            return Plugs.Color(getter, setter, endValue, duration);
        }

        public static TweenerCore<string, string, StringOptions> To(DOGetter<string> getter, DOSetter<string> setter, string endValue, float duration)
        {
            return Plugs.Text(getter, setter, endValue, duration, true, ScrambleMode.None, null);
        }

        public static TweenerCore<Color, Color, ColorOptions> ToAlpha(DOGetter<Color> getter, DOSetter<Color> setter, float endValue, float duration)
        {
            var t = Plugs.Color(getter, setter, new Color(0f, 0f, 0f, endValue), duration);
            t.plugOptions.alphaOnly = true;
            t.customStartup = () =>
            {
                if (!t.hasManualStart)
                {
                    t.startValue = t.getter();
                }
                var end = t.startValue;
                end.a = t.isRelative ? t.startValue.a + t.endValue.a : t.endValue.a;
                t.endValue = end;
                t.changeValue = t.endValue - t.startValue;
            };
            return t;
        }

        public static Tweener Punch(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 direction, float duration, int vibrato = 10, float elasticity = 1f)
        {
            return Plugs.Punch(getter, setter, direction, duration, vibrato, elasticity);
        }

        public static Tweener Shake(DOGetter<Vector3> getter, DOSetter<Vector3> setter, float duration, float strength = 3f, int vibrato = 10, float randomness = 90f, bool ignoreZAxis = true, bool fadeOut = true)
        {
            return Plugs.Shake(getter, setter, duration, new Vector3(strength, strength, ignoreZAxis ? 0f : strength), vibrato, randomness, fadeOut);
        }

        public static Tweener Shake(DOGetter<Vector3> getter, DOSetter<Vector3> setter, float duration, Vector3 strength, int vibrato = 10, float randomness = 90f, bool fadeOut = true)
        {
            return Plugs.Shake(getter, setter, duration, strength, vibrato, randomness, fadeOut);
        }

        public static Sequence Sequence()
        {
            var s = new Sequence();
            TweenManager.ApplyDefaults(s, true);
            return TweenManager.Register(s);
        }

        public static Sequence Sequence(object target)
        {
            var s = Sequence();
            s.target = target;
            return s;
        }

        public static int Kill(object targetOrId, bool complete = false)
        {
            var list = TweenManager.Find(targetOrId);
            foreach (var t in list)
            {
                TweenManager.Kill(t, complete);
            }
            return list.Count;
        }

        public static int Kill(object target, object id, bool complete = false)
        {
            int n = 0;
            foreach (var t in TweenManager.Live())
            {
                if (ReferenceEquals(t.target, target) && Equals(t.id, id))
                {
                    TweenManager.Kill(t, complete);
                    n++;
                }
            }
            return n;
        }

        public static int Complete(object targetOrId, bool withCallbacks = false)
        {
            var list = TweenManager.Find(targetOrId);
            foreach (var t in list)
            {
                t.CompleteNow(withCallbacks);
            }
            return list.Count;
        }

        public static int Pause(object targetOrId)
        {
            var list = TweenManager.Find(targetOrId);
            foreach (var t in list)
            {
                t.Pause();
            }
            return list.Count;
        }

        public static int Play(object targetOrId)
        {
            var list = TweenManager.Find(targetOrId);
            foreach (var t in list)
            {
                t.Play();
            }
            return list.Count;
        }

        public static int TogglePause(object targetOrId)
        {
            var list = TweenManager.Find(targetOrId);
            foreach (var t in list)
            {
                t.TogglePause();
            }
            return list.Count;
        }

        public static int Restart(object targetOrId, bool includeDelay = true, float changeDelayTo = -1f)
        {
            var list = TweenManager.Find(targetOrId);
            foreach (var t in list)
            {
                t.Restart(includeDelay, changeDelayTo);
            }
            return list.Count;
        }
    }
}
