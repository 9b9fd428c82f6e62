// Unity engine stand-in: Font, a named font asset; nothing is rasterised (plain stand-in).
namespace UnityEngine
{
    public partial class Font : Object
    {
        public Font()
        {
        }

        public Font(string name)
        {
            this.name = name;
        }

        public int fontSize { get; set; } = 16;

        public bool dynamic => true;

        public string[] fontNames { get; set; } = new string[0];

        public static Font CreateDynamicFontFromOSFont(string fontname, int size)
        {
            return new Font(fontname) { fontSize = size, fontNames = new[] { fontname } };
        }

        public static string[] GetOSInstalledFontNames()
        {
            return new string[0];
        }
    }
}
