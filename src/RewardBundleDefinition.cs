using UnityEngine;

/// <summary>
/// Asset listing the rewards of a bundle (an in-app pack, a crate's content, ...).
/// </summary>
[CreateAssetMenu(menuName = "RA/Rewards/Reward Bundle")]
public class RewardBundleDefinition : ScriptableObject
{
    [SerializeField] private RewardDefinition[] rewards = new RewardDefinition[0];

    public RewardDefinition[] Rewards
    {
        get => rewards ?? new RewardDefinition[0];
        set => rewards = value;
    }
}
