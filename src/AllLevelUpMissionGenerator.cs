/*
 * Scriptable generator that, when its chance roll succeeds, builds an AllLevelUpMission from the
 * configured level amount and the inherited sprite, localization keys and id.
 */
using UnityEngine;
using Random = RandomNumberGeneration.Random;

public class AllLevelUpMissionGenerator : GenericEventMissionGenerator
{
    [SerializeField]
    private int level;

    public override IMission GenerateMission(Random randomGenerator, int day, float progress, IMission[] chosenMissions)
    {
        if (!(randomGenerator.NextDouble() < (double)chanceForMission))
        {
            return null;
        }
        return new AllLevelUpMission(missionSprite, level, Description, Name, MissionId);
    }
}
