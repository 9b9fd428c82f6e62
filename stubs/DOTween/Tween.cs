// DOTween stand-in: the Tween base class with its clock, loops and callbacks (working replacement).
using System;
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening
{
    public abstract partial class Tween
    {
        internal const float Epsilon = 0.0001f;

        public float timeScale = 1f;
        public object id;
        public string stringId;
        public int intId = -999;
        public object target;
        public TweenCallback onUpdate;
        public TweenCallback onStepComplete;
        public TweenCallback onComplete;
        public TweenCallback onKill;

        internal TweenCallback onStart;
        internal bool autoKill;
        internal bool isIndependentUpdate;
        internal UpdateType updateType;
        internal bool isRelative;
        internal float delay;
        internal bool delayComplete = true;
        internal float elapsedDelay;
        internal float duration;
        internal int loops = 1;
        internal LoopType loopType;
        internal Ease easeType;
        internal float easeOvershootOrAmplitude = 1.70158f;
        internal float easePeriod;
        internal bool isPlaying = true;
        internal bool isComplete;
        internal bool startupDone;
        internal bool playedOnceFlag;
        internal float fullPos;
        internal int rawLoop;
        internal Sequence sequenceParent;
        internal int createdFrame = -1;

        public bool active { get; internal set; }

        public float position
        {
            get
            {
                if (duration <= 0f)
                {
                    return 0f;
                }
                int loop = Math.Min(rawLoop, loops < 0 ? rawLoop : loops - 1);
                return Mathf.Clamp(fullPos - loop * duration, 0f, duration);
            }
        }

        internal float TotalDuration => loops < 0 ? float.PositiveInfinity : duration * loops;

        internal float SpanInSequence => delay + (loops < 0 ? duration : duration * loops);

        internal bool IsNested => sequenceParent != null;

        internal virtual void Startup()
        {
        }

        internal abstract void ApplyLoop(int loopIndex, float local, bool silent);

        internal virtual void OnLoopRestart(int nextLoop)
        {
        }

        internal float Ease01(float t)
        {
            return EaseCurves.Evaluate(easeType, t, easeOvershootOrAmplitude, easePeriod);
        }

        // In safe mode an error inside a callback is taken care of and reported as a warning.
        internal static void Fire(TweenCallback callback)
        {
            if (!DOTween.useSafeMode)
            {
                callback?.Invoke();
                return;
            }
            try
            {
                callback?.Invoke();
            }
            catch (Exception e)
            {
                Debug.LogWarning("An error inside a tween callback was taken care of: " + e);
            }
        }

        internal void UpdateTop(float dt)
        {
            if (!active || !isPlaying)
            {
                return;
            }
            if (!delayComplete)
            {
                elapsedDelay += dt;
                if (elapsedDelay + Epsilon < delay)
                {
                    return;
                }
                dt = Math.Max(0f, elapsedDelay - delay);
                elapsedDelay = delay;
                delayComplete = true;
            }
            if (loops < 0 && duration <= 0f)
            {
                EnsureStarted(false);
                ApplyLoop(rawLoop, 0f, false);
                rawLoop++;
                Fire(onStepComplete);
                Fire(onUpdate);
                return;
            }
            GotoFull(fullPos + dt, false);
            if (active && loops < 0 && duration > 0f && fullPos > duration * 2000f)
            {
                int even = (int)(fullPos / (2f * duration)) * 2;
                fullPos -= even * duration;
                rawLoop -= even;
            }
        }

        internal void EnsureStarted(bool silent)
        {
            if (!startupDone)
            {
                startupDone = true;
                Startup();
            }
            if (!playedOnceFlag && !silent)
            {
                playedOnceFlag = true;
                Fire(onStart);
            }
        }

        private int RawLoopAt(float pos, float total)
        {
            if (loops >= 0 && pos >= total)
            {
                return loops;
            }
            if (duration <= 0f)
            {
                return 0;
            }
            int raw = (int)Math.Floor(((double)pos + Epsilon) / duration);
            if (loops >= 0 && raw > loops - 1)
            {
                raw = loops - 1;
            }
            return raw < 0 ? 0 : raw;
        }

        internal void GotoFull(float to, bool silent)
        {
            if (!active)
            {
                return;
            }
            EnsureStarted(silent);
            float total = TotalDuration;
            if (to < 0f)
            {
                to = 0f;
            }
            if (to > total || to > total - Epsilon && to > fullPos)
            {
                to = total;
            }
            int fromRaw = rawLoop;
            int toRaw = RawLoopAt(to, total);
            if (toRaw > fromRaw)
            {
                int crossings = toRaw - fromRaw;
                // When one update crosses more than 64 loop ends, only the last 64 are replayed,
                // so onStepComplete fires at most 64 times for that update, whereas DOTween fires
                // it once for every loop completed.
                int start = crossings > 64 ? toRaw - 64 : fromRaw;
                for (int i = start; i < toRaw; i++)
                {
                    ApplyLoop(i, duration, silent);
                    rawLoop = i + 1;
                    if (!silent)
                    {
                        Fire(onStepComplete);
                    }
                    if (!active)
                    {
                        return;
                    }
                    if (loops < 0 || i + 1 < loops)
                    {
                        OnLoopRestart(i + 1);
                    }
                }
            }
            else if (toRaw < fromRaw)
            {
                for (int i = Math.Min(fromRaw, loops >= 0 ? loops - 1 : fromRaw); i > toRaw && i > fromRaw - 64; i--)
                {
                    ApplyLoop(i, 0f, silent);
                }
            }
            rawLoop = toRaw;
            fullPos = to;
            bool atEnd = loops >= 0 && to >= total;
            if (!atEnd)
            {
                ApplyLoop(toRaw, to - toRaw * duration, silent);
                if (!active)
                {
                    return;
                }
            }
            if (!silent)
            {
                Fire(onUpdate);
            }
            if (!active)
            {
                return;
            }
            if (atEnd)
            {
                if (!isComplete)
                {
                    isComplete = true;
                    if (!IsNested)
                    {
                        isPlaying = false;
                    }
                    if (!silent)
                    {
                        Fire(onComplete);
                    }
                    if (active && autoKill && !IsNested)
                    {
                        TweenManager.Kill(this, false);
                    }
                }
            }
            else
            {
                isComplete = false;
            }
        }

        internal void GotoNested(float localSpan, bool silent)
        {
            float t = localSpan - delay;
            if (t < 0f)
            {
                if (!startupDone)
                {
                    return;
                }
                t = 0f;
            }
            GotoFull(t, silent);
        }

        internal void CompleteNow(bool withCallbacks)
        {
            if (!active || loops < 0)
            {
                return;
            }
            delayComplete = true;
            elapsedDelay = delay;
            GotoFull(TotalDuration, !withCallbacks);
        }

        internal void RestartNow(bool includeDelay)
        {
            if (!active)
            {
                return;
            }
            if (startupDone)
            {
                GotoFull(0f, true);
                OnLoopRestart(0);
            }
            rawLoop = 0;
            fullPos = 0f;
            isComplete = false;
            if (includeDelay && delay > 0f)
            {
                delayComplete = false;
                elapsedDelay = 0f;
            }
            isPlaying = true;
        }

        internal virtual void KillNested()
        {
            active = false;
        }
    }

    public abstract partial class Tweener : Tween
    {
        internal bool isFrom;
        internal bool hasManualStart;

        internal abstract void DoFrom(bool relative);
    }
}
