/*
 * Skill asset that gives the character a weapon-damage-factor buff of 0.05 plus 0.05 per level, so
 * level 4 gives 0.25.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "RA/Skills/WeaponDamage")]
public class WeaponDamageSkill : AbstractCharacterSkill
{
    public override void EnableSkill(CharacterBehaviour character)
    {
        character.BuffAccounting.AddBuff(this, BuffType.WeaponDamageFactor, 0.05f + 0.05f * character.Character.Stats.Level);
    }

    public override void UpdateValues(CharacterBehaviour character)
    {
        // The old buff is removed before the recomputed value is added.
        character.BuffAccounting.RemoveBuff(this, BuffType.WeaponDamageFactor);
        character.BuffAccounting.AddBuff(this, BuffType.WeaponDamageFactor, 0.05f + 0.05f * character.Character.Stats.Level);
    }
}
