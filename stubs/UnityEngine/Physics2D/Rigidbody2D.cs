// Unity engine stand-in: Rigidbody2D (skeleton; its owner fills in the called members).
namespace UnityEngine
{
    public partial class Rigidbody2D : Component
    {
    }
}
