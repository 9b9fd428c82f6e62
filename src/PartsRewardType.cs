/*
 * Grants the reward by adding Amount parts to the GameBalance singleton and reporting the same
 * amount to analytics as a resource source. The arguments come back unchanged, and the icon is
 * always the serialized sprite.
 */
using UnityEngine;

/// <summary>
/// Reward of Amount parts, added to the permanent balance.
/// </summary>
[CreateAssetMenu(menuName = "RA/Rewards/Parts")]
public class PartsRewardType : AbstractRewardType
{
    [SerializeField] private Sprite icon;

    public override RewardArguments ProvideReward(RewardArguments arguments)
    {
        GameBalance.Instance.AddAmount(new GameBalance.GameEconomyAmount { Parts = arguments.Amount });
        GameAnalyticsHelper.Resource(GAResourceFlowType.Source, "parts", arguments.Amount, GameAnalyticsHelper.ItemType, GameAnalyticsHelper.ItemId);
        return arguments;
    }

    public override Sprite GetRewardIcon(RewardArguments arguments)
    {
        return icon;
    }
}
