// Unity engine stand-in: Material (skeleton; its owner fills in the called members).
namespace UnityEngine
{
    public partial class Material : Object
    {
    }
}
