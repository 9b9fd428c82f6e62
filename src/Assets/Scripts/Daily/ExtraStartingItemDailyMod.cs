/*
 * Adds the rolled number of extra starting items to the daily's generation counter; the += lets
 * several such modifiers stack.
 */
using RogueArchitect.Save;

namespace Assets.Scripts.Daily
{
    public class ExtraStartingItemDailyMod : AbstractExtraStartingThingsDailyMod
    {
        public override void InstantModifyDaily(DailyModeInformation d)
        {
            getExtraThingCount();
            d._internalGenerationMoreItems += cachedNumberOfThings;
        }
    }
}
