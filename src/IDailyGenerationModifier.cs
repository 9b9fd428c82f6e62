/*
 * Daily modifier that also acts at once on a DailyModeInformation instance.
 */
using RogueArchitect.Save;
public interface IDailyGenerationModifier : IDailyModifier, IEncyclopediaEntry
{
	void InstantModifyDaily(DailyModeInformation d);
}
