// Unity engine stand-in: Shader (skeleton; its owner fills in the called members).
namespace UnityEngine
{
    public partial class Shader : Object
    {
    }
}
