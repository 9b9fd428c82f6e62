/*
 * Scene-bound singleton that applies a reward bundle and then starts its display sequence, giving
 * the display manager a completion action that passes the same bundle to the optional callback.
 */
using System;
using DG.Tweening;
using UnityEngine;

public class RewardRedeemerController : GameObjectSingleton<RewardRedeemerController>
{
    protected override bool dontDestroyOnLoad
    {
        get => false;
    }



    private RewardDisplayManager rewardDisplay;

    private void Awake()
    {
        rewardDisplay = GameObjectSingleton<RewardDisplayManager>.Instance;
    }

    public void RedeemBundle(RewardBundle bundle, Action<RewardBundle> callback = null)
    {
        bundle.Redeem();
        rewardDisplay.StartRewardSequence(bundle, () => callback?.Invoke(bundle));

    }
}
