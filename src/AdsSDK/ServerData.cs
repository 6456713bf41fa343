/*
 * Fetches per-game ad settings from a remote server, stores them in encrypted player prefs, and
 * reports the result through OnDataLoaded. Init chooses the base URL by account title. It then
 * either goes straight to the failure path (test mode or the macOS editor) or starts
 * UpdateIfRequired. That coroutine fetches a version text and downloads the platform's settings
 * file only when that text differs from the stored "_version". ParseData hands each JSON section
 * to a Save method, and every failure goes through OnDataFailedToLoad, which writes built-in
 * defaults only when no version was ever stored. OnDataLoaded must be assigned before Init,
 * because the test path invokes it before Init returns.
 */
using Newtonsoft.Json;
using Secure;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

namespace AdsSDK
{
    internal class ServerData : MonoBehaviour
    {
        /// <summary>
        /// Used for any account title other than the two that Init replaces; every request appends
        /// the game ID and a file path to it.
        /// </summary>
        private string baseURL = "https://ads-config.example/";

        /// <summary>
        /// Receives true when server settings are current, whether freshly saved or unchanged, and
        /// false on the fallback path; it is null-checked before every call, so it may be left
        /// unset.
        /// </summary>
        public Action<bool> OnDataLoaded;

        /// <summary>
        /// The first instance to wake becomes the shared one; nothing here marks it to survive
        /// scene loads.
        /// </summary>
        static ServerData _instance;
        public static ServerData SharedInstance { get { return _instance; } }

        void Awake()
        {
            // A later instance destroys its whole GameObject at once, so SharedInstance keeps
            // pointing at the first.
            if (_instance == null)
            {
                _instance = this;
            }
            else
                DestroyImmediate(gameObject);
        }

        /// <summary>
        /// gameID becomes a path segment, e.g. gameID "abc" requests baseURL + "abc/_version.json"
        /// and later baseURL + "abc/data/android.json".
        /// </summary>
        public void Init(string gameID, bool isTestEnabled, AccountTitle accountUsed)
        {
            if (accountUsed == AccountTitle.DorroRexStudios)
            {
                baseURL = "https://studio-one-ads.example/";
            }
            else if (accountUsed == AccountTitle.QuadaZaGames)
            {
                baseURL = "https://studio-two-ads.example/";
            }
            // This branch skips all networking and goes to the failure path, which may seed
            // defaults and calls OnDataLoaded(false) synchronously, inside this Init call.
            if (isTestEnabled || Application.platform == RuntimePlatform.OSXEditor)
            {
                OnDataFailedToLoad();
            }
            else
            {
                StartCoroutine(UpdateIfRequired(gameID));
            }
        }

        private IEnumerator UpdateIfRequired(string gameID)
        {
            // The version file's body is compared as raw text with the stored value, so any change
            // to it, even whitespace, triggers a full settings download.
            WWW www = new WWW(baseURL + gameID + "/_version.json");

            yield return www;

            if (www.isDone)
            {
                // On a network error the method falls back. Otherwise, a device with no stored
                // version reads "-1", which differs from the fetched text, so a first run always
                // downloads.
                if (!string.IsNullOrEmpty(www.error))
                {
                    OnDataFailedToLoad();
                }
                else if (SecurePlayerPrefs.GetString("_version", "-1") != www.text)
                {
                    // Every platform other than iPhone, including editors and standalone builds,
                    // requests the android file.
                    string url = baseURL + gameID + "/data/android.json";
                    if (Application.platform == RuntimePlatform.IPhonePlayer)
                    {
                        url = baseURL + gameID + "/data/iOS.json";
                    }
                    WWW content = new WWW(url);

                    yield return content;

                    if (content.isDone)
                    {
                        if (!string.IsNullOrEmpty(content.error))
                        {
                           OnDataFailedToLoad();
                        }
                        else
                        {
                            // Settings that lack a section or field count as a failed download.
                            try
                            {
                                // ParseData writes sections one after another, so settings saved
                                // before a missing field stay written while "_version" is left
                                // unchanged.
                                ParseData(content.text);
                            }
                            catch (KeyNotFoundException)
                            {
                                OnDataFailedToLoad();
                                yield break;
                            }
                            // The version is stored only after a complete parse, so after a failed
                            // parse the next launch sees a different or absent version and
                            // downloads again.
                            SecurePlayerPrefs.SetString("_version", www.text);

                            if (OnDataLoaded != null)
                            {
                                OnDataLoaded(true);
                            }
                        }

                    }
                }
                else 
                {
                 // Unchanged version: the settings stored by an earlier run are reused and
                 // reported as success without a second request.
                 if (OnDataLoaded != null)
                 {
                     OnDataLoaded(true);
                 }

                }
                
            }
        }

