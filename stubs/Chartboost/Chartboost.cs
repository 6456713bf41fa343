// Stand-in for the Chartboost plugin (an ad service: not rebuilt). Ads cache only once it is created
// with an app ID and signature; a shown ad is used up, and a rewarded video reports completion.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ChartboostSDK
{
    public class CBLocation
    {
        public static readonly CBLocation Default = locationFromName("Default");

        readonly string name;

        CBLocation(string name) { this.name = name; }

        public static CBLocation locationFromName(string name) { return new CBLocation(name); }

        public override string ToString() { return name; }
    }

    public static class Chartboost
    {
        static bool isStarted;
        static readonly HashSet<string> interstitials = new HashSet<string>();
        static readonly HashSet<string> rewardedVideos = new HashSet<string>();

        public static event Action<CBLocation, int> didCompleteRewardedVideo;

        public static void CreateWithAppId(string appId, string appSignature)
        {
            isStarted = !string.IsNullOrEmpty(appId) && !string.IsNullOrEmpty(appSignature);
            interstitials.Clear();
            rewardedVideos.Clear();
            Debug.Log(isStarted ? "Chartboost: started with app ID " + appId : "Chartboost: no app ID, not started");
        }

        public static void restrictDataCollection(bool shouldRestrict) { Debug.Log("Chartboost: restrict data collection " + shouldRestrict); }

        /// <summary>
        /// Caches at once here; the real SDK downloads the ad first.
        /// </summary>
        public static void cacheInterstitial(CBLocation location) { if (isStarted) interstitials.Add(location.ToString()); }

        public static bool hasInterstitial(CBLocation location) { return interstitials.Contains(location.ToString()); }

        public static void showInterstitial(CBLocation location)
        {
            if (interstitials.Remove(location.ToString())) Debug.Log("Chartboost: showed interstitial at " + location);
        }

        public static void cacheRewardedVideo(CBLocation location) { if (isStarted) rewardedVideos.Add(location.ToString()); }

        public static bool hasRewardedVideo(CBLocation location) { return rewardedVideos.Contains(location.ToString()); }

        public static void showRewardedVideo(CBLocation location)
        {
            if (!rewardedVideos.Remove(location.ToString())) return;
            Debug.Log("Chartboost: showed rewarded video at " + location);
            // Completion fires at once with a fixed reward of 1; the real event comes after the
            // user watches the video.
            if (didCompleteRewardedVideo != null) didCompleteRewardedVideo(location, 1);
        }
    }
}
