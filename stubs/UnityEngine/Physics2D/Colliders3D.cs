// Unity engine stand-in: the 3D collider types, named only (typeof) by the save library's set-up (plain stand-in).
namespace UnityEngine
{
    public partial class Collider : Component
    {
    }

    public partial class BoxCollider : Collider
    {
    }

    public partial class SphereCollider : Collider
    {
    }

    public partial class CapsuleCollider : Collider
    {
    }

    public partial class MeshCollider : Collider
    {
    }
}
