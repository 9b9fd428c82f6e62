// DOTween stand-in: ShortcutExtensions for Transform and the DOKill/DOComplete family on components (working replacement).
using DG.Tweening.Core;
using DG.Tweening.Plugins.Core.PathCore;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening
{
    public static partial class ShortcutExtensions
    {
        private static TweenerCore<Vector3, Vector3, VectorOptions> Axis(TweenerCore<Vector3, Vector3, VectorOptions> t, AxisConstraint axis, bool snapping)
        {
            t.plugOptions.axisConstraint = axis;
            t.plugOptions.snapping = snapping;
            return t;
        }

        private static T Targeted<T>(T t, object target) where T : Tween
        {
            t.target = target;
            return t;
        }

        private static Tweener BlendableColor(DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration)
        {
            Color done = new Color(0f, 0f, 0f, 0f);
            TweenerCore<Color, Color, ColorOptions> t = null;
            t = DOTween.To(() => done, x =>
            {
                setter(getter() + (x - done));
                done = x;
            }, endValue, duration);
            t.customStartup = () =>
            {
                t.startValue = done;
                t.endValue = endValue - getter();
                t.changeValue = t.endValue - t.startValue;
            };
            return t;
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            var t = DOTween.To(() => target.position, x => target.position = x, endValue, duration);
            t.plugOptions.snapping = snapping;
            return Targeted(t, target);
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return Targeted(Axis(DOTween.To(() => target.position, x => target.position = x, new Vector3(endValue, 0f, 0f), duration), AxisConstraint.X, snapping), target);
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return Targeted(Axis(DOTween.To(() => target.position, x => target.position = x, new Vector3(0f, endValue, 0f), duration), AxisConstraint.Y, snapping), target);
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            var t = DOTween.To(() => target.localPosition, x => target.localPosition = x, endValue, duration);
            t.plugOptions.snapping = snapping;
            return Targeted(t, target);
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return Targeted(Axis(DOTween.To(() => target.localPosition, x => target.localPosition = x, new Vector3(endValue, 0f, 0f), duration), AxisConstraint.X, snapping), target);
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return Targeted(Axis(DOTween.To(() => target.localPosition, x => target.localPosition = x, new Vector3(0f, endValue, 0f), duration), AxisConstraint.Y, snapping), target);
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return Targeted(DOTween.To(() => target.localScale, x => target.localScale = x, endValue, duration), target);
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOScale(this Transform target, float endValue, float duration)
        {
            return DOScale(target, new Vector3(endValue, endValue, endValue), duration);
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOScaleY(this Transform target, float endValue, float duration)
        {
            return Targeted(Axis(DOTween.To(() => target.localScale, x => target.localScale = x, new Vector3(0f, endValue, 0f), duration), AxisConstraint.Y, false), target);
        }

        public static TweenerCore<Quaternion, Vector3, QuaternionOptions> DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return Targeted(Plugs.Euler(() => target.rotation, x => target.rotation = x, endValue, duration, mode), target);
        }

        /// <summary>
        /// The snapping argument is ignored here, so punch values are never rounded; DOTween's
        /// DOPunchPosition rounds them to whole numbers when snapping is true.
        /// </summary>
        public static Tweener DOPunchPosition(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f, bool snapping = false)
        {
            return Targeted(Plugs.Punch(() => target.localPosition, x => target.localPosition = x, punch, duration, vibrato, elasticity), target);
        }

        /// <summary>
        /// The snapping argument is ignored, so shaken positions are never rounded; DOTween rounds
        /// them to whole numbers when snapping is true.
        /// </summary>
        public static Tweener DOShakePosition(this Transform target, float duration, float strength = 1f, int vibrato = 10, float randomness = 90f, bool snapping = false, bool fadeOut = true)
        {
            return Targeted(Plugs.Shake(() => target.localPosition, x => target.localPosition = x, duration, new Vector3(strength, strength, 0f), vibrato, randomness, fadeOut), target);
        }

        /// <summary>
        /// As in the float overload, snapping is ignored here, unlike DOTween.
        /// </summary>
        public static Tweener DOShakePosition(this Transform target, float duration, Vector3 strength, int vibrato = 10, float randomness = 90f, bool snapping = false, bool fadeOut = true)
        {
            return Targeted(Plugs.Shake(() => target.localPosition, x => target.localPosition = x, duration, strength, vibrato, randomness, fadeOut), target);
        }

        public static Tweener DOShakeScale(this Transform target, float duration, float strength = 1f, int vibrato = 10, float randomness = 90f, bool fadeOut = true)
        {
            return Targeted(Plugs.Shake(() => target.localScale, x => target.localScale = x, duration, new Vector3(strength, strength, 0f), vibrato, randomness, fadeOut), target);
        }

        public static Tweener DOShakeScale(this Transform target, float duration, Vector3 strength, int vibrato = 10, float randomness = 90f, bool fadeOut = true)
        {
            return Targeted(Plugs.Shake(() => target.localScale, x => target.localScale = x, duration, strength, vibrato, randomness, fadeOut), target);
        }

        public static Sequence DOJump(this Transform target, Vector3 endValue, float jumpPower, int numJumps, float duration, bool snapping = false)
        {
            return Jump(target, () => target.position, x => target.position = x, endValue, jumpPower, numJumps, duration, snapping);
        }

        private static Sequence Jump(Transform target, DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float jumpPower, int numJumps, float duration, bool snapping)
        {
            if (numJumps < 1)
            {
                numJumps = 1;
            }
            Vector3 start = Vector3.zero;
            float progress = 0f;
            var arc = DOTween.To(() => progress, f =>
            {
                progress = f;
                float seg = f * numJumps;
                float frac = f >= 1f ? 0f : seg - Mathf.Floor(seg);
                Vector3 p = Vector3.LerpUnclamped(start, endValue, f);
                p.y += jumpPower * 4f * frac * (1f - frac);
                if (snapping)
                {
                    p = new Vector3(Mathf.Round(p.x), Mathf.Round(p.y), Mathf.Round(p.z));
                }
                setter(p);
            }, 1f, duration).SetEase(Ease.Linear);
            arc.customStartup = () =>
            {
                start = getter();
                arc.startValue = 0f;
                arc.endValue = 1f;
                arc.changeValue = 1f;
            };
            var s = DOTween.Sequence().Append(arc);
            s.target = target;
            return s;
        }

        /// <summary>
        /// The gizmoColor argument is ignored in this stub; DOTween uses it to colour the path
        /// gizmo drawn while the tween runs.
        /// </summary>
        public static TweenerCore<Vector3, Path, PathOptions> DOPath(this Transform target, Vector3[] path, float duration, PathType pathType = PathType.Linear, PathMode pathMode = PathMode.Full3D, int resolution = 10, Color? gizmoColor = null)
        {
            return Targeted(PathTween(() => target.position, x => target.position = x, path, duration, pathType, pathMode, resolution), target);
        }

        private static TweenerCore<Vector3, Path, PathOptions> PathTween(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3[] waypoints, float duration, PathType pathType, PathMode pathMode, int resolution)
        {
            var path = new Path(pathType, waypoints ?? new Vector3[0], resolution);
            TweenerCore<Vector3, Path, PathOptions> t = null;
            t = Plugs.Create<Vector3, Path, PathOptions>(getter, setter, path, duration,
                v => path, (a, b) => b, (a, b) => b, (a, k) => a, (s, c, e) => path.Evaluate(e));
            t.plugOptions.mode = pathMode;
            t.customStartup = () =>
            {
                if (t.isRelative)
                {
                    var origin = t.getter();
                    for (int i = 0; i < path.wps.Length; i++)
                    {
                        path.wps[i] += origin;
                    }
                }
                path.Build(t.getter());
                t.startValue = path;
                t.changeValue = path;
            };
            return t;
        }

        public static int DOKill(this Component target, bool complete = false)
        {
            return DOTween.Kill(target, complete);
        }
    }
}
