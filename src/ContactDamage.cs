/*
 * Deals one point of explosive damage to whatever enters this trigger if it carries a
 * DestroyableObject; other colliders are ignored.
 */
using UnityEngine;

public class ContactDamage : MonoBehaviour
{
    void OnTriggerEnter2D(Collider2D other)
    {
        var destroyable = other.GetComponent<DestroyableObject>();

        if (destroyable != null)
        {
            destroyable.DealDamage(new Damage() { damage = 1, damageType = DamageType.Explosive });
        }
    }
}
