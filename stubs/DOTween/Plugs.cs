// DOTween stand-in: builders of TweenerCore for each tweened value type (working replacement).
using System;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening.Core
{
    internal static class Plugs
    {
        internal static TweenerCore<T1, T2, TO> Create<T1, T2, TO>(DOGetter<T1> getter, DOSetter<T1> setter, T2 endValue, float duration,
            Func<T1, T2> toT2, Func<T2, T2, T2> add, Func<T2, T2, T2> sub, Func<T2, float, T2> mul, Func<T2, T2, float, T1> eval)
            where TO : struct
        {
            var t = new TweenerCore<T1, T2, TO>();
            TweenManager.ApplyDefaults(t, false);
            t.getter = getter;
            t.setter = setter;
            t.endValue = endValue;
            t.duration = duration < 0f ? 0f : duration;
            t.toT2 = toT2;
            t.add = add;
            t.sub = sub;
            t.mul = mul;
            t.eval = eval;
            return TweenManager.Register(t);
        }

        internal static TweenerCore<float, float, FloatOptions> Float(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            TweenerCore<float, float, FloatOptions> t = null;
            t = Create<float, float, FloatOptions>(getter, setter, endValue, duration,
                v => v, (a, b) => a + b, (a, b) => a - b, (a, k) => a * k,
                (s, c, e) => t.plugOptions.snapping ? (float)Math.Round(s + c * e) : s + c * e);
            return t;
        }

        internal static TweenerCore<double, double, NoOptions> Double(DOGetter<double> getter, DOSetter<double> setter, double endValue, float duration)
        {
            return Create<double, double, NoOptions>(getter, setter, endValue, duration,
                v => v, (a, b) => a + b, (a, b) => a - b, (a, k) => a * k, (s, c, e) => s + c * e);
        }

        internal static TweenerCore<int, int, NoOptions> Int(DOGetter<int> getter, DOSetter<int> setter, int endValue, float duration)
        {
            return Create<int, int, NoOptions>(getter, setter, endValue, duration,
                v => v, (a, b) => a + b, (a, b) => a - b, (a, k) => (int)Math.Round(a * k),
                (s, c, e) => (int)Math.Round(s + c * e));
        }

        internal static TweenerCore<Vector2, Vector2, VectorOptions> Vector2(DOGetter<Vector2> getter, DOSetter<Vector2> setter, Vector2 endValue, float duration)
        {
            TweenerCore<Vector2, Vector2, VectorOptions> t = null;
            t = Create<Vector2, Vector2, VectorOptions>(getter, setter, endValue, duration,
                v => v, (a, b) => a + b, (a, b) => a - b, (a, k) => a * k,
                (s, c, e) =>
                {
                    var v = s + c * e;
                    var o = t.plugOptions;
                    if (o.axisConstraint != AxisConstraint.None)
                    {
                        var cur = t.getter();
                        if (o.axisConstraint == AxisConstraint.X)
                        {
                            cur.x = v.x;
                        }
                        else if (o.axisConstraint == AxisConstraint.Y)
                        {
                            cur.y = v.y;
                        }
                        v = cur;
                    }
                    if (o.snapping)
                    {
                        v = new UnityEngine.Vector2((float)Math.Round(v.x), (float)Math.Round(v.y));
                    }
                    return v;
                });
            return t;
        }

        internal static TweenerCore<Vector3, Vector3, VectorOptions> Vector3(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration)
        {
            TweenerCore<Vector3, Vector3, VectorOptions> t = null;
            t = Create<Vector3, Vector3, VectorOptions>(getter, setter, endValue, duration,
                v => v, (a, b) => a + b, (a, b) => a - b, (a, k) => a * k,
                (s, c, e) =>
                {
                    var v = s + c * e;
                    var o = t.plugOptions;
                    if (o.axisConstraint != AxisConstraint.None)
                    {
                        var cur = t.getter();
                        switch (o.axisConstraint)
                        {
                            case AxisConstraint.X:
                                cur.x = v.x;
                                break;
                            case AxisConstraint.Y:
                                cur.y = v.y;
                                break;
                            case AxisConstraint.Z:
                                cur.z = v.z;
                                break;
                        }
                        v = cur;
                    }
                    if (o.snapping)
                    {
                        v = new UnityEngine.Vector3((float)Math.Round(v.x), (float)Math.Round(v.y), (float)Math.Round(v.z));
                    }
                    return v;
                });
            return t;
        }

        internal static TweenerCore<Vector4, Vector4, VectorOptions> Vector4(DOGetter<Vector4> getter, DOSetter<Vector4> setter, Vector4 endValue, float duration)
        {
            // This evaluator ignores the VectorOptions, so a Vector4 tween never rounds its values
            // in this stub; DOTween's Vector4 plugin rounds every component when snapping is on.
            return Create<Vector4, Vector4, VectorOptions>(getter, setter, endValue, duration,
                v => v, (a, b) => a + b, (a, b) => a - b, (a, k) => a * k, (s, c, e) => s + c * e);
        }

        internal static TweenerCore<Color, Color, ColorOptions> Color(DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration)
        {
            TweenerCore<Color, Color, ColorOptions> t = null;
            t = Create<Color, Color, ColorOptions>(getter, setter, endValue, duration,
                v => v, (a, b) => a + b, (a, b) => a - b, (a, k) => a * k,
                (s, c, e) =>
                {
                    if (t.plugOptions.alphaOnly)
                    {
                        var cur = t.getter();
                        cur.a = s.a + c.a * e;
                        return cur;
                    }
                    return s + c * e;
                });
            return t;
        }

        internal static TweenerCore<Color2, Color2, ColorOptions> Color2(DOGetter<Color2> getter, DOSetter<Color2> setter, Color2 endValue, float duration)
        {
            return Create<Color2, Color2, ColorOptions>(getter, setter, endValue, duration,
                v => v, (a, b) => a + b, (a, b) => a - b, (a, k) => a * k, (s, c, e) => s + c * e);
        }

        internal static TweenerCore<Quaternion, Vector3, QuaternionOptions> Euler(DOGetter<Quaternion> getter, DOSetter<Quaternion> setter, Vector3 endValue, float duration, RotateMode mode)
        {
            TweenerCore<Quaternion, Vector3, QuaternionOptions> t = null;
            t = Create<Quaternion, Vector3, QuaternionOptions>(getter, setter, endValue, duration,
                q => q.eulerAngles, (a, b) => a + b, (a, b) => a - b, (a, k) => a * k,
                (s, c, e) => Quaternion.Euler(s + c * e));
            t.plugOptions.rotateMode = mode;
            t.customStartup = () =>
            {
                if (!t.hasManualStart)
                {
                    t.startValue = t.getter().eulerAngles;
                }
                if (t.isRelative || mode == RotateMode.WorldAxisAdd || mode == RotateMode.LocalAxisAdd)
                {
                    t.endValue = t.startValue + t.endValue;
                    t.changeValue = t.endValue - t.startValue;
                    return;
                }
                var change = t.endValue - t.startValue;
                if (t.plugOptions.rotateMode == RotateMode.Fast)
                {
                    change = new UnityEngine.Vector3(Shortest(change.x), Shortest(change.y), Shortest(change.z));
                }
                t.changeValue = change;
            };
            return t;
        }

        private static float Shortest(float delta)
        {
            delta %= 360f;
            if (delta > 180f)
            {
                delta -= 360f;
            }
            else if (delta < -180f)
            {
                delta += 360f;
            }
            return delta;
        }

        internal static TweenerCore<string, string, StringOptions> Text(DOGetter<string> getter, DOSetter<string> setter, string endValue, float duration, bool richText, ScrambleMode mode, string scrambleChars)
        {
            TweenerCore<string, string, StringOptions> t = null;
            t = Create<string, string, StringOptions>(getter, setter, endValue ?? "", duration,
                v => v ?? "", (a, b) => a + b, (a, b) => b, (a, k) => a,
                (s, c, e) => TextAt(s, t.endValue, e, t.plugOptions));
            // The richText argument is never stored or read, so tags in endValue are revealed
            // character by character like plain text; DOTween skips over rich text tags when that
            // option is on.
            t.plugOptions.scrambleMode = mode;
            t.plugOptions.scrambledChars = scrambleChars?.ToCharArray();
            return t;
        }

        private static string TextAt(string start, string end, float e, StringOptions o)
        {
            start = start ?? "";
            end = end ?? "";
            if (e >= 1f)
            {
                return end;
            }
            int shown = Math.Max(0, Math.Min(end.Length, (int)Math.Round(end.Length * e)));
            var head = end.Substring(0, shown);
            if (o.scrambleMode != ScrambleMode.None)
            {
                string pool = ScramblePool(o);
                var sb = new System.Text.StringBuilder(head);
                for (int i = shown; i < end.Length; i++)
                {
                    sb.Append(pool[TweenManager.Rng.Next(pool.Length)]);
                }
                return sb.ToString();
            }
            return start.Length > shown ? head + start.Substring(shown) : head;
        }

        private static string ScramblePool(StringOptions o)
        {
            switch (o.scrambleMode)
            {
                case ScrambleMode.Numerals:
                    return "0123456789";
                case ScrambleMode.Uppercase:
                    return "ABCDEFGHIJKLMNOPQRSTUVWXYZ";
                case ScrambleMode.Lowercase:
                    return "abcdefghijklmnopqrstuvwxyz";
                case ScrambleMode.Custom:
                    return o.scrambledChars != null && o.scrambledChars.Length > 0 ? new string(o.scrambledChars) : "0123456789";
                default:
                    return "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789";
            }
        }

        internal static Tweener Punch(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 punch, float duration, int vibrato, float elasticity)
        {
            if (vibrato < 1)
            {
                vibrato = 1;
            }
            elasticity = Mathf.Clamp01(elasticity);
            var t = Vector3(getter, setter, punch, duration);
            t.eval = (s, c, e) =>
            {
                float wave = (float)Math.Sin(e * vibrato * Math.PI);
                if (wave < 0f)
                {
                    wave *= elasticity;
                }
                return s + punch * (wave * (1f - e));
            };
            t.customStartup = () => t.startValue = t.getter();
            return t;
        }

        internal static Tweener Shake(DOGetter<Vector3> getter, DOSetter<Vector3> setter, float duration, Vector3 strength, int vibrato, float randomness, bool fadeOut)
        {
            int count = Math.Max(2, (int)Math.Round(Math.Max(1, vibrato) * Math.Max(duration, 0.1f)));
            var points = new Vector3[count + 2];
            var dir = RandomUnit();
            for (int i = 1; i <= count; i++)
            {
                float fade = fadeOut ? 1f - (float)(i - 1) / count : 1f;
                if (i > 1)
                {
                    float turn = 180f - (float)TweenManager.Rng.NextDouble() * Mathf.Clamp(randomness, 0f, 180f);
                    dir = Quaternion.AngleAxis(turn, UnityEngine.Vector3.forward) * dir;
                }
                float z = (float)(TweenManager.Rng.NextDouble() * 2.0 - 1.0);
                points[i] = new Vector3(dir.x * strength.x, dir.y * strength.y, z * strength.z) * fade;
            }
            int segments = count + 1;
            var t = Vector3(getter, setter, UnityEngine.Vector3.zero, duration);
            t.eval = (s, c, e) =>
            {
                float f = Mathf.Clamp01(e) * segments;
                int i = Math.Min(segments - 1, (int)Math.Floor(f));
                return s + UnityEngine.Vector3.LerpUnclamped(points[i], points[i + 1], f - i);
            };
            t.customStartup = () => t.startValue = t.getter();
            t.easeType = Ease.Linear;
            return t;
        }

        private static Vector3 RandomUnit()
        {
            double a = TweenManager.Rng.NextDouble() * Math.PI * 2.0;
            return new Vector3((float)Math.Cos(a), (float)Math.Sin(a), 0f);
        }
    }
}
