// The crate system's weighted entry of a reward table: how likely one reward bundle is to be drawn (working replacement).
using System;

namespace PS.Games.CrateSystem.LootCrateType
{
    [Serializable]
    public partial class WeightedRewardBundleDefinition
    {
        public int Weight = 1;

        public RewardBundleDefinition BundleDefinition;
    }
}
