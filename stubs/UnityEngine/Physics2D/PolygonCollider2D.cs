// Unity engine stand-in: PolygonCollider2D with one or more closed paths (working replacement).
namespace UnityEngine
{
    public partial class PolygonCollider2D : Collider2D
    {
        [SerializeField] private Vector2[][] m_Paths =
        {
            new[] { new Vector2(0f, 0.5f), new Vector2(-0.4755f, 0.1545f), new Vector2(-0.2939f, -0.4045f), new Vector2(0.2939f, -0.4045f), new Vector2(0.4755f, 0.1545f) }
        };

        public Vector2[] points
        {
            get => pathCount > 0 ? (Vector2[])m_Paths[0].Clone() : new Vector2[0];
            set => SetPath(0, value);
        }

        public int pathCount
        {
            get => m_Paths.Length;
            set
            {
                var paths = new Vector2[Mathf.Max(0, value)][];
                for (int i = 0; i < paths.Length; i++)
                {
                    paths[i] = i < m_Paths.Length ? m_Paths[i] : new Vector2[0];
                }
                m_Paths = paths;
            }
        }

        public void SetPath(int index, Vector2[] points)
        {
            var paths = (Vector2[][])m_Paths.Clone();
            if (index >= paths.Length)
            {
                System.Array.Resize(ref paths, index + 1);
                for (int i = 0; i < paths.Length; i++)
                {
                    paths[i] = paths[i] ?? new Vector2[0];
                }
            }
            paths[index] = points == null ? new Vector2[0] : (Vector2[])points.Clone();
            m_Paths = paths;
        }

        internal override ShapeKey ParamKey()
        {
            return new ShapeKey { Data = m_Paths };
        }

        internal override Shape2D BuildShape()
        {
            var s = new Shape2D();
            var o = offset;
            foreach (var path in m_Paths)
            {
                var world = new Vector2[path.Length];
                for (int i = 0; i < path.Length; i++)
                {
                    world[i] = WorldPoint(o + path[i]);
                }
                s.AddLoop(world);
            }
            return s;
        }
    }
}
