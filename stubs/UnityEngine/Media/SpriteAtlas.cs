// Unity engine stand-in: UnityEngine.U2D SpriteAtlas, a named set of sprites looked up by name (plain stand-in).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.U2D
{
    public partial class SpriteAtlas : Object
    {
        [SerializeField] private List<Sprite> sprites = new List<Sprite>();
        [SerializeField] private string atlasTag = "";

        public string tag
        {
            get => atlasTag;
            set => atlasTag = value ?? "";
        }

        public bool isVariant => false;

        public int spriteCount => sprites.Count;

        public void Add(Sprite sprite)
        {
            if (sprite != null)
            {
                sprites.Add(sprite);
            }
        }

        public bool CanBindTo(Sprite sprite)
        {
            return sprite != null && sprites.Contains(sprite);
        }

        public Sprite GetSprite(string name)
        {
            return sprites.FirstOrDefault(s => s != null && (s.name == name || s.name == name + "(Clone)"));
        }

        public int GetSprites(Sprite[] result)
        {
            int n = Math.Min(result.Length, sprites.Count);
            for (int i = 0; i < n; i++)
            {
                result[i] = sprites[i];
            }
            return n;
        }

        public int GetSprites(Sprite[] result, string name)
        {
            var matching = sprites.Where(s => s != null && s.name == name).ToArray();
            int n = Math.Min(result.Length, matching.Length);
            Array.Copy(matching, result, n);
            return n;
        }
    }
}
