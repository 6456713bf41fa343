// Stand-in for the AdColony plugin (an ad service: not rebuilt). Only zones configured with an app ID
// can be requested; an ad can be shown once, and a shown ad grants its zone's reward.
using System;
using UnityEngine;

namespace AdColony
{
    public enum AdOrientationType { AdColonyOrientationPortrait, AdColonyOrientationLandscape, AdColonyOrientationAll }

    public class AppOptions
    {
        public AdOrientationType AdOrientation;
        public bool GdprRequired;
        public string GdprConsentString;
    }

    public class InterstitialAd
    {
        public string ZoneId;
        internal bool isShown;
    }

    public static class Ads
    {
        static string[] zones = new string[0];

        public static event Action<InterstitialAd> OnRequestInterstitial;
#pragma warning disable CS0067 // no ad stays long enough here to expire
        public static event Action<InterstitialAd> OnExpiring;
#pragma warning restore CS0067
        public static event Action<string, bool, string, int> OnRewardGranted;

        public static void Configure(string appId, AppOptions appOptions, string[] zoneIds)
        {
            zones = string.IsNullOrEmpty(appId) ? new string[0] : zoneIds;
            Debug.Log(string.IsNullOrEmpty(appId) ? "AdColony: no app ID, not started" : "AdColony: started with app ID " + appId + ", zones " + string.Join(",", zoneIds));
        }

        public static void RequestInterstitialAd(string zoneId, object adOptions)
        {
            if (!string.IsNullOrEmpty(zoneId) && Array.IndexOf(zones, zoneId) >= 0 && OnRequestInterstitial != null)
            {
                OnRequestInterstitial(new InterstitialAd { ZoneId = zoneId });
            }
        }

        public static void ShowAd(InterstitialAd ad)
        {
            if (ad.isShown) return;
            ad.isShown = true;
            Debug.Log("AdColony: showed ad of zone " + ad.ZoneId);
            // The reward's name and amount are fixed here, and every shown ad grants one; AdColony
            // grants only for rewarded zones, with the name and amount set for the zone.
            if (OnRewardGranted != null) OnRewardGranted(ad.ZoneId, true, "reward", 1);
        }
    }
}
