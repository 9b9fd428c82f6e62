// Splatter System stand-in: the scene object that hands out the mesh splatter manager, found by GameObjectSingleton (plain stand-in).
using SplatterSystem;
using UnityEngine;

public partial class MeshSplatterFactory : MonoBehaviour
{
    [SerializeField] private MeshSplatterManager meshSplatterManager;

    public MeshSplatterManager MeshSplatterManager
    {
        get
        {
            if (meshSplatterManager == null)
            {
                meshSplatterManager = GetComponentInChildren<MeshSplatterManager>();
            }
            if (meshSplatterManager == null)
            {
                meshSplatterManager = gameObject.AddComponent<MeshSplatterManager>();
            }
            return meshSplatterManager;
        }
    }
}
