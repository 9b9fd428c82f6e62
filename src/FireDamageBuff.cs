/*
 * While enabled, gives every StupidEnemy reported by the spawn observer a fire-damage buff of 2,
 * keyed by this component.
 */
using UnityEngine;

public class FireDamageBuff : MonoBehaviour
{
    private EnemySpawnObserver observer;
    void OnEnable()
    {
       observer = GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<EnemySpawnObserver>();
       observer.SpawnedDamagable += onSpawned;
    }

    private void onSpawned(IDamagable damagable)
    {
        if (damagable is StupidEnemy)
        {
            var stupidEnemy = damagable as StupidEnemy;
            if (stupidEnemy == null)
            {
                return;
            }
            // The buff goes to the first EntityBuffs found among the enemy's children.
            var buffs = stupidEnemy.GetComponentInChildren<EntityBuffs>();
            buffs.BuffAccounting.AddBuff(this, (int) BuffType.FireDamage, 2f);
        }
    }

    void OnDisable()
    {
         observer.SpawnedDamagable -= onSpawned;
    }
}
