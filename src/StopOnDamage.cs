/*
 * Briefly stops the character when a StupidEnemy deals it positive damage. Its speed factor is set
 * to 0 for 0.25 s, and further hits are ignored until 0.5 s after the hit.
 */
using DG.Tweening;
using UnityEngine;

public class StopOnDamage : MonoBehaviour
{
    CharacterBehaviour myChar;
    const float effectDuration = .25f;
    const float cantBeAffectedDuration = .25f;
    bool canBeAffected = true;

    private void Start()
    {
        myChar = GetComponent<CharacterBehaviour>();
        myChar.ReceivedDamage += OnDamage;
    }

    private void OnDestroy()
    {
        if (myChar != null)
        {
            myChar.ReceivedDamage -= OnDamage;
        }
    }
    
    private void OnDamage(IDamagable damaged, Damage damage)
    {
        if (canBeAffected &&
            damage.damage > 0 &&
            damage.dealer is StupidEnemy)
        {
            canBeAffected = false;
            // The buff is keyed by this component, and the delayed RemoveBuff uses that key to
            // remove it.
            myChar.BuffAccounting.AddBuff(this, (int) BuffType.SpeedFactor, 0f);
            DOVirtual.DelayedCall(effectDuration, () => { myChar.BuffAccounting.RemoveBuff(this, (int) BuffType.SpeedFactor); });
            // Re-enabling waits for the effect duration plus the cooldown.
            DOVirtual.DelayedCall(effectDuration + cantBeAffectedDuration, () => { canBeAffected = true; });
        }
    }
}
