/*
 * An explodable that adds a MovementSpeed buff with amount 0 to each hit target that has
 * EntityBuffs, and attaches a freeze effect to it for duration. It deals explosion damage only
 * when damage is positive. Destruction waits duration seconds, then removes every buff it added
 * and destroys the bomb.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FreezeBomb : Explodable
{
    [SerializeField] private float duration;
    [SerializeField] private GameObject freezeEffect;

    private readonly List<IBuffAccounting> freezedEnemies = new List<IBuffAccounting>();

    protected override void destructionHandling(Transform myTrans)
    {
        // Destruction is deferred instead of immediate, so the bomb still exists to remove its
        // buffs when the freeze ends.
        StartCoroutine(delayedDestroy());
    }

    protected override void targetHandling(int a, IDamageDealer damageDealer, Vector3 myPos, List<Collider2D> targets, int targetCount, Damage damageOveride = new Damage())
    {
        // Only the first targetCount entries of targets are valid hits.
        for (var i = 0; i < targetCount; i++)
        {
            if (!targets[i].TryGetComponent<EntityBuffs>(out var eb))
            {
                continue;
            }

            var ba = eb.BuffAccounting;
            ba.AddBuff(this, (int)BuffType.MovementSpeed, 0);
            // Unity destroys the effect instance after duration, at about the same time the buff
            // is removed.
            Destroy(Instantiate(freezeEffect, eb.transform), duration);
            freezedEnemies.Add(ba);
        }

        // A damage of zero gives a freeze with no damage.
        if (damage > 0)
        {
            DealExplosionDamage(damage, damageDealer, myPos, targets, targetCount);
        }
    }

    private IEnumerator delayedDestroy()
    {
        yield return new WaitForSeconds(duration);
        foreach (var buff in freezedEnemies)
        {
            buff.RemoveBuff(this, (int)BuffType.MovementSpeed);
        }

        Destroy(gameObject);
    }
}
