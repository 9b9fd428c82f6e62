/*
 * Resolves the MeshSplatterManager lazily on each access: the serialized reference is used when
 * set, otherwise one found among this object's children, otherwise a new one added to this object.
 */
using SplatterSystem;
using UnityEngine;

public partial class MeshSplatterFactory : GameObjectSingleton<MeshSplatterFactory>
{
    protected override bool dontDestroyOnLoad => false;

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
