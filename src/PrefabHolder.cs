/*
 * Scene-wide holder of part prefabs, reached through the static Instance set in Awake.
 */
using UnityEngine;


public class PrefabHolder : MonoBehaviour
{
    [SerializeField] private GameObject[] partItems;

    public static PrefabHolder Instance { get; private set; }

    private void Awake()
    {
        // Singleton-Pattern für einfachen Zugriff
        if (Instance != null && Instance != this)
        {
            // Removes only this duplicate component, not its GameObject.
            Destroy(this);
        }
        else
        {
            Instance = this;
        }
    }

    public GameObject GetPartItem()
    {
        // The int overload of Random.Range excludes the upper bound, giving an index from 0 to
        // Length - 1.
        return partItems[Random.Range(0,partItems.Length)];
    }

    public GameObject[] GetPartItems()
    {
        return partItems;
    }
    
}
