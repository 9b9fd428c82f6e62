/*
 * Timed area damage. Enabling the object starts a coroutine that waits, plays the optional sound
 * and hits each damagable found within the radius on the target layers once. It then waits out its
 * lifetime and returns its root to the pool or destroys it. The overlap buffer is static and
 * shared by all strikes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A lightning bolt: shortly after it appears it damages every damagable within the radius, then it
/// goes back to the pool (or is destroyed).
/// </summary>
public class LightningStrike : MonoBehaviour, IDamageDealer
{
    private static readonly List<Collider2D> overlapCache = new List<Collider2D>();

    [SerializeField] private float damage = 25f;
    [SerializeField] private float radius = 1f;
    [SerializeField] private float strikeDelay = 0.1f;
    [SerializeField] private float lifeTime = 1f;
    [SerializeField] private LayerMask targetLayer;
    [SerializeField] private VariableSound strikeSound;
    [SerializeField] private bool returnToPool = true;
    [SerializeField] private Transform rootToRemove;

    /// <summary>
    /// The filter starts unfiltered and gets its layer mask on every enable, so a pooled strike
    /// picks up the current targetLayer when reused.
    /// </summary>
    private ContactFilter2D contactFilter2D = new ContactFilter2D().NoFilter();

    public float Damage
    {
        get => damage;
        set => damage = value;
    }

    private void OnEnable()
    {
        contactFilter2D.SetLayerMask(targetLayer);
        StartCoroutine(strike());
    }

    private IEnumerator strike()
    {
        // Waits so the spawner can set the damage after activation.
        yield return new WaitForSeconds(strikeDelay);

        // Position is read once, so sound, overlap and damage direction all use the same point.
        var position = transform.position;
        if (strikeSound != null)
        {
            GameObjectSingleton<SoundSpawner>.Instance.PlaySound(strikeSound, position);
        }

        int count = Physics2D.OverlapCircle(position, radius, contactFilter2D, overlapCache);
        // Several colliders of one target resolve to the same IDamagable; the set makes each
        // target take the hit only once.
        var hit = new HashSet<IDamagable>();
        for (int i = 0; i < count; i++)
        {
            var damagable = overlapCache[i].GetComponentInParent<IDamagable>();
            if (damagable == null || !hit.Add(damagable))
            {
                continue;
            }

            // Direction runs from the strike centre to the target, and the damage value is read
            // now, after the delay.
            damagable.DealDamage(new Damage
            {
                damage = damage,
                dealer = this,
                origin = position,
                direction = damagable.Position - position,
                damageType = DamageType.Lightning
            });
        }

        yield return new WaitForSeconds(lifeTime);

        // rootToRemove lets a child strike return or destroy its whole parent object.
        var root = rootToRemove != null ? rootToRemove : transform;
        if (returnToPool)
        {
            GameObjectSingleton<DDPoolFactory>.Instance.Pool.ReturnInstance(root);
        }
        else
        {
            Destroy(root.gameObject);
        }
    }
}
