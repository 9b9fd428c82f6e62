/*
 * When enabled, multiplies the character's speed factor once by runningSpeedModifier; e.g. 1 × 1.2
 * gives 1.2.
 */
using UnityEngine;

public class RunnerSkill : AbstractCharacterSkill
{
    [SerializeField]
    private float runningSpeedModifier;

    public override void EnableSkill(CharacterBehaviour character)
    {
        character.SpeedFactor = character.SpeedFactor * runningSpeedModifier;
    }

    public override void UpdateValues(CharacterBehaviour character)
    {
        // no runtime values. ignore
    }
}
