// DOTween stand-in: Sequence, which drives nested tweens and callbacks by its own time (working replacement).
using System;
using System.Collections.Generic;
using DG.Tweening.Core;

namespace DG.Tweening
{
    public sealed partial class Sequence : Tween
    {
        internal sealed class Item
        {
            public float time;
            public Tween tween;
            public TweenCallback callback;

            public float Span => tween != null ? tween.SpanInSequence : 0f;
        }

        internal readonly List<Item> items = new List<Item>();
        private List<Item> ordered;
        internal float lastTweenInsertTime;
        private float lastPos = -1f;

        internal Sequence()
        {
            easeType = Ease.Linear;
        }

        internal void Adopt(Tween t, float atTime)
        {
            // An inactive tween or one already nested in a sequence is dropped here without any
            // message, as are null and the sequence itself. DOTween also refuses such tweens, but
            // it can log a warning for them, depending on its log settings.
            if (t == null || t == this || t.sequenceParent != null || !t.active)
            {
                return;
            }
            TweenManager.Detach(t);
            t.sequenceParent = this;
            t.isPlaying = true;
            if (t.loops < 0)
            {
                t.loops = 1;
            }
            items.Add(new Item { time = atTime, tween = t });
            ordered = null;
            duration = Math.Max(duration, atTime + t.SpanInSequence);
        }

        internal override void ApplyLoop(int loopIndex, float local, bool silent)
        {
            float d = duration;
            float p = d > 0f ? Ease01(local / d) * d : 0f;
            if (loopType == LoopType.Yoyo && loopIndex % 2 == 1)
            {
                p = d - p;
            }
            Drive(lastPos, p, silent);
            lastPos = p;
        }

        internal override void OnLoopRestart(int nextLoop)
        {
            if (loopType == LoopType.Yoyo && nextLoop > 0)
            {
                return;
            }
            for (int i = items.Count - 1; i >= 0; i--)
            {
                var t = items[i].tween;
                if (t != null && t.active && t.startupDone)
                {
                    t.GotoFull(0f, true);
                }
            }
            lastPos = -1f;
        }

        private void Drive(float from, float to, bool silent)
        {
            if (ordered == null)
            {
                ordered = new List<Item>(this.items);
                var index = new Dictionary<Item, int>();
                for (int i = 0; i < this.items.Count; i++)
                {
                    index[this.items[i]] = i;
                }
                ordered.Sort((x, y) => x.time != y.time ? x.time.CompareTo(y.time) : index[x].CompareTo(index[y]));
            }
            var list = ordered;
            if (to >= from)
            {
                for (int i = 0; i < list.Count && active; i++)
                {
                    var item = list[i];
                    if (item.callback != null)
                    {
                        if (!silent && from < item.time && item.time <= to)
                        {
                            item.callback();
                        }
                        continue;
                    }
                    float s = item.time;
                    float w = item.Span;
                    if (to >= s && from < s + w || w <= 0f && from < s && to >= s)
                    {
                        item.tween.GotoNested(Clamp(to - s, w), silent);
                    }
                }
            }
            else
            {
                for (int i = list.Count - 1; i >= 0 && active; i--)
                {
                    var item = list[i];
                    if (item.callback != null)
                    {
                        if (!silent && to <= item.time && item.time < from)
                        {
                            item.callback();
                        }
                        continue;
                    }
                    float s = item.time;
                    float w = item.Span;
                    if (from > s && to < s + w)
                    {
                        item.tween.GotoNested(Clamp(to - s, w), silent);
                    }
                }
            }
        }

        private static float Clamp(float v, float max)
        {
            return v < 0f ? 0f : v > max ? max : v;
        }

        internal override void KillNested()
        {
            base.KillNested();
            foreach (var item in items)
            {
                item.tween?.KillNested();
            }
        }
    }
}
