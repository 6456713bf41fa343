/*
 * Exposes ad network IDs, zone and placement IDs, and a cooldown value as static read-only
 * properties. Each property reads from SecurePlayerPrefs under a fixed key on every access and
 * caches nothing, so a value stored later is returned on the next read. The key strings must match
 * the ones used when the values were stored.
 */
using Secure;
using System.Text;

namespace AdsSDK
{
    public class AdKeysController
    {
        /// <summary>
        /// The string getters pass no default, so what an unset key returns is up to
        /// SecurePlayerPrefs.GetString.
        /// </summary>
        public static string AdmobBannerID { get { return SecurePlayerPrefs.GetString("admobBanner"); } }
        public static string AdmobInterstitialID { get { return SecurePlayerPrefs.GetString("admobInterstitial"); } }
        public static string UnityAdsID { get { return SecurePlayerPrefs.GetString("unityAds"); } }

        public static string ChartboostAppID { get { return SecurePlayerPrefs.GetString("chartboostAppID"); } }
        public static string ChartboostAppSignature { get { return SecurePlayerPrefs.GetString("chartboostAppSig"); } }
        public static string ApplovinAppID { get { return SecurePlayerPrefs.GetString("appLovinAppID"); } }
        public static string AdColonyAppID { get { return SecurePlayerPrefs.GetString("adColonyAppID"); } }
        public static string OguryAPIKey { get { return SecurePlayerPrefs.GetString("oguryApiKey"); } }

        public static string UnityRewardedVideoZoneID { get { return SecurePlayerPrefs.GetString("unityRewardedVideoZone"); } }

        public static string AdColonyVideoZoneID { get { return SecurePlayerPrefs.GetString("adColonyVideoZone"); } }
        public static string AdColonyRewardedVideoZoneID { get { return SecurePlayerPrefs.GetString("adColonyRewardedVideoZone"); } }

        public static string OguryRewardedVideoAdUnitID { get { return SecurePlayerPrefs.GetString("oguryRewardedVideoAdUnit"); } } 

        public static string FBBannerPlacementID { get { return SecurePlayerPrefs.GetString("fbBannerPlacement"); } }
        public static string FBInterstitialPlacementID { get { return SecurePlayerPrefs.GetString("fbInterstitialPlacement"); } }

        /// <summary>
        /// The explicit default means the result is 0 when no "coolDownTimer" value has been
        /// stored.
        /// </summary>
        public static int CoolDownTimer { get { return SecurePlayerPrefs.GetInt("coolDownTimer", 0); } } 
    }
}
