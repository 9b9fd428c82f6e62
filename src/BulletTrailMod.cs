/*
 * Attaches a prefab instance to every bullet the weapon's attack executer fires, from Apply until
 * Detach.
 */
using UnityEngine;
using Random = UnityEngine.Random;

public class BulletTrailMod : IWeaponMod
{
    private readonly float amount;

    private UnityEngine.GameObject prefabTospawn;
    private WeaponInstance weaponInstance;
    private KillObserver killObserver;

    public BulletTrailMod(UnityEngine.GameObject prefab, float value)
    {
        prefabTospawn = prefab;
        amount = value;
    }

    public void Apply(WeaponInstance weapon)
    {
        weaponInstance = weapon;
        weaponInstance.AttackExecuter.BulletFired += ModifyBullet;
    }

    private void ModifyBullet(GameObject bullet)
    {
        // Parenting to the bullet makes the instance move with it and be destroyed along with it.
        Object.Instantiate(prefabTospawn, bullet.transform);
    }

    public void Detach(WeaponInstance weapon)
    {
        weaponInstance.AttackExecuter.BulletFired -= ModifyBullet;
    }
}
