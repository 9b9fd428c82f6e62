/*
 * On a successful chance roll, creates an UpgradeMission tied to the serialized inventory asset,
 * together with the inherited sprite, localization keys and id.
 */
using UnityEngine;
using Random = RandomNumberGeneration.Random;

public class UpgraderEventGenerator : GenericEventMissionGenerator
{
    [SerializeField]
    private Inventory inventory;

    public override IMission GenerateMission(Random randomGenerator, int day, float progress, IMission[] chosenMissions)
    {
        if (!(randomGenerator.NextDouble() < (double)chanceForMission))
        {
            return null;
        }
        return new UpgradeMission(inventory, missionSprite, Name, Description, MissionId);
    }
}
