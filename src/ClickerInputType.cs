/// <summary>
/// Clicker input choices: regroup button, loot button, any, or none.
/// </summary>
public enum ClickerInputType
{
	RegroupButton,
	LootButton,
	Any,
	None
}
