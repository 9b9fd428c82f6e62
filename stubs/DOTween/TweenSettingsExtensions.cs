// DOTween stand-in: TweenSettingsExtensions, the chainable settings, callbacks and Sequence building (working replacement).
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening
{
    public static class TweenSettingsExtensions
    {
        private static bool Usable(Tween t)
        {
            return t != null && t.active;
        }

        public static T SetAutoKill<T>(this T t) where T : Tween
        {
            return SetAutoKill(t, true);
        }

        public static T SetAutoKill<T>(this T t, bool autoKillOnCompletion) where T : Tween
        {
            if (Usable(t))
            {
                t.autoKill = autoKillOnCompletion;
            }
            return t;
        }

        public static T SetId<T>(this T t, object objectId) where T : Tween
        {
            if (Usable(t))
            {
                t.id = objectId;
                if (objectId is string s)
                {
                    t.stringId = s;
                }
                else if (objectId is int i)
                {
                    t.intId = i;
                }
            }
            return t;
        }

        public static T SetTarget<T>(this T t, object target) where T : Tween
        {
            if (Usable(t))
            {
                t.target = target;
            }
            return t;
        }

        public static T SetLoops<T>(this T t, int loops) where T : Tween
        {
            if (Usable(t))
            {
                t.loops = loops < 0 ? -1 : loops == 0 ? 1 : loops;
                if (t.loops < 0 && t.IsNested)
                {
                    t.loops = 1;
                }
            }
            return t;
        }

        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            if (Usable(t))
            {
                SetLoops(t, loops);
                t.loopType = loopType;
            }
            return t;
        }

        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            if (Usable(t))
            {
                t.easeType = ease;
            }
            return t;
        }

        public static T SetEase<T>(this T t, Ease ease, float overshoot) where T : Tween
        {
            if (Usable(t))
            {
                t.easeType = ease;
                t.easeOvershootOrAmplitude = overshoot;
            }
            return t;
        }

        public static T SetEase<T>(this T t, Ease ease, float amplitude, float period) where T : Tween
        {
            if (Usable(t))
            {
                t.easeType = ease;
                t.easeOvershootOrAmplitude = amplitude;
                t.easePeriod = period;
            }
            return t;
        }

        public static T SetRecyclable<T>(this T t) where T : Tween
        {
            return SetRecyclable(t, true);
        }

        public static T SetRecyclable<T>(this T t, bool recyclable) where T : Tween
        {
            if (Usable(t))
            {
                t.isRecyclable = recyclable;
            }
            return t;
        }

        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween
        {
            if (Usable(t))
            {
                t.isIndependentUpdate = isIndependentUpdate;
            }
            return t;
        }

        public static T SetUpdate<T>(this T t, UpdateType updateType) where T : Tween
        {
            return SetUpdate(t, updateType, DOTween.defaultTimeScaleIndependent);
        }

        public static T SetUpdate<T>(this T t, UpdateType updateType, bool isIndependentUpdate) where T : Tween
        {
            if (Usable(t))
            {
                t.updateType = updateType;
                t.isIndependentUpdate = isIndependentUpdate;
            }
            return t;
        }

        public static T OnStart<T>(this T t, TweenCallback action) where T : Tween
        {
            if (Usable(t))
            {
                t.onStart = action;
            }
            return t;
        }

        public static T OnPlay<T>(this T t, TweenCallback action) where T : Tween
        {
            if (Usable(t))
            {
                t.onPlay = action;
            }
            return t;
        }

        public static T OnPause<T>(this T t, TweenCallback action) where T : Tween
        {
            if (Usable(t))
            {
                t.onPause = action;
            }
            return t;
        }

        public static T OnRewind<T>(this T t, TweenCallback action) where T : Tween
        {
            if (Usable(t))
            {
                t.onRewind = action;
            }
            return t;
        }

        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween
        {
            if (Usable(t))
            {
                t.onUpdate = action;
            }
            return t;
        }

        public static T OnStepComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            if (Usable(t))
            {
                t.onStepComplete = action;
            }
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            if (Usable(t))
            {
                t.onComplete = action;
            }
            return t;
        }

        public static T OnKill<T>(this T t, TweenCallback action) where T : Tween
        {
            if (Usable(t))
            {
                t.onKill = action;
            }
            return t;
        }

        public static T OnWaypointChange<T>(this T t, TweenCallback<int> action) where T : Tween
        {
            if (Usable(t))
            {
                t.onWaypointChange = action;
            }
            return t;
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            if (Usable(t) && !t.startupDone)
            {
                t.delay = delay < 0f ? 0f : delay;
                t.elapsedDelay = 0f;
                t.delayComplete = t.delay <= 0f;
                if (t.sequenceParent != null)
                {
                    t.delayComplete = true;
                }
            }
            return t;
        }

        public static T SetRelative<T>(this T t) where T : Tween
        {
            return SetRelative(t, true);
        }

        public static T SetRelative<T>(this T t, bool isRelative) where T : Tween
        {
            if (Usable(t) && !t.startupDone)
            {
                t.isRelative = isRelative;
            }
            return t;
        }

        public static Sequence Append(this Sequence s, Tween t)
        {
            if (Usable(s) && t != null)
            {
                s.lastTweenInsertTime = s.duration;
                s.Adopt(t, s.duration);
            }
            return s;
        }

        public static Sequence Prepend(this Sequence s, Tween t)
        {
            if (Usable(s) && Usable(t) && t.sequenceParent == null)
            {
                s.Shift(t.SpanInSequence);
                s.lastTweenInsertTime = 0f;
                s.Adopt(t, 0f);
            }
            return s;
        }

        public static Sequence Join(this Sequence s, Tween t)
        {
            if (Usable(s) && t != null)
            {
                s.Adopt(t, s.lastTweenInsertTime);
            }
            return s;
        }

        public static Sequence Insert(this Sequence s, float atPosition, Tween t)
        {
            if (Usable(s) && t != null)
            {
                s.lastTweenInsertTime = atPosition;
                s.Adopt(t, atPosition);
            }
            return s;
        }

        public static Sequence AppendInterval(this Sequence s, float interval)
        {
            if (Usable(s) && interval > 0f)
            {
                s.lastTweenInsertTime = s.duration;
                s.duration += interval;
            }
            return s;
        }

        public static Sequence PrependInterval(this Sequence s, float interval)
        {
            if (Usable(s) && interval > 0f)
            {
                s.Shift(interval);
                s.lastTweenInsertTime = 0f;
            }
            return s;
        }

        public static Sequence AppendCallback(this Sequence s, TweenCallback callback)
        {
            if (Usable(s) && callback != null)
            {
                s.AddCallback(s.duration, callback);
            }
            return s;
        }

        public static Sequence PrependCallback(this Sequence s, TweenCallback callback)
        {
            if (Usable(s) && callback != null)
            {
                s.AddCallback(0f, callback);
            }
            return s;
        }

        public static Sequence InsertCallback(this Sequence s, float atPosition, TweenCallback callback)
        {
            if (Usable(s) && callback != null)
            {
                s.AddCallback(atPosition, callback);
            }
            return s;
        }

        public static TweenerCore<T1, T2, TPlugOptions> From<T1, T2, TPlugOptions>(this TweenerCore<T1, T2, TPlugOptions> t, bool isRelative = false) where TPlugOptions : struct
        {
            if (Usable(t) && !t.startupDone)
            {
                t.DoFrom(isRelative);
            }
            return t;
        }

        public static TweenerCore<T1, T2, TPlugOptions> From<T1, T2, TPlugOptions>(this TweenerCore<T1, T2, TPlugOptions> t, T2 fromValue, bool setImmediately = true, bool isRelative = false) where TPlugOptions : struct
        {
            if (Usable(t) && !t.startupDone)
            {
                t.startValue = isRelative ? t.add(t.toT2(t.getter()), fromValue) : fromValue;
                t.hasManualStart = true;
                if (setImmediately)
                {
                    t.setter(t.eval(t.startValue, t.sub(t.endValue, t.startValue), 0f));
                }
            }
            return t;
        }

        public static Tweener SetOptions(this TweenerCore<float, float, FloatOptions> t, bool snapping)
        {
            if (Usable(t))
            {
                t.plugOptions.snapping = snapping;
            }
            return t;
        }

        public static Tweener SetOptions(this TweenerCore<Vector2, Vector2, VectorOptions> t, bool snapping)
        {
            if (Usable(t))
            {
                t.plugOptions.snapping = snapping;
            }
            return t;
        }

        public static Tweener SetOptions(this TweenerCore<Vector2, Vector2, VectorOptions> t, AxisConstraint axisConstraint, bool snapping = false)
        {
            if (Usable(t))
            {
                t.plugOptions.axisConstraint = axisConstraint;
                t.plugOptions.snapping = snapping;
            }
            return t;
        }

        public static Tweener SetOptions(this TweenerCore<Vector3, Vector3, VectorOptions> t, bool snapping)
        {
            if (Usable(t))
            {
                t.plugOptions.snapping = snapping;
            }
            return t;
        }

        public static Tweener SetOptions(this TweenerCore<Vector3, Vector3, VectorOptions> t, AxisConstraint axisConstraint, bool snapping = false)
        {
            if (Usable(t))
            {
                t.plugOptions.axisConstraint = axisConstraint;
                t.plugOptions.snapping = snapping;
            }
            return t;
        }

        public static Tweener SetOptions(this TweenerCore<Color, Color, ColorOptions> t, bool alphaOnly)
        {
            if (Usable(t))
            {
                t.plugOptions.alphaOnly = alphaOnly;
            }
            return t;
        }

        public static Tweener SetOptions(this TweenerCore<string, string, StringOptions> t, bool richTextEnabled, ScrambleMode scrambleMode = ScrambleMode.None, string scrambleChars = null)
        {
            if (Usable(t))
            {
                t.plugOptions.richTextEnabled = richTextEnabled;
                t.plugOptions.scrambleMode = scrambleMode;
                t.plugOptions.scrambledChars = scrambleChars?.ToCharArray();
            }
            return t;
        }

        public static Tweener SetOptions(this TweenerCore<Quaternion, Vector3, QuaternionOptions> t, bool useShortest360Route = true)
        {
            if (Usable(t))
            {
                t.plugOptions.rotateMode = useShortest360Route ? RotateMode.Fast : RotateMode.FastBeyond360;
            }
            return t;
        }
    }
}
