using PS.Games.CrateSystem;
using PS.Games.CrateSystem.LootCrateType;
using UnityEngine;

/// <summary>
/// Reward of Amount unopened loot crates, each drawing from the possible reward bundles, added to
/// the crate manager.
/// </summary>
[CreateAssetMenu(menuName = "RA/Rewards/Crate")]
public class CrateRewardType : AbstractRewardType
{
    [SerializeField] private Sprite icon;
    [SerializeField] private WeightedRewardBundleDefinition[] possibleRewards = new WeightedRewardBundleDefinition[0];

    public override RewardArguments ProvideReward(RewardArguments arguments)
    {
        for (int i = 0; i < arguments.Amount; i++)
        {
            LootCrateManager.FindInstance().AddCrate(new LootCrateInstance { PossibleRewards = possibleRewards });
        }
        return arguments;
    }

    public override Sprite GetRewardIcon(RewardArguments arguments)
    {
        return icon;
    }
}
