/*
 * When the owner takes damage dealt by a StupidEnemy, a fixed 50% roll decides whether to strike
 * back. On success it requests one pooled lightning strike at the first enemy collider found
 * within range. The strike's damage is set from the owner's level.
 */
using System.Collections.Generic;
using UnityEngine;

public class ShootLightningWhenHit : MonoBehaviour
{
    private CharacterBehaviour myChar;

    [SerializeField]
    private float range;

    private static readonly List<Collider2D> overlapCache = new List<Collider2D>();

    [SerializeField]
    private GameObject LightningPrefab;

    private float Chance => 0.5f;

    [SerializeField]
    private LayerMask enemyMask;
    
    private ContactFilter2D contactFilter2D = new ContactFilter2D().NoFilter();

    private void Start()
    {
        contactFilter2D.SetLayerMask(enemyMask);
        myChar = GetComponentInParent<CharacterBehaviour>();
        myChar.ReceivedDamage += OnHit;
    }

    private void OnDestroy()
    {
        if (myChar != null)
        {
            myChar.ReceivedDamage -= OnHit;
        }
    }

    private void OnHit(IDamagable damagable, Damage damage)
    {
        // The roll happens before the dealer check, so it is drawn even for hits that are then
        // ignored.
        var roll = Random.Range(0f, 1f);

        // if not damage was dealt by enemy: abort..
        if (damage.dealer as StupidEnemy == null)
        {
            return;
        }

        // A roll of 0.5 still passes; 0.51 aborts.
        if (roll > Chance)
        {
            return;
        }

        var myPosition = myChar.transform.position;
        var amount = Physics2D.OverlapCircle(myPosition, range, contactFilter2D, overlapCache);

        // The loop returns after the first enemy, and the overlap list is not sorted by distance
        // here.
        for (var i = 0; i < amount; i++)
        {
            var col = overlapCache[i];
            if (!col.TryGetComponent<StupidEnemy>(out var stupidComponent))
            {
                continue;
            }

            // The pool's callback places the strike at the enemy collider's position.
            var lightning = GameObjectSingleton<DDPoolFactory>.Instance.Pool.RequestInstance(LightningPrefab.transform,
                (trans) => { trans.position = col.transform.position; }, true).GetComponentInChildren<LightningStrike>();
            // The damage is 25 per level plus 25, so level 2 gives 75.
            lightning.Damage = 25 * (1 + myChar.Character.Stats.Level);
            return;
        }
    }
}
