// Unity engine stand-in: UnityEngine.U2D SpriteAtlas, a tagged set of sprites (plain stand-in).
using System.Collections.Generic;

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

        public void Add(Sprite sprite)
        {
            if (sprite != null)
            {
                sprites.Add(sprite);
            }
        }
    }
}
