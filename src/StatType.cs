/// <summary>
/// Value 1 is skipped: Health is 0 and Strength is 2.
/// </summary>
public enum StatType
{
	Health,
	Strength = 2,
	Perception,
	Luck,
	Agility
}
