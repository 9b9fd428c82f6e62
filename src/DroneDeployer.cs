/*
 * While IsActive is set, spawns one drone near the survivor truck at the start of every wave. The
 * wave subscription is made in Start and removed in OnDestroy.
 */
using UnityEngine;
using Random = UnityEngine.Random;

public class DroneDeployer : MonoBehaviour
{
    [SerializeField]
    private GameObject dronePrefab;

    private RAGameManager manager;

    public bool IsActive { get; set; }

    void Start()
    {
        manager = RAGameManager.FindInstance();
        manager.WaveStarted += SpawnDrones;

    }

    private void OnDestroy()
    {
        if (manager != null)
            manager.WaveStarted -= SpawnDrones;
    }

    private void SpawnDrones(int waveNumber)
    {
        if (!IsActive)
        {
            return;
        }

        SurvivorTruck truck = GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<SurvivorTruck>();
        // The drone lands at a random point within 3 units of the truck in x and y, and z stays at
        // the truck's value.
        Instantiate(dronePrefab, truck.transform.position + (Vector3)Random.insideUnitCircle * 3, Quaternion.identity);
    }
}
