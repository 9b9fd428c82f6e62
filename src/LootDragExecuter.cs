/// <summary>
/// Drives each loot drag object per execution: while it has no target it searches the alive
/// survivors once it is ready to, otherwise it moves toward its target.
/// </summary>
public class LootDragExecuter : AbstractExecuter<LootDragExecuter, DragLootToCharacters>
{
	SurvivorManager survivorManager;

	public CharacterBehaviour[] AliveSurvivorsInTeam => survivorManager.AliveSurvivorsInTeam;

	void Awake()
	{
		survivorManager = GameObjectSingleton<SurvivorManager>.Instance;
	}

	protected override void ExecuteObject(DragLootToCharacters dragLogic)
	{
		if (!dragLogic.HasTarget) {
			if (dragLogic.ReadyToSearchForTarget()) {
				dragLogic.SearchForTarget(AliveSurvivorsInTeam);
			}
		}
		else {
			dragLogic.DragToTarget();
		}
	}
}
