/*
 * On a successful chance roll, creates a LevelUPEventMission with only the inherited sprite and
 * id, because its texts are fixed keys.
 */
using RandomNumberGeneration;

public class LevelUpEventMissionGenerator : GenericEventMissionGenerator
{
    public override IMission GenerateMission(Random randomGenerator, int day, float progress, IMission[] chosenMissions)
    {
        if (!(randomGenerator.NextDouble() < (double)chanceForMission))
        {
            return null;
        }
        return new LevelUPEventMission(missionSprite, MissionId);
    }
}