        /// <summary>
        /// Requires the adKeys, adPreferences and adPlacements sections, and a missing one throws
        /// KeyNotFoundException to the caller. Nested objects come back as Json.NET objects, whose
        /// ToString yields JSON text that each Save method parses again. crossPromoIDs is optional
        /// and is skipped when absent.
        /// </summary>
        void ParseData(string data)
        {
            Dictionary<string, System.Object> adData = JsonConvert.DeserializeObject<Dictionary<string, System.Object>>(data);

            SaveKeys(adData["adKeys"].ToString());
            SavePreferences(adData["adPreferences"].ToString());
            SavePlacements(adData["adPlacements"].ToString());
            //crossPromoIDs
            if (adData.ContainsKey("crossPromoIDs"))
            {
                SaveCrossPromoIDs(adData["crossPromoIDs"].ToString());
            }
        }

        /// <summary>
        /// Every field read here must exist in the section or KeyNotFoundException is thrown; one
        /// entry is written with a fixed value instead of being read from the data.
        /// </summary>
        private void SaveKeys(string keyStr)
        {
            Dictionary<string, System.Object> keyData = JsonConvert.DeserializeObject<Dictionary<string, System.Object>>(keyStr);
            
            SecurePlayerPrefs.SetString("adColonyAppID", keyData["adColonyAppID"].ToString());

            SecurePlayerPrefs.SetString("admobBanner", keyData["admobBanner"].ToString());

            SecurePlayerPrefs.SetString("admobInterstitial", keyData["admobInterstitial"].ToString());

            SecurePlayerPrefs.SetString("chartboostAppID", keyData["chartboostAppID"].ToString());

            SecurePlayerPrefs.SetString("chartboostAppSig", keyData["chartboostAppSig"].ToString());

            SecurePlayerPrefs.SetString("unityAds", keyData["unityAds"].ToString());

            SecurePlayerPrefs.SetString("appLovinAppID", "YOUR_APPLOVIN_SDK_KEY");

            SecurePlayerPrefs.SetString("oguryApiKey", keyData["oguryApiKey"].ToString());
        }

        /// <summary>
        /// The four values are stored verbatim as text, in the same form as the comma-separated
        /// lists SaveDefaultAdKeys writes.
        /// </summary>
        private void SavePreferences(string prefsStr)
        {
            Dictionary<string, System.Object> prefData = JsonConvert.DeserializeObject<Dictionary<string, System.Object>>(prefsStr);

            SecurePlayerPrefs.SetString("banner", prefData["banner"].ToString());

            SecurePlayerPrefs.SetString("interstitial", prefData["interstitial"].ToString());

            SecurePlayerPrefs.SetString("video", prefData["video"].ToString());

            SecurePlayerPrefs.SetString("rewardedVideo", prefData["rewardedVideo"].ToString());
        }

        private void SavePlacements(string placementsStr)
        {
            Dictionary<string, System.Object> placementData = JsonConvert.DeserializeObject<Dictionary<string, System.Object>>(placementsStr);

            SecurePlayerPrefs.SetString("unityRewardedVideoZone", placementData["unityRewardedVideoZone"].ToString());

            SecurePlayerPrefs.SetString("adColonyVideoZone", placementData["adColonyVideoZone"].ToString());

            SecurePlayerPrefs.SetString("adColonyRewardedVideoZone", placementData["adColonyRewardedVideoZone"].ToString());

            SecurePlayerPrefs.SetString("oguryRewardedVideoAdUnit", placementData["oguryRewardedVideoAdUnit"].ToString());
            SecurePlayerPrefs.SetString("fbBannerPlacement", placementData["fbBannerPlacement"].ToString());
            SecurePlayerPrefs.SetString("fbInterstitialPlacement", placementData["fbInterstitialPlacement"].ToString());


            SecurePlayerPrefs.SetString("location", placementData["location"].ToString());

            // Unlike the string fields, these two are converted to typed values. A JSON boolean's
            // text ("True") satisfies bool.Parse, and coolDownTimer must be an integer whose text
            // int.Parse accepts.
            SecurePlayerPrefs.SetBool("enableCrossPromo", bool.Parse(placementData["enableCrossPromo"].ToString()));

            SecurePlayerPrefs.SetInt("coolDownTimer", int.Parse(placementData["coolDownTimer"].ToString()));
        }

        //crossPromoIDs
        private void SaveCrossPromoIDs(string crossPromoStr)
        {
            // Stored as the raw JSON text of the section, without parsing.
            SecurePlayerPrefs.SetString("crossPromoIDs", crossPromoStr);
        }

        /// <summary>
        /// Defaults are written only when no version has ever been saved, so settings from an
        /// earlier successful download survive later failures; the callback always receives false
        /// here.
        /// </summary>
        private void OnDataFailedToLoad()
        {
            if (!SecurePlayerPrefs.HasKey("_version"))
            {
                SaveDefaultAdKeys();
            }
            //Handle on data loaded
            if (OnDataLoaded != null)
            {
                OnDataLoaded(false);
            }
        }

