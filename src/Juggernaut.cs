/*
 * Repeatedly damages and knocks back enemies beside the parent character, on the side its sprite
 * is tilted toward. Start finds the sprite of the child MovementAnimation and limits the contact
 * filter to enemyMask. At most once per timeBetweenDamage, Update reads the sprite's z rotation
 * and fires a knockback from the left or right anchor.
 */
using System.Collections.Generic;
using UnityEngine;

public class Juggernaut : MonoBehaviour
{
    [SerializeField] private Transform leftPosition;
    [SerializeField] private Transform rightPosition;
    [SerializeField] private int baseDamage;
    [SerializeField] private int perLevelDamage;
    [SerializeField] private GameObject effectPrefab;
    [SerializeField] private float knockbackRadius;
    [SerializeField] private float timeBetweenDamage = 0.1f;
    [SerializeField] private LayerMask enemyMask;

    /// <summary>
    /// Example: base 10 and per-level 2 at level 3, with a melee buff of 0.5, give 16 * 1.5 = 24.
    /// </summary>
    private float Damage => (baseDamage + perLevelDamage * myChar.Character.Stats.Level) * (1 + myChar.BuffAccounting.ReadBuffSum(Buff_Types.MELEE_DAMAGE));

    private CharacterBehaviour myChar;
    private Transform spriteTransform;

    private float lastDamage;

    private ContactFilter2D contactFilter2D = new ContactFilter2D().NoFilter();
    private readonly List<Collider2D> overlapCache = new List<Collider2D>();

    private void Start()
    {
        myChar = GetComponentInParent<CharacterBehaviour>();
        spriteTransform = myChar.GetComponentInChildren<MovementAnimation>().GetComponent<SpriteRenderer>().transform;
        contactFilter2D.SetLayerMask(enemyMask);
    }

    private void Update()
    {
        if (Time.time < lastDamage + timeBetweenDamage)
        {
            return;
        }
        Vector3 angles = spriteTransform.eulerAngles;
        // Angles below 5 or above 355 fire nothing but still reset the timer below; exactly 180
        // takes the left branch.
        if (angles.z >= 5 && angles.z <= 180)
        {
            DoKnockback(leftPosition.position);
        }
        else if (angles.z >= 180 && angles.z <= 355)
        {
            DoKnockback(rightPosition.position);
        }
        lastDamage = Time.time;
    }

    private void DoKnockback(Vector2 origin)
    {
        // The knockback buff multiplies the melee-scaled damage; for example, 24 with a buff of
        // 0.25 gives 30.
        var damageBoost = 1 + myChar.BuffAccounting.ReadBuffSum(Buff_Types.KNOCKBACK_DAMAGE);
        var damage = new Damage
        {
            damage = Damage * damageBoost,
        };
        KnockbackOnImpact.DamageAndKnockback(origin, knockbackRadius, knockbackRadius, effectPrefab, contactFilter2D, overlapCache, damage);
    }
}
