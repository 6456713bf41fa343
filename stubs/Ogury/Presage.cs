// Stand-in for the Ogury (Presage) plugin (an ad service: not rebuilt). Ads load only once it is
// started with an API key (an opt-in video also needs its ad unit); a shown video grants its reward.
using UnityEngine;

namespace PresageLib
{
    public static class Presage
    {
        internal static string apiKey;

        public static void Initialize(string key)
        {
            apiKey = key;
            Debug.Log("Ogury: started with API key " + key);
        }
    }

    public class PresageInterstitial
    {
        bool isLoaded;

        public void Load() { isLoaded = !string.IsNullOrEmpty(Presage.apiKey); }

        public bool IsLoaded() { return isLoaded; }

        public void Show()
        {
            if (!isLoaded) return;
            isLoaded = false;
            Debug.Log("Ogury: showed interstitial");
        }
    }

    public class PresageOptinVideo
    {
        public interface PresageOptinVideoCallback
        {
            void OnAdAvailable();
            void OnAdNotAvailable();
            void OnAdLoaded();
            void OnAdNotLoaded();
            void OnAdDisplayed();
            void OnAdClosed();
            void OnAdError(int code);
            void OnAdRewarded(RewardItem rewardItem);
        }

        public class RewardItem { }

        readonly string adUnit;
        PresageOptinVideoCallback callback;
        bool isLoaded;

        public PresageOptinVideo(string adUnit) { this.adUnit = adUnit; }

        public void SetPresageOptinVideoCallback(PresageOptinVideoCallback callback) { this.callback = callback; }

        public void Load()
        {
            isLoaded = !string.IsNullOrEmpty(Presage.apiKey) && !string.IsNullOrEmpty(adUnit);
            if (callback == null) return;
            // Load reports at once here; the real SDK loads over the network and answers later.
            if (isLoaded) callback.OnAdLoaded(); else callback.OnAdNotLoaded();
        }

        public bool IsLoaded() { return isLoaded; }

        public void Show()
        {
            if (!isLoaded) return;
            isLoaded = false;
            Debug.Log("Ogury: showed opt-in video " + adUnit);
            if (callback == null) return;
            // All three callbacks fire at once; the real ones come as the user watches and closes
            // the video.
            callback.OnAdDisplayed();
            callback.OnAdRewarded(new RewardItem());
            callback.OnAdClosed();
        }
    }
}
