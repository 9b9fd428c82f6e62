// Unity engine stand-in: BoxCollider2D, a box turned with its transform (working replacement).
namespace UnityEngine
{
    public partial class BoxCollider2D : Collider2D
    {
        [SerializeField] private Vector2 m_Size = Vector2.one;
        [SerializeField] private float m_EdgeRadius;

        public Vector2 size
        {
            get => m_Size;
            set => m_Size = value;
        }

        public float edgeRadius
        {
            get => m_EdgeRadius;
            set => m_EdgeRadius = Mathf.Max(0f, value);
        }

        internal override ShapeKey ParamKey()
        {
            return new ShapeKey { Values = new Vector4(m_Size.x, m_Size.y, m_EdgeRadius, 0f) };
        }

        internal override Shape2D BuildShape()
        {
            var h = m_Size * 0.5f;
            var o = offset;
            var s = new Shape2D { Radius = m_EdgeRadius * MaxScale() };
            s.AddLoop(new[]
            {
                WorldPoint(o + new Vector2(-h.x, -h.y)),
                WorldPoint(o + new Vector2(h.x, -h.y)),
                WorldPoint(o + new Vector2(h.x, h.y)),
                WorldPoint(o + new Vector2(-h.x, h.y))
            });
            return s;
        }
    }
}
