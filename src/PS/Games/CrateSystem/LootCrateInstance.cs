// The crate system's crate: one unopened loot crate and the weighted reward bundles it may hold (working replacement).
using System;
using System.Linq;
using PS.Games.CrateSystem.LootCrateType;
using PS.Games.RA.Game.RewardSystem;

namespace PS.Games.CrateSystem
{
    [Serializable]
    public partial class LootCrateInstance
    {
        public string Id = Guid.NewGuid().ToString("N");

        public WeightedRewardBundleDefinition[] PossibleRewards = new WeightedRewardBundleDefinition[0];

        // Draws one of the possible reward bundles, each as likely as its weight; null when there are none.
        public WeightedRewardBundleDefinition PickReward(Random random)
        {
            var candidates = PossibleRewards.Where(r => r != null && r.Weight > 0).ToArray();
            int total = candidates.Sum(r => r.Weight);
            if (total <= 0)
            {
                return null;
            }
            int roll = random.Next(total);
            foreach (var candidate in candidates)
            {
                roll -= candidate.Weight;
                if (roll < 0)
                {
                    return candidate;
                }
            }
            return candidates[candidates.Length - 1];
        }

        // Draws the crate's reward bundle; a crate without possible rewards gives an empty bundle.
        public RewardBundle Open()
        {
            var picked = PickReward(new Random(UnityEngine.Random.Range(0, int.MaxValue)));
            if (picked == null || picked.BundleDefinition == null)
            {
                return new RewardBundle(new Reward[0]);
            }
            return RewardBundle.CreateFromDefintion(picked.BundleDefinition);
        }
    }
}
