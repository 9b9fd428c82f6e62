/*
 * When the object starts, this effect plays a sound once and pushes enemies away from its
 * position. Each enemy within range takes damage and is tweened outward by pushForce to a point
 * adjusted by PathfindingHelper. It takes the same damage again when the tween ends. If it has
 * EntityBuffs, it also gets a 0.5 speed-factor buff for one second.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using Utility;

public class PushbackEffect : MonoBehaviour
{
    [SerializeField]
    private float range;
    private static readonly List<Collider2D> overlapCache = new List<Collider2D>();

    [SerializeField]
    private LayerMask mask;

    [SerializeField]
    private float pushForce;
    [SerializeField]
    private float damage;

    private ContactFilter2D contactFilter2D = new ContactFilter2D().NoFilter();

    [SerializeField]
    private VariableSound sound;

    private void Start()
    {
        contactFilter2D.SetLayerMask(mask);
        Pushback();
    }

    private void Pushback()
    {
        var myPosition = transform.position;
        GameObjectSingleton<SoundSpawner>.Instance.PlaySound(sound, myPosition, 1f);
        var count = Physics2D.OverlapCircle(myPosition, range, contactFilter2D, overlapCache);
        for (var i = 0; i < count; i++)
        {
            var col = overlapCache[i];
            if (!col.TryGetComponent<StupidEnemy>(out var sEnemy))
            {
                continue;
            }

            var enemyTransform = col.transform;
            var enemyPos = enemyTransform.position;
            // The direction runs from the effect to the enemy: an effect at (0,0), an enemy at
            // (2,0) and a pushForce of 3 give a target of (5,0) before adjustment. An enemy
            // exactly at the centre has a zero direction and is not moved.
            var diff = enemyPos - myPosition;
            var target = enemyPos + diff.normalized * pushForce;
            target = PathfindingHelper.ClosestPosition(target);
            sEnemy.DealDamage(new Damage() {damage = damage});
            enemyTransform.DOMove(target, 0.66f, false)
                .OnComplete(() =>
                {
                    sEnemy.DealDamage(new Damage() {damage = damage});
                });
            if (col.TryGetComponent<EntityBuffs>(out var enemyBuffs))
            {
                enemyBuffs.BuffAccounting.AddBuff(this, BuffType.SpeedFactor, 0.5f);
                // The buff is keyed by this component, so the delayed removal clears only this
                // effect's slow; the final true makes the delay ignore Unity's time scale.
                DOVirtual.DelayedCall(1f, () =>
                {
                    enemyBuffs.BuffAccounting.RemoveBuff(this, BuffType.SpeedFactor);
                }, true);
            }
        }
    }
}
