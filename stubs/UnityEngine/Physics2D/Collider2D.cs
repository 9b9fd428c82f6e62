// Unity engine stand-in: Collider2D, the base of the 2D colliders, shaped from the live transform (working replacement).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public partial class Collider2D : Behaviour
    {
        [SerializeField] private bool m_IsTrigger;
        [SerializeField] private Vector2 m_Offset;
        [SerializeField] private PhysicsMaterial2D m_Material;
        [NonSerialized] private Shape2D cachedShape;
        [NonSerialized] private ShapeKey cachedKey;

        public Collider2D()
        {
            PhysicsWorld2D.Register(this);
        }

        public bool isTrigger
        {
            get => m_IsTrigger;
            set => m_IsTrigger = value;
        }

        public Vector2 offset
        {
            get => m_Offset;
            set => m_Offset = value;
        }

        public PhysicsMaterial2D sharedMaterial
        {
            get => m_Material;
            set => m_Material = value;
        }

        public Rigidbody2D attachedRigidbody
        {
            get
            {
                for (var t = transform; t != null; t = t.parent)
                {
                    foreach (var c in t.gameObject.ComponentList)
                    {
                        if (c is Rigidbody2D rb && !rb.isDestroyed)
                        {
                            return rb;
                        }
                    }
                }
                return null;
            }
        }

        public Bounds bounds
        {
            get
            {
                var s = WorldShape();
                var min = s.Min;
                var max = s.Max;
                var b = new Bounds();
                b.SetMinMax(new Vector3(min.x, min.y, s.Depth), new Vector3(max.x, max.y, s.Depth));
                return b;
            }
        }

        internal bool IsActiveInWorld
        {
            get
            {
                if (isDestroyed || !enabled)
                {
                    return false;
                }
                var go = gameObject;
                if (go == null || go.isDestroyed || !go.IsLive)
                {
                    return false;
                }
                var rb = attachedRigidbody;
                return rb == null || rb.simulated;
            }
        }

        internal virtual Shape2D BuildShape()
        {
            return new Shape2D();
        }

        internal virtual ShapeKey ParamKey()
        {
            return new ShapeKey();
        }

        internal Shape2D WorldShape()
        {
            var t = transform;
            var key = ParamKey();
            key.Position = t.position;
            key.Rotation = t.rotation;
            key.Scale = t.lossyScale;
            key.Offset = m_Offset;
            if (cachedShape != null && key.Equals(cachedKey))
            {
                return cachedShape;
            }
            var s = BuildShape();
            s.Finish();
            s.Depth = key.Position.z;
            cachedShape = s;
            cachedKey = key;
            return s;
        }

        internal Vector2 WorldPoint(Vector2 local)
        {
            var p = transform.TransformPoint(new Vector3(local.x, local.y, 0f));
            return new Vector2(p.x, p.y);
        }

        internal float MaxScale()
        {
            var s = transform.lossyScale;
            return Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.y));
        }

        public ColliderDistance2D Distance(Collider2D collider)
        {
            return Physics2D.Distance(this, collider);
        }

        public int Raycast(Vector2 direction, RaycastHit2D[] results, float distance = float.PositiveInfinity)
        {
            var filter = new ContactFilter2D().NoFilter();
            return Raycast(direction, filter, results, distance);
        }

        public int Raycast(Vector2 direction, ContactFilter2D contactFilter, RaycastHit2D[] results, float distance = float.PositiveInfinity)
        {
            var hits = new List<RaycastHit2D>();
            Physics2D.Raycast(WorldShape().Center, direction, contactFilter, hits, distance);
            hits.RemoveAll(h => h.collider == this);
            return Physics2D.CopyHits(hits, results);
        }
    }

    internal struct ShapeKey : IEquatable<ShapeKey>
    {
        internal Vector3 Position;
        internal Quaternion Rotation;
        internal Vector3 Scale;
        internal Vector2 Offset;
        internal Vector4 Values;
        internal object Data;

        public bool Equals(ShapeKey other)
        {
            return Position.x == other.Position.x && Position.y == other.Position.y && Position.z == other.Position.z &&
                   Rotation.x == other.Rotation.x && Rotation.y == other.Rotation.y && Rotation.z == other.Rotation.z && Rotation.w == other.Rotation.w &&
                   Scale.x == other.Scale.x && Scale.y == other.Scale.y && Offset.x == other.Offset.x && Offset.y == other.Offset.y &&
                   Values.x == other.Values.x && Values.y == other.Values.y && Values.z == other.Values.z && Values.w == other.Values.w &&
                   ReferenceEquals(Data, other.Data);
        }

        public override bool Equals(object obj) => obj is ShapeKey k && Equals(k);

        public override int GetHashCode() => Position.GetHashCode();
    }
}
