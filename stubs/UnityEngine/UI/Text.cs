// Unity engine stand-in: UnityEngine.UI.Text (plain stand-in: keeps the text and its settings; nothing is drawn).
namespace UnityEngine.UI
{
    public partial class Text : MaskableGraphic
    {
        [SerializeField] private string m_Text = string.Empty;
        [SerializeField] private Font m_Font;
        [SerializeField] private int m_FontSize = 14;
        [SerializeField] private TextAnchor m_Alignment = TextAnchor.UpperLeft;
        [SerializeField] private float m_LineSpacing = 1f;

        protected Text()
        {
        }

        public virtual string text
        {
            get => m_Text;
            // Only stores the text; Unity also marks vertices and layout dirty.
            set
            {
                m_Text = value ?? string.Empty;
            }
        }

        public Font font
        {
            get => m_Font;
            set => m_Font = value;
        }

        public int fontSize
        {
            get => m_FontSize;
            set => m_FontSize = value;
        }

        public TextAnchor alignment
        {
            get => m_Alignment;
            set => m_Alignment = value;
        }

        public float lineSpacing
        {
            get => m_LineSpacing;
            set => m_LineSpacing = value;
        }
    }
}
