// Stand-in for the AppLovin plugin (an ad service: not rebuilt). Ads load only with an SDK key; its
// events reach the listener object as the message onAppLovinEventReceived, as the plugin's do.
using UnityEngine;

public static class AppLovin
{
    static string listenerName;
    static string sdkKey;
    static bool isInterstitialLoaded;
    static bool isRewardedLoaded;

    public static void SetUnityAdListener(string gameObjectName) { listenerName = gameObjectName; }

    public static void SetSdkKey(string key) { sdkKey = key; }

    public static void InitializeSdk()
    {
        isInterstitialLoaded = isRewardedLoaded = false;
        Debug.Log(string.IsNullOrEmpty(sdkKey) ? "AppLovin: no SDK key, not started" : "AppLovin: started with SDK key " + sdkKey);
    }

    public static void SetHasUserConsent(string hasConsent) { Debug.Log("AppLovin: user consent " + hasConsent); }

    /// <summary>
    /// Loaded at once here; the real SDK fetches ads over the network first.
    /// </summary>
    public static void PreloadInterstitial(string zoneId) { isInterstitialLoaded = !string.IsNullOrEmpty(sdkKey); }

    public static bool HasPreloadedInterstitial(string zoneId) { return isInterstitialLoaded; }

    public static void ShowInterstitial()
    {
        if (!isInterstitialLoaded) return;
        isInterstitialLoaded = false;
        Debug.Log("AppLovin: showed interstitial");
        // Hidden is sent at once here; the real ad stays up until the user closes it.
        Send("HIDDENINTER");
    }

    public static void LoadRewardedInterstitial(string zoneId) { isRewardedLoaded = !string.IsNullOrEmpty(sdkKey); }

    public static bool IsIncentInterstitialReady(string zoneId) { return isRewardedLoaded; }

    public static void ShowRewardedInterstitial()
    {
        if (!isRewardedLoaded) return;
        isRewardedLoaded = false;
        Debug.Log("AppLovin: showed rewarded video");
        Send("REWARDAPPROVEDINFO");
        Send("HIDDENREWARDED");
    }

    public static void ShowAd(float x, float y)
    {
        if (!string.IsNullOrEmpty(sdkKey)) Debug.Log("AppLovin: showed banner at " + x + "," + y);
    }

    public static void HideAd() { Debug.Log("AppLovin: hid banner"); }

    static void Send(string eventText)
    {
        GameObject listener = GameObject.Find(listenerName);
        if (listener != null) listener.SendMessage("onAppLovinEventReceived", eventText);
    }
}
