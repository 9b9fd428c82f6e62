/*
 * Sets the food requirement to a Food amount of foodCost at activation, and disabling leaves it in
 * place.
 */
using UnityEngine;

namespace Assets.Scripts.Daily
{
    public class IncreasedFeedingRequirementDailyMod : AbstractDailyGameModifier
    {
        [SerializeField]
        private int foodCost;

        private FoodResourceEffect foodResourceEffect;
        
        public override void ActivateModifier()
        {
            foodResourceEffect = FindObjectOfType<FoodResourceEffect>();
            // Only Food is set, so the amount's other fields keep their default values.
            this.foodResourceEffect.ModifyFoodNeeded(new GameBalance.GameEconomyAmount()
            {
                Food = foodCost
            });
        }

        public override void DisableModifier()
        {
        }
    }
}
