using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// An object that blows up once: everything damagable within the radius takes explosive damage,
/// then the object is removed.
/// </summary>
public class Explodable : MonoBehaviour
{
    [SerializeField] protected int damage;
    [SerializeField] private LayerMask targetLayers;
    [SerializeField] private VariableSound explosionSound;
    [SerializeField] private GameObject explosionEffect;
    [SerializeField] private float destroyDelay = 0.5f;

    private static readonly List<Collider2D> overlapCache = new List<Collider2D>();
    private readonly HashSet<IDamagable> damagedTargets = new HashSet<IDamagable>();
    private bool exploded;

    public event Action OnExploded;

    protected virtual void OnEnable()
    {
        exploded = false;
    }

    public void Explode(float radius, int damage, IDamageDealer dealer, Damage damageOverride)
    {
        if (exploded)
            return;
        exploded = true;

        this.damage = damage;
        var myTrans = transform;
        var myPos = myTrans.position;

        var filter = new ContactFilter2D().NoFilter();
        if (targetLayers.value != 0)
            filter.SetLayerMask(targetLayers);
        Physics2D.OverlapCircle(myPos, radius, filter, overlapCache);
        // Copied, since the handlers may run physics queries of their own.
        var targets = new List<Collider2D>(overlapCache);

        if (explosionSound != null)
            GameObjectSingleton<SoundSpawner>.Instance.PlaySound(explosionSound, myPos);
        if (explosionEffect != null)
            Instantiate(explosionEffect, myPos, Quaternion.identity);

        targetHandling(damage, dealer, myPos, targets, targets.Count, damageOverride);

        OnExploded?.Invoke();

        destructionHandling(myTrans);
    }

    protected virtual void targetHandling(int damage, IDamageDealer damageDealer, Vector3 myPos, List<Collider2D> targets, int targetCount, Damage damageOveride = new Damage())
    {
        DealExplosionDamage(damage, damageDealer, myPos, targets, targetCount, damageOveride);
    }

    /// <summary>
    /// Each damagable is hit once, however many of its colliders are in range. A given override
    /// (one with a dealer or damage) keeps its values; only its direction is pointed at each target.
    /// </summary>
    protected void DealExplosionDamage(int damage, IDamageDealer damageDealer, Vector3 myPos, List<Collider2D> targets, int targetCount, Damage damageOveride = new Damage())
    {
        var useOverride = damageOveride.dealer != null || damageOveride.damage > 0f;
        damagedTargets.Clear();

        for (var i = 0; i < targetCount && i < targets.Count; i++)
        {
            var target = targets[i];
            if (target == null || target.gameObject == gameObject)
                continue;

            var damagable = target.GetComponentInParent<IDamagable>();
            if (damagable == null || damagable.IsCompletelyDamaged || !damagedTargets.Add(damagable))
                continue;

            var hit = useOverride
                ? damageOveride
                : new Damage
                {
                    damage = damage,
                    dealer = damageDealer,
                    damageType = DamageType.Explosive
                };
            hit.origin = myPos;
            hit.direction = (damagable.Position - myPos).normalized;

            damagable.DealDamage(hit);
        }

        damagedTargets.Clear();
    }

    protected virtual void destructionHandling(Transform myTrans)
    {
        Destroy(myTrans.gameObject, destroyDelay);
    }
}
