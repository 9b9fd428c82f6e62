/*
 * Starts the sibling ProgressBasedZombieSpawner at the configured wave when this object starts.
 */
using UnityEngine;

public class CreditsStartSpawningOnStart : MonoBehaviour
{
   [SerializeField] private int wave = 5;
   void Start() {
        GetComponent<ProgressBasedZombieSpawner>().StartSpawning(wave);
    }

}
