/*
 * Builds a mod that plays an enemy's death-gore effect each time the wielding character damages a
 * StupidEnemy while this weapon is equipped. The factory reads the "amount" input and passes it to
 * the constructor. Apply hooks the KillObserver's damage event, and Detach unhooks it.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Rendering;


[CreateAssetMenu(menuName = "RA/WeaponMods/Effect/GoreOnDamage")]
public class GoreOnDamageModFactory : AbstractWeaponModFactory
{
    private const string amount = "amount";

    public override string[] RequiredModParameters()
    {
        return new[] { amount };
    }

    public override IWeaponMod CreateInstance(WeaponModInput[] input)
    {
        return new GoreOnDamage(input.First(i => i.name == amount).value);
    }

    public override bool CanBeUsedMultipleTimes()
    {
        return false;
    }
};

public class GoreOnDamage : IWeaponMod
{
    private KillObserver killObserver;
    private WeaponInstance myWeapon;

    public GoreOnDamage(float amount)
    {
        
    }

    public void Apply(WeaponInstance instance)
    {
        myWeapon = instance;
        killObserver = GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<KillObserver>();
        if (killObserver != null)
        {
            killObserver.DamagedDamagable += OnDamaged;
        }
    }

    private void OnDamaged(IDamagable damagable, Damage damage)
    {
        if (!(damagable is StupidEnemy enemy) || myWeapon.Character != damage.dealer)
        {
            return;
        }

        if (myWeapon.Character.Character.Stats.WeaponItemSlot != myWeapon)
        {
            return;
        }
        
        // enemy.Equals(null) catches a Unity object that has been destroyed while its C# reference
        // is still held.
        if (enemy == null || enemy.Equals(null))
        {
            return;
        }

        var rep = enemy.GetComponent<DamageRepresentation>();
        
        
        if (rep == null || rep.DeathGore == null)
        {
            return;
        }
        

        // Copies the hit with isCrit forced to true, so Explode receives a critical version and
        // the caller's damage value is left as it was.
        Damage damageCopy = new Damage()
        {
            damage = damage.damage,
            damageType = damage.damageType,
            dealer = damage.dealer,
            direction = damage.direction,
            isCrit = true,
            origin = damage.origin
        };
        // Gore plays on every qualifying hit, not only when the enemy dies.
        rep.DeathGore.Explode(damageCopy,false);
        
    }

    public void Detach(WeaponInstance instance)
    {
        if (killObserver != null)
        {
            killObserver.DamagedDamagable -= OnDamaged;
        }
    }

};
