/*
 * Wraps rewarded-ad playback, preloading a video at Start and again after each successful watch.
 * StartWatchTV shows an ad only when one is loaded. A successful result sets WatchedTvThisRound,
 * runs the reward action, preloads the next video, raises TVWatchingComplete and finally calls the
 * success callback.
 */
using System;
using PS.Ads;
using UnityEngine;
using UnityEngine.Assertions;
using Random = UnityEngine.Random;


public class TVWatcher : MonoBehaviour
{
    public event Action TVWatchingComplete;

    public bool WatchedTvThisRound;

    public bool IsRewardedAdAvailable => AdController.Instance.IsRewardedAdLoaded;


    #region mono

    private void Start()
    {
        AdController.Instance.PreloadRewardedVideo();
    }

    #endregion

    public void StartWatchTV(Action rewardAction, Action successCallback)
    {
        // With no ad loaded it only requests one and returns, so neither the reward nor the
        // callback runs.
        if (!IsRewardedAdAvailable)
        {
            AdController.Instance.PreloadRewardedVideo();
            return;
        }
        AdController.Instance.ShowRewardedAd((result) =>
                                             {
                                                 if (!result) return;
                                                 SuccesfullyWatchedTv(rewardAction);
                                                 successCallback?.Invoke();
                                             });
    }

    private void SuccesfullyWatchedTv(Action rewardAction)
    {
        WatchedTvThisRound = true;
        rewardAction();


        AdController.Instance.PreloadRewardedVideo();
        TVWatchingComplete?.Invoke();
    }
}
