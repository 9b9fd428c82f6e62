/// <summary>
/// Single method that returns an int loot modification.
/// </summary>
public interface ILootModifier
{
	int ModifyLoot();
}
