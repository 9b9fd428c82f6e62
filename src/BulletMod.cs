/*
 * Spawns a prefab on an enemy each time the weapon's character damages it. Apply subscribes to the
 * shared KillObserver's damage event and must run before Detach, which unsubscribes. Each spawned
 * object receives the weapon, the target and this mod's damage ID.
 */
using UnityEngine;
using Random = UnityEngine.Random;

public class BulletMod : IWeaponMod
{
    private readonly float amount;

    private UnityEngine.GameObject prefabTospawn;
    private WeaponInstance weaponInstance;
    private KillObserver killObserver;

    private int damageID;

    public BulletMod(UnityEngine.GameObject prefab, float value)
    {
        prefabTospawn = prefab;
        amount = value;
    }

    public void Apply(WeaponInstance weapon)
    {
        weaponInstance = weapon;
        killObserver = GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<KillObserver>();
        killObserver.DamagedDamagable += checkBulletHit;

        // This random tag is handed to spawned objects, and damage carrying it is ignored below,
        // so spawned effects cannot trigger further spawns.
        damageID = UnityEngine.Random.Range(0, int.MaxValue);
    }

    private void checkBulletHit(IDamagable damagable, Damage damage)
    {
        var enemy = damagable as StupidEnemy;
        // Matches any damage whose dealer is the weapon's character and whose target is a
        // StupidEnemy.
        if (damage.dealer == weaponInstance.Character && enemy != null && damage.damageID != damageID)
        {
            onHit(damagable);
        }
    }

    private void onHit(IDamagable dam)
    {
        var o = Object.Instantiate(prefabTospawn, dam.Position, Quaternion.identity);
        var results = o.GetComponent<ISpawnedByBulletModifier>();
        results?.ModifyForWeapon(weaponInstance, dam, damageID);
    }

    public void Detach(WeaponInstance weapon)
    {
        killObserver.DamagedDamagable -= checkBulletHit;
    }
}
