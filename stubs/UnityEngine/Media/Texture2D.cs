// Unity engine stand-in: Texture2D, its size, format and applies kept; nothing is uploaded or drawn (plain stand-in).
using System;

namespace UnityEngine
{
    public partial class Texture2D : Texture
    {
        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true)
        {
        }

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            this.width = Math.Max(0, width);
            this.height = Math.Max(0, height);
            format = textureFormat;
        }

        public TextureFormat format { get; private set; }

        public void Apply()
        {
        }

        public void Apply(bool updateMipmaps)
        {
            Apply();
        }

        public void Apply(bool updateMipmaps, bool makeNoLongerReadable)
        {
            Apply();
        }
    }
}
