/*
 * Serializable record of a character's base attributes, health, level, experience and equipped
 * items, with buff values from an injected IBuffAccounting folded into the derived stats. Health
 * changes all pass through SetCurrentHealth, which caps at MaxHealth and raises HealthChanged.
 * Level and overlevel raise MaxHealth, and changing either refills health. Incoming damage is
 * routed through the armour slot, which is cleared when its block pool runs out.
 */
using System;
using UnityEngine;

[System.Serializable]
public class CharacterStats {
    [SerializeField]
    private int       agility;
    /// <summary>
    /// Unity does not serialize private fields without SerializeField, so both equipment slots are
    /// lost when the stats are saved through Unity serialization.
    /// </summary>
    private ArmorInstance  armorItemSlot;
    [SerializeField]
    private float     currentHealth;
    [SerializeField]
    private int       dayDied;
    [SerializeField]
    private bool      wasRevived;
    [SerializeField]
    private int       dayFound;
    [SerializeField]
    private int               experience;
    [SerializeField]
    private bool      isLeader;
    [SerializeField]
    private int       level;
    [SerializeField]
    private int overlevel;
    [SerializeField]
    private int       luck;
    [SerializeField]
    private int       maxHealth;
    [SerializeField]
    private string    maxLevelSkillId;
    [SerializeField]
    private int       perception;
    [SerializeField]
    private int       maxHealthModifier;
    /// <summary>
    /// Reads go through null-conditional access, so every buff counts as zero until an accounting
    /// object is injected.
    /// </summary>
    public IBuffAccounting BuffAccounting { get; private set; }
    public void __InjectBuffAccounting(IBuffAccounting buffAccounting) {
        this.BuffAccounting = buffAccounting;
    }

    [SerializeField]
    private int               strength;
    private WeaponInstance    weaponItemSlot;
    private int               critMultiplier = 2;
    public CharacterStats() {
    }

    public CharacterStats(int maxHealth, int perception, int strength, int agility, int luck) {
        DayDied = -1;
        DayFound = 0;
        this.maxHealth = maxHealth;
        this.perception = perception;
        this.strength = strength;
        this.agility = agility;
        this.luck = luck;
        SetCurrentHealth(maxHealth);
    }

    public int DayDied {
        get => dayDied;
        set => dayDied = value;
    }
    
    
    public int Experience {
        get => experience;
        set {
            experience = value;
            OnExpChanged?.Invoke(Experience);
        }
    }

    public event Action<int> OnOverLevelChanged;

    public event Action<int> OnLevelChanged;
    public int RequiredExperienceForNextLevel {
        get {
            // Grows with the square of the combined levels. At level 2 with no overlevel, the next
            // level needs 20 × 9 = 180 experience.
            return Mathf.RoundToInt(20 * Mathf.Pow(level + overlevel + 1, 2.0f));
        }
    }

    public event Action<int> OnExpChanged;

    public string MaxLevelSkillId {
        get => maxLevelSkillId;
        set => maxLevelSkillId = value;
    }

    public int MaxHealth {
        get {
            float healthBuff = BuffAccounting?.ReadBuffSum(Buff.Health) ?? 0;
            // Base 100 at level 3 with no modifier or buff gives 115.
            return maxHealth + (level+overlevel) * 5 + maxHealthModifier + (int)healthBuff;
        }
    }

    public void IncreaseMaxHealth(int amount) {
        maxHealthModifier += amount;

        if (amount > 0) {
            // Raising the maximum also heals by the same amount. Lowering it only re-applies the
            // cap to the current health.
            SetCurrentHealth(currentHealth + amount);
        } else {
            SetCurrentHealth(currentHealth);
        }
    }

    public int Perception {
        get {
            float perceptionBuff = BuffAccounting?.ReadBuffSum(Buff.Perception) ?? 0;
            // The buff is a fractional bonus and the result is truncated. Perception 10 with a
            // 0.25 buff reads as 12.
            return (int)(perception * (1 + perceptionBuff));
        }
        set {
            if (perception == value) {
                return;
            }

            perception = value;
        }
    }

