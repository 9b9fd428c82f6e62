// Unity engine stand-in: Animator (skeleton; its owner fills in the called members).
namespace UnityEngine
{
    public partial class Animator : Behaviour
    {
    }
}
