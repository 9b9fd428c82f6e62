// Unity engine stand-in: CircleCollider2D (working replacement).
namespace UnityEngine
{
    public partial class CircleCollider2D : Collider2D
    {
        [SerializeField] private float m_Radius = 0.5f;

        public float radius
        {
            get => m_Radius;
            set => m_Radius = value;
        }

        internal override ShapeKey ParamKey()
        {
            return new ShapeKey { Values = new Vector4(m_Radius, 0f, 0f, 0f) };
        }

        internal override Shape2D BuildShape()
        {
            return Shape2D.Circle(WorldPoint(offset), m_Radius * MaxScale());
        }
    }
}
