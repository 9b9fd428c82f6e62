/*
 * Gives this weapon's hits a chance to push the struck enemy. Apply subscribes to the shared
 * KillObserver's DamagedDamagable event, Detach unsubscribes, and the handler filters each damage
 * event before rolling.
 */
using UnityEngine;

public class PushEffectMod : IWeaponMod
{
    private float chanceToPush;
    KillObserver killObserver;
    WeaponInstance myWeapon;

    public PushEffectMod(float chance)
    {
        chanceToPush = chance;
    }

    public void Apply(WeaponInstance instance)
    {
        myWeapon = instance;
        killObserver = GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<KillObserver>();
        if (killObserver != null)
        {
            killObserver.DamagedDamagable += onDamageDealt;
        }
    }

    private void onDamageDealt(IDamagable damagable, Damage damage)
    {
        CharacterBehaviour source = damage.dealer as CharacterBehaviour;
        if (source == null)
            return;
        // Only damage from this weapon's character to an IEnemy, while this instance is in the
        // weapon slot, qualifies, and only a StupidEnemy can be pushed.
        if (damagable is IEnemy && myWeapon.Character == source && myWeapon.Character.Character.Stats.WeaponItemSlot == myWeapon)
        {
            StupidEnemy enem = damagable as StupidEnemy;
            if (enem == null)
                return;

            // A push happens when the roll is below the chance. A chance of 0.3 pushes about 30%
            // of qualifying hits, and 0 never pushes.
            if (Random.value >= chanceToPush)
                return;
            EnemyPushEffect.PushTransform(enem.transform, damage.direction, 1f, 0.5f);
        }
    }

    public void Detach(WeaponInstance instance)
    {
        if (!ReferenceEquals(killObserver, null))
        {
            killObserver.DamagedDamagable -= onDamageDealt;
        }
    }
}
