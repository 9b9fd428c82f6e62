/*
 * While active, watches each newly spawned enemy and may deal it one bonus hit per spawn, sized
 * from its max health and remaining life. ActivateScissors subscribes to enemy spawns, each
 * spawned damagable is then listened to for damage, and DeactivateScissors or OnDestroy detach all
 * of these listeners. A qualifying hit must come from a CharacterBehaviour, be normal damage and
 * pass a chance roll against the standard or upgrade chance.
 */
using System.Collections.Generic;
using UnityEngine;

public class ScissorsItemLogic : MonoBehaviour
{
    [SerializeField]
    private BaseItemDefinition itemRef = default;

    [SerializeField]
    private float feedbackShowTime = default;

    [SerializeField]
    private float standardChance = default;

    [SerializeField]
    private float upgradeChance = default;

    private List<IDamagable> currentEnemies = new List<IDamagable>();
    /// <summary>
    /// Enemies hit by scissors since their last spawn; spawning again clears the entry so the
    /// object can trigger again.
    /// </summary>
    private readonly HashSet<IDamagable> scissoredEnemies = new HashSet<IDamagable>();

    private ItemFeedbackManager itemFeedbackManager;

    private bool useUpgrade;

    private EnemySpawnObserver enemySpawnObserver;

    private void OnDestroy()
    {
        DeactivateScissors();
    }

    public void ActivateScissors()
    {
        enemySpawnObserver = GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<EnemySpawnObserver>();
        enemySpawnObserver.SpawnedDamagable += OnEnemySpawned;
    }

    public void DeactivateScissors()
    {
        CleanUpListeners();

        if (enemySpawnObserver != null)
        {
            enemySpawnObserver.SpawnedDamagable -= OnEnemySpawned;
        }
    }

    private void CleanUpListeners()
    {
        foreach (var enemy in currentEnemies)
        {
            if (enemy != null)
            {
                enemy.ReceivedDamage -= OnDamageRecieved;
            }
        }

        currentEnemies.Clear();
    }

    private void OnEnemySpawned(IDamagable damagable)
    {
        scissoredEnemies.Remove(damagable);
        // Removing before adding keeps one subscription when the same object spawns again.
        damagable.ReceivedDamage -= OnDamageRecieved;
        damagable.ReceivedDamage += OnDamageRecieved;
        currentEnemies.Add(damagable);
    }

    private void OnDamageRecieved(IDamagable damagable, Damage damage)
    {
        // A fully damaged enemy stops being listened to, but this hit is still evaluated below.
        if (damagable.IsCompletelyDamaged)
        {
            damagable.ReceivedDamage -= OnDamageRecieved;
        }

        if (scissoredEnemies.Contains(damagable))
        {
            return;
        }

        // The bonus hit has no dealer, so when DealDamage below raises ReceivedDamage again, this
        // check ends the nested call before the enemy is marked.
        if (damage.dealer == null)
        {
            return;
        }

        if (!(damage.dealer is CharacterBehaviour))
        {
            return;
        }

        if (damage.damageType != DamageType.normal)
        {
            return;
        }

        float chance = useUpgrade ? upgradeChance : standardChance;

        // Random.value lies in 0..1, so a chance of 0.25 passes about a quarter of the time and 1
        // always passes.
        if (UnityEngine.Random.value > chance)
        {
            return;
        }

        Damage feedbackDamage = damage;
        // Get rid of the damage source
        feedbackDamage.dealer = null;
        feedbackDamage.isCrit = false;

        var enemy = damagable as IEnemy;

        if (enemy == null)
        {
            return;
        }

        // E.g. MaxHealth 200 and RemainingLifePercentage 0.3 give round(30) = 30; results of 0.5
        // or less deal nothing.
        float finalDamage = Mathf.Round(enemy.TypeStats.MaxHealth * enemy.RemainingLifePercentage * 0.5f);

        if (finalDamage <= 0.5f)
        {
            return;
        }

        feedbackDamage.damage = finalDamage;

        Transform enemyTransform = (enemy as MonoBehaviour).transform;

        if (itemFeedbackManager == null)
        {
            itemFeedbackManager = GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<ItemFeedbackManager>();
        }

        if (itemFeedbackManager != null)
        {
            CapsuleCollider2D collider = enemyTransform.GetComponent<CapsuleCollider2D>();
            // Only enemies with a CapsuleCollider2D get the icon, placed at the collider's offset
            // from the enemy; the damage is dealt either way.
            if (collider != null)
            {
                itemFeedbackManager.PlaceWorldFeedback(itemRef.Icon, feedbackShowTime, enemyTransform.position + (Vector3) collider.offset, null);
            }
        }

        damagable.DealDamage(feedbackDamage);
        scissoredEnemies.Add(damagable);
    }

    public void ActivateScissorsUpgrade()
    {
        useUpgrade = true;
    }

    public void DeactivateScissorsUpgrade()
    {
        useUpgrade = false;
    }
}
