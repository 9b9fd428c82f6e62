/*
 * While active, bans a set of special powers, activates healing food costs scaled by
 * healAmountMultiplier, and sets the regular food requirement to a default amount.
 */
using UnityEngine;

namespace Assets.Scripts.Daily
{
    public class HealingRequiresApplesDailyMod : AbstractDailyGameModifier
    {
        [SerializeField] 
        private float healAmountMultiplier = 3;
                
        [SerializeField]
        private BlackListFilter powerBlacklist;
        [SerializeField]
        private SpecialPowerDefinition[] powersToBlacklist;

        public override void ActivateModifier()
        {
            powerBlacklist.Add(powersToBlacklist);
            FindObjectOfType<HealingFoodCostModifier>().Activate(healAmountMultiplier);
            FindObjectOfType<FoodResourceEffect>().ModifyFoodNeeded(default);
        }

        public override void DisableModifier()
        {
            // Only the power ban is reversed; the healing cost and the food requirement stay as
            // they were set.
            powerBlacklist.Remove(powersToBlacklist);   
        }
    }
}
