// Stand-ins for the mobile SDKs the game calls: the analytics SDK (GameAnalyticsSDK), the ad SDK
// (GoogleMobileAds.Api.Reward and the AdManager that wraps it) and the share plug-in (NativeShare).
// No service is reached: each prints one line of what it did. The ad stand-in has a video ready
// unless the host or a test sets videoReady to false.
using System;
using UnityEngine;

namespace GameAnalyticsSDK
{
    public enum GAProgressionStatus { Start, Complete }

    public static class GameAnalytics
    {
        public static void Initialize() => Debug.Log("analytics: initialized");
        public static void NewProgressionEvent(GAProgressionStatus status, string progression) =>
            Debug.Log("analytics: " + status + " " + progression);
        public static void NewProgressionEvent(GAProgressionStatus status, string progression, int score) =>
            Debug.Log("analytics: " + status + " " + progression + " score " + score);
    }
}

namespace GoogleMobileAds.Api
{
    public class Reward { }
}

public static class NativeShare
{
    public static void Share(string body, string filePath, string url, string subject, string mimeType, bool chooser, string chooserText) =>
        Debug.Log("share: " + body);
}

public class AdManager
{
    internal static AdManager instance;
    public static AdManager Instance => instance ??= new AdManager();
    public bool videoReady = true;

    public void ShowBanner() => Debug.Log("ads: banner");
    public void ShowInterstitial(Action onClosed)
    {
        Debug.Log("ads: interstitial");
        onClosed?.Invoke();
    }
    public bool IsRewardedVideoLoaded(bool reload) => videoReady;
    public void ShowRewardedVideo(Action<GoogleMobileAds.Api.Reward> onSuccess, Action onFailed)
    {
        Debug.Log("ads: rewarded video " + (videoReady ? "watched" : "not ready"));
        if (videoReady) onSuccess(new GoogleMobileAds.Api.Reward());
        else onFailed();
    }
}
