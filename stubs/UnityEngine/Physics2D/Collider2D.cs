// Unity engine stand-in: Collider2D (skeleton; its owner fills in the called members).
namespace UnityEngine
{
    public partial class Collider2D : Behaviour
    {
    }
}
