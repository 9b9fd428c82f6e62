/*
 * Grants a character buff only while health stays below a fraction of max health. Apply subscribes
 * to the character's HealthChanged event and checks nothing immediately, so the buff first appears
 * on the next health change. Detach unsubscribes and removes the buff.
 */
using UnityEngine;

public class CharacterbuffWithHealthTresholdMod : IWeaponMod
{
    private float healthTreshhold;
    private CharacterBehaviour character;
    private WeaponInstance weapon;
    public float Value { get; }
    public BuffType WeaponBuff { get; }

    public CharacterbuffWithHealthTresholdMod(BuffType buffType, float valueAdjustment, float healthTreshhold)
    {
        WeaponBuff = buffType;
        Value = valueAdjustment;
        this.healthTreshhold = healthTreshhold;
    }

    public void Apply(WeaponInstance weapon)
    {
        this.character = weapon.Character;
        this.weapon = weapon;
        weapon.Character.Character.Stats.HealthChanged += onHealthChanged;
    }

    private void onHealthChanged(float old, float current)
    {
        // With threshold 0.5 and max health 200, current health 80 gives 0.4, so the buff is
        // added. At current health 100 the ratio is exactly 0.5, so the buff is removed.
        if ((current / this.character.Character.Stats.MaxHealth) < healthTreshhold)
        {
            if (this.weapon.Character != null)
            {
                this.weapon.Character.BuffAccounting.AddBuff(this, (int) this.WeaponBuff, this.Value);
            }
        }
        else
        {
            if (weapon.Character != null)
            {
                weapon.Character.BuffAccounting.RemoveBuff(this, (int) WeaponBuff);
            }
        }
    }

    public void Detach(WeaponInstance weapon)
    {
        if (weapon.Character != null)
        {
            weapon.Character.Character.Stats.HealthChanged -= onHealthChanged;
            weapon.Character.BuffAccounting.RemoveBuff(this, (int) WeaponBuff);
        }
    }
}
