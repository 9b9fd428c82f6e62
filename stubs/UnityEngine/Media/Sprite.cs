// Unity engine stand-in: Sprite (skeleton; its owner fills in the called members).
namespace UnityEngine
{
    public partial class Sprite : Object
    {
    }
}
