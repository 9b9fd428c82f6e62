/*
 * Heals the wielding character after enemy kills made with this weapon. Apply finds the shared
 * KillObserver through SingletonLookup and subscribes to its DestroyedDamagable event, Detach
 * unsubscribes, and the handler decides which kills count.
 */
using UnityEngine;

public class HealOnKillMOd : IWeaponMod
{
    readonly float amount;
    KillObserver killObserver;
    WeaponInstance myWeapon;

    public HealOnKillMOd(float value)
    {
        amount = value;
    }

    public void Apply(WeaponInstance instance)
    {
        myWeapon = instance;
        killObserver = GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<KillObserver>();
        if (killObserver != null)
        {
            killObserver.DestroyedDamagable += DamagableDestroyed;
        }
    }

    public void Detach(WeaponInstance instance)
    {
        // ReferenceEquals bypasses any overloaded equality, so unsubscribing is tried whenever
        // Apply stored a reference.
        if (!ReferenceEquals(killObserver, null))
        {
            killObserver.DestroyedDamagable -= DamagableDestroyed;
        }
    }

    private void DamagableDestroyed(IDamagable damagable, IDamageDealer damageDealer)
    {
        if (damageDealer == null)
            return;
        // The slot check means only the instance currently in the character's weapon slot heals;
        // other instances tied to the same character do not.
        if (damagable is IEnemy && myWeapon.Character == damageDealer && myWeapon.Character.Character.Stats.WeaponItemSlot == myWeapon)
        {
            myWeapon.Character.Character.Stats.Heal(amount);
        }
    }
}
