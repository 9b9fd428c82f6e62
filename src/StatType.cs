/// <summary>
/// Health is 0, Shield 1 and Strength 2.
/// </summary>
public enum StatType
{
	Health,
	Strength = 2,
	Perception,
	Luck,
	Agility,
	Shield = 1
}
