/*
 * After an optional fall delay, plays the explosion sound and a camera shake at the bomb's
 * position. It then either hands the blast to an Explodable on the same object, or damages each
 * damagable in a circle exactly once. In the second case it schedules its own destruction.
 */
using System.Collections;
using System.Collections.Generic;
using Com.LuisPedroFonseca.ProCamera2D;
using UnityEngine;

/// <summary>
/// One bomb of an airstrike: explodes after its fall time and damages every damagable within the
/// radius, then removes itself.
/// </summary>
public class Airstrike : MonoBehaviour, IDamageDealer
{
    /// <summary>
    /// Shared by every bomb, so each overlap query refills one list instead of allocating a new
    /// one. Only the first entries, up to the count the query returns, belong to the current blast.
    /// </summary>
    private static readonly List<Collider2D> overlapCache = new List<Collider2D>();

    [SerializeField] private int damage = 50;
    [SerializeField] private float radius = 2f;
    [SerializeField] private float fallTime = 0.3f;
    [SerializeField] private float lifeTime = 3f;
    [SerializeField] private LayerMask targetLayer;
    [SerializeField] private VariableSound explosionSound;
    [SerializeField] private string shakePreset = "SmallExplosion";

    /// <summary>
    /// Starts with no filtering; Start narrows it to targetLayer. Until Start runs, the filter
    /// accepts every layer.
    /// </summary>
    private ContactFilter2D contactFilter2D = new ContactFilter2D().NoFilter();

    public int Damage
    {
        get => damage;
        set => damage = value;
    }

    private void Start()
    {
        contactFilter2D.SetLayerMask(targetLayer);
        StartCoroutine(explode());
    }

    private IEnumerator explode()
    {
        if (fallTime > 0f)
        {
            yield return new WaitForSeconds(fallTime);
        }

        // Read after the wait, so a bomb that moved while falling explodes where it is now.
        var position = transform.position;

        if (explosionSound != null)
        {
            GameObjectSingleton<SoundSpawner>.Instance.PlaySound(explosionSound, position);
        }

        var shake = GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<ProCamera2DShake>();
        if (shake != null && !string.IsNullOrEmpty(shakePreset))
        {
            shake.Shake(shakePreset);
        }

        // A bomb that is an explodable (the freeze bomb) explodes its own way, and removes itself.
        if (TryGetComponent(out Explodable explodable))
        {
            explodable.Explode(radius, damage, this, default);
            yield break;
        }

        // The returned count bounds the loop, because the cache can still hold stale entries from
        // an earlier, larger query.
        int count = Physics2D.OverlapCircle(position, radius, contactFilter2D, overlapCache);
        // Created per blast so that de-duplication covers only this explosion.
        var hit = new HashSet<IDamagable>();
        for (int i = 0; i < count; i++)
        {
            var damagable = overlapCache[i].GetComponentInParent<IDamagable>();
            // A target with several colliders is hit once.
            if (damagable == null || !hit.Add(damagable))
            {
                continue;
            }

            // Not normalized: the vector runs from the blast centre to the target, and its length
            // is their distance.
            var direction = damagable.Position - position;
            damagable.DealDamage(new Damage
            {
                damage = damage,
                dealer = this,
                origin = position,
                direction = direction,
                damageType = DamageType.Explosive
            });
        }

        // The Explodable branch returned earlier, so only the plain blast reaches this delayed
        // destroy.
        Destroy(gameObject, lifeTime);
    }
}
