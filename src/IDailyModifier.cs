/// <summary>
/// Encyclopedia entry giving a daily modifier's type, blacklist, generated modifiers and seed.
/// </summary>
public interface IDailyModifier : IEncyclopediaEntry
{
	DailyModType ModType { get; }

	IDailyModifier[] Blacklist { get; }

	IDailyModifier[] Generates { get; }

	int GeneratedModSeed { get; set; }
}
