// A* Pathfinding Project stand-in: VersionedMonoBehaviour, the base behaviour of the package's components (plain stand-in).
using UnityEngine;

namespace Pathfinding
{
    public abstract partial class VersionedMonoBehaviour : MonoBehaviour
    {
        protected virtual void Awake()
        {
        }
    }
}
