/*
 * On death, instantiates the nuke prefab and sets its SkipSound flag.
 */
using UnityEngine;

public class NukeZombie : TreasureZombie
{
    [SerializeField] private GameObject nukePrefab;
    protected override void OnDeath()
    {
        var nuke = Instantiate(nukePrefab).GetComponent<Nuke>();
        nuke.SkipSound = true;
    }
}
