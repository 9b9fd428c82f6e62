// Unity engine stand-in: Texture2D, a pixel array kept in memory; nothing is uploaded or drawn (plain stand-in).
using System;

namespace UnityEngine
{
    public partial class Texture2D : Texture
    {
        private static Texture2D white;
        private static Texture2D black;
        private Color[] pixels;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true)
        {
        }

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            this.width = Math.Max(0, width);
            this.height = Math.Max(0, height);
            format = textureFormat;
            mipmapCount = mipChain ? 1 + (int)Math.Floor(Math.Log(Math.Max(1, Math.Max(width, height)), 2)) : 1;
            pixels = new Color[this.width * this.height];
        }

        public TextureFormat format { get; private set; }

        public int mipmapCount { get; private set; }

        public bool isReadable => true;

        public int appliedCount { get; private set; }

        public static Texture2D whiteTexture => white ?? (white = Filled(Color.white));

        public static Texture2D blackTexture => black ?? (black = Filled(Color.black));

        private static Texture2D Filled(Color c)
        {
            var t = new Texture2D(4, 4);
            for (int i = 0; i < t.pixels.Length; i++)
            {
                t.pixels[i] = c;
            }
            return t;
        }

        private int Index(int x, int y)
        {
            if (width == 0 || height == 0)
            {
                return -1;
            }
            if (wrapMode == TextureWrapMode.Repeat)
            {
                x = ((x % width) + width) % width;
                y = ((y % height) + height) % height;
            }
            else
            {
                x = Math.Clamp(x, 0, width - 1);
                y = Math.Clamp(y, 0, height - 1);
            }
            return y * width + x;
        }

        public Color GetPixel(int x, int y)
        {
            int i = Index(x, y);
            return i < 0 ? Color.clear : pixels[i];
        }

        public void SetPixel(int x, int y, Color color)
        {
            int i = Index(x, y);
            if (i >= 0)
            {
                pixels[i] = color;
            }
        }

        public Color GetPixelBilinear(float u, float v)
        {
            return GetPixel((int)Math.Floor(u * width), (int)Math.Floor(v * height));
        }

        public Color[] GetPixels()
        {
            return (Color[])pixels.Clone();
        }

        public void SetPixels(Color[] colors)
        {
            Array.Copy(colors, pixels, Math.Min(colors.Length, pixels.Length));
        }

        public Color32[] GetPixels32()
        {
            var result = new Color32[pixels.Length];
            for (int i = 0; i < pixels.Length; i++)
            {
                result[i] = pixels[i];
            }
            return result;
        }

        public void SetPixels32(Color32[] colors)
        {
            for (int i = 0; i < Math.Min(colors.Length, pixels.Length); i++)
            {
                pixels[i] = colors[i];
            }
        }

        public void Apply()
        {
            appliedCount++;
        }

        public void Apply(bool updateMipmaps)
        {
            Apply();
        }

        public void Apply(bool updateMipmaps, bool makeNoLongerReadable)
        {
            Apply();
        }

        public bool Resize(int width, int height)
        {
            this.width = width;
            this.height = height;
            pixels = new Color[width * height];
            return true;
        }

        public bool Reinitialize(int width, int height)
        {
            return Resize(width, height);
        }
    }
}
