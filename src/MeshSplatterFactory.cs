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
