/*
 * Listens to the parent character's level changes and, on each one, heals every alive survivor in
 * the team by that survivor's MaxHealth.
 */
using UnityEngine;

public class HealEveryoneToFullOnLevelUp : MonoBehaviour
{
    private CharacterBehaviour myChar;

    private void Start()
    {
        myChar = GetComponentInParent<CharacterBehaviour>();
        myChar.Character.Stats.OnLevelChanged += HealEveryone;
    }

    private void OnDestroy()
    {
        // myChar is only set in Start, so this removal relies on Start having run before
        // destruction.
        myChar.Character.Stats.OnLevelChanged -= HealEveryone;
    }

    private void HealEveryone(int level)
    {
        foreach (var character in GameObjectSingleton<SurvivorManager>.Instance.AliveSurvivorsInTeam)
        {
            character.Character.Stats.Heal(character.Character.Stats.MaxHealth);
        }
    }
}
