// DOTween stand-in: TweenSettingsExtensions, the chainable settings, callbacks and Sequence building (working replacement).

namespace DG.Tweening
{
    public static class TweenSettingsExtensions
    {
        private static bool Usable(Tween t)
        {
            return t != null && t.active;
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
            return SetUpdate(t, updateType, false);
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
    }
}
