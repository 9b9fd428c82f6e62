/// <summary>
/// Flag telling whether looting is blocked for survivors.
/// </summary>
public interface ISurvivorLootBlock
{
	bool IsBlockedForSurvivors { get; }
}
