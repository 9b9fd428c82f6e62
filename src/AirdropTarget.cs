/*
 * Spawns airdrop prefabs at the configured points in round-robin order and tracks the instances.
 * Whenever the survivor truck reports it has appeared on the map, every instance still alive is
 * destroyed.
 */
using System.Collections.Generic;
using UnityEngine;

public class AirdropTarget : MonoBehaviour {
    SurvivorTruck survivorTruck;
    [SerializeField] Transform[] SpawnPoints;

    int spawnIndex;

    List<GameObject> airdropInstances = new List<GameObject>();
    
    void Start() {
        survivorTruck = FindObjectOfType<SurvivorTruck>();
        survivorTruck.OnAppearedOnMap += CleanUp;
    }

    void OnDestroy() {
        if (survivorTruck != null) {
            survivorTruck.OnAppearedOnMap -= CleanUp;        
        }
    }

    public void SpawnAirdrop(GameObject prefab) {
        Transform t = SpawnPoints[spawnIndex];
        // The index wraps after the last point, so with three points spawns go 0, 1, 2, 0.
        spawnIndex++;
        if (spawnIndex >= SpawnPoints.Length) {
            spawnIndex = 0;
        }
        
        GameObject airdrop = Instantiate(prefab, t.transform.position, Quaternion.identity);
        airdropInstances.Add(airdrop);
    }

    void CleanUp(Vector3 pos) {
        foreach (GameObject airdropInstance in airdropInstances) {
            // Instances destroyed elsewhere compare equal to null in Unity and are skipped.
            if (airdropInstance != null) {
                Destroy(airdropInstance);
            }
        }
        
        // The list is emptied so destroyed entries are not kept between rounds.
        airdropInstances.Clear();
    }
}
