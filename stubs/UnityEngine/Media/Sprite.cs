// Unity engine stand-in: Sprite, a rectangle with its pivot and pixels per unit; nothing is drawn (plain stand-in).
namespace UnityEngine
{
    public enum SpriteMeshType
    {
        FullRect = 0,
        Tight = 1
    }

    public partial class Sprite : Object
    {
        [SerializeField] private Rect spriteRect = new Rect(0f, 0f, 100f, 100f);
        [SerializeField] private Vector2 spritePivot = new Vector2(50f, 50f);
        [SerializeField] private float spritePixelsPerUnit = 100f;
        [SerializeField] private Vector4 spriteBorder;

        public Sprite()
        {
        }

        public Rect rect => spriteRect;

        public Vector2 pivot => spritePivot;

        public Vector4 border => spriteBorder;

        public Bounds bounds
        {
            get
            {
                var size = new Vector3(spriteRect.width / spritePixelsPerUnit, spriteRect.height / spritePixelsPerUnit, 0f);
                var center = new Vector3((spriteRect.width * 0.5f - spritePivot.x) / spritePixelsPerUnit, (spriteRect.height * 0.5f - spritePivot.y) / spritePixelsPerUnit, 0f);
                return new Bounds(center, size);
            }
        }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return Create(texture, rect, pivot, 100f);
        }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            return Create(texture, rect, pivot, pixelsPerUnit, 0u, SpriteMeshType.Tight, Vector4.zero);
        }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude)
        {
            return Create(texture, rect, pivot, pixelsPerUnit, extrude, SpriteMeshType.Tight, Vector4.zero);
        }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude, SpriteMeshType meshType)
        {
            return Create(texture, rect, pivot, pixelsPerUnit, extrude, meshType, Vector4.zero);
        }

        /// <summary>
        /// extrude and meshType are ignored here, unlike Unity, which uses them to build the
        /// sprite's mesh.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude, SpriteMeshType meshType, Vector4 border)
        {
            return new Sprite
            {
                spriteRect = rect,
                spritePivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height),
                spritePixelsPerUnit = pixelsPerUnit > 0f ? pixelsPerUnit : 100f,
                spriteBorder = border,
                name = texture != null ? texture.name : ""
            };
        }
    }
}
