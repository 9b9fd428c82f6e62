using UnityEngine;

/// <summary>
/// Each time the enemy on this object is enabled, which includes every reuse from the pool, it is
/// put under the KillObserver's watch and announced to the EnemySpawnObserver.
/// </summary>
public class TriggerEnemySpawnEvent : MonoBehaviour
{
    private void OnEnable()
    {
        var damagable = GetComponent<IDamagable>();
        if (damagable == null)
            return;
        GameObjectSingleton<KillObserver>.Instance.Register(damagable);
        GameObjectSingleton<EnemySpawnObserver>.Instance.ReportSpawn(damagable);
    }
}
