/*
 * When its roll succeeds, builds a GiveEquippable mission from the serialized item lists, level,
 * sprite, localization keys and id; otherwise it returns null.
 */
using UnityEngine;
using Random = RandomNumberGeneration.Random;

public class WeaponCraftingMissionGenerator : GenericEventMissionGenerator
{
    [SerializeField]
    private int level;

    [SerializeField]
    private AbstractScriptableListWithAmount[] possibleItems;

    public override IMission GenerateMission(Random randomGenerator, int day, float progress, IMission[] chosenMissions)
    {
        if (!(randomGenerator.NextDouble() < chanceForMission))
        {
            return null;
        }
        
        return new GiveEquippable(possibleItems, missionSprite, Name, Description, level, MissionId);
    }
}
