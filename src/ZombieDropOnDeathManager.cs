/*
 * Spawns drops where enemies die. While enabled it listens to the KillObserver's destroyed event
 * and keeps only enemy MonoBehaviours whose names are not excluded. It then makes one probability
 * roll and spawns quantity copies of the prefab, from the pool or by instantiation, scattered
 * around the death position.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

public class ZombieDropOnDeathManager : MonoBehaviour
{
    [SerializeField] private int quantity = 1;
    [SerializeField] private float dropChance;
    [SerializeField] private GameObject prefab;
    [SerializeField] private string probabilityString;
    [SerializeField] private bool usePooling;
    [SerializeField] private string[] excludeNames;

    public int Quantity
    {
        get { return quantity; }
        set { quantity = value; }
    }

    private KillObserver killObserver;

    private void OnEnable()
    {
        killObserver = GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<KillObserver>();
        killObserver.DestroyedDamagable += OnDestroyedDamagable;
    }

    private void OnDisable()
    {
        // ReferenceEquals skips Unity's overloaded null check, so it tests only whether OnEnable
        // ever assigned the observer.
        if (!ReferenceEquals(killObserver, null)) killObserver.DestroyedDamagable -= OnDestroyedDamagable;
    }

    private void OnDestroyedDamagable(IDamagable damagable, IDamageDealer dealer)
    {
        if (!(damagable is IEnemy))
        {
            return;
        }

        var monoBehaviour = damagable as MonoBehaviour;
        if (monoBehaviour == null)
        {
            return;
        }

        if (excludeNames != null && excludeNames.Length > 0)
        {
            // Strips the Instantiate suffix so "Runner(Clone)" matches the exclude entry "Runner";
            // matching is exact and case-sensitive.
            var name = monoBehaviour.gameObject.name.Replace("(Clone)", string.Empty).Trim();
            foreach (var exclude in excludeNames)
            {
                if (name.Equals(exclude))
                {
                    return;
                }
            }
        }

        // One roll covers the whole batch: either all quantity copies drop or none.
        if (!ForcedProbabilityRandom.RandomProbability(probabilityString, dropChance))
        {
            return;
        }

        // A quantity of zero or less spawns nothing.
        for (int i = 0; i < quantity; ++i)
        {
            GameObject toSpawn = usePooling ? GameObjectSingleton<DDPoolFactory>.Instance.Pool.RequestInstance(prefab.transform, null, true).gameObject : Instantiate(prefab);
            SpawnPrefabsInRadius.ExplodeObjectToRandomPosition(toSpawn, monoBehaviour.transform.position, 1f, false);
        }
    }
}
