/*
 * At each wave start, spawns a drone at the survivor truck, sets its damage to 1 plus the parent
 * character's level, and assigns that character as its movement override.
 */
using UnityEngine;

public class MiniDroneSpawner : MonoBehaviour
{
    private CharacterBehaviour myChar;
    private RAGameManager gameManager;
    [SerializeField] private GameObject dronePrefab;

    private void Start()
    {
        myChar = GetComponentInParent<CharacterBehaviour>();
        gameManager = RAGameManager.FindInstance();
        gameManager.WaveStarted += SpawnDrone;
    }

    private void OnDestroy()
    {
        if (gameManager != null)
        {
            gameManager.WaveStarted -= SpawnDrone;
        }
    }

    private void SpawnDrone(int wave)
    {
        SurvivorTruck truck = GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<SurvivorTruck>();
        GameObject drone = Instantiate(dronePrefab, truck.transform.position, Quaternion.identity);
        // Example: a level 4 character gives its drones 5 damage.
        drone.GetComponentInChildren<AutoDrone>().DamageAmount = 1 + myChar.Character.Stats.Level;
        drone.GetComponentInChildren<DroneMovement>().OverRideCharacter = myChar;
    }
}
