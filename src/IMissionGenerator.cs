/// <summary>
/// Creates a mission from a random generator, the day, progress and the missions already chosen.
/// </summary>
public interface IMissionGenerator
{
	string MissionId { get; }

	IMission GenerateMission(RandomNumberGeneration.Random randomGenerator, int day, float progress, IMission[] chosenMissions);
}
