// Stand-in for the Google Mobile Ads (AdMob) plugin (an ad service: not rebuilt). An ad loads only
// with a unit ID; a loaded interstitial prints its request's settings; a shown or destroyed one is
// used up; a banner prints its size and position.
using System.Collections.Generic;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public enum AdPosition { Top, Bottom, TopLeft, TopRight, BottomLeft, BottomRight, Center }

    public class AdSize
    {
        public static readonly AdSize Banner = new AdSize(320, 50);
        public static readonly AdSize IABBanner = new AdSize(468, 60);
        public static readonly AdSize Leaderboard = new AdSize(728, 90);
        public static readonly AdSize MediumRectangle = new AdSize(300, 250);
        public static readonly AdSize SmartBanner = new AdSize("smart banner");

        readonly string description;

        AdSize(string description) { this.description = description; }

        public AdSize(int width, int height) : this(width + "x" + height) { }

        public override string ToString() { return description; }
    }

    public class AdRequest
    {
        public class Builder
        {
            readonly List<string> settings = new List<string>();

            public Builder AddExtra(string key, string value) { settings.Add(key + "=" + value); return this; }

            public Builder AddTestDevice(string deviceId) { settings.Add("test device " + deviceId); return this; }

            public AdRequest Build() { return new AdRequest { settings = string.Join(", ", this.settings) }; }
        }

        internal string settings;
    }

    public class InterstitialAd
    {
        readonly string adUnitId;
        bool isLoaded;

        public InterstitialAd(string adUnitId) { this.adUnitId = adUnitId; }

        public void LoadAd(AdRequest request)
        {
            // Loaded at once here; the real plugin requests the ad over the network and raises
            // events such as OnAdLoaded when it arrives.
            isLoaded = !string.IsNullOrEmpty(adUnitId);
            if (isLoaded) Debug.Log("AdMob: loaded interstitial " + adUnitId + " (" + request.settings + ")");
        }

        public void Destroy() { isLoaded = false; }

        public bool IsLoaded() { return isLoaded; }

        public void Show()
        {
            if (!isLoaded) return;
            // The ad is used up at once here; the real one stays on screen until closed.
            isLoaded = false;
            Debug.Log("AdMob: showed interstitial " + adUnitId);
        }
    }

    public class BannerView
    {
        readonly string adUnitId;
        readonly AdSize adSize;
        readonly AdPosition position;
        bool isLoaded;

        public BannerView(string adUnitId, AdSize adSize, AdPosition position)
        {
            this.adUnitId = adUnitId;
            this.adSize = adSize;
            this.position = position;
        }

        // A loaded banner shows at once, as AdMob's does.
        public void LoadAd(AdRequest request)
        {
            isLoaded = !string.IsNullOrEmpty(adUnitId);
            Show();
        }

        public void Show()
        {
            if (isLoaded) Debug.Log("AdMob: showed banner " + adUnitId + " " + adSize + " at " + position);
        }

        /// <summary>
        /// Only logs; the real Hide takes the banner off the screen.
        /// </summary>
        public void Hide() { Debug.Log("AdMob: hid banner " + adUnitId); }

        public void Destroy()
        {
            isLoaded = false;
            Debug.Log("AdMob: destroyed banner " + adUnitId);
        }
    }
}
