using UnityEngine;

public class ContactDamage : MonoBehaviour
{
    void OnTriggerEnter2D(Collider2D other)
    {
        var obj = other.GetComponent<DestroyableObject>();

        if (obj != null)
        {
            // Every trigger contact deals one point of explosive damage.
            obj.DealDamage(new Damage() { damage = 1, damageType = DamageType.Explosive });
        }
    }
}
