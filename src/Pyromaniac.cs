/*
 * On each pulse of the inherited area effect, while a wave is running, deals fire damage of ten
 * times the owner's level to one random enemy in the area. A level-0 owner therefore deals zero.
 */
using System.Collections.Generic;

public class Pyromaniac: PulsingAreaOfEffect<StupidEnemy>
{
    private CharacterBehaviour myChar;
    RAGameManager manager;

    protected override void onEnableImpl()
    {
        manager = RAGameManager.FindInstance();
        myChar = GetComponentInParent<CharacterBehaviour>();
    }

    protected override void tick()
    {
        if (!manager.WaveInfo.IsWaveRunning)
        {
            return;
        }
        List<StupidEnemy> targets = targetsInArea();

        int targetCount = targets.Count;
        if (targetCount <= 0)
        {
            return;
        }
        
        // The integer overload of Random.Range excludes targetCount, so the index is always in
        // range.
        var target = targets[UnityEngine.Random.Range(0, targetCount)];
        var damage = myChar.Character.Stats.Level * 10;
        
        if (target != null)
        {
            target.DealDamage(new Damage(){damage = damage, damageType = DamageType.Fire, dealer = myChar});
        }
    }
}
