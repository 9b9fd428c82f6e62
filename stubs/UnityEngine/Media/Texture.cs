// Unity engine stand-in: Texture and its settings; nothing is drawn (plain stand-in).
namespace UnityEngine
{
    public enum FilterMode
    {
        Point = 0,
        Bilinear = 1,
        Trilinear = 2
    }

    /// <summary>
    /// Lists only some of Unity's texture formats; Unity's enum has many more, such as the ETC2 and
    /// ASTC ones.
    /// </summary>
    public enum TextureFormat
    {
        Alpha8 = 1,
        ARGB4444 = 2,
        RGB24 = 3,
        RGBA32 = 4,
        ARGB32 = 5,
        RGB565 = 7,
        R16 = 9,
        DXT1 = 10,
        DXT5 = 12,
        RGBA4444 = 13,
        BGRA32 = 14,
        RHalf = 15,
        RGHalf = 16,
        RGBAHalf = 17,
        RFloat = 18,
        RGFloat = 19,
        RGBAFloat = 20
    }

    public partial class Texture : Object
    {
        [SerializeField] private int textureWidth;
        [SerializeField] private int textureHeight;
        [SerializeField] private FilterMode textureFilterMode = FilterMode.Bilinear;

        public virtual int width
        {
            get
            {
                return textureWidth;
            }
            set
            {
                textureWidth = value;
            }
        }

        public virtual int height
        {
            get
            {
                return textureHeight;
            }
            set
            {
                textureHeight = value;
            }
        }

        public FilterMode filterMode
        {
            get
            {
                return textureFilterMode;
            }
            set
            {
                textureFilterMode = value;
            }
        }
    }
}
