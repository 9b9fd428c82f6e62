/*
 * Run modifier that raises the level of each StupidEnemy reported by the EnemySpawnObserver while
 * the modifier is active.
 */
using UnityEngine;
using DG.Tweening;

public sealed class ZombieLevelIncrease : AbstractRunModifier
{
    [SerializeField]
    int levelIncrease;

    private EnemySpawnObserver spawnObserver;

    public override void ActivateModifier()
    {
        spawnObserver = GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<EnemySpawnObserver>();
        spawnObserver.SpawnedDamagable += modifiyEnemy;
    }

    void modifiyEnemy(IDamagable damagable)
    {
        var enemy = damagable as StupidEnemy;
        if(enemy == null)
        {
            return;
        }
        // Applied 0.25 s after the spawn, so an enemy spawned just before disabling still gets the
        // increase.
        DOVirtual.DelayedCall(0.25f, () => 
        {
            enemy.Level+= levelIncrease;
        });
    }

    public override void DisableModifier()
    {
        spawnObserver.SpawnedDamagable -= modifiyEnemy;
    }
}
