/*
 * Damages StupidEnemy targets that touch this trigger and pushes them away from the parent
 * character unless they are attacking. Entering the trigger always hits. Staying inside hits again
 * at most every half second, and one timer is shared across all colliders.
 */
using UnityEngine;

public class KnockbackOnContact : MonoBehaviour
{
    [SerializeField] private float knockbackForce;
    [SerializeField] private int baseDamage;
    [SerializeField] private int perLevelDamage;

    private CharacterBehaviour myChar;

    private float lastDamage;

    /// <summary>
    /// Example: base 5 and per-level 3 at level 2 give 11; no buffs are applied.
    /// </summary>
    public float Damage => baseDamage + perLevelDamage * myChar.Character.Stats.Level;

    private void Start()
    {
        myChar = GetComponentInParent<CharacterBehaviour>();
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        OnCollision(collision);
    }

    private void OnCollision(Collider2D collision)
    {
        var enemy = collision.GetComponentInChildren<StupidEnemy>();
        if (enemy != null)
        {
            if (!enemy.IsAttacking)
            {
                EnemyPushEffect.PushTransformFromOrigin(enemy.transform, myChar.transform.position, knockbackForce, 0.25f);
            }
            // Knockback immunity is forced on only while DealDamage runs and is then restored, so
            // the damage call sees the enemy as immune.
            var wasKnockbackImmune = enemy.KnockbackImmune;
            enemy.KnockbackImmune = true;
            enemy.DealDamage(new Damage()
            {
                damage = Damage,
                origin = collision.transform.position,
                damageType = DamageType.Unblockable,
                dealer = myChar,
            });
            enemy.KnockbackImmune = wasKnockbackImmune;
        }
    }

    public void OnTriggerStay2D(Collider2D collision)
    {
        // OnTriggerEnter2D leaves lastDamage unchanged, so an enemy that has just entered can be
        // hit again by this check within the same half second.
        if (Time.time >= lastDamage + 0.5f)
        {
            OnCollision(collision);
            lastDamage = Time.time;
        }
    }
}
