/*
 * Connects a rewarded TV watch to the reward system. StartWatchTV hands the TVWatcher a reward
 * action bound to the caller's id, and the TVWatcher runs it after a successful watch. The reward
 * is a bundle built from RewardedAmount, tagged for analytics with the caller id and redeemed
 * through the RewardRedeemerController singleton.
 */
using System.Linq;
using UnityEngine;

public class PartsAndScrapTvWatcher : MonoBehaviour
{

    [SerializeField]
    private PartsRewardType partsRewardType;
    [SerializeField] private TVWatcher tvWatcher;

    public void StartWatchTV(string callerId, System.Action callback)
    {
        tvWatcher.StartWatchTV(() => provideReward(callerId), callback);
    }

    private void provideReward(string callerId)
    {
        
        var rewardDefinitions = new System.Collections.Generic.List<RewardDefinition>();
        GameBalance.GameEconomyAmount amount = RewardedAmount();
        // A zero or negative parts amount yields an empty bundle, which is still redeemed.
        if (amount.Parts>0)
        {
            rewardDefinitions.Add(new RewardDefinition
                                  {RewardType=partsRewardType,
                                      Arguments = new RewardArguments()
                                                 {Amount = amount.Parts
                                                  ,
                                                  

                                  }});
        }
        
        var rewardBundle    = new RewardBundle(rewardDefinitions.Select(d=>new PS.Games.RA.Game.RewardSystem.Reward(d)).ToArray());
        
        
        // These fields are set before RedeemBundle runs, so they are in place during redemption.
        GameAnalyticsHelper.ItemType       = "tv_reward";
        GameAnalyticsHelper.ItemId         = callerId;
        GameObjectSingleton<RewardRedeemerController>.Instance.RedeemBundle(rewardBundle);
    }

    public GameBalance.GameEconomyAmount RewardedAmount()
    {
        // The amount is a fixed single part, the same value the buttons display.
        long parts =  1;
        
        return new GameBalance.GameEconomyAmount{Parts = parts};
    }
}
