// DOTween stand-in: the ease curves of the Ease enum (working replacement).
using System;

namespace DG.Tweening.Core
{
    internal static class EaseCurves
    {
        private const float HalfPi = (float)(Math.PI / 2.0);
        private const float Pi = (float)Math.PI;
        private const float TwoPi = (float)(Math.PI * 2.0);

        public static float Evaluate(Ease ease, float t, float overshootOrAmplitude, float period)
        {
            if (t <= 0f && ease != Ease.INTERNAL_Zero)
            {
                t = 0f;
            }
            if (t >= 1f)
            {
                t = 1f;
            }
            switch (ease)
            {
                case Ease.Unset:
                    return Evaluate(Ease.OutQuad, t, overshootOrAmplitude, period);
                case Ease.Linear:
                // In DOTween, INTERNAL_Custom is evaluated from the tween's custom ease function
                // or animation curve. This stub has none to call, so it returns t unchanged, as
                // Linear does.
                case Ease.INTERNAL_Custom:
                    return t;
                case Ease.InSine:
                    return 1f - (float)Math.Cos(t * HalfPi);
                case Ease.OutSine:
                    return (float)Math.Sin(t * HalfPi);
                case Ease.InOutSine:
                    return -0.5f * ((float)Math.Cos(Pi * t) - 1f);
                case Ease.InQuad:
                    return t * t;
                case Ease.OutQuad:
                    return OutQuad(t);
                case Ease.InOutQuad:
                    return InOutPow(t, 2);
                case Ease.InCubic:
                    return t * t * t;
                case Ease.OutCubic:
                    return OutPow(t, 3);
                case Ease.InOutCubic:
                    return InOutPow(t, 3);
                case Ease.InQuart:
                    return (float)Math.Pow(t, 4);
                case Ease.OutQuart:
                    return OutPow(t, 4);
                case Ease.InOutQuart:
                    return InOutPow(t, 4);
                case Ease.InQuint:
                    return (float)Math.Pow(t, 5);
                case Ease.OutQuint:
                    return OutPow(t, 5);
                case Ease.InOutQuint:
                    return InOutPow(t, 5);
                case Ease.InExpo:
                    return t <= 0f ? 0f : (float)Math.Pow(2, 10 * (t - 1f));
                case Ease.OutExpo:
                    return t >= 1f ? 1f : 1f - (float)Math.Pow(2, -10 * t);
                case Ease.InOutExpo:
                    if (t <= 0f || t >= 1f)
                    {
                        return t;
                    }
                    return t < 0.5f ? 0.5f * (float)Math.Pow(2, 20 * t - 10) : 1f - 0.5f * (float)Math.Pow(2, -20 * t + 10);
                case Ease.InCirc:
                    return 1f - (float)Math.Sqrt(1f - t * t);
                case Ease.OutCirc:
                    return (float)Math.Sqrt(1f - (t - 1f) * (t - 1f));
                case Ease.InOutCirc:
                    return t < 0.5f
                        ? 0.5f * (1f - (float)Math.Sqrt(1f - 4f * t * t))
                        : 0.5f * ((float)Math.Sqrt(1f - (2f * t - 2f) * (2f * t - 2f)) + 1f);
                case Ease.InElastic:
                    return InElastic(t, overshootOrAmplitude, period > 0f ? period : 0.3f);
                case Ease.OutElastic:
                    return 1f - InElastic(1f - t, overshootOrAmplitude, period > 0f ? period : 0.3f);
                case Ease.InOutElastic:
                    {
                        float p = period > 0f ? period : 0.45f;
                        return t < 0.5f
                            ? 0.5f * InElastic(2f * t, overshootOrAmplitude, p)
                            : 0.5f + 0.5f * (1f - InElastic(2f - 2f * t, overshootOrAmplitude, p));
                    }
                case Ease.InBack:
                    return InBack(t, overshootOrAmplitude);
                case Ease.OutBack:
                    return 1f - InBack(1f - t, overshootOrAmplitude);
                case Ease.InOutBack:
                    {
                        float s = overshootOrAmplitude * 1.525f;
                        return t < 0.5f ? 0.5f * InBack(2f * t, s) : 0.5f + 0.5f * (1f - InBack(2f - 2f * t, s));
                    }
                case Ease.InBounce:
                    return 1f - OutBounce(1f - t);
                case Ease.OutBounce:
                    return OutBounce(t);
                case Ease.InOutBounce:
                    return t < 0.5f ? 0.5f * (1f - OutBounce(1f - 2f * t)) : 0.5f + 0.5f * OutBounce(2f * t - 1f);
                // The period argument is ignored for all four Flash eases here. In DOTween it sets
                // how the flashes ease in or out, while overshootOrAmplitude gives the number of
                // flashes in both.
                case Ease.Flash:
                    return Flash(t, overshootOrAmplitude);
                case Ease.InFlash:
                    return Flash(t * t, overshootOrAmplitude);
                case Ease.OutFlash:
                    return Flash(OutQuad(t), overshootOrAmplitude);
                case Ease.InOutFlash:
                    return Flash(InOutPow(t, 2), overshootOrAmplitude);
                case Ease.INTERNAL_Zero:
                    return 1f;
                default:
                    return OutQuad(t);
            }
        }

        private static float OutQuad(float t)
        {
            return 1f - (1f - t) * (1f - t);
        }

        private static float OutPow(float t, int power)
        {
            return 1f - (float)Math.Pow(1f - t, power);
        }

        private static float InOutPow(float t, int power)
        {
            return t < 0.5f
                ? 0.5f * (float)Math.Pow(2f * t, power)
                : 1f - 0.5f * (float)Math.Pow(2f - 2f * t, power);
        }

        private static float InElastic(float t, float amplitude, float period)
        {
            if (t <= 0f)
            {
                return 0f;
            }
            if (t >= 1f)
            {
                return 1f;
            }
            float a = amplitude;
            float s;
            if (a < 1f)
            {
                a = 1f;
                s = period / 4f;
            }
            else
            {
                s = period / TwoPi * (float)Math.Asin(1f / a);
            }
            float u = t - 1f;
            return -(a * (float)Math.Pow(2, 10 * u) * (float)Math.Sin((u - s) * TwoPi / period));
        }

        private static float InBack(float t, float s)
        {
            return t * t * ((s + 1f) * t - s);
        }

        private static float OutBounce(float t)
        {
            const float n = 7.5625f;
            const float d = 2.75f;
            if (t < 1f / d)
            {
                return n * t * t;
            }
            if (t < 2f / d)
            {
                t -= 1.5f / d;
                return n * t * t + 0.75f;
            }
            if (t < 2.5f / d)
            {
                t -= 2.25f / d;
                return n * t * t + 0.9375f;
            }
            t -= 2.625f / d;
            return n * t * t + 0.984375f;
        }

        private static float Flash(float t, float flashes)
        {
            int n = Math.Max(1, (int)Math.Round(flashes));
            float scaled = t * n;
            int step = Math.Min(n - 1, (int)Math.Floor(scaled));
            float phase = scaled - step;
            return step % 2 == 0 ? phase : 1f - phase;
        }
    }
}
