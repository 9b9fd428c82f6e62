// Unity engine stand-in: Physics2D settings and queries over the live colliders (working replacement).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static partial class Physics2D
    {
        public const int IgnoreRaycastLayer = 4;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
        public const int AllLayers = -1;

        // Top-down game: no script sets gravityScale 0 on its dynamic bodies (bullets), so the
        // project's gravity was zero; this stand-in starts there too.
        public static readonly Vector2 DefaultGravity = Vector2.zero;

        public static Vector2 gravity { get; set; } = DefaultGravity;


        internal static void ResetSettings()
        {
            gravity = DefaultGravity;
        }

        // Collision settings

        public static void IgnoreCollision(Collider2D collider1, Collider2D collider2, bool ignore = true)
        {
            PhysicsWorld2D.IgnoreCollision(collider1, collider2, ignore);
        }

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            PhysicsWorld2D.IgnoreLayerCollision(layer1, layer2, ignore);
        }

        public static ColliderDistance2D Distance(Collider2D colliderA, Collider2D colliderB)
        {
            var result = new ColliderDistance2D();
            if (colliderA == null || colliderB == null || colliderA == colliderB)
            {
                return result;
            }
            var a = colliderA.WorldShape();
            var b = colliderB.WorldShape();
            if (a.IsEmpty || b.IsEmpty)
            {
                return result;
            }
            result.isValid = true;
            float d = Shape2D.CoreDistance(a, b, out var onA, out var onB, out bool deep);
            if (!deep && d > 1e-6f)
            {
                var n = (onB - onA) / d;
                result.normal = n;
                result.distance = d - a.Radius - b.Radius;
            }
            else
            {
                Shape2D.Contact(a, b, out var point, out var normal, out float penetration);
                result.normal = -normal;
                result.distance = -penetration;
            }
            return result;
        }

        // Overlap queries

        internal static List<Collider2D> Overlap(Shape2D probe, ContactFilter2D filter, Collider2D exclude = null)
        {
            var found = new List<Collider2D>();
            probe.Finish();
            foreach (var c in PhysicsWorld2D.ActiveColliders())
            {
                if (c == exclude || !filter.Accepts(c))
                {
                    continue;
                }
                var s = c.WorldShape();
                if (Shape2D.Overlaps(probe, s))
                {
                    found.Add(c);
                }
            }
            return found;
        }

        internal static int CopyColliders(List<Collider2D> found, Collider2D[] results)
        {
            int n = Math.Min(found.Count, results.Length);
            for (int i = 0; i < n; i++)
            {
                results[i] = found[i];
            }
            return n;
        }

        private static int CopyColliders(List<Collider2D> found, List<Collider2D> results)
        {
            results.Clear();
            results.AddRange(found);
            return found.Count;
        }

        private static Collider2D First(List<Collider2D> found)
        {
            return found.Count > 0 ? found[0] : null;
        }

        public static Collider2D OverlapCircle(Vector2 point, float radius, int layerMask = DefaultRaycastLayers, float minDepth = float.NegativeInfinity, float maxDepth = float.PositiveInfinity)
        {
            return First(Overlap(Shape2D.Circle(point, radius), ContactFilter2D.Legacy(layerMask, minDepth, maxDepth)));
        }

        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask = DefaultRaycastLayers, float minDepth = float.NegativeInfinity, float maxDepth = float.PositiveInfinity)
        {
            return Overlap(Shape2D.Circle(point, radius), ContactFilter2D.Legacy(layerMask, minDepth, maxDepth)).ToArray();
        }

        public static int OverlapCircleNonAlloc(Vector2 point, float radius, Collider2D[] results, int layerMask = DefaultRaycastLayers, float minDepth = float.NegativeInfinity, float maxDepth = float.PositiveInfinity)
        {
            return CopyColliders(Overlap(Shape2D.Circle(point, radius), ContactFilter2D.Legacy(layerMask, minDepth, maxDepth)), results);
        }

        public static int OverlapCircle(Vector2 point, float radius, ContactFilter2D contactFilter, Collider2D[] results)
        {
            return CopyColliders(Overlap(Shape2D.Circle(point, radius), contactFilter), results);
        }

        public static int OverlapCircle(Vector2 point, float radius, ContactFilter2D contactFilter, List<Collider2D> results)
        {
            return CopyColliders(Overlap(Shape2D.Circle(point, radius), contactFilter), results);
        }

        public static Collider2D[] OverlapBoxAll(Vector2 point, Vector2 size, float angle, int layerMask = DefaultRaycastLayers, float minDepth = float.NegativeInfinity, float maxDepth = float.PositiveInfinity)
        {
            return Overlap(Shape2D.Box(point, size, angle), ContactFilter2D.Legacy(layerMask, minDepth, maxDepth)).ToArray();
        }

        // Casts

        internal static List<RaycastHit2D> Cast(Vector2 origin, float radius, Vector2 direction, float distance, ContactFilter2D filter)
        {
            var hits = new List<RaycastHit2D>();
            if (direction.sqrMagnitude < 1e-12f)
            {
                foreach (var c in Overlap(Shape2D.Circle(origin, radius), filter))
                {
                    hits.Add(new RaycastHit2D { collider = c, point = origin, normal = Vector2.zero, distance = 0f });
                }
                return hits;
            }
            var u = direction.normalized;
            float maxDistance = float.IsInfinity(distance) || distance > 1e6f ? 1e6f : Mathf.Max(0f, distance);
            foreach (var c in PhysicsWorld2D.ActiveColliders())
            {
                if (!filter.Accepts(c))
                {
                    continue;
                }
                var s = c.WorldShape();
                var end = origin + u * maxDistance;
                var reach = new Vector2(radius, radius);
                var min = Vector2.Min(origin, end) - reach;
                var max = Vector2.Max(origin, end) + reach;
                if (s.Max.x < min.x || s.Min.x > max.x || s.Max.y < min.y || s.Min.y > max.y)
                {
                    continue;
                }
                float t = s.Cast(origin, u, radius, maxDistance, out var point, out var normal);
                if (float.IsInfinity(t))
                {
                    continue;
                }
                hits.Add(new RaycastHit2D
                {
                    collider = c,
                    point = point,
                    normal = normal,
                    distance = t
                });
            }
            hits.Sort((a, b) => a.distance.CompareTo(b.distance));
            return hits;
        }

        internal static int CopyHits(List<RaycastHit2D> hits, RaycastHit2D[] results)
        {
            int n = Math.Min(hits.Count, results.Length);
            for (int i = 0; i < n; i++)
            {
                results[i] = hits[i];
            }
            return n;
        }

        private static int CopyHits(List<RaycastHit2D> hits, List<RaycastHit2D> results)
        {
            results.Clear();
            results.AddRange(hits);
            return hits.Count;
        }

        private static RaycastHit2D First(List<RaycastHit2D> hits)
        {
            return hits.Count > 0 ? hits[0] : new RaycastHit2D();
        }

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, float minDepth = float.NegativeInfinity, float maxDepth = float.PositiveInfinity)
        {
            return First(Cast(origin, 0f, direction, distance, ContactFilter2D.Legacy(layerMask, minDepth, maxDepth)));
        }

        public static int Raycast(Vector2 origin, Vector2 direction, ContactFilter2D contactFilter, RaycastHit2D[] results, float distance = float.PositiveInfinity)
        {
            return CopyHits(Cast(origin, 0f, direction, distance, contactFilter), results);
        }

        public static int Raycast(Vector2 origin, Vector2 direction, ContactFilter2D contactFilter, List<RaycastHit2D> results, float distance = float.PositiveInfinity)
        {
            return CopyHits(Cast(origin, 0f, direction, distance, contactFilter), results);
        }

        public static RaycastHit2D CircleCast(Vector2 origin, float radius, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, float minDepth = float.NegativeInfinity, float maxDepth = float.PositiveInfinity)
        {
            return First(Cast(origin, radius, direction, distance, ContactFilter2D.Legacy(layerMask, minDepth, maxDepth)));
        }

        public static RaycastHit2D[] CircleCastAll(Vector2 origin, float radius, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, float minDepth = float.NegativeInfinity, float maxDepth = float.PositiveInfinity)
        {
            return Cast(origin, radius, direction, distance, ContactFilter2D.Legacy(layerMask, minDepth, maxDepth)).ToArray();
        }

        public static int CircleCast(Vector2 origin, float radius, Vector2 direction, ContactFilter2D contactFilter, RaycastHit2D[] results, float distance = float.PositiveInfinity)
        {
            return CopyHits(Cast(origin, radius, direction, distance, contactFilter), results);
        }

        public static int CircleCast(Vector2 origin, float radius, Vector2 direction, ContactFilter2D contactFilter, List<RaycastHit2D> results, float distance = float.PositiveInfinity)
        {
            return CopyHits(Cast(origin, radius, direction, distance, contactFilter), results);
        }
    }
}
