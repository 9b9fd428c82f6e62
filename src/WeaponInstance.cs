/*
 * Holds the runtime state of one weapon. Its effective stats are derived from the weapon type's
 * base stats, its level, the weapon's own buffs and, where relevant, the holder's character buffs.
 * Equip binds a character and attack executer, fills the clip, and reapplies the mods. The attack
 * methods use a time budget to space shots, spend ammo, and start reloads. A clip value of -1
 * marks a reload in progress, which checkReload completes once ReloadDuration has passed.
 */
using System;
using System.Linq;
using RandomNumberGeneration;
using UnityEngine;

/// <summary>
/// The instance of a weapon build. This is used for modifiers that only alter a given Instance
/// </summary>
public class WeaponInstance : ICharacterPickup, IWeaponStats
{
    /// <summary>
    /// A value of -1 means a reload is in progress. A value of 0 means the clip is empty and a
    /// reload has not started.
    /// </summary>
    private int _currentAmmoInClip;
    private IWeaponMod[] _mods;
    /// <summary>
    /// Tracks whether the mods are currently attached, so that detaching only happens once per
    /// apply.
    /// </summary>
    private bool appliedMods = false;
    private AttackExecuter attackExecuter;
    public WeaponTypeSpecification WeaponType { get; set; }
    private float lastAttackTime;
    /// <summary>
    /// The attack interval is 1 / AttacksPerSeconds. For example, 4 attacks per second allows an
    /// attack every 0.25 s.
    /// </summary>
    private bool NextAttackPossible => Time.time - lastAttackTime >= 1 / AttacksPerSeconds;
    private float reloadStartTime;
    private bool ReloadFinished => Time.time - reloadStartTime > ReloadDuration;
    /// <summary>
    /// The parts cost charged for each reload, where 0 means reloads are free. It is write-only and
    /// is read only by tryToStartReload.
    /// </summary>
    private int scrapReloadCost;

    public int ScrapReloadCost
    {
        set
        {
            scrapReloadCost = value;
        }
    }


    /// <summary>
    /// Attach this weapon to <paramref name="character"/> 
    /// Whenever we are not interested in the whole interaction that's Equip but only with copying the stats
    /// </summary>
    /// <param name="character"></param>
    public void AssignOnlyCharacterStats(CharacterBehaviour character)
    {
        // Mods are detached before the character changes and reapplied afterward, but updateStats
        // applies them only when a character is set. Unlike Equip, ammo, the executer and the
        // character's weapon slot are left untouched.
        detachMods();
            Character = character;
        refreshMods();
    }

    public void UnassignCharacterStats(CharacterBehaviour character)
    {
        // The argument is not used, and the character is simply cleared.
        AssignOnlyCharacterStats(null);
    }


    public int Level { get; set; }
    public WeaponAttackType AttackType => WeaponType.WeaponInformation.BaseStats.AttackType;

    public CharacterBehaviour Character { get; private set; }

    public int CurrentAmmoInClip
    {
        get { return _currentAmmoInClip; }
        set
        {
            _currentAmmoInClip = value;
            // Only the upper bound is clamped, so the -1 reload marker is let through. AmmoChanged
            // fires on every assignment, even when the value stays the same.
            if (_currentAmmoInClip > AmmoInClip)
                _currentAmmoInClip = (int)AmmoInClip;
            AmmoChanged?.Invoke();
        }
    }

    public IWeaponMod[] Mods
    {
        get => _mods;
        set
        {
            // Old mods are detached before the array is swapped, and the new set is applied only
            // if a character is attached.
            detachMods();
            _mods = value;
            updateStats();
        }
    }


    public float AverageDamagePerSecond
    {
        get
        {
            // Damage per clip is divided by the time to empty the clip plus the reload time.
            // Example: damage 10, 5 rounds, 2 attacks per second and a 1.5 s reload give 50 / (2.5
            // + 1.5) = 12.5.
            float ammo = Mathf.Clamp(AmmoInClip, 1, int.MaxValue);
            return Damage * ammo / (ammo / AttacksPerSeconds + ReloadDuration);
        }
    }

    public Sprite Icon => WeaponType.WeaponInformation.WeaponIcon;

    /// <summary>
    /// Equips this weapon instance on a character
    /// </summary>
    /// <param name="character"></param>
    public void Equip(CharacterBehaviour character)
    {
        detachMods();
        Character = character;

        if (Character != null)
            Character.Character.Stats.WeaponItemSlot = this;


        // The clip is refilled on every Equip call, including Dequip.
        CurrentAmmoInClip = (int)AmmoInClip;
        // The executer is only replaced when a character is given.
        if (Character != null)
            AttackExecuter = Character.GetComponent<AttackExecuter>();
        refreshMods();
    }

