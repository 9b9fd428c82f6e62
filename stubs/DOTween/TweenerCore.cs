// DOTween stand-in: TweenerCore, a tween of one value read by a getter and written by a setter (working replacement).
using System;
using DG.Tweening.Core;

namespace DG.Tweening.Core
{
    public partial class TweenerCore<T1, T2, TPlugOptions> : Tweener where TPlugOptions : struct
    {
        public T2 startValue;
        public T2 endValue;
        public T2 changeValue;
        public TPlugOptions plugOptions;
        public DOGetter<T1> getter;
        public DOSetter<T1> setter;

        internal Func<T1, T2> toT2;
        internal Func<T2, T2, T2> add;
        internal Func<T2, T2, T2> sub;
        internal Func<T2, float, T2> mul;
        internal Func<T2, T2, float, T1> eval;
        internal Action customStartup;

        internal TweenerCore()
        {
        }

        internal override void Startup()
        {
            if (customStartup != null)
            {
                customStartup();
                return;
            }
            if (!hasManualStart)
            {
                startValue = toT2(getter());
            }
            if (isRelative && !isFrom)
            {
                endValue = add(startValue, endValue);
            }
            changeValue = sub(endValue, startValue);
        }

        internal override void DoFrom(bool relative)
        {
            if (customStartup != null)
            {
                return;
            }
            T2 current = toT2(getter());
            startValue = relative ? add(current, endValue) : endValue;
            endValue = current;
            changeValue = sub(endValue, startValue);
            isFrom = true;
            hasManualStart = true;
            startupDone = true;
            setter(eval(startValue, changeValue, 0f));
        }

        internal override void ApplyLoop(int loopIndex, float local, bool silent)
        {
            float n = duration > 0f ? local / duration : 1f;
            if (loopType == LoopType.Yoyo && loopIndex % 2 == 1)
            {
                n = 1f - n;
            }
            T2 start = startValue;
            if (loopType == LoopType.Incremental && loopIndex > 0 && mul != null)
            {
                start = add(start, mul(changeValue, loopIndex));
            }
            setter(eval(start, changeValue, Ease01(n)));
        }
    }
}
