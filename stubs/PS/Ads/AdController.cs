// PS.Ads stand-in: rewarded ads; none is ever loaded unless a test loads one (plain stand-in).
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

        public int PreloadRequests { get; private set; }

        public int AdsShown { get; private set; }

        public static void LoadRewardedAdForTest()
        {
            Instance.IsRewardedAdLoaded = true;
        }

        public void PreloadRewardedVideo()
        {
            PreloadRequests++;
        }

        public void ShowRewardedAd(Action<bool> onFinished)
        {
            bool rewarded = IsRewardedAdLoaded;
            IsRewardedAdLoaded = false;
            if (rewarded)
            {
                AdsShown++;
            }
            onFinished?.Invoke(rewarded);
        }
    }
}
