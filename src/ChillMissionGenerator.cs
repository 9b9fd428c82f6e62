/*
 * Builds a ChillMission with the configured rating and amount when the roll succeeds. For example,
 * with chanceForMission 0.3 a roll of 0.2 yields a mission and a roll of 0.5 yields null.
 */
using UnityEngine;
using Random = RandomNumberGeneration.Random;

public sealed class ChillMissionGenerator : GenericEventMissionGenerator
{
    [SerializeField]
    private int chillAmount;

    [SerializeField]
    private ChillRating chillRating;

    public override IMission GenerateMission(Random randomGenerator, int day, float progress, IMission[] chosenMissions)
    {
        if (!(randomGenerator.NextDouble() < (double)chanceForMission))
        {
            return null;
        }
        return new ChillMission(chillRating, missionSprite, Name, Description, chillAmount, MissionId);
    }
}
