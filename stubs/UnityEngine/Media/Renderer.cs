// Unity engine stand-in: Renderer (skeleton; its owner fills in the called members).
namespace UnityEngine
{
    public partial class Renderer : Component
    {
    }
}
