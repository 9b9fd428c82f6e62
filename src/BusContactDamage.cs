/*
 * Deals 1 damage to each WanderingZombie whose 2D collider enters this object's trigger; other
 * colliders are ignored.
 */
using UnityEngine;

public class BusContactDamage : MonoBehaviour {

    void OnTriggerEnter2D(Collider2D other) {
        var wanderingZombie = other.GetComponent<WanderingZombie>();
        if (wanderingZombie != null) {
            wanderingZombie.DealDamage(new Damage {damage = 1});
        }
    }

}
