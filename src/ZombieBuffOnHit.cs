/*
 * Builds a mod that, each time the wielding character damages a StupidEnemy, adds a configured
 * buff to that enemy and removes it after a set duration. The factory reads the "amount" and
 * "duration" inputs and the serialized buff type. Apply subscribes to the KillObserver's damage
 * event and Detach unsubscribes, while removals already scheduled still run after Detach.
 */
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Rendering;


public class ZombieBuffOnHitFactory : AbstractWeaponModFactory
{
    private const string amount = "amount";
    private const string duration = "duration";

    [SerializeField] private BuffType buff;

    public BuffType Buff => buff;

    public override string[] RequiredModParameters()
    {
        return new[] { amount, duration };
    }

    public override IWeaponMod CreateInstance(WeaponModInput[] input)
    {
        return new ZombieDebuffOnHit(buff, findAmountInput(input), findDurationInput(input));
    }

    private static float findAmountInput(WeaponModInput[] input)
    {
        return input.First(i => i.name == amount).value;
    }

    private static float findDurationInput(WeaponModInput[] input)
    {
        return input.First(i => i.name == duration).value;
    }

    public override bool CanBeUsedMultipleTimes()
    {
        if (IsEffectMod) return false;
        return true;
    }
};

public class ZombieDebuffOnHit : IWeaponMod
{
    private readonly float value;
    private readonly float duration;
    private readonly BuffType buff;
    private KillObserver killObserver;
    private WeaponInstance weaponInstance;

    public ZombieDebuffOnHit(BuffType buffType, float value, float duration)
    {
        buff = buffType;
        this.value = value;
        this.duration = duration;
    }

    public void Apply(WeaponInstance weapon)
    {
        weaponInstance = weapon;
        killObserver = GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<KillObserver>();
        killObserver.DamagedDamagable += checkBulletHit;
        
    }

    private void checkBulletHit(IDamagable damagable, Damage damage)
    {
        var zombie = damagable as StupidEnemy;
        // The as-cast gives null for anything that is not a StupidEnemy, which filters out other
        // targets.
        if (damage.dealer == weaponInstance.Character && zombie != null)
        {
            var enemy = zombie;
            enemy.BuffAccounting.AddBuff(this, (int) buff, value);
            // DOTween runs the removal after duration seconds. Each hit adds and later removes an
            // entry keyed by this mod, so how overlapping hits combine depends on BuffAccounting.
            DOVirtual.DelayedCall(duration, () => { enemy.BuffAccounting.RemoveBuff(this, (int) buff); });
        }
    }

    public void Detach(WeaponInstance weapon)
    {
        killObserver.DamagedDamagable -= checkBulletHit;
    }

    
};
