/*
 * On Start, finds the AirstrikeLauncher above the UsableManager's airstrike usable and swaps in
 * newAirstrikePrefab, also clearing its Plane when removePlane is set.
 */
using UnityEngine;

public class ReplaceAirstrike : MonoBehaviour
{
    [SerializeField] private string airstrikeUsableId = "preciseairstrike";
    [SerializeField] private GameObject newAirstrikePrefab;
    [SerializeField] private bool removePlane = false;
    
    private void Start()
    {
        // The usable is cast to Component so GetComponentInParent can walk up from its GameObject.
        var airstrikeLauncher = ((Component) GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<UsableManager>().AirstrikeUsable)
            .GetComponentInParent<AirstrikeLauncher>();
        airstrikeLauncher.AirstrikePrefab = newAirstrikePrefab;
        if (removePlane)
        {
            airstrikeLauncher.Plane = null;
        }
    }
}
