/*
 * Deals poison damage to every CharacterBehaviour in the area on each pulse, using the stats
 * supplied through SetStats.
 */
using System.Collections.Generic;

public class ApplyPoisonWhileActive : PulsingAreaOfEffect<CharacterBehaviour>
{
    private readonly HashSet<CharacterBehaviour> infectedCharacters = new HashSet<CharacterBehaviour>();
    private float applicationInterval;
    private Damage myDamage;

    public void SetStats(float damagePerSecond, float interval, IDamageDealer damageDealer)
    {
        applicationInterval = interval;
        // The amount per hit is damagePerSecond times the given interval, not the area's pulse
        // length; for example, 10 per second at 0.5 gives 5.
        myDamage = new Damage
            {damage = damagePerSecond * applicationInterval, damageType = DamageType.Poison, dealer = damageDealer};
    }

    protected override void onEnableImpl()
    {
        infectedCharacters.Clear();
    }

    protected override void tick()
    {
        foreach (var t in targetsInArea())
            t.DealDamage(myDamage);
    }
}
