/*
 * Adds the rolled number of extra starting powers to the daily's generation counter; the += lets
 * several such modifiers stack.
 */
using RogueArchitect.Save;
using UnityEngine;

namespace Assets.Scripts.Daily
{
    public class ExtraStartingPowerDailyMod : AbstractExtraStartingThingsDailyMod
    {
        public override void InstantModifyDaily(DailyModeInformation d)
        {
            getExtraThingCount();
            d._internalGenerationMorePowers += cachedNumberOfThings;
        }
    }
}
