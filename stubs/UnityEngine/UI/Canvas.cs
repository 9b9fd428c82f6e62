// Unity engine stand-in: Canvas (skeleton; its owner fills in the called members).
namespace UnityEngine
{
    public partial class Canvas : Behaviour
    {
    }
}
