// Unity engine stand-in: CapsuleCollider2D, a segment with a radius (working replacement).
namespace UnityEngine
{
    public enum CapsuleDirection2D
    {
        Vertical = 0,
        Horizontal = 1
    }

    public partial class CapsuleCollider2D : Collider2D
    {
        [SerializeField] private Vector2 m_Size = new Vector2(0.5f, 1f);
        [SerializeField] private CapsuleDirection2D m_Direction = CapsuleDirection2D.Vertical;

        public Vector2 size
        {
            get => m_Size;
            set => m_Size = value;
        }

        public CapsuleDirection2D direction
        {
            get => m_Direction;
            set => m_Direction = value;
        }

        internal override ShapeKey ParamKey()
        {
            return new ShapeKey { Values = new Vector4(m_Size.x, m_Size.y, (int)m_Direction, 0f) };
        }

        internal override Shape2D BuildShape()
        {
            var scale = transform.lossyScale;
            float sx = Mathf.Abs(scale.x);
            float sy = Mathf.Abs(scale.y);
            var o = offset;
            if (m_Direction == CapsuleDirection2D.Vertical)
            {
                float r = m_Size.x * 0.5f;
                float h = Mathf.Max(0f, m_Size.y * 0.5f - r);
                return Shape2D.Segment(WorldPoint(o + new Vector2(0f, -h)), WorldPoint(o + new Vector2(0f, h)), r * sx);
            }
            else
            {
                float r = m_Size.y * 0.5f;
                float h = Mathf.Max(0f, m_Size.x * 0.5f - r);
                return Shape2D.Segment(WorldPoint(o + new Vector2(-h, 0f)), WorldPoint(o + new Vector2(h, 0f)), r * sy);
            }
        }
    }
}
