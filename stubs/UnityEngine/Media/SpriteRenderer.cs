// Unity engine stand-in: SpriteRenderer, its sprite, colour, flips and size kept and reported back; nothing is drawn (plain stand-in).
namespace UnityEngine
{
    public enum SpriteDrawMode
    {
        Simple = 0,
        Sliced = 1,
        Tiled = 2
    }

    public partial class SpriteRenderer : Renderer
    {
        private static Material spritesDefault;
        [SerializeField] private Sprite rendererSprite;
        [SerializeField] private Color rendererColor = Color.white;
        [SerializeField] private bool rendererFlipX;
        [SerializeField] private bool rendererFlipY;
        [SerializeField] private SpriteDrawMode rendererDrawMode;
        [SerializeField] private Vector2 rendererSize = Vector2.one;

        internal override Material DefaultMaterial => spritesDefault ?? (spritesDefault = new Material(Shader.Find("Sprites/Default")) { name = "Sprites-Default" });

        public Sprite sprite
        {
            get
            {
                return rendererSprite;
            }
            set
            {
                rendererSprite = value;
                if (value != null && rendererDrawMode == SpriteDrawMode.Simple)
                {
                    var b = value.bounds;
                    rendererSize = new Vector2(b.size.x, b.size.y);
                }
            }
        }

        public Color color
        {
            get
            {
                return rendererColor;
            }
            set
            {
                rendererColor = value;
            }
        }

        public bool flipX
        {
            get
            {
                return rendererFlipX;
            }
            set
            {
                rendererFlipX = value;
            }
        }

        public Vector2 size
        {
            get
            {
                return rendererSize;
            }
            set
            {
                rendererSize = value;
            }
        }

        internal override Bounds LocalBoundsInternal
        {
            get
            {
                if (rendererSprite == null)
                {
                    return new Bounds(Vector3.zero, Vector3.zero);
                }
                if (rendererDrawMode != SpriteDrawMode.Simple)
                {
                    return new Bounds(Vector3.zero, new Vector3(rendererSize.x, rendererSize.y, 0f));
                }
                var b = rendererSprite.bounds;
                var c = b.center;
                if (rendererFlipX)
                {
                    c.x = -c.x;
                }
                if (rendererFlipY)
                {
                    c.y = -c.y;
                }
                return new Bounds(c, b.size);
            }
        }
    }
}
