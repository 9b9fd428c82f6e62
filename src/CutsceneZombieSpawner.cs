/*
 * Spawns zombies that walk a randomly chosen waypoint path. Each spawn schedules the next one
 * after a random delay, so the chain runs until this component is destroyed or disabled.
 */
using DG.Tweening;
using System.Linq;
using UnityEngine;

public class CutsceneZombieSpawner : MonoBehaviour
{
    [SerializeField] float minDelay;
    [SerializeField] float maxDelay;
    [SerializeField] float minSpeed;
    [SerializeField] float maxSpeed;

    [SerializeField] float startingPositionVariance;

    [SerializeField] float destinationPositionVariance;

    [SerializeField] WaypointsStruct[] destinationStructs;
    [SerializeField] GameObject zombiePrefab;

    void Start()
    {
        SpawnAZombie();
    }

    void SpawnAZombie()
    {
        // The Unity null check stops the delayed chain once this object is destroyed.
        if(this == null || !isActiveAndEnabled)
        {
            return;
        }

        Vector3 spawnPosition = transform.position;
        spawnPosition.y += Random.Range(-startingPositionVariance, startingPositionVariance);

        GameObject zombieGO = Instantiate(zombiePrefab);
        zombieGO.transform.position = spawnPosition;

        Vector3 firstItemInTheArray = destinationStructs[0].DestinationTransform[0].position;

        firstItemInTheArray.y += Random.Range(-destinationPositionVariance, destinationPositionVariance);

        Vector3[] objDestinations = destinationStructs[Random.Range(0, destinationStructs.Length)].DestinationTransform.Select(t => t.position).ToArray();

        for (int i = 0; i < objDestinations.Length; i++)
        {
            // Each point is jittered on both axes, so zombies on the same path spread apart.
            objDestinations[i].y += Random.Range(-destinationPositionVariance, destinationPositionVariance);
            objDestinations[i].x += Random.Range(-destinationPositionVariance, destinationPositionVariance);
        }

        // Walk time is the distance to the jittered first waypoint of the first path, divided by a
        // random speed and multiplied by the point count: a distance of 10, a speed of 2 and 3
        // points give 15 seconds.
        float distance = Vector2.Distance(spawnPosition, firstItemInTheArray);

        distance /= Random.Range(minSpeed, maxSpeed);

        zombieGO.transform.DOPath(objDestinations, distance * objDestinations.Length);

        DOVirtual.DelayedCall(Random.Range(minDelay, maxDelay), SpawnAZombie);
    }
}