        /// <summary>
        /// Network IDs are written only on Android and iPhone; on any other platform, such as an
        /// editor, only the shared preferences below are set. The Android branch also sets two keys
        /// the iPhone branch leaves untouched.
        /// </summary>
        private void SaveDefaultAdKeys()
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                SecurePlayerPrefs.SetString("adColonyAppID", "YOUR_ADCOLONY_APP_ID_ANDROID");

                SecurePlayerPrefs.SetString("admobBanner", "YOUR_ADMOB_BANNER_ID_ANDROID");

                SecurePlayerPrefs.SetString("admobInterstitial", "YOUR_ADMOB_INTERSTITIAL_ID_ANDROID");
                SecurePlayerPrefs.SetString("chartboostAppID", "YOUR_CHARTBOOST_APP_ID_ANDROID");

                SecurePlayerPrefs.SetString("chartboostAppSig", "YOUR_CHARTBOOST_APP_SIGNATURE_ANDROID");
                SecurePlayerPrefs.SetString("unityAds", "YOUR_UNITY_ADS_GAME_ID_ANDROID");

                SecurePlayerPrefs.SetString("appLovinAppID", "YOUR_APPLOVIN_SDK_KEY");

                SecurePlayerPrefs.SetString("oguryApiKey", "YOUR_OGURY_API_KEY");

                SecurePlayerPrefs.SetString("unityRewardedVideoZone", "rewardedVideoZone");

                SecurePlayerPrefs.SetString("adColonyVideoZone", "YOUR_ADCOLONY_VIDEO_ZONE_ANDROID");

                SecurePlayerPrefs.SetString("adColonyRewardedVideoZone", "YOUR_ADCOLONY_REWARDED_VIDEO_ZONE_ANDROID");

                SecurePlayerPrefs.SetString("oguryRewardedVideoAdUnit", string.Empty);

                SecurePlayerPrefs.SetString("fbBannerPlacement", "YOUR_FB_BANNER_PLACEMENT_ID");
                SecurePlayerPrefs.SetString("fbInterstitialPlacement", "YOUR_FB_INTERSTITIAL_PLACEMENT_ID");
            }
            else if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                SecurePlayerPrefs.SetString("adColonyAppID", "YOUR_ADCOLONY_APP_ID_IOS");

                //IOSADMOBBANNER
                SecurePlayerPrefs.SetString("admobBanner", "YOUR_ADMOB_BANNER_ID_IOS");

                //IOSADMOBINTERSTITIAL
                SecurePlayerPrefs.SetString("admobInterstitial", "YOUR_ADMOB_INTERSTITIAL_ID_IOS");

                SecurePlayerPrefs.SetString("chartboostAppID", "YOUR_CHARTBOOST_APP_ID_IOS");

                SecurePlayerPrefs.SetString("chartboostAppSig", "YOUR_CHARTBOOST_APP_SIGNATURE_IOS");
                SecurePlayerPrefs.SetString("unityAds", "YOUR_UNITY_ADS_GAME_ID_IOS");

                SecurePlayerPrefs.SetString("appLovinAppID", "YOUR_APPLOVIN_SDK_KEY");

                SecurePlayerPrefs.SetString("unityRewardedVideoZone", "rewardedVideoZone");

                SecurePlayerPrefs.SetString("adColonyVideoZone", "YOUR_ADCOLONY_VIDEO_ZONE_IOS");

                SecurePlayerPrefs.SetString("adColonyRewardedVideoZone", "YOUR_ADCOLONY_REWARDED_VIDEO_ZONE_IOS");
                SecurePlayerPrefs.SetString("fbBannerPlacement", string.Empty);
                SecurePlayerPrefs.SetString("fbInterstitialPlacement", string.Empty);
            }

            // These shared defaults are written on every platform, as comma-separated network
            // names in the same form the server sections use.
            SecurePlayerPrefs.SetString("banner", "AppLovin");
            SecurePlayerPrefs.SetString("interstitial", "AppLovin,UnityAds,Chartboost");
            SecurePlayerPrefs.SetString("rewardedVideo", "UnityAds,Chartboost,AppLovin,AdColony");
            SecurePlayerPrefs.SetString("video", "UnityAds,Chartboost,AdColony");


            SecurePlayerPrefs.SetString("location", "PlayNext,Paused,LevelClear,MainMenu");

            SecurePlayerPrefs.SetBool("enableCrossPromo", false);
            // Stored encrypted as an int, matching how SavePlacements stores the downloaded value.
            SecurePlayerPrefs.SetInt("coolDownTimer", 15);
        }
    }
}
