/*
 * Builds a RestMission on a successful roll and passes maxHpBuff as the health increase. A value
 * of 0 makes the mission heal without raising maximum health.
 */
using UnityEngine;
using Random = RandomNumberGeneration.Random;

public class RestMissionGenerator : GenericEventMissionGenerator
{
    [SerializeField]
    private int maxHpBuff;

    public override IMission GenerateMission(Random randomGenerator, int day, float progress, IMission[] chosenMissions)
    {
            
        if (!(randomGenerator.NextDouble() < (double)chanceForMission))
        {
            return null;
        }
            
        return new RestMission(missionSprite, maxHpBuff, Name, Description, MissionId);
    }
}
