/*
 * Loot pickup that grants a configured reward. On enable it shows the reward's icon. When looted,
 * it provides the reward, shows the granted amount and icon at its position, and shrinks back into
 * the pool.
 */
using UnityEngine;
using UnityEngine.UI;

public class RewardWorldspaceLoot : AbstractCurrencyLoot
{
    [SerializeField]private RewardDefinition reward;

    [SerializeField]private Image iconImage;

    protected override void onEnable()
    {
        iconImage.sprite = reward.RewardType.GetRewardIcon(reward.Arguments);
    }

    protected override void lootImpl()
    {
        RewardArguments finalReward = reward.RewardType.ProvideReward(reward.Arguments);

        // The icon comes from the arguments ProvideReward returned, not from the configured ones
        // shown on enable.
        Sprite rewardSprite = reward.RewardType.GetRewardIcon(finalReward);
        PointsWorldSpaceFeedback.Instance.ShowPointsEmission(myTransform.position, finalReward.Amount, 0f, rewardSprite);

        lootAnimation(true);
    }
}
