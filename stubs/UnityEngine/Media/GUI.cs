// Unity engine stand-in: immediate-mode GUI (GUI.Label, GUIStyle), the last label kept and reported back; nothing is drawn (plain stand-in).
namespace UnityEngine
{
    public partial class GUIStyleState
    {
        public Color textColor { get; set; } = Color.black;

        public Texture2D background { get; set; }
    }

    public partial class GUIStyle
    {
        public GUIStyle()
        {
        }

        public GUIStyle(GUIStyle other)
        {
            if (other != null)
            {
                fontSize = other.fontSize;
                alignment = other.alignment;
                wordWrap = other.wordWrap;
                richText = other.richText;
                font = other.font;
                normal.textColor = other.normal.textColor;
                normal.background = other.normal.background;
            }
        }

        public string name { get; set; } = "";

        public int fontSize { get; set; }

        public TextAnchor alignment { get; set; }

        public bool wordWrap { get; set; }

        public bool richText { get; set; } = true;

        public Font font { get; set; }

        public GUIStyleState normal { get; set; } = new GUIStyleState();

        public GUIStyleState active { get; set; } = new GUIStyleState();
    }

    public static partial class GUI
    {
        public static Color color { get; set; } = Color.white;

        public static bool enabled { get; set; } = true;

        public static int depth { get; set; }

        public static void Label(Rect position, string text)
        {
        }

        public static void Label(Rect position, string text, GUIStyle style)
        {
            Label(position, text);
        }

        /// <summary>
        /// This stub always returns false, because nothing is drawn or clicked. Unity returns true
        /// in the frame the button is clicked.
        /// </summary>
        public static bool Button(Rect position, string text)
        {
            return false;
        }
    }
}
