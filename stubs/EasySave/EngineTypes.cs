// Unity engine stand-in: the mesh types that Easy Save 2 registers (plain stand-in).
namespace UnityEngine
{
    public partial struct BoneWeight
    {
        public int boneIndex0;
        public int boneIndex1;
        public int boneIndex2;
        public int boneIndex3;
        public float weight0;
        public float weight1;
        public float weight2;
        public float weight3;
    }

    public partial class Mesh : Object
    {
    }

    public partial class SkinnedMeshRenderer : Renderer
    {
    }
}
