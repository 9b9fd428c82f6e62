// DOTween stand-in: TweenExtensions, the control and query methods of a tween (working replacement).
using System;
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening
{
    public static class TweenExtensions
    {
        private sealed class TweenWait : CustomYieldInstruction
        {
            private readonly Func<bool> wait;

            public TweenWait(Func<bool> wait)
            {
                this.wait = wait;
            }

            public override bool keepWaiting => wait();
        }

        public static void Complete(this Tween t)
        {
            Complete(t, false);
        }

        public static void Complete(this Tween t, bool withCallbacks)
        {
            if (t == null || !t.active || t.IsNested)
            {
                return;
            }
            t.CompleteNow(withCallbacks);
        }

        public static void Flip(this Tween t)
        {
            if (t == null || !t.active || t.IsNested)
            {
                return;
            }
            t.isBackwards = !t.isBackwards;
        }

        public static void ForceInit(this Tween t)
        {
            if (t == null || !t.active || t.startupDone)
            {
                return;
            }
            t.startupDone = true;
            t.Startup();
        }

        public static void Goto(this Tween t, float to, bool andPlay = false)
        {
            if (t == null || !t.active || t.IsNested)
            {
                return;
            }
            t.delayComplete = true;
            t.elapsedDelay = t.delay;
            t.GotoFull(to, false);
            if (t.active)
            {
                t.isPlaying = andPlay && !t.isComplete;
            }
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
                Tween.Fire(t.onPause);
            }
            return t;
        }

        public static T Play<T>(this T t) where T : Tween
        {
            if (t != null && t.active && !t.IsNested && !t.isPlaying && !(t.isComplete && !t.isBackwards))
            {
                t.isPlaying = true;
                if (t.playedOnceFlag)
                {
                    Tween.Fire(t.onPlay);
                }
            }
            return t;
        }

        public static void PlayBackwards(this Tween t)
        {
            if (t == null || !t.active || t.IsNested)
            {
                return;
            }
            t.isBackwards = true;
            if (t.fullPos > 0f)
            {
                t.isPlaying = true;
            }
        }

        public static void PlayForward(this Tween t)
        {
            if (t == null || !t.active || t.IsNested)
            {
                return;
            }
            t.isBackwards = false;
            if (!t.isComplete)
            {
                t.isPlaying = true;
            }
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

        public static void Rewind(this Tween t, bool includeDelay = true)
        {
            if (t == null || !t.active || t.IsNested)
            {
                return;
            }
            t.RewindNow(includeDelay);
        }

        public static void SmoothRewind(this Tween t)
        {
            PlayBackwards(t);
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

        public static int CompletedLoops(this Tween t)
        {
            return t != null && t.active ? t.CompletedLoopsCount : 0;
        }

        public static float Delay(this Tween t)
        {
            return t != null && t.active ? t.delay : 0f;
        }

        public static float ElapsedDelay(this Tween t)
        {
            return t != null && t.active ? t.elapsedDelay : 0f;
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

        public static float Elapsed(this Tween t, bool includeLoops = true)
        {
            if (t == null || !t.active)
            {
                return 0f;
            }
            return includeLoops ? t.fullPos : t.position;
        }

        public static float ElapsedPercentage(this Tween t, bool includeLoops = true)
        {
            if (t == null || !t.active)
            {
                return 0f;
            }
            if (includeLoops)
            {
                float total = t.TotalDuration;
                if (float.IsInfinity(total))
                {
                    return t.duration > 0f ? t.position / t.duration : 1f;
                }
                return total > 0f ? t.fullPos / total : (t.isComplete ? 1f : 0f);
            }
            return t.duration > 0f ? t.position / t.duration : (t.isComplete ? 1f : 0f);
        }

        public static float ElapsedDirectionalPercentage(this Tween t)
        {
            if (t == null || !t.active)
            {
                return 0f;
            }
            float p = ElapsedPercentage(t, false);
            return t.loopType == LoopType.Yoyo && t.rawLoop % 2 == 1 ? 1f - p : p;
        }

        public static bool IsActive(this Tween t)
        {
            return t != null && t.active;
        }

        public static bool IsBackwards(this Tween t)
        {
            return t != null && t.active && t.isBackwards;
        }

        public static bool IsComplete(this Tween t)
        {
            return t != null && t.active && t.isComplete;
        }

        public static bool IsInitialized(this Tween t)
        {
            return t != null && t.active && t.startupDone;
        }

        public static bool IsPlaying(this Tween t)
        {
            return t != null && t.active && t.isPlaying && !t.isComplete;
        }

        public static int Loops(this Tween t)
        {
            return t != null && t.active ? t.loops : 0;
        }

        public static CustomYieldInstruction WaitForCompletion(this Tween t)
        {
            return new TweenWait(() => t != null && t.active && !t.isComplete);
        }

        public static CustomYieldInstruction WaitForCompletion(this Tween t, bool returnCustomYieldInstruction)
        {
            return WaitForCompletion(t);
        }

        public static CustomYieldInstruction WaitForRewind(this Tween t)
        {
            return new TweenWait(() => t != null && t.active && (!t.playedOnceFlag || t.fullPos > 0f));
        }

        public static CustomYieldInstruction WaitForKill(this Tween t)
        {
            return new TweenWait(() => t != null && t.active);
        }

        public static CustomYieldInstruction WaitForElapsedLoops(this Tween t, int elapsedLoops)
        {
            return new TweenWait(() => t != null && t.active && t.CompletedLoopsCount < elapsedLoops);
        }

        public static CustomYieldInstruction WaitForPosition(this Tween t, float position)
        {
            return new TweenWait(() => t != null && t.active && t.position * (t.CompletedLoopsCount + 1) < position);
        }

        public static CustomYieldInstruction WaitForStart(this Tween t)
        {
            return new TweenWait(() => t != null && t.active && !t.playedOnceFlag);
        }
    }
}
