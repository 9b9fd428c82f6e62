/*
 * Deals damage of the configured type to every IDamagable in the area on each pulse.
 */
using UnityEngine;

public class ApplyDamageWhileActive : PulsingAreaOfEffect<IDamagable>, IDamageDealer
{
    [SerializeField]
    private float damagePerSecond = 50f;

    [SerializeField]
    private DamageType damageType;

    public float DamagePerSecond
    {
        get => damagePerSecond;
        set => damagePerSecond = value;
    }

    protected override void tick()
    {
        var targets = targetsInArea();
        // Scales per-second damage by the pulse length, so 50 per second with a 0.5 s interval
        // deals 25 per pulse.
        var damage = new Damage {damage = damagePerSecond * EffectInterval, dealer = this, damageType = damageType};

        foreach (var target in targets)
            target.DealDamage(damage);
    }
}
