using UnityEngine;

/// <summary>
/// A kind of reward (parts, ...): gives the reward described by its arguments and names its icon.
/// </summary>
public abstract class AbstractRewardType : ScriptableObject
{
    /// <summary>
    /// Gives the reward and returns what was actually given.
    /// </summary>
    public abstract RewardArguments ProvideReward(RewardArguments arguments);

    public abstract Sprite GetRewardIcon(RewardArguments arguments);
}
