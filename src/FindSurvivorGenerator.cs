/*
 * Builds a FindSurvivorMission on a successful roll. It looks up the scene's BaseEntrance
 * transform and GateController at generation time, so the mission holds those references from
 * creation on.
 */
using UnityEngine;
using Random = RandomNumberGeneration.Random;

public class FindSurvivorGenerator : GenericEventMissionGenerator
{
    [SerializeField]
    private int survivorLevel;

    [SerializeField]
    private GameObject survivorPrefab;

    public override IMission GenerateMission(Random randomGenerator, int day, float progress, IMission[] chosenMissions)
    {
        if (!(randomGenerator.NextDouble() < (double)chanceForMission))
        {
            return null;
        }
        return new FindSurvivorMission(survivorPrefab, missionSprite, Object.FindObjectOfType<BaseEntrance>().transform, Object.FindObjectOfType<GateController>(), survivorLevel, Name, Description, MissionId);
    }
}
