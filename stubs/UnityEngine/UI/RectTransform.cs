// Unity engine stand-in: RectTransform (skeleton; its owner fills in the called members).
namespace UnityEngine
{
    public partial class RectTransform : Transform
    {
    }
}
