/*
 * Defines a serializable plain struct of a weapon's stored stat values. The public underscored
 * fields are set in the inspector, and each expression property returns its field unchanged to
 * satisfy IWeaponStats. No scaling happens here. Buffs and level bonuses, where used, are applied
 * by the code that reads these values.
 */
using UnityEngine;


/// <summary>
/// weaponDescription of the core weapon
/// </summary>
[System.Serializable]
public struct BaseWeaponStats : IWeaponStats
{
    public float _damage;
    public float _range;

    public float _attacksPerSeconds;

    public float _ammoInClip;
    public float _reloadDuration;

    public float _bulletSpeed;
    public float _meleeDamageDelay;

    public float _precision;
    public WeaponAttackType _AttackType;

    public DamageType _damageType;
    public DamageType DamageType => _damageType;

    public WeaponAttackType AttackType => _AttackType;
    public float Damage => _damage;

    public float Range => _range;

    public float AttacksPerSeconds => _attacksPerSeconds;

    public float AmmoInClip => _ammoInClip;

    public float ReloadDuration => _reloadDuration;

    public float BulletSpeed => _bulletSpeed;

    public float MeleeDamageDelay => _meleeDamageDelay;

    public float Precision => _precision;
}
