/*
 * Lets generation modifiers roll a count of extra starting things from their assigned seed and
 * show that count in their description.
 */
using RogueArchitect.Save;
using UnityEngine;

namespace Assets.Scripts.Daily
{
    public abstract class AbstractExtraStartingThingsDailyMod : AbstractDailyGenModifier
    {
        [SerializeField] 
        protected int minExtraThings = 2;
        [SerializeField] 
        protected int maxExtraThings = 3;
        protected int cachedNumberOfThings;
        
        protected void getExtraThingCount()
        {
            var run = new RandomNumberGeneration.Random(GeneratedModSeed);
            // A new generator is built from GeneratedModSeed on each call. The upper bound passed
            // is maxExtraThings + 1, which is 4 with the defaults.
            cachedNumberOfThings = run.Next(minExtraThings, maxExtraThings + 1);
        }

        /// <summary>
        /// Shows the value cached by the last getExtraThingCount call, which is 0 before any call.
        /// </summary>
        public override string Description => string.Format(Loca.Get(this.description), cachedNumberOfThings);
    }
}
