// Unity engine stand-in: the mesh types that Easy Save 2 registers (plain stand-in).
namespace UnityEngine
{
    public partial struct BoneWeight
    {
    }

    public partial class Mesh : Object
    {
    }

    public partial class SkinnedMeshRenderer : Renderer
    {
    }
}
