// Unity engine stand-in: Texture (skeleton; its owner fills in the called members).
namespace UnityEngine
{
    public partial class Texture : Object
    {
    }
}
