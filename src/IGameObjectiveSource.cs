/// <summary>
/// Objective source that initializes, hands out next objectives, finds them by Id and ignores ids.
/// </summary>
public interface IGameObjectiveSource
{
	IGameObjective GetNextObjective();

	IGameObjective FindObjective(string Id);

	void Ignore(string[] objectiveIds);

	void Initialize();
}
