/*
 * Groups one factory room's roof, doors, lights and hidable machines so the room being played can
 * be switched on and the others off. Roof, doors and lights are found lazily among the children,
 * inactive ones included, when they are not assigned. Lootables are switched by enabling or
 * disabling every 2D collider under each hidable machine, which leaves the objects themselves in
 * place.
 */
using __RAScripts.__HelperScripts;
using UnityEngine;
using UnityEngine.Experimental.Rendering.Universal;

/// <summary>
/// A room tile of the final-wave factory: its roof, doors, lights and the machines the squad can
/// only use while this is the room being played.
/// </summary>
public class FactoryRoom : MonoBehaviour
{
    [SerializeField] private FactoryRoof roof;
    [SerializeField] private FactoryDoor[] doors = new FactoryDoor[0];
    [SerializeField] private Light2D[] lights = new Light2D[0];

    public FactoryRoof Roof
    {
        get
        {
            if (roof == null)
            {
                roof = GetComponentInChildren<FactoryRoof>(true);
            }
            return roof;
        }
    }

    public FactoryDoor[] Doors
    {
        get
        {
            // An empty serialized array also triggers the child search, and the result is kept for
            // later calls.
            if (doors == null || doors.Length == 0)
            {
                doors = GetComponentsInChildren<FactoryDoor>(true);
            }
            return doors;
        }
    }

    public void EnableLootables()
    {
        setLootables(true);
    }

    public void DisableLootables()
    {
        setLootables(false);
    }

    public void EnableLights()
    {
        setLights(true);
    }

    public void DisableLights()
    {
        setLights(false);
    }

    private void setLootables(bool enabled)
    {
        foreach (var machine in GetComponentsInChildren<IFactoryHidableMachine>(true))
        {
            // Colliders on inactive children are included, so they already have the right state
            // when they become active.
            foreach (var machineCollider in machine.gameObject.GetComponentsInChildren<Collider2D>(true))
            {
                machineCollider.enabled = enabled;
            }
        }
    }

    private void setLights(bool enabled)
    {
        if (lights == null || lights.Length == 0)
        {
            // Same lazy fill as Doors: an empty array is replaced once by the child lights.
            lights = GetComponentsInChildren<Light2D>(true);
        }
        foreach (var roomLight in lights)
        {
            if (roomLight != null)
            {
                roomLight.enabled = enabled;
            }
        }
    }
}