    public void Dequip()
    {
        Equip(null);
    }

    private void refreshMods()
    {
        // Assigning the property to itself runs the setter, which detaches the mods and then
        // reapplies them for the current character.
        Mods = Mods;
    }

    /// <summary>
    /// Level adds 10% per level, doubled when bullet speed is 0. This is multiplied by the weapon
    /// damage buff, and at night by the night buff. Example: base 20, level 3, speed 0 gives 20 *
    /// 1.6 = 32, and a 0.25 damage buff in daytime makes it 40.
    /// </summary>
    public float Damage => WeaponType.WeaponInformation.BaseStats.Damage * (1 + 0.1f * Level * (WeaponType.WeaponInformation.BaseStats.BulletSpeed == 0 ? 2 : 1)) * (1 + BuffAccounting.ReadBuffSum(BuffIdentifier.WeaponBonusDamage)) * (RAGameManager.FindInstance().IsNight() ? (1 + BuffAccounting.ReadBuffSum(BuffIdentifier.NightTimeBonusWeaponDamage)) : 1);

    public float Range => WeaponType.WeaponInformation.BaseStats.Range * (1 + BuffAccounting.ReadBuffSum(BuffIdentifier.WeaponBonusRange));

    public float AttacksPerSeconds
    {
        get
        {
            // Buffs are added together, not multiplied. The character's general bonus is combined
            // with its ranged bonus when bullet speed is above 1 and with its melee bonus
            // otherwise. Example: base 2 with a weapon bonus of 0.1 and character bonuses totaling
            // 0.2 gives 2 * 1.3 = 2.6.
            bool charExists = Character != null;

            float buffFromCharacter = charExists ? Character.BuffAccounting.ReadBuffSum(BuffIdentifier.CharacterWeaponBonusAttackSpeed) : 0;

            if (charExists)
            {
                if (WeaponType.WeaponInformation.BaseStats.BulletSpeed > 1)
                    buffFromCharacter += Character.BuffAccounting.ReadBuffSum(BuffIdentifier.CharacterRangedAttackSpeed);
                else
                    buffFromCharacter += Character.BuffAccounting.ReadBuffSum(BuffIdentifier.CharacterMeleeAttackSpeed);
            }



            return WeaponType.WeaponInformation.BaseStats.AttacksPerSeconds * (1 + BuffAccounting.ReadBuffSum(BuffIdentifier.WeaponBonusAttackSpeed) + buffFromCharacter);

        }
    }

    /// <summary>
    /// The result is rounded to a whole count. For example, a base of 6 with a 0.3 buff gives 7.8,
    /// which rounds to 8.
    /// </summary>
    public float AmmoInClip => Mathf.Round(WeaponType.WeaponInformation.BaseStats.AmmoInClip * (1 + BuffAccounting.ReadBuffSum(BuffIdentifier.WeaponBonusAmmoInClip)));

    public float ReloadDuration
    {
        get
        {
            float buffFromWeapon = BuffAccounting.ReadBuffSum(BuffIdentifier.WeaponBonusReloadDuration);
            float buffFromCharacter = Character == null ? 0 : Character.BuffAccounting.ReadBuffSum(BuffIdentifier.CharacterWeaponBonusReload);

            // Weapon and character reductions multiply, and the result is floored at 0 so that
            // reductions above 100% cannot go negative. Example: base 2 with reductions of 0.25
            // and 0.2 gives 2 * 0.75 * 0.8 = 1.2.
            return Mathf.Max(0, WeaponType.WeaponInformation.BaseStats.ReloadDuration * (1 - buffFromWeapon) * (1 - buffFromCharacter));
        }
    }

    public float BulletSpeed => WeaponType.WeaponInformation.BaseStats.BulletSpeed;

    public float MeleeDamageDelay => WeaponType.WeaponInformation.BaseStats.MeleeDamageDelay;

    public float Precision => WeaponType.WeaponInformation.BaseStats.Precision * (1 + BuffAccounting.ReadBuffSum(BuffIdentifier.WeaponBonusAccuracy));
    /// <summary>
    /// Buffs here belong to this weapon and are separate from the holder's
    /// Character.BuffAccounting.
    /// </summary>
    public BuffAccounting BuffAccounting { get; } = new BuffAccounting();

    /// <summary>
    /// Invokes when the weapon starts reloading
    /// </summary>
    public event Action IsReloading;

    public event Action AmmoChanged;
    public event Action HasShot;
    public event Action<Vector2> HasHit;

    public AttackExecuter AttackExecuter
    {
        get => attackExecuter;
        set => attackExecuter = value;
    }

