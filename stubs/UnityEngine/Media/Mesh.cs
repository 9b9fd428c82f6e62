// Unity engine stand-in: Mesh, its colours and bounds kept in memory; nothing is drawn (plain stand-in).

namespace UnityEngine
{
    public partial class Mesh : Object
    {
        private Color[] meshColors = new Color[0];

        public Bounds bounds { get; set; }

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

        public void Clear()
        {
            meshColors = new Color[0];
            bounds = new Bounds();
        }

        public void Clear(bool keepVertexLayout)
        {
            Clear();
        }
    }
}
