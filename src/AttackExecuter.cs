/*
 * Turns a character's melee and ranged attacks into effects: computed damage, a shown melee swing
 * or a pooled bullet, shell casings, sounds, muzzle flash and muzzle light. Both attack paths
 * build their damage through CalculatedDamage, which rolls crits and applies weapon damage buffs.
 * Listeners can hook BeforeAttack and AfterAttack around an attack and BulletFired for each
 * projectile. The colliders that bullets ignore are captured when the component is enabled.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using DG.Tweening;
using UnityEngine;
using Random = UnityEngine.Random;

public class AttackExecuter : MonoBehaviour {
    public event Action                            BeforeAttack;
    public event Action<Damage>                    AfterAttack;
    public event Action<GameObject>                BulletFired;
    private      AudioSource                       audioSource;
    private      Collider2D[]                      ignoreColliders;
    
    private      MeleeAttackRepresentation         mAttack;
    private      Character                          myCharacter;
    private      CharacterBehaviour               myCharacterBehaviour;
    private      Transform                         myTransform;
    [SerializeField]
    private      ParticleSystem                     muzzleFlash;
    private      Transform                         muzzleTransform;
    [SerializeField]
    private      AnimateLightRadius                 muzzleLight;

    /// <summary>
    /// Requires a CharacterBehaviour on the same object and a MeleeAttackRepresentation among its
    /// children, because both attack paths use them without checks.
    /// </summary>
    private void Start() {
        audioSource = GetComponent<AudioSource>();
        myCharacterBehaviour = GetComponent<CharacterBehaviour>();
        myCharacter = myCharacterBehaviour.Character;
        mAttack = GetComponentInChildren<MeleeAttackRepresentation>();
        myTransform = transform;
        muzzleTransform = muzzleFlash.transform;
        
        muzzleLight.StopFlash();
    }

    /// <summary>
    /// Snapshot of the shooter's own collider plus those of survivors alive in the team when the
    /// component is enabled. Survivors that join later are not in the list, and bullets would hit
    /// them.
    /// </summary>
    private void OnEnable() {
        List<Collider2D> ignored = new List<Collider2D>() { GetComponent<Collider2D>() };
        var survivors =
            GameObjectSingleton<SurvivorManager>.Instance.AliveSurvivorsInTeam.Select(c =>
                c.GetComponent<Collider2D>());
        ignored.AddRange(survivors);
        ignoreColliders = ignored.ToArray();
    }

    public void ExecuteMeleeAttack(Vector2 pos, IWeaponStats item, float damage) {
        BeforeAttack?.Invoke();
        var playerPos = myTransform.position;
        var dir = (Vector3)pos - playerPos;

        // The swing is placed at weapon range along the aim. Aiming at (3,4) from the origin with
        // range 2 gives (1.2,1.6).
        var targetPos = playerPos + dir.normalized * item.Range;
        var dmg = CalculatedDamage(damage);

        var dmgGO = dmg;
        dmgGO.direction = dir;
        dmgGO.origin = playerPos;
        mAttack.ShowMeleeAttack(targetPos, dmgGO, myCharacterBehaviour.Character.Stats.WeaponItemSlot);

        // Melee sound is skipped while any clip is still playing, so rapid swings do not cut each
        // other off.
        if (audioSource.isPlaying == false) {
            var varSound = myCharacter.Stats.WeaponItemSlot.WeaponType.WeaponInformation.MeleeSound;
            playVariableSound(varSound);
        }

        var weaponType = myCharacter.Stats.WeaponItemSlot.WeaponType;
        checkMuzzleLight(weaponType);

        AfterAttack?.Invoke(dmg);
    }

    private void playVariableSound(VariableSound varSound) {
        if (varSound == null) {
            return;
        }

        var generatedSound = varSound.GetNewSound();

        if (generatedSound.clip == null) {
            return;
        }

        if (varSound.DontRestartSoundOnPlay && audioSource.isPlaying) {
            return;
        }

        audioSource.clip = generatedSound.clip;
        audioSource.pitch = generatedSound.pitch;
        // Every variable sound is played at a fifth of its generated volume.
        audioSource.volume = generatedSound.volume * 0.2f;
        audioSource.loop = false;
        audioSource.Play();
    }
    
    /// <summary>
    /// The chance is on a 0 to 1000 scale and is compared against a random integer from 0 to 99.
    /// With luck 50 and a luck buff product of 1 the threshold is 5, so rolls 0 to 5 crit, which is
    /// a 6 percent chance.
    /// </summary>
    private float calculateCritDamage(float damage, out bool didCrit) {
        float critChance = myCharacter.Stats.Luck * myCharacterBehaviour.BuffAccounting.ReadBuffProduct(Buff.Luck);
        var weapon = myCharacter.Stats.WeaponItemSlot;

        // A full clip adds the weapon's luck buff scaled by 1000, so that buff only helps the
        // first shot after a reload.
        if (weapon.CurrentAmmoInClip == weapon.AmmoInClip) {
            critChance += 1000 * weapon.BuffAccounting.ReadBuffSum(Buff.Luck);
        }
        
        var rand = Random.Range(0, 100);
        didCrit = false;

        if (rand > critChance / 10) {
            return damage;
        }

        damage *= myCharacter.Stats.CritMultiplier;
        didCrit = true;

        if (didCrit && weapon.BuffAccounting.HasBuff(Buff.DeadlyCrit)) {
            // A crit with DeadlyCrit grants the character a damage multiplier buff, which is
            // removed after 5 seconds.
            myCharacterBehaviour.BuffAccounting.AddBuff(this, Buff.DamageMulti, weapon.BuffAccounting.ReadBuffSum(Buff.DeadlyCrit));

            DOVirtual.DelayedCall(5, () => {
                myCharacterBehaviour.BuffAccounting.RemoveBuff(this, Buff.DamageMulti);
            });
        }

        return damage;
    }

    /// <summary>
    /// The useEvents flag only controls BeforeAttack and AfterAttack. BulletFired is raised in
    /// either case.
    /// </summary>
    public void ExecuteRangedAttack(IWeaponStats weaponStats, Vector2 targetPosition, float baseDamage,
        float accuracy, bool useEvents = true) {
        if (useEvents) {
            BeforeAttack?.Invoke();
        }

        // Accuracy
        targetPosition += (Vector2)RandomExtension.RandomPointOnUnitCircle((100f - Mathf.Min(100f, accuracy)) / 100f);

        // Passes (100 - min(100, accuracy)) / 100 as the spread scale, so accuracy 80 gives 0.2
        // and accuracy 100 or more gives 0 spread.
        var muzzlePos = muzzleTransform.position;
        var weapon = myCharacter.Stats.WeaponItemSlot;
        var weaponType = weapon.WeaponType;
        // The pool callback places the bullet at the muzzle with the shooter's rotation before the
        // instance is returned.
        GameObjectSingleton<DDPoolFactory>.Instance.Pool.RequestInstance(
            weaponType.WeaponInformation.BulletPrefab.transform, out IShootable shootableInstance,
            t => t.SetPositionAndRotation(muzzlePos, myTransform.rotation));

        var playerDamage = CalculatedDamage(baseDamage);
        Vector2 direction;
        direction.x = targetPosition.x - muzzlePos.x;
        direction.y = targetPosition.y - muzzlePos.y;

        // The damage keeps the unnormalized muzzle-to-target vector, while ShootBullet receives
        // the normalized direction.
        playerDamage.direction = direction;

        // Target locking and weapon buffs apply only to bullets derived from AbstractBullet; other
        // shootables get just the shot parameters.
        if (shootableInstance is AbstractBullet bullet) {
            if (myCharacterBehaviour.CurrentTarget != null) {
                bullet.SetSpecificTarget(myCharacterBehaviour.CurrentTarget as IDamagable);
            }

            bullet.SetWeaponBuffs(weapon.BuffAccounting);
        }

        shootableInstance.ShootBullet(ignoreColliders, direction.normalized,
            weaponStats.BulletSpeed, playerDamage, weaponStats.Range);
        BulletFired?.Invoke(((Component)shootableInstance).gameObject);

        var shell = weaponType.WeaponInformation.BulletShell;
        if (shell != null) {
            // The shell angle is measured from the left direction and spans down to 20 degrees
            // below the aim angle.
            float angle = Vector2.Angle(direction, Vector2.left);
            float variation = angle - 20;
            shell.Explode(myTransform.position, angle, variation, 1);
        }

        var varSound = weapon.WeaponType.WeaponInformation.ShootSound;
        playVariableSound(varSound);

        if (weaponType.WeaponInformation.UseMuzzleFlash) {
            muzzleFlash.Emit(1);
        }

        checkMuzzleLight(weaponType);

        if (useEvents) {
            AfterAttack?.Invoke(playerDamage);
        }
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private void checkMuzzleLight(WeaponTypeSpecification weaponType) {
        if (weaponType.WeaponInformation.UseMuzzleLight) {
            muzzleLight.transform.SetPositionAndRotation(muzzleTransform.position, muzzleTransform.rotation);
            muzzleLight.StartFlash();
        }
    }

    /// <summary>
    /// The crit multiplier is applied before the weapon damage buff, then the result is rounded up.
    /// Base 10 with a ×2 crit and a 0.25 buff gives 25, and without the crit 12.5 rounds up to 13.
    /// </summary>
    public Damage CalculatedDamage(float baseDamage) {
        float damageMultiplier = 1f + myCharacterBehaviour.BuffAccounting.ReadBuffSum(Buff.WeaponDamage);
        float calculatedDamage = Mathf.Ceil(calculateCritDamage(baseDamage, out var didCrit) * damageMultiplier);

        return new Damage {
            damage = calculatedDamage,
            damageType = myCharacter.Stats.WeaponItemSlot.WeaponType.WeaponInformation.BaseStats.DamageType,
            isCrit = didCrit,
            dealer = myCharacterBehaviour,
            origin = myCharacterBehaviour.Position,
            critMulti = myCharacter.Stats.CritMultiplier
        };
    }
}
