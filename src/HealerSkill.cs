/*
 * A skill asset that adds an ApplyHealInArea component to the character with radius 3 and interval
 * 5, and a level-scaled heal per second; UpdateValues recomputes only the heal rate.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "RA/Skills/HealerSkill")]
public class HealerSkill : AbstractCharacterSkill
{
    [SerializeField] private LayerMask mask;

    private CharacterBehaviour myChar;

    public override void EnableSkill(CharacterBehaviour character)
    {
        var apply = character.gameObject.AddComponent<ApplyHealInArea>();
        apply.EffectRadius = 3;
        apply.EffectInterval = 5;
        // 0.2 per level step: level 4 gives 0.2 * 5 = 1, capped at 200.
        apply.HealPerSecond = Mathf.Clamp(0.2f * (character.Character.Stats.Level + 1), 0, 200);
        apply.EffectLayerMask = mask;
    }

    public override void UpdateValues(CharacterBehaviour character)
    {
        character.gameObject.GetComponentInChildren<ApplyHealInArea>().HealPerSecond = Mathf.Clamp(0.2f * (character.Character.Stats.Level + 1), 0, 200);
    }
}
