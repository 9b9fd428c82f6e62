// Unity engine stand-in: CanvasRenderer (plain stand-in: keeps the colour and alpha it is given).
namespace UnityEngine
{
    public partial class CanvasRenderer : Component
    {
        [SerializeField] private Color color = Color.white;
        [SerializeField] private bool m_Cull;
        [SerializeField] private bool m_CullTransparentMesh;

        public bool cull
        {
            get => m_Cull;
            set => m_Cull = value;
        }

        public bool cullTransparentMesh
        {
            get => m_CullTransparentMesh;
            set => m_CullTransparentMesh = value;
        }

        public int absoluteDepth => 0;

        public void SetColor(Color value)
        {
            color = value;
        }

        public Color GetColor()
        {
            return color;
        }

        public void SetAlpha(float alpha)
        {
            color.a = alpha;
        }

        public float GetAlpha()
        {
            return color.a;
        }

        public void Clear()
        {
        }
    }
}