    public void ExecuteMeleeAttack(Character attacker, Vector2 targetPosition, float damageFactor = 1)
    {
        if (!NextAttackPossible)
            return;

        // Strength acts as a percentage, so a strength of 50 halves the damage. The hit lands at
        // Range along the direction to the target. Melee attacks use no ammo but need Character
        // and AttackExecuter to be set.
        float finalDamage = Damage * (attacker.Stats.Strength * 0.01f);

        Vector3 direction = (Vector3)targetPosition - Character.Position;
        Vector2 hitPosition = Character.Position + direction.normalized * Range;


        lastAttackTime = Time.time;

        AttackExecuter.ExecuteMeleeAttack(hitPosition, this, finalDamage * damageFactor);

        HasHit?.Invoke(hitPosition);
    }

    private int lastAttackFrame = 0;
    public void ExecuteRangedAttack(Character attacker, Vector2 target, float damageFactor, float precisionFactor)
    {
        float ifps = 1f / AttacksPerSeconds;

        if (!NextAttackPossible)
            return;


        // If no shot was fired on the previous frame, the time budget is capped at about 1.05
        // intervals. This stops an idle weapon from firing a burst. Example: at 4 attacks per
        // second, after 3 s idle, lastAttackTime becomes now - 0.2625, which allows exactly one
        // shot.
        if (Time.frameCount > lastAttackFrame + 1)
            lastAttackTime = Mathf.Max(lastAttackTime, Time.time - ifps * 1.05f);

        // A reload that has finished refills the clip before the ammo check below.
        checkReload();
        // While GunSlingerSpecial is active, shots cost no ammo.
        bool needAmmo = !BuffAccounting.HasBuff(BuffIdentifier.GunSlingerSpecial);


        int perception = attacker.Stats.Perception;
        // Example: perception 60, weapon precision 80 and a factor of 1 give a spread value of 70.
        float precisionToUse = precisionFactor * ((perception + Precision) / 2f);

        // This covers both an empty clip and a reload in progress. tryToStartReload only acts at
        // exactly 0.
        if (CurrentAmmoInClip <= 0)
        {
            tryToStartReload();
            return;
        }



        bool changedAmmo = false;
        // Fires as many shots as the elapsed time allows. Each shot moves lastAttackTime forward
        // by one interval, so slow frames are made up with several shots.
        while (NextAttackPossible)
        {
            if (CurrentAmmoInClip <= 0) break;
            float finalDamage = Damage;


            AttackExecuter.ExecuteRangedAttack(this, target, finalDamage * damageFactor, precisionToUse);
            if (needAmmo)
                CurrentAmmoInClip--;
            lastAttackTime += ifps;
            changedAmmo = true;
        }

        // HasShot fires once per call, however many shots were fired.
        if (changedAmmo)
        {
            HasShot?.Invoke();
            lastAttackFrame = Time.frameCount;
        }


        // The method returns while ammo remains or a reload is already pending. Otherwise the
        // reload starts as soon as the clip runs dry.
        if (CurrentAmmoInClip > 0 || CurrentAmmoInClip == -1)
            return;

        tryToStartReload();
    }

    private void detachMods()
    {
        if (!appliedMods)
            return;
        if (_mods == null)
            return;
        foreach (IWeaponMod mod in _mods)
        {
            mod.Detach(this);
        }

        appliedMods = false;
    }

    private void updateStats()
    {
        if (Character == null) return;
        if (_mods != null)
        {
            foreach (IWeaponMod mod in _mods)
            {
                mod.Apply(this);
            }
        }

        appliedMods = true;
    }

    private void tryToStartReload()
    {
        // A reload starts only when the clip is exactly 0 and the timer from the previous reload
        // has run out.
        if (CurrentAmmoInClip != 0 || !ReloadFinished)
            return;

        if (scrapReloadCost != 0)
        {
            GameBalance balancing = GameBalance.Instance;

            // Standard and temporary parts are counted together. If they cannot cover the cost,
            // the clip stays at 0, and the check is retried on the next attack.
            if (balancing.PartsBalance.Amount + balancing.TemporaryBalance.Parts < scrapReloadCost)
                return;

            GameBalance.SubtractStandardThenTemporaryBalance(balancing, scrapReloadCost);
        }

        IsReloading?.Invoke();

        startReload();
        // Setting -1 after starting the timer lets checkReload refill the clip once ReloadDuration
        // has passed.
        CurrentAmmoInClip = -1;
    }

    private void startReload()
    {
        reloadStartTime = Time.time;
    }


    private void checkReload()
    {
        if (CurrentAmmoInClip != -1 || !ReloadFinished)
            return;
        // Reload finished
        InstantReload();
    }

    /// <summary>
    /// Refills the clip to the current AmmoInClip and so clears the -1 reload marker. checkReload
    /// also uses this method.
    /// </summary>
    public void InstantReload()
    {
        CurrentAmmoInClip = (int)AmmoInClip;
    }
}
