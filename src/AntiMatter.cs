/*
 * Runs a pulsing area effect that damages and pulls nearby enemies, then explodes once after a set
 * delay. Setup must be called first: it stores the dealer, derives both the per-tick damage and
 * the explosion damage from one value, starts the fade tween and schedules Explode. Each tick
 * damages targets inside damageRadius. Enemies not already tracked are tweened toward the center
 * and hold a buff from this source for a quarter second. debuffedUnits and debuffTweens are shared
 * by tick, the delayed callbacks and OnDestroy.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class AntiMatter : PulsingAreaOfEffect<IDamagable>
{
    [SerializeField] private GameObject antiMatterExplosion;
    [SerializeField] private float damageRadius;
    [SerializeField] private _2dxFX_DesintegrationFX effect;
    [SerializeField] private float duration;
    [SerializeField] private float explosionRadius;


    /// <summary>
    /// Setup overwrites this; the initial 50 only applies if tick runs before Setup.
    /// </summary>
    private float damagePerSecond = 50;
    private int explosionDamage;
    [SerializeField] private float pullForce = 1f;
    private IDamageDealer myDealer;

    /// <summary>
    /// Units currently pulled and buffed; an entry blocks another pull on that unit until its
    /// quarter-second callback removes it.
    /// </summary>
    private readonly HashSet<EntityBuffs> debuffedUnits = new HashSet<EntityBuffs>();

    private readonly HashSet<Tween> debuffTweens = new HashSet<Tween>();

    public void Setup(IDamageDealer dealer, float damage)
    {
        myDealer = dealer;
        explosionDamage = (int)damage;
        // With damage 100, the explosion deals 100 and each tick deals 2. The int cast truncates,
        // so 99.9 explodes for 99.
        damagePerSecond = damage / 50;

        // Clearing gives each Setup empty bookkeeping, so a pooled instance carries no units or
        // tweens from an earlier use.
        debuffedUnits.Clear();
        debuffTweens.Clear();

        // Animates the effect's Desintegration value from its current value to 0 over 1.25
        // seconds.
        DOTween.To(
              () => effect.Desintegration,
              (x) => effect.Desintegration = x,
              0.0f,
              1.25f
        );

        // Explode runs once, duration seconds after Setup, and destroys this object.
        DOVirtual.DelayedCall(duration, Explode);
    }

    private void Explode()
    {
        Instantiate(antiMatterExplosion, transform.position, Quaternion.identity).GetComponent<Explodable>()
            .Explode(explosionRadius, explosionDamage, myDealer, new Damage());
        Destroy(this.gameObject);
    }

    /// <summary>
    /// Killing pending callbacks keeps them from acting for a destroyed source, and any unit still
    /// tracked loses the buff this object added.
    /// </summary>
    private void OnDestroy()
    {
        foreach (var tween in debuffTweens)
        {
            tween?.Kill();
        }

        foreach (var unit in debuffedUnits)
        {
            if (unit != null)
            {
                unit.BuffAccounting.RemoveBuff(this, 1);
            }
        }
    }

    protected override void tick()
    {
        // Drops entries that compare equal to null before this tick adds new ones.
        debuffTweens.RemoveWhere(t => t == null);
        var targets = targetsInArea();
        var pos = transform.position;
        
        foreach (var target in targets)
        {
            var distance = target.Position - pos;
            // Compares squared lengths to avoid a square root. With damageRadius 2, a target 1.5
            // away is hit (2.25 < 4), while one 2.5 away is not (6.25).
            if (distance.sqrMagnitude < (damageRadius * damageRadius))
            {
                target.DealDamage(new Damage()
                {
                    damage = damagePerSecond,
                    dealer = myDealer,
                    damageType = DamageType.Normal
                });
            }

            if (target is StupidEnemy enemy)
            {
                enemy.TryGetComponent(out EntityBuffs buffsInformation);

                if (!debuffedUnits.Contains(buffsInformation))
                {
                    var transform = enemy.transform;
                    // Subtracting the normalized offset moves the enemy pullForce units toward the
                    // center; with pullForce 1, an enemy at (3,0) from the center ends at (2,0).
                    var pull = transform.position - distance.normalized * pullForce;
                    pull = PathfindingHelper.ClosestPosition(pull);
                    transform.DOMove(pull, 0.25f).SetEase(Ease.Linear);
                    buffsInformation?.BuffAccounting.AddBuff(this, 1, 0);
                    debuffedUnits.Add(buffsInformation);

                    // After the same quarter second as the move tween, the buff is removed and the
                    // unit becomes eligible for another pull.
                    var buffTween = DOVirtual.DelayedCall(0.25f, () =>
                    {
                        if (buffsInformation != null)
                        {
                            buffsInformation.BuffAccounting.RemoveBuff(this, 1);
                            debuffedUnits.Remove(buffsInformation);
                        }
                    });
                    debuffTweens.Add(buffTween);
                }
            }
        }
    }
}
