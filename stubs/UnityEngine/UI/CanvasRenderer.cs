// Unity engine stand-in: CanvasRenderer (plain stand-in: keeps the colour and alpha it is given).
namespace UnityEngine
{
    public partial class CanvasRenderer : Component
    {
        [SerializeField] private Color color = Color.white;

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

        public void Clear()
        {
        }
    }
}
