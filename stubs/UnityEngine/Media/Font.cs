// Unity engine stand-in: Font (skeleton; its owner fills in the called members).
namespace UnityEngine
{
    public partial class Font : Object
    {
    }
}
