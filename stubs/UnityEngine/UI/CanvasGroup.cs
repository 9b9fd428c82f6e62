// Unity engine stand-in: CanvasGroup (skeleton; its owner fills in the called members).
namespace UnityEngine
{
    public partial class CanvasGroup : Behaviour
    {
    }
}
