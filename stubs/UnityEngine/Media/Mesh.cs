// Unity engine stand-in: Mesh, MeshFilter and MeshRenderer, the mesh data kept in memory; nothing is drawn (plain stand-in).
using System.Collections.Generic;

namespace UnityEngine
{
    public partial class Mesh : Object
    {
        private Vector3[] meshVertices = new Vector3[0];
        private int[] meshTriangles = new int[0];
        private Vector2[] meshUv = new Vector2[0];
        private Color[] meshColors = new Color[0];
        private Vector3[] meshNormals = new Vector3[0];

        public Bounds bounds { get; set; }

        public int vertexCount => meshVertices.Length;

        public Vector3[] vertices
        {
            get
            {
                return (Vector3[])meshVertices.Clone();
            }
            set
            {
                meshVertices = value != null ? (Vector3[])value.Clone() : new Vector3[0];
                RecalculateBounds();
            }
        }

        public int[] triangles
        {
            get
            {
                return (int[])meshTriangles.Clone();
            }
            set
            {
                meshTriangles = value != null ? (int[])value.Clone() : new int[0];
            }
        }

        public Vector2[] uv
        {
            get
            {
                return (Vector2[])meshUv.Clone();
            }
            set
            {
                meshUv = value != null ? (Vector2[])value.Clone() : new Vector2[0];
            }
        }

        public Color[] colors
        {
            get
            {
                return (Color[])meshColors.Clone();
            }
            set
            {
                meshColors = value != null ? (Color[])value.Clone() : new Color[0];
            }
        }

        public Vector3[] normals
        {
            get
            {
                return (Vector3[])meshNormals.Clone();
            }
            set
            {
                meshNormals = value != null ? (Vector3[])value.Clone() : new Vector3[0];
            }
        }

        public void SetVertices(List<Vector3> inVertices)
        {
            vertices = inVertices.ToArray();
        }

        public void SetTriangles(int[] inTriangles, int submesh)
        {
            triangles = inTriangles;
        }

        public void SetTriangles(List<int> inTriangles, int submesh)
        {
            triangles = inTriangles.ToArray();
        }

        public void SetUVs(int channel, List<Vector2> inUvs)
        {
            if (channel == 0)
            {
                uv = inUvs.ToArray();
            }
        }

        public void SetColors(List<Color> inColors)
        {
            colors = inColors.ToArray();
        }

        public void Clear()
        {
            meshVertices = new Vector3[0];
            meshTriangles = new int[0];
            meshUv = new Vector2[0];
            meshColors = new Color[0];
            meshNormals = new Vector3[0];
            bounds = new Bounds();
        }

        public void Clear(bool keepVertexLayout)
        {
            Clear();
        }

        public void RecalculateBounds()
        {
            if (meshVertices.Length == 0)
            {
                bounds = new Bounds();
                return;
            }
            var b = new Bounds(meshVertices[0], Vector3.zero);
            foreach (var v in meshVertices)
            {
                b.Encapsulate(v);
            }
            bounds = b;
        }

        public void RecalculateNormals()
        {
            meshNormals = new Vector3[meshVertices.Length];
            for (int i = 0; i < meshNormals.Length; i++)
            {
                meshNormals[i] = Vector3.back;
            }
        }

        public void MarkDynamic()
        {
        }

        public void UploadMeshData(bool markNoLongerReadable)
        {
        }
    }

    public partial class MeshFilter : Component
    {
        [SerializeField] private Mesh filterMesh;

        public Mesh sharedMesh
        {
            get
            {
                return filterMesh;
            }
            set
            {
                filterMesh = value;
            }
        }

        public Mesh mesh
        {
            get
            {
                if (filterMesh == null)
                {
                    filterMesh = new Mesh();
                }
                return filterMesh;
            }
            set
            {
                filterMesh = value;
            }
        }
    }

    public partial class MeshRenderer : Renderer
    {
        internal override Bounds LocalBoundsInternal
        {
            get
            {
                var filter = gameObject != null ? gameObject.GetComponent<MeshFilter>() : null;
                return filter != null && filter.sharedMesh != null ? filter.sharedMesh.bounds : base.LocalBoundsInternal;
            }
        }
    }
}
