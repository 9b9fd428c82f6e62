/*
 * On a successful roll, creates a RepairMission bound to the serialized weapon inventory, so
 * Activatable and the repair both act on that inventory asset.
 */
using UnityEngine;
using Random = RandomNumberGeneration.Random;

public class RepairMissionGenerator : GenericEventMissionGenerator
{
    [SerializeField]
    private Inventory weaponInventory;

    public override IMission GenerateMission(Random randomGenerator, int day, float progress, IMission[] chosenMissions)
    {
        if (!(randomGenerator.NextDouble() < (double)chanceForMission))
        {
            return null;
        }
        return new RepairMission(weaponInventory, missionSprite, MissionId);
    }
}
