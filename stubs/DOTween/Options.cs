// DOTween stand-in: the plugin option structs, Color2 and the path type named in tween signatures (working replacement).
using UnityEngine;

namespace DG.Tweening.Plugins.Options
{
    public struct FloatOptions
    {
        public bool snapping;
    }

    public struct NoOptions
    {
    }

    public struct VectorOptions
    {
        public AxisConstraint axisConstraint;
        public bool snapping;
    }

    public struct ColorOptions
    {
        public bool alphaOnly;
    }

    public struct QuaternionOptions
    {
        public RotateMode rotateMode;
        public Vector3 up;
    }

    /// <summary>
    /// DOTween's StringOptions also has a richTextEnabled field, which this struct lacks.
    /// </summary>
    public struct StringOptions
    {
        public ScrambleMode scrambleMode;
        public char[] scrambledChars;
    }

    /// <summary>
    /// Of DOTween's path options, only the mode is kept here. Settings such as closed paths,
    /// orientation and axis locks have no field in this stub.
    /// </summary>
    public struct PathOptions
    {
        public PathMode mode;
    }
}

namespace DG.Tweening.Plugins.Core.PathCore
{
    public partial class Path
    {
        public PathType type;
        public Vector3[] wps;
        public int subdivisionsXSegment;
        public float length;
        internal Vector3[] samples;
        internal float[] cumulative;

        public Path(PathType type, Vector3[] waypoints, int subdivisionsXSegment)
        {
            this.type = type;
            wps = waypoints;
            this.subdivisionsXSegment = subdivisionsXSegment < 1 ? 1 : subdivisionsXSegment;
        }

        internal void Build(Vector3 start)
        {
            var points = new Vector3[wps.Length + 1];
            points[0] = start;
            System.Array.Copy(wps, 0, points, 1, wps.Length);
            if (type == PathType.Linear || points.Length < 3)
            {
                samples = points;
            }
            else
            {
                var list = new System.Collections.Generic.List<Vector3> { points[0] };
                for (int i = 0; i < points.Length - 1; i++)
                {
                    Vector3 p0 = points[i > 0 ? i - 1 : i];
                    Vector3 p1 = points[i];
                    Vector3 p2 = points[i + 1];
                    Vector3 p3 = points[i + 2 < points.Length ? i + 2 : i + 1];
                    for (int s = 1; s <= subdivisionsXSegment; s++)
                    {
                        list.Add(CatmullRom(p0, p1, p2, p3, (float)s / subdivisionsXSegment));
                    }
                }
                samples = list.ToArray();
            }
            cumulative = new float[samples.Length];
            length = 0f;
            for (int i = 1; i < samples.Length; i++)
            {
                length += Vector3.Distance(samples[i - 1], samples[i]);
                cumulative[i] = length;
            }
        }

        private static Vector3 CatmullRom(Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3, float t)
        {
            float t2 = t * t;
            float t3 = t2 * t;
            return 0.5f * (2f * p1 + (p2 - p0) * t + (2f * p0 - 5f * p1 + 4f * p2 - p3) * t2 + (3f * p1 - p0 - 3f * p2 + p3) * t3);
        }

        internal Vector3 Evaluate(float t)
        {
            if (samples == null || samples.Length == 0)
            {
                return Vector3.zero;
            }
            if (samples.Length == 1 || length <= 0f)
            {
                return samples[samples.Length - 1];
            }
            float d = Mathf.Clamp01(t) * length;
            for (int i = 1; i < samples.Length; i++)
            {
                if (cumulative[i] >= d)
                {
                    float seg = cumulative[i] - cumulative[i - 1];
                    float f = seg > 0f ? (d - cumulative[i - 1]) / seg : 1f;
                    return Vector3.LerpUnclamped(samples[i - 1], samples[i], f);
                }
            }
            return samples[samples.Length - 1];
        }
    }
}

namespace DG.Tweening
{
    public struct Color2
    {
        public Color ca;
        public Color cb;

        public Color2(Color ca, Color cb)
        {
            this.ca = ca;
            this.cb = cb;
        }

        public static Color2 operator +(Color2 a, Color2 b)
        {
            return new Color2(a.ca + b.ca, a.cb + b.cb);
        }

        public static Color2 operator -(Color2 a, Color2 b)
        {
            return new Color2(a.ca - b.ca, a.cb - b.cb);
        }

        public static Color2 operator *(Color2 a, float f)
        {
            return new Color2(a.ca * f, a.cb * f);
        }
    }
}
