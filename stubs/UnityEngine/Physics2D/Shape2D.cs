// Unity engine stand-in: world-space 2D collider geometry for queries and contacts (working replacement).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    internal sealed class Shape2D
    {
        internal readonly List<Vector2> Points = new List<Vector2>();
        internal readonly List<Vector2> SegA = new List<Vector2>();
        internal readonly List<Vector2> SegB = new List<Vector2>();
        internal readonly List<Vector2[]> Loops = new List<Vector2[]>();
        internal float Radius;
        internal Vector2 Min;
        internal Vector2 Max;
        internal float Depth;

        internal Vector2 Center => (Min + Max) * 0.5f;

        internal static Shape2D Circle(Vector2 center, float radius)
        {
            var s = new Shape2D { Radius = Mathf.Max(0f, radius) };
            s.Points.Add(center);
            s.Finish();
            return s;
        }

        internal static Shape2D Segment(Vector2 a, Vector2 b, float radius)
        {
            var s = new Shape2D { Radius = Mathf.Max(0f, radius) };
            if ((a - b).sqrMagnitude < 1e-12f)
            {
                s.Points.Add(a);
            }
            else
            {
                s.SegA.Add(a);
                s.SegB.Add(b);
            }
            s.Finish();
            return s;
        }

        internal static Shape2D Box(Vector2 center, Vector2 size, float angleDegrees)
        {
            var s = new Shape2D();
            var h = size * 0.5f;
            float rad = angleDegrees * Mathf.Deg2Rad;
            float c = Mathf.Cos(rad);
            float sn = Mathf.Sin(rad);
            var corners = new Vector2[4];
            var local = new[] { new Vector2(-h.x, -h.y), new Vector2(h.x, -h.y), new Vector2(h.x, h.y), new Vector2(-h.x, h.y) };
            for (int i = 0; i < 4; i++)
            {
                corners[i] = center + new Vector2(local[i].x * c - local[i].y * sn, local[i].x * sn + local[i].y * c);
            }
            s.AddLoop(corners);
            s.Finish();
            return s;
        }

        internal void AddLoop(Vector2[] loop)
        {
            if (loop == null || loop.Length == 0)
            {
                return;
            }
            if (loop.Length == 1)
            {
                Points.Add(loop[0]);
                return;
            }
            if (loop.Length == 2)
            {
                AddChain(loop);
                return;
            }
            Loops.Add(loop);
            for (int i = 0; i < loop.Length; i++)
            {
                SegA.Add(loop[i]);
                SegB.Add(loop[(i + 1) % loop.Length]);
            }
        }

        internal void AddChain(Vector2[] chain)
        {
            if (chain == null || chain.Length == 0)
            {
                return;
            }
            if (chain.Length == 1)
            {
                Points.Add(chain[0]);
                return;
            }
            for (int i = 0; i + 1 < chain.Length; i++)
            {
                SegA.Add(chain[i]);
                SegB.Add(chain[i + 1]);
            }
        }

        internal void Finish()
        {
            var min = new Vector2(float.PositiveInfinity, float.PositiveInfinity);
            var max = new Vector2(float.NegativeInfinity, float.NegativeInfinity);
            foreach (var p in Points)
            {
                min = Vector2.Min(min, p);
                max = Vector2.Max(max, p);
            }
            for (int i = 0; i < SegA.Count; i++)
            {
                min = Vector2.Min(min, Vector2.Min(SegA[i], SegB[i]));
                max = Vector2.Max(max, Vector2.Max(SegA[i], SegB[i]));
            }
            if (float.IsPositiveInfinity(min.x))
            {
                min = max = Vector2.zero;
            }
            Min = min - new Vector2(Radius, Radius);
            Max = max + new Vector2(Radius, Radius);
        }

        internal bool IsEmpty => Points.Count == 0 && SegA.Count == 0;

        internal bool AabbOverlaps(Shape2D other, float margin = 0f)
        {
            return Min.x <= other.Max.x + margin && Max.x + margin >= other.Min.x && Min.y <= other.Max.y + margin && Max.y + margin >= other.Min.y;
        }

        internal bool InsideLoops(Vector2 p)
        {
            if (Loops.Count == 0)
            {
                return false;
            }
            bool inside = false;
            foreach (var loop in Loops)
            {
                for (int i = 0, j = loop.Length - 1; i < loop.Length; j = i++)
                {
                    var a = loop[i];
                    var b = loop[j];
                    if ((a.y > p.y) != (b.y > p.y) && p.x < (b.x - a.x) * (p.y - a.y) / (b.y - a.y) + a.x)
                    {
                        inside = !inside;
                    }
                }
            }
            return inside;
        }

        internal static Vector2 ClosestOnSegment(Vector2 a, Vector2 b, Vector2 p)
        {
            var ab = b - a;
            float len2 = ab.sqrMagnitude;
            if (len2 < 1e-12f)
            {
                return a;
            }
            float t = Mathf.Clamp01(Vector2.Dot(p - a, ab) / len2);
            return a + ab * t;
        }

        private static float Cross(Vector2 a, Vector2 b) => a.x * b.y - a.y * b.x;

        private static bool SegmentsIntersect(Vector2 a, Vector2 b, Vector2 c, Vector2 d, out Vector2 hit)
        {
            hit = Vector2.zero;
            var r = b - a;
            var s = d - c;
            float denom = Cross(r, s);
            if (Mathf.Abs(denom) < 1e-12f)
            {
                return false;
            }
            float t = Cross(c - a, s) / denom;
            float u = Cross(c - a, r) / denom;
            if (t < 0f || t > 1f || u < 0f || u > 1f)
            {
                return false;
            }
            hit = a + r * t;
            return true;
        }

        internal Vector2 ClosestCorePoint(Vector2 p)
        {
            float best = float.PositiveInfinity;
            var result = p;
            foreach (var q in Points)
            {
                float d = (q - p).sqrMagnitude;
                if (d < best)
                {
                    best = d;
                    result = q;
                }
            }
            for (int i = 0; i < SegA.Count; i++)
            {
                var q = ClosestOnSegment(SegA[i], SegB[i], p);
                float d = (q - p).sqrMagnitude;
                if (d < best)
                {
                    best = d;
                    result = q;
                }
            }
            return result;
        }

        internal bool OverlapsCircle(Vector2 c, float r)
        {
            if (c.x + r < Min.x || c.x - r > Max.x || c.y + r < Min.y || c.y - r > Max.y || IsEmpty)
            {
                return false;
            }
            if (InsideLoops(c))
            {
                return true;
            }
            float reach = r + Radius;
            return (ClosestCorePoint(c) - c).sqrMagnitude <= reach * reach;
        }

        private IEnumerable<Vector2> Vertices()
        {
            foreach (var p in Points)
            {
                yield return p;
            }
            for (int i = 0; i < SegA.Count; i++)
            {
                yield return SegA[i];
            }
            for (int i = 0; i < SegB.Count; i++)
            {
                yield return SegB[i];
            }
        }

        // Distance between the two cores; 0 when they cross or one holds a vertex of the other.
        internal static float CoreDistance(Shape2D a, Shape2D b, out Vector2 onA, out Vector2 onB, out bool deep)
        {
            deep = false;
            onA = a.Center;
            onB = b.Center;
            if (a.Loops.Count > 0)
            {
                foreach (var v in b.Vertices())
                {
                    if (a.InsideLoops(v))
                    {
                        deep = true;
                        onA = onB = v;
                        return 0f;
                    }
                }
            }
            if (b.Loops.Count > 0)
            {
                foreach (var v in a.Vertices())
                {
                    if (b.InsideLoops(v))
                    {
                        deep = true;
                        onA = onB = v;
                        return 0f;
                    }
                }
            }
            for (int i = 0; i < a.SegA.Count; i++)
            {
                for (int j = 0; j < b.SegA.Count; j++)
                {
                    if (SegmentsIntersect(a.SegA[i], a.SegB[i], b.SegA[j], b.SegB[j], out var hit))
                    {
                        deep = true;
                        onA = onB = hit;
                        return 0f;
                    }
                }
            }
            float best = float.PositiveInfinity;
            foreach (var p in a.Points)
            {
                var q = b.ClosestCorePoint(p);
                float d = (q - p).sqrMagnitude;
                if (d < best)
                {
                    best = d;
                    onA = p;
                    onB = q;
                }
            }
            foreach (var p in b.Points)
            {
                var q = a.ClosestCorePoint(p);
                float d = (q - p).sqrMagnitude;
                if (d < best)
                {
                    best = d;
                    onA = q;
                    onB = p;
                }
            }
            for (int i = 0; i < a.SegA.Count; i++)
            {
                for (int k = 0; k < 2; k++)
                {
                    var p = k == 0 ? a.SegA[i] : a.SegB[i];
                    for (int j = 0; j < b.SegA.Count; j++)
                    {
                        var q = ClosestOnSegment(b.SegA[j], b.SegB[j], p);
                        float d = (q - p).sqrMagnitude;
                        if (d < best)
                        {
                            best = d;
                            onA = p;
                            onB = q;
                        }
                    }
                }
            }
            for (int j = 0; j < b.SegA.Count; j++)
            {
                for (int k = 0; k < 2; k++)
                {
                    var q = k == 0 ? b.SegA[j] : b.SegB[j];
                    for (int i = 0; i < a.SegA.Count; i++)
                    {
                        var p = ClosestOnSegment(a.SegA[i], a.SegB[i], q);
                        float d = (q - p).sqrMagnitude;
                        if (d < best)
                        {
                            best = d;
                            onA = p;
                            onB = q;
                        }
                    }
                }
            }
            return float.IsPositiveInfinity(best) ? float.PositiveInfinity : (float)Math.Sqrt(best);
        }

        internal static bool Overlaps(Shape2D a, Shape2D b)
        {
            if (a.IsEmpty || b.IsEmpty || !a.AabbOverlaps(b))
            {
                return false;
            }
            return CoreDistance(a, b, out _, out _, out _) <= a.Radius + b.Radius;
        }

        // Contact of a with b: normal points from b towards a; penetration > 0 when they overlap.
        internal static bool Contact(Shape2D a, Shape2D b, out Vector2 point, out Vector2 normal, out float penetration)
        {
            point = Vector2.zero;
            normal = Vector2.up;
            penetration = 0f;
            if (a.IsEmpty || b.IsEmpty || !a.AabbOverlaps(b))
            {
                return false;
            }
            float d = CoreDistance(a, b, out var onA, out var onB, out bool deep);
            if (d > a.Radius + b.Radius)
            {
                return false;
            }
            if (!deep && d > 1e-6f)
            {
                normal = (onA - onB) / d;
                penetration = a.Radius + b.Radius - d;
                point = onB + normal * (b.Radius - penetration * 0.5f);
                return true;
            }
            // When the shapes cross or one holds the other's vertex, the normal is the axis of
            // least bounding-box overlap and the point is the centre of that overlap, so it is
            // always horizontal or vertical even for rotated shapes, unlike Unity, which takes the
            // normal and points from the shapes' own edges.
            float ox = Mathf.Min(a.Max.x, b.Max.x) - Mathf.Max(a.Min.x, b.Min.x);
            float oy = Mathf.Min(a.Max.y, b.Max.y) - Mathf.Max(a.Min.y, b.Min.y);
            var delta = a.Center - b.Center;
            if (ox < oy)
            {
                normal = new Vector2(delta.x >= 0f ? 1f : -1f, 0f);
                penetration = ox;
            }
            else
            {
                normal = new Vector2(0f, delta.y >= 0f ? 1f : -1f);
                penetration = oy;
            }
            point = new Vector2((Mathf.Min(a.Max.x, b.Max.x) + Mathf.Max(a.Min.x, b.Min.x)) * 0.5f,
                (Mathf.Min(a.Max.y, b.Max.y) + Mathf.Max(a.Min.y, b.Min.y)) * 0.5f);
            return true;
        }

        private static float RayCircle(Vector2 o, Vector2 u, Vector2 c, float r)
        {
            var m = o - c;
            float b = Vector2.Dot(m, u);
            float cc = m.sqrMagnitude - r * r;
            if (cc > 0f && b > 0f)
            {
                return float.PositiveInfinity;
            }
            float disc = b * b - cc;
            if (disc < 0f)
            {
                return float.PositiveInfinity;
            }
            float t = -b - (float)Math.Sqrt(disc);
            return t < 0f ? 0f : t;
        }

        private static float RaySegment(Vector2 o, Vector2 u, Vector2 a, Vector2 b)
        {
            var s = b - a;
            float denom = Cross(u, s);
            if (Mathf.Abs(denom) < 1e-12f)
            {
                return float.PositiveInfinity;
            }
            float t = Cross(a - o, s) / denom;
            float v = Cross(a - o, u) / denom;
            if (t < 0f || v < 0f || v > 1f)
            {
                return float.PositiveInfinity;
            }
            return t;
        }

        private Vector2 SurfaceNormal(Vector2 q, Vector2 u)
        {
            float best = float.PositiveInfinity;
            var normal = -u;
            for (int i = 0; i < SegA.Count; i++)
            {
                float d = (ClosestOnSegment(SegA[i], SegB[i], q) - q).sqrMagnitude;
                if (d < best)
                {
                    best = d;
                    normal = Vector2.Perpendicular(SegB[i] - SegA[i]).normalized;
                }
            }
            return Vector2.Dot(normal, u) > 0f ? -normal : normal;
        }

        // First distance along the unit direction u at which a circle of castRadius from o touches the shape.
        internal float Cast(Vector2 o, Vector2 u, float castRadius, float maxDistance, out Vector2 point, out Vector2 normal)
        {
            point = o;
            normal = -u;
            var probe = Circle(o, castRadius);
            if (Overlaps(probe, this))
            {
                return 0f;
            }
            float r = castRadius + Radius;
            float best = float.PositiveInfinity;
            foreach (var p in Points)
            {
                best = Mathf.Min(best, RayCircle(o, u, p, r));
            }
            for (int i = 0; i < SegA.Count; i++)
            {
                var a = SegA[i];
                var b = SegB[i];
                if (r > 0f)
                {
                    best = Mathf.Min(best, RayCircle(o, u, a, r));
                    best = Mathf.Min(best, RayCircle(o, u, b, r));
                    var n = Vector2.Perpendicular(b - a).normalized * r;
                    best = Mathf.Min(best, RaySegment(o, u, a + n, b + n));
                    best = Mathf.Min(best, RaySegment(o, u, a - n, b - n));
                }
                else
                {
                    best = Mathf.Min(best, RaySegment(o, u, a, b));
                }
            }
            if (best > maxDistance)
            {
                return float.PositiveInfinity;
            }
            var centre = o + u * best;
            var q = ClosestCorePoint(centre);
            var d = centre - q;
            if (d.sqrMagnitude > 1e-12f)
            {
                normal = d.normalized;
            }
            else
            {
                normal = SurfaceNormal(q, u);
            }
            point = q + normal * Radius;
            return best;
        }
    }
}
