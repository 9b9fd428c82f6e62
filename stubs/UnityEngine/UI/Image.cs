// Unity engine stand-in: UnityEngine.UI.Image (plain stand-in: keeps sprite, fill and type settings; nothing is drawn).
namespace UnityEngine.UI
{
    public partial class Image : MaskableGraphic
    {
        public enum Type
        {
            Simple = 0,
            Sliced = 1,
            Tiled = 2,
            Filled = 3
        }

        [SerializeField] private Sprite m_Sprite;
        [SerializeField] private Type m_Type = Type.Simple;
        [SerializeField] private bool m_PreserveAspect;
        [SerializeField] private float m_FillAmount = 1f;

        protected Image()
        {
        }

        public Sprite sprite
        {
            get => m_Sprite;
            // Only stores the sprite, while Unity also marks the image's layout and vertices dirty
            // so it is redrawn.
            set
            {
                if (!ReferenceEquals(m_Sprite, value))
                {
                    m_Sprite = value;
                }
            }
        }

        public Type type
        {
            get => m_Type;
            set => m_Type = value;
        }

        public bool preserveAspect
        {
            get => m_PreserveAspect;
            set => m_PreserveAspect = value;
        }

        public float fillAmount
        {
            get => m_FillAmount;
            set => m_FillAmount = Mathf.Clamp01(value);
        }
    }
}
