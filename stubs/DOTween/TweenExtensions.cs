// DOTween stand-in: TweenExtensions, the control and query methods of a tween (working replacement).
using DG.Tweening.Core;

namespace DG.Tweening
{
    public static class TweenExtensions
    {
        public static void Complete(this Tween t)
        {
            Complete(t, false);
        }

        public static void Complete(this Tween t, bool withCallbacks)
        {
            // Null, inactive and nested tweens are ignored here without a message. DOTween ignores
            // them too, but it can log a warning for them, depending on its log settings.
            if (t == null || !t.active || t.IsNested)
            {
                return;
            }
            t.CompleteNow(withCallbacks);
        }

        public static void Kill(this Tween t, bool complete = false)
        {
            TweenManager.Kill(t, complete);
        }

        public static T Pause<T>(this T t) where T : Tween
        {
            if (t != null && t.active && !t.IsNested && t.isPlaying)
            {
                t.isPlaying = false;
            }
            return t;
        }

        public static T Play<T>(this T t) where T : Tween
        {
            if (t != null && t.active && !t.IsNested && !t.isPlaying && !t.isComplete)
            {
                t.isPlaying = true;
            }
            return t;
        }

        public static void Restart(this Tween t, bool includeDelay = true, float changeDelayTo = -1f)
        {
            if (t == null || !t.active || t.IsNested)
            {
                return;
            }
            if (changeDelayTo >= 0f)
            {
                t.delay = changeDelayTo;
            }
            t.RestartNow(includeDelay);
        }

        public static void TogglePause(this Tween t)
        {
            if (t == null || !t.active || t.IsNested)
            {
                return;
            }
            if (t.isPlaying)
            {
                t.Pause();
            }
            else
            {
                t.Play();
            }
        }

        public static float Delay(this Tween t)
        {
            return t != null && t.active ? t.delay : 0f;
        }

        public static float Duration(this Tween t, bool includeLoops = true)
        {
            if (t == null || !t.active)
            {
                return 0f;
            }
            if (!includeLoops)
            {
                return t.duration;
            }
            return t.loops < 0 ? float.PositiveInfinity : t.duration * t.loops;
        }

        public static bool IsActive(this Tween t)
        {
            return t != null && t.active;
        }
    }
}
