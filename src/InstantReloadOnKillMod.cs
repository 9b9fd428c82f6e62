/*
 * Gives qualifying enemy kills a chance to reload this weapon instantly. Apply subscribes to the
 * shared KillObserver's DestroyedDamagable event, Detach unsubscribes, and the handler rolls the
 * chance before checking the kill.
 */
using UnityEngine;

public class InstantReloadOnKillMod : IWeaponMod
{
    readonly float reloadChanceOnKill;
    KillObserver killObserver;
    WeaponInstance myWeapon;

    public InstantReloadOnKillMod(float chance)
    {
        this.reloadChanceOnKill = chance;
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
        if (!ReferenceEquals(killObserver, null))
        {
            killObserver.DestroyedDamagable -= DamagableDestroyed;
        }
    }

    private void DamagableDestroyed(IDamagable damagable, IDamageDealer damageDealer)
    {
        // Random.value spans 0 to 1 inclusive and is drawn for every destroyed damagable. With
        // chance 0.25, about a quarter pass, and a chance of 1 or more always passes.
        if (Random.value > reloadChanceOnKill)
            return;
        if (damageDealer == null)
            return;
        // Only kills of an IEnemy by this weapon's character, while this instance sits in its
        // weapon slot, trigger the reload.
        if (damagable is IEnemy && myWeapon.Character == damageDealer && myWeapon.Character.Character.Stats.WeaponItemSlot == myWeapon)
        {
            myWeapon.InstantReload();
        }
    }
}
