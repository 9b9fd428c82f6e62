/*
 * When enabled, adds an ApplyBuffWhileActive to the character that applies a speed-factor buff
 * every 0.2 seconds to objects on mask within 3 units. UpdateValues recomputes the amount from the
 * current level.
 */
using UnityEngine;

public class SlowNearbySkill : AbstractCharacterSkill
{
    [SerializeField]
    private LayerMask mask;

    public override void EnableSkill(CharacterBehaviour character)
    {
        var buff = character.gameObject.AddComponent<ApplyBuffWhileActive>();
        buff.EffectInterval = 0.2f;
        buff.EffectRadius = 3f;
        updateBuffAccordingToLevel(character, buff);
        buff.BuffType = BuffType.SpeedFactor;
        buff.EffectLayerMask = mask;
    }

    private static void updateBuffAccordingToLevel(CharacterBehaviour character, ApplyBuffWhileActive buff)
    {
        // Level 0 gives a factor of 0.9 and level 10 gives 0.7; at level 45 and above the factor
        // is zero or less.
        buff.BuffAmount = 0.9f - 0.02f * character.Character.Stats.Level;
    }

    public override void UpdateValues(CharacterBehaviour character)
    {
        // GetComponentInChildren also checks the character's own object, which is where
        // EnableSkill added the component.
        var buff = character.GetComponentInChildren<ApplyBuffWhileActive>();
        updateBuffAccordingToLevel(character, buff);
    }
}
