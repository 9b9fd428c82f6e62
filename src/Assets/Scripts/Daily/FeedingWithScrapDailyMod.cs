/*
 * Grants starting scrap, sets the food requirement to a Parts amount, and sets survivor level-up
 * costs in Parts. Nothing is undone when the modifier is disabled.
 */
using DG.Tweening;
using UnityEngine;

namespace Assets.Scripts.Daily
{
    public class FeedingWithScrapDailyMod : AbstractDailyGameModifier
    {
        [SerializeField]
        private int startingScrap;
        [SerializeField]
        private int feedingCost;
        [SerializeField]
        private int levelupFlatCost;
        [SerializeField]
        private int levelupScalingCost;
        
        public override void ActivateModifier()
        {
            GameBalance.Instance.PartsBalance.AddAmount(startingScrap);
            
            // The requirement sets only Parts, so its other fields keep their default values.
            FindObjectOfType<FoodResourceEffect>().ModifyFoodNeeded(new GameBalance.GameEconomyAmount()
            {
                Parts = feedingCost
            });

            // The upgrader is looked up when the half-second scaled-time delay ends, not at
            // activation.
            DOVirtual.DelayedCall(0.5f, () =>
            {
                var upgrader =
                    GameObjectSingleton<SingletonLookup>.Instance
                        .InstanceOfType<SurvivorUpgrader>();
                
                upgrader.FlatUpgradeCost = new GameBalance.GameEconomyAmount()
                {
                    Parts = levelupFlatCost
                };
                
                upgrader.PerUpgradeCost = new GameBalance.GameEconomyAmount()
                {
                    Parts = levelupScalingCost
                };
            }, false);
        }

        public override void DisableModifier()
        {
        }

        /// <summary>
        /// Placeholder {0} receives feedingCost and placeholder {1} receives startingScrap.
        /// </summary>
        public override string Description => string.Format(
            Loca.Get(this.description),
            this.feedingCost,
            this.startingScrap
        );
    }
}
