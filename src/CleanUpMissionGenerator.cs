/*
 * When the roll succeeds, wraps the serialized balance amount, the sprite and the inherited id and
 * localization keys in a CleanUpMission. The constructor takes the id before the name and the
 * description, so the argument order here matters.
 */
using UnityEngine;
using Random = RandomNumberGeneration.Random;

public class CleanUpMissionGenerator : GenericEventMissionGenerator
{
    [SerializeField]
    private int amountToGive;

    [SerializeField]
    private GameBalance.GameEconomyAmount balance;

    public override IMission GenerateMission(Random randomGenerator, int day, float progress, IMission[] chosenMissions)
    {
        if (!(randomGenerator.NextDouble() < (double)chanceForMission))
        {
            return null;
        }
        return new CleanUpMission(balance, missionSprite, MissionId, Name, Description);
    }
}
