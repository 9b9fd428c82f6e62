using UnityEngine;

/// <summary>
/// Reward of Amount rocket parts, each of which raises the rocket's build stage.
/// </summary>
[CreateAssetMenu(menuName = "RA/Rewards/Rocket Part")]
public class RocketPartRewardType : AbstractRewardType
{
    [SerializeField] private RocketManager rocketManager;
    [SerializeField] private Sprite icon;

    public override RewardArguments ProvideReward(RewardArguments arguments)
    {
        rocketManager.RocketStage += (int)arguments.Amount;
        return arguments;
    }

    public override Sprite GetRewardIcon(RewardArguments arguments)
    {
        return icon;
    }
}
