/*
 * Swaps the prefab fired by the airstrike launcher, but only when the launcher still uses the
 * expected prefab. The launcher is found from the UsableManager's airstrike usable by searching
 * its parents, and an optional flag clears the launcher's plane.
 */
using UnityEngine;
using Assets.Scripts.Daily;

public class ReplaceAirstrikeDailyMod : AbstractDailyGameModifier
{
    [SerializeField] private string airstrikeUsableId = "preciseairstrike";
    
    [SerializeField] private GameObject airstrikeToReplace;
    [SerializeField] private GameObject newAirstrikePrefab;
    [SerializeField] private bool removePlane;

    public override void ActivateModifier()
    {
        var singletonLookup = GameObjectSingleton<SingletonLookup>.Instance;
        var usableManager = singletonLookup.InstanceOfType<UsableManager>();
        var usable = usableManager.AirstrikeUsable;
        
        var airstrikeLauncher = usable.GetComponentInParent<AirstrikeLauncher>();
        
        // A launcher already set to some other prefab is left untouched, so only the configured
        // original is replaced.
        if (airstrikeLauncher.AirstrikePrefab == airstrikeToReplace)
        {
            airstrikeLauncher.AirstrikePrefab = newAirstrikePrefab;

            if (removePlane)
            {
                airstrikeLauncher.Plane = null;
            }
        }
       
    }

    
    public override void DisableModifier()
    {
    }

    public override string Description
    {
        get
        {
            // If the new prefab has a SpawnPrefabsInRadius, its Amount fills the description's
            // placeholder; otherwise the localized text is returned unformatted.
            var spawner = newAirstrikePrefab.GetComponent<SpawnPrefabsInRadius>();
            if (spawner == null)
            {
                return Loca.Get(description);
            }

            return string.Format(Loca.Get(description), spawner.Amount);
        }
    }
}
