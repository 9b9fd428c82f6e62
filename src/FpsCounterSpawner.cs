/*
 * Removes its own GameObject as soon as it wakes.
 */
using UnityEngine;

public class FpsCounterSpawner : MonoBehaviour {

	[SerializeField]private GameObject prefab;

	void Awake(){
		Destroy (gameObject);
	}

}
