/*
 * Lets the owner survive one lethal hit during this component's lifetime. Before damage lands, a
 * hit that would empty its health instead sets health to 1. The owner then gains invincibility and
 * doubled speed, damage and range. After level × 5 seconds the owner kills itself.
 */
using DG.Tweening;
using UnityEngine;

public class StayAliveLonger : MonoBehaviour
{
    private CharacterBehaviour myChar;

    private bool cheatedDeath = false;

    private void Start()
    {
        myChar = GetComponentInParent<CharacterBehaviour>();
        myChar.BeforeDamage += onDeath;
    }

    private void OnDestroy()
    {
        if (myChar != null)
        {
            myChar.BeforeDamage -= onDeath;
        }
    }

    private void onDeath(IDamagable damaged, Damage damage)
    {
        // Health is compared with the raw damage value before the hit: 20 health against 20 damage
        // triggers this.
        if (myChar.Character.Stats.CurrentHealth <= damage.damage && !cheatedDeath)
        {
            myChar.Character.Stats.SetCurrentHealth(1);
            myChar.BuffAccounting.AddBuff(this, BuffType.Invincible, 1);
            myChar.BuffAccounting.AddBuff(this, BuffType.SpeedFactor, 2);
            myChar.BuffAccounting.AddBuff(this, BuffType.DamageFactor, 2);
            myChar.BuffAccounting.AddBuff(this, BuffType.Range, 2);
            cheatedDeath = true;
            // Level 3 gives 15 seconds and level 0 gives none; false means the delay follows
            // Unity's time scale.
            DOVirtual.DelayedCall(myChar.Character.Stats.Level * 5, KillSelf, false);
        }
    }

    private void KillSelf()
    {
        // Invincibility is removed first so that the 999-point unblockable hit lands; the other
        // buffs are not removed here.
        myChar.BuffAccounting.RemoveBuff(this, BuffType.Invincible);
        myChar.DealDamage(new Damage()
        {
            damage = 999,
            damageType = DamageType.Unblockable,
            dealer = myChar
        });
    }
}
