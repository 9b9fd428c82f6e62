// Unity engine stand-in: Texture2D (skeleton; its owner fills in the called members).
namespace UnityEngine
{
    public partial class Texture2D : Texture
    {
    }
}
