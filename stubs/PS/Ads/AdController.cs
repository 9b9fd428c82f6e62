// PS.Ads stand-in: rewarded ads; a preload loads one rewarded ad, and showing it ends rewarded (plain stand-in).
using System;
using UnityEngine;

namespace PS.Ads
{
    public partial class AdController
    {
        private static AdController instance;

        static AdController()
        {
            EngineLoop.ResetHooks += () => instance = null;
        }

        public static AdController Instance
        {
            get
            {
                return instance ?? (instance = new AdController());
            }
        }

        public bool IsRewardedAdLoaded { get; private set; }

        public void PreloadRewardedVideo()
        {
            IsRewardedAdLoaded = true;
        }

        public void ShowRewardedAd(Action<bool> onFinished)
        {
            bool rewarded = IsRewardedAdLoaded;
            IsRewardedAdLoaded = false;
            onFinished?.Invoke(rewarded);
        }
    }
}
