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
    }
}
