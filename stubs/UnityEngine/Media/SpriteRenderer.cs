// Unity engine stand-in: SpriteRenderer (skeleton; its owner fills in the called members).
namespace UnityEngine
{
    public partial class SpriteRenderer : Renderer
    {
    }
}
