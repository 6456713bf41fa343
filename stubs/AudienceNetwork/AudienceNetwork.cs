// Stand-in for the Audience Network plugin (an ad service: not rebuilt). An ad loads only with a
// placement ID; a shown interstitial is used up and closes; a disposed banner counts as false.
using System;
using UnityEngine;

namespace AudienceNetwork
{
    public enum AdSize { BANNER_HEIGHT_50 }

    public enum AdPosition { TOP, BOTTOM }

    public class InterstitialAd
    {
        readonly string placementId;
        bool isLoaded;

        public Action InterstitialAdDidLoad;
        public Action interstitialAdDidClose;

        public InterstitialAd(string placementId) { this.placementId = placementId; }

        public void Register(GameObject gameObject) { }

        public void LoadAd()
        {
            isLoaded = !string.IsNullOrEmpty(placementId);
            if (!isLoaded) return;
            Debug.Log("Audience Network: loaded interstitial " + placementId);
            // Loads and reports at once here; the real SDK loads over the network.
            if (InterstitialAdDidLoad != null) InterstitialAdDidLoad();
        }

        public void Show()
        {
            if (!isLoaded) return;
            isLoaded = false;
            Debug.Log("Audience Network: showed interstitial " + placementId);
            // Reports closed at once; the real interstitial closes only when the user dismisses
            // it.
            if (interstitialAdDidClose != null) interstitialAdDidClose();
        }

        public void Dispose() { isLoaded = false; }
    }

    public class AdView
    {
        readonly string placementId;
        bool isDisposed;

        public Action AdViewDidLoad;

        public AdView(string placementId, AdSize size) { this.placementId = placementId; }

        public void Register(GameObject gameObject) { }

        public void LoadAd()
        {
            if (!string.IsNullOrEmpty(placementId) && AdViewDidLoad != null) AdViewDidLoad();
        }

        public void Show(AdPosition position)
        {
            if (!isDisposed) Debug.Log("Audience Network: showed banner " + placementId + " at " + position);
        }

        public void Dispose()
        {
            if (!isDisposed) Debug.Log("Audience Network: removed banner " + placementId);
            isDisposed = true;
        }

        public static implicit operator bool(AdView adView) { return adView != null && !adView.isDisposed; }
    }
}
