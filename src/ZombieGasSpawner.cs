/*
 * Lobs a projectile at the nearest living survivor within range, and when it lands spawns a poison
 * cloud that damages for gasDuration. OnEnable starts the loop if spawnFrequency is non-zero. Each
 * round waits spawnFrequency, picks a target, tweens the projectile along an arc, waits out the
 * flight and schedules the next round. With spawnOnDeath set it also drops one cloud at its own
 * position when its IDamagable dies.
 */
using System.Collections;
using System.Linq;
using DG.Tweening;
using UnityEngine;

public sealed class ZombieGasSpawner : MonoBehaviour
{
    [SerializeField] private ApplyPoisonWhileActive gasCloudPrefab;
    [SerializeField] private float gasDuration;
    [SerializeField] private GameObject projectilePrefab;
    [SerializeField] private float range;
    [SerializeField] private float spawnFrequency;
    [SerializeField] private bool spawnOnDeath;
    [SerializeField] private float damagePerSecond = 50;
    [SerializeField] private float interval = 0.1f;
    [SerializeField] private float bulletTravelDurationFactor = 0.2f;
    
    private IDamageDealer damageDealer;
    private SurvivorManager survivorSpawner;
    private Transform trans;
    private IDamagable myDamagable;

    private void Awake()
    {
        survivorSpawner = GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<SurvivorManager>();

        if(spawnOnDeath)
        {
            myDamagable = GetComponent<IDamagable>();
            myDamagable.ReceivedDamage += ReceivedDamage;
        }
    }

    private void OnDestroy()
    {
        if(myDamagable != null)
        {
            myDamagable.ReceivedDamage -= ReceivedDamage;
        }
        
    }

    private void ReceivedDamage(IDamagable damagable, Damage damage)
    {
        // Unsubscribing after the first death hit limits this to one cloud.
        if(myDamagable.IsCompletelyDamaged && spawnOnDeath)
        {
            onProjectileArrived(transform.position);
            myDamagable.ReceivedDamage -= ReceivedDamage;
        }        
    }

    private void OnEnable()
    {
        damageDealer = GetComponent<IDamageDealer>();
        trans = transform;
        // A spawnFrequency of zero disables throwing.
        if (spawnFrequency != 0)
        {
            spawnGas();
        }
    }

    private void spawnGas()
    {
        StartCoroutine(delayedSpawnGas());
    }

    private IEnumerator delayedSpawnGas()
    {
        yield return new WaitForSeconds(spawnFrequency);
        var myPosition = transform.position;
        var target = survivorSpawner.AliveSurvivorsInTeam
            .OrderBy(s => Vector2.Distance(s.Position, myPosition)).FirstOrDefault();
        // Ending here stops the cycle: nothing starts another round until OnEnable runs again.
        if (target == null)
            yield break;
        
        var targetSpot = target.Position;
        var distance = Vector2.Distance(targetSpot, myPosition);
        if (distance > range)
            yield break;

        var projectile = Instantiate(projectilePrefab, myPosition, Quaternion.identity);
       
        // Flight time scales with distance: 10 units at 0.2 gives 2 seconds and a jump height of
        // 3.
        var bulletTravelTime = distance * bulletTravelDurationFactor;
        
        projectile.transform.DOJump(target.Position, distance * bulletTravelDurationFactor * 1.5f, 1, bulletTravelTime).SetEase(Ease.Linear).OnComplete(()=> onProjectileArrived(targetSpot, projectile));
        // Waiting out the flight makes each round last spawnFrequency plus flight time.
        yield return new WaitForSeconds(bulletTravelTime);
        spawnGas();
    }

    private void onProjectileArrived(Vector3 targetSpot, GameObject projectile = null)
    {
        // The cloud lands at the survivor's launch-time position; unparenting keeps it alive when
        // this object is destroyed.
        var instance = Instantiate(gasCloudPrefab, targetSpot, Quaternion.identity, trans);
        if (instance != null)
        {
            instance.transform.SetParent(null);
            instance.SetStats(damagePerSecond, interval, damageDealer);
            // The cloud prefab must carry DestroyAfterDuration.
            instance.GetComponent<DestroyAfterDuration>().DestroyAfterSeconds(gasDuration);
            if (projectile != null)
            {
                Destroy(projectile);
            }

        }
    }

}
