/*
 * Spawns amount copies of a prefab at a given position and passes each new instance to
 * postProcessInstance for further setup.
 */
using UnityEngine;
using UnityEngine.Serialization;

public class AtPositionSpawner : MonoBehaviour
{
    [SerializeField][FormerlySerializedAs("groupHealPrefab")] private GameObject prefab;
    [SerializeField] private GOUnityEvent postProcessInstance;
    [SerializeField] private bool onlyOneActive;
    [SerializeField] private int amount = 1;

    public int Amount
    {
        get => amount;
        set => amount = value;
    }

    public GameObject Prefab
    {
        get => prefab;
        set => prefab = value;
    }

    private GameObject lastGO;

    public void SpawnAtPosition(Vector3 targetPosition)
    {
        for (int i = 0; i < amount; i++)
        {
            // This check runs inside the loop, so with onlyOneActive and amount 3 each new copy
            // destroys the one before it and only the last remains.
            if (onlyOneActive && lastGO != null)
            {
                Destroy(lastGO);
            }

            var instance = Instantiate(Prefab, targetPosition, Quaternion.identity);
            lastGO = instance;          
            postProcessInstance.Invoke(instance);
        }
    }
}
