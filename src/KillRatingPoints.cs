/*
 * Counts destroyed enemies whose rarity is in raritiesToCount, as reported by the scene's
 * KillObserver. The count is stored under a per-asset stat key and turned into points by rounded
 * interval scaling.
 */
using System.Linq;
using UnityEngine;

[CreateAssetMenu(
     fileName = "KillRatingPoints",
     menuName = "ScriptableObjects/RunRating/KillRatingPoints",
     order = 9)]
public class KillRatingPoints : AbstractRunRatingPoints
{
    [SerializeField] private int ratingInterval;

    [SerializeField] private float pointsPerInterval;

    [SerializeField] private Rarity[] raritiesToCount;

    [SerializeField] private string persistencyId;

    private KillObserver killObserver;

    /// <summary>
    /// Float division keeps partial intervals: 7 kills, interval 5 and 10 points gives 1.4 * 10 =
    /// 14.
    /// </summary>
    public override int Value => Mathf.RoundToInt((float)Count / ratingInterval * pointsPerInterval);

    public override int Count => RunRatingStatsFactory.Instance.LoadStat(fullPersistencyId);

    private string fullPersistencyId => "kill_rating_" + persistencyId;

    public override void StartTracking()
    {
        killObserver = GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<KillObserver>();

        if (killObserver != null)
            killObserver.DestroyedDamagable += OnDestroyedDamagable;
    }

    private void OnDestroyedDamagable(IDamagable damagable, IDamageDealer dealer)
    {
        // Destroyed damagables that are not enemies are ignored.
        var enemy = damagable as IEnemy;
        if (enemy == null)
            return;
        if (raritiesToCount.Contains(enemy.TypeStats.Rarity))
        {
            RunRatingStatsFactory.Instance.SaveStat(fullPersistencyId, Count + 1);
        }
    }

    public override void StopTracking()
    {
        // ReferenceEquals compares only the reference and bypasses any overloaded equality, so
        // unsubscribing happens whenever an observer was stored.
        if (!ReferenceEquals(killObserver, null))
            killObserver.DestroyedDamagable -= OnDestroyedDamagable;
    }
}
