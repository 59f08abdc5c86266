// Stand-in for the ad service's SDK (Tapdaq): settings, callbacks and an AdManager that loads, tells
// and shows ads by tag. No ad network is reached; each ad or banner shown or hidden is a line.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Tapdaq
{
    public enum TDBannerPosition { TOP, BOTTOM }
    public enum TDMBannerSize { BANNER }

    public class TDSettings
    {
        static TDSettings instance;
        public string android_applicationID, android_clientKey;
        public bool autoReloadAds;
        public static TDSettings getInstance() => instance ??= new TDSettings();
        internal static void Reset() => instance = null;
    }

    public class TDAdEvent
    {
        public string adType, tag;
    }

    public class TDAdError
    {
        public string message;
    }

    public class TDVideoReward
    {
        public bool RewardValid;
    }

    public static class TDCallbacks
    {
        public static event Action TapdaqConfigLoaded;
        public static event Action<TDAdError> TapdaqConfigFailedToLoad;
        public static event Action<TDAdEvent> AdAvailable;
        public static event Action<TDVideoReward> RewardVideoValidated;

        internal static void ConfigLoaded() => TapdaqConfigLoaded?.Invoke();
        internal static void ConfigFailed(TDAdError e) => TapdaqConfigFailedToLoad?.Invoke(e);
        internal static void Available(TDAdEvent e) => AdAvailable?.Invoke(e);
        internal static void Validated(TDVideoReward r) => RewardVideoValidated?.Invoke(r);
        internal static void Reset()
        {
            TapdaqConfigLoaded = null;
            TapdaqConfigFailedToLoad = null;
            AdAvailable = null;
            RewardVideoValidated = null;
        }
    }

    public static class AdManager
    {
        static readonly HashSet<(string type, string tag)> ready = new HashSet<(string, string)>();

        public static void Init()
        {
            var s = TDSettings.getInstance();
            if (string.IsNullOrEmpty(s.android_applicationID) || string.IsNullOrEmpty(s.android_clientKey))
                TDCallbacks.ConfigFailed(new TDAdError { message = "no application id or client key" });
            else
                TDCallbacks.ConfigLoaded();
        }

        static void Load(string type, string tag)
        {
            ready.Add((type, tag));
            // AdAvailable fires inside the Load call itself, before it returns, where the SDK
            // reports it only after a network fetch completes.
            TDCallbacks.Available(new TDAdEvent { adType = type, tag = tag });
        }

        static bool Show(string type, string tag)
        {
            if (!ready.Remove((type, tag))) return false;
            Engine.Say("ad " + type + " shown");
            if (TDSettings.getInstance().autoReloadAds) Load(type, tag);
            return true;
        }

        public static void LoadInterstitial(string tag) => Load("INTERSTITIAL", tag);
        public static void LoadVideo(string tag) => Load("VIDEO", tag);
        public static void LoadRewardedVideo(string tag) => Load("REWARD_AD", tag);
        public static bool IsInterstitialReady(string tag) => ready.Contains(("INTERSTITIAL", tag));
        public static bool IsVideoReady(string tag) => ready.Contains(("VIDEO", tag));
        public static bool IsRewardedVideoReady(string tag) => ready.Contains(("REWARD_AD", tag));
        public static void ShowInterstitial(string tag) => Show("INTERSTITIAL", tag);
        public static void ShowVideo(string tag) => Show("VIDEO", tag);

        /// <summary>A rewarded video watched to its end: the reward is validated.</summary>
        public static void ShowRewardVideo(string tag)
        {
            if (Show("REWARD_AD", tag)) TDCallbacks.Validated(new TDVideoReward { RewardValid = true });
        }

        public static void RequestBanner(TDMBannerSize size) => Engine.Say("banner " + size + " requested");
        public static void ShowBanner(TDBannerPosition position) => Engine.Say("banner shown " + position);
        public static void HideBanner() => Engine.Say("banner hidden");
        public static void OnApplicationPause(bool paused) { }

        internal static void Reset()
        {
            ready.Clear();
            TDSettings.Reset();
            TDCallbacks.Reset();
        }
    }
}
