// Unity engine stand-in: Camera (skeleton; its owner fills in the called members).
namespace UnityEngine
{
    public partial class Camera : Behaviour
    {
    }
}
