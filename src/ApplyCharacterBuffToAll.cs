/*
 * Run modifier that applies one character boost effect to each alive survivor in the team,
 * recording who received it so that later activations skip them.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public sealed class ApplyCharacterBuffToAll : AbstractRunModifier
{
    [SerializeField]
    private AbstractCharacterBoostEffect effect;

    /// <summary>
    /// This list is never cleared, so a character boosted once is skipped by later activations,
    /// even after DisableModifier.
    /// </summary>
    private List<CharacterBehaviour> allcharacters = new List<CharacterBehaviour>();

    public override void ActivateModifier()
    {
        foreach (var character in GameObjectSingleton<SurvivorManager>.Instance.AliveSurvivorsInTeam)
        {
            if (!allcharacters.Contains(character))
            {
                effect.ActivateBoostForCharacter(character);
                allcharacters.Add(character);
            }
        }
    }

    public override void DisableModifier()
    {
        // Disables the effect for the survivors alive now, not for the recorded list.
        foreach (var character in GameObjectSingleton<SurvivorManager>.Instance.AliveSurvivorsInTeam)
        {
            effect.DisableBoostForCharacter(character);
        }
    }
}