    public int Strength {
        get => strength;
        set {
            if (strength == value) {
                return;
            }

            strength = value;
        }
    }

    public int Agility {
        get => agility;
        set {
            if (agility == value) {
                return;
            }

            agility = value;
        }
    }

    public int Luck {
        get {
            // The getter adds 5 per level, while the setter stores only the base value.
            return luck + level*5;
        }
        set {
            if (luck == value) {
                return;
            }

            luck = value;
        }
    }

    public float CurrentHealth => currentHealth;

    public WeaponInstance WeaponItemSlot {
        get => weaponItemSlot;
        set {
            weaponItemSlot = value;
            WeaponChanged?.Invoke(weaponItemSlot);
        }
    }

    public ArmorInstance ArmorSlot {
        get => armorItemSlot;
        set {
            armorItemSlot = value;
            ArmorChanged?.Invoke(armorItemSlot);
        }
    }

    public bool IsDead => currentHealth <= 0f;

    public float RemainingHealthPercentage => currentHealth / MaxHealth;

    public IDamageDealer LastDamageDealer { get; set; }

    public int CritMultiplier {
        get {
            float critBuff = BuffAccounting?.ReadBuffSum(Buff.CritMulti) ?? 0;
            // The buff adds to the base multiplier of 2 and the sum is truncated, so fractional
            // buffs below 1 have no effect.
            return (int)(critMultiplier + critBuff);
        }
        set => critMultiplier = value;
    }

    public int Level {
        get => level;
        set {
            // Health is refilled to the new maximum before listeners hear about the level change.
            level = value;
            SetCurrentHealth(MaxHealth);
            OnLevelChanged?.Invoke(level);
        }
    }

    public int OverLevel {
        get => overlevel;
        set {
            overlevel = value;
            SetCurrentHealth(MaxHealth);
            OnOverLevelChanged?.Invoke(overlevel);
        }
        
    }
    public bool IsInMission { get; set; }

    public int DayFound {
        get => dayFound;
        set => dayFound = value;
    }

    public bool IsLeader {
        get => isLeader;
        set => isLeader = value;
    }

    public bool WasRevived {
        get => wasRevived;
        set => wasRevived = value;
    }

    public event Action<int> OnHealed;

    public void Heal(float value) {
        if (IsDead) {
            return;
        }

        float healBuff = BuffAccounting?.ReadBuffSum(Buff.HealMulti) ?? 0;
        // The heal is scaled by the buff and then capped at the missing health. With 5 missing, a
        // heal of 10 with a 0.5 buff becomes 15 and is clamped to 5.
        value *= 1 + healBuff;
        
        float missing = MaxHealth - currentHealth;
        value = Mathf.Clamp(value, 0, missing);
        
        if (value != 0) {
            OnHealed?.Invoke((int)value);
        }
        
        SetCurrentHealth(currentHealth + value);
    }

    /// <summary>
    /// Only the upper bound is enforced, so health can go below zero, which IsDead treats as dead.
    /// </summary>
    public void SetCurrentHealth(float value) {
        var oldHealth = currentHealth;
        currentHealth = value;

        if (currentHealth > MaxHealth) {
            currentHealth = MaxHealth;
        }

        HealthChanged?.Invoke(oldHealth, currentHealth);
    }

    public event Action<WeaponInstance> WeaponChanged;

    public event Action<ArmorInstance> ArmorChanged;

    public event Action<float, float> HealthChanged;

    public void ApplyDamage(float amount, IDamageDealer damagedealer) {
        LastDamageDealer = damagedealer;
        // With no armour the full amount is applied; otherwise ReduceDamage decides the amount and
        // spends the block pool.
        float damage = ArmorSlot?.ReduceDamage(amount) ?? amount;
        SetCurrentHealth(currentHealth - damage);

        // Clearing the slot through the property also raises ArmorChanged with null.
        if (ArmorSlot != null && ArmorSlot.RemainingBlockAmount <= 0f) {
            ArmorSlot = null;
        }
    }
}
