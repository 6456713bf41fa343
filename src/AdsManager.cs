/*
 * Shows the game's ads through one persistent singleton that wraps several ad SDKs: AdMob, Unity
 * Ads, Chartboost, AdColony, AppLovin, Ogury (Presage) and the FB Audience Network. Init must run
 * first. It copies the keys into fields, reads the stored consent choice, then starts and
 * pre-caches each network. Game code then asks for ads through ShowAds, ShowBanner or
 * ShowRewardedVideo. Each of these walks a comma-separated network list from SecurePlayerPrefs in
 * order, uses the first network with an ad ready, and then asks the networks to cache again. A
 * stored "noads" of 1 makes the interstitial and banner paths return early, and network callbacks
 * report finished rewarded videos through OnRewardedVideoCompleted.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Advertisements;
using GoogleMobileAds;
using GoogleMobileAds.Api;

using AdsSDK;
using StarterPack;
using PresageLib;
using Secure;
using AudienceNetwork;
using ChartboostSDK;

/// <summary>
/// Awake keeps the first instance as SharedInstance and destroys later copies, so the fields below
/// are per-game state that lives across scene loads.
/// </summary>
public class AdsManager : MonoBehaviour {

	/// <summary>
	/// Raised by VideoWatchedCompletely with the reward amount. Every shown caller passes
	/// Configuration.SharedInstance.VideoReward, not an amount reported by a network. With no
	/// listener attached, a finished video is only logged.
	/// </summary>
	public System.Action <int> OnRewardedVideoCompleted;

	/// <summary>
	/// The video location is cached in Init and used by ShowVideoInterstitial, while plain
	/// interstitials and rewarded videos use CBLocation.Default. The cross-promo location below is
	/// used only by CacheCBCrossPromo and ShowCBCrossPromo.
	/// </summary>
	public readonly ChartboostSDK.CBLocation CB_VideoLocation = ChartboostSDK.CBLocation.locationFromName ("Video");
	public readonly ChartboostSDK.CBLocation CB_CrossPromoLocation = ChartboostSDK.CBLocation.locationFromName ("CrossPromo");

	private static AdsManager _instance;

	// Ad Provider Variables
	private string admobBannerID = string.Empty;
	/// <summary>
	/// All IDs start empty and are filled from AdKeysController by InitializeIDs at the top of
	/// Init. An empty adColonyAppID or oguryApiKey makes Init skip that network.
	/// </summary>
	private string admobInterstitialID = string.Empty;
	private string unityAdsID = string.Empty;
	private string chartboostAppID = string.Empty;
	private string chartboostAppSignature = string.Empty;
	private string appLovinAppID = string.Empty;
	private string adColonyAppID = string.Empty;
	private string oguryApiKey = string.Empty;
	private string unityRewardedVideoZoneID = string.Empty;
	/// <summary>
	/// The two AdColony zone IDs also decide, in OnAdColonyVideoCached and OnAdColonyVideoExpired,
	/// which field an incoming ad belongs to.
	/// </summary>
	private string adColonyVideoZoneID = string.Empty;
	private string adColonyRewardedVideoZoneID = string.Empty;
	private string oguryRewardedVideoAdUnitID = string.Empty;
	private string fbInterstitialPlacementID = string.Empty;
	private string fbBannerPlacementID = string.Empty;

	// Ad Type Variables
	private BannerView[] bannerView = null;
	private GoogleMobileAds.Api.InterstitialAd interstitial = null;
	/// <summary>
	/// Seconds that AdMob, Chartboost, Unity Ads and AppLovin must each wait after their own last
	/// show before ShowInterstitial or ShowVideoInterstitial may use them again. FB, Ogury and
	/// AdColony are not limited by it.
	/// </summary>
	private int coolDownTimer;
	/// <summary>
	/// Ready AdColony ads, one per zone. Each is set when the SDK reports a filled request and
	/// cleared as soon as it is shown or expires, so non-null means an ad can be shown now.
	/// </summary>
	private AdColony.InterstitialAd videoADC = null;
	private AdColony.InterstitialAd rewardedVideoADC = null;
	/// <summary>
	/// Both stay null when oguryApiKey is empty, and every use checks them for null.
	/// </summary>
	private PresageInterstitial presageInterstitial = null;
	private PresageOptinVideo presageOptinVideo = null;

	private AudienceNetwork.InterstitialAd fbInterstitialAd = null;
	private AdView fbBannerAd = null;
    /// <summary>
    /// Where the FB banner was placed once loaded, kept so Update can show it again at the same
    /// spot after the device turns.
    /// </summary>
    private AudienceNetwork.AdPosition fbBannerPosition;

    /// <summary>
    /// Set by the FB interstitial's load callback and cleared when it is shown or a new one is
    /// requested. The show paths read this flag instead of asking the SDK.
    /// </summary>
    private bool isFBInterstitialLoaded;
    /// <summary>
    /// Last orientation seen; Update compares it with the current orientation each frame.
    /// </summary>
    private DeviceOrientation currentDeviceOrientation;

	// Private Variables
    private List<int> pendingBanners = null;

    /// <summary>
    /// False until the first PlayNext placement. That first one tries a video interstitial and
    /// later ones a plain interstitial. It is not saved, so it starts false again on each app
    /// launch.
    /// </summary>
    private bool isPlayNextVideoShown;

    /// <summary>
    /// True only for a stored "personalized_ads" of 1. Both a refusal (-1) and no answer yet (0)
    /// mean non-personalized requests.
    /// </summary>
    private bool showPersonalizedAds = false;

    /// <summary>
    /// Realtime seconds of each network's last interstitial show. InitializeIDs sets them to
    /// -coolDownTimer, so the first show is allowed at once. Example: with a cooldown of 30, a show
    /// at 100 s blocks that network until 130 s. Chartboost and Unity Ads each share one stamp
    /// between the plain and video paths.
    /// </summary>
    private float lastAdmobServed = -1;
    private float lastChartboostServed = -1;
    private float lastUnityServed = -1;
    private float lastAppLovinServed = -1;

    public static AdsManager SharedInstance {
        get {
            return _instance;
        }
    }

    /// <summary>
    /// These properties read through to Configuration.SharedInstance on each call, so no value is
    /// kept here.
    /// </summary>
    public AccountTitle AccountUsed {
        get {
            return Configuration.SharedInstance.AccountUsed;
        }
    }

    internal string GameID {
        get {
            return Configuration.SharedInstance.GameID;
        }
    }

    internal bool IsTestEnabled {
        get {
            return Configuration.SharedInstance.IsTestEnabled;
        }
    }

	/// <summary>
	/// Must run before the banner, interstitial and rewarded calls. It fills the IDs, allocates
	/// bannerView, configures each SDK with the stored consent choice and starts the first loads.
	/// </summary>
	public void Init()
	{
		// Comes first, since every step below reads these IDs.
		InitializeIDs();

		// A stored 1 means consent. A stored 0 (not asked) or -1 (refused) both give false.
		showPersonalizedAds = SecurePlayerPrefs.GetInt("personalized_ads", 0, true) == 1;

		// Initialize Admob
        if (SecurePlayerPrefs.GetInt("noads", 0, true) == 0) {
            // Only this AdMob setup checks noads here; the other networks below are still
            // configured.
            interstitial = new GoogleMobileAds.Api.InterstitialAd(admobInterstitialID);
            // "npa" is "1" when consent is missing, which asks AdMob for non-personalized ads.
            // Requests from the listed test devices are treated as test requests.
            AdRequest request = new AdRequest.Builder()
            .AddExtra("npa", showPersonalizedAds ? "0" : "1")
            .AddTestDevice("TEST_DEVICE_ID_1")
            .AddTestDevice("TEST_DEVICE_ID_2")
            .AddTestDevice("TEST_DEVICE_ID_3")
            .AddTestDevice("TEST_DEVICE_ID_4")
            .AddTestDevice("TEST_DEVICE_ID_5")
            .Build ();

            interstitial.LoadAd(request);
        }

		// One slot per configured banner, indexed like Configuration.SharedInstance.Banners.
		// ShowBanner fills the slots on demand, and every banner method indexes this array, so
		// they all need Init to have run.
		bannerView = new BannerView[Configuration.SharedInstance.Banners.Length];

		// Initialize UnityAds
		if(Advertisement.isSupported)
		{
            // The consent metadata is set before Initialize, so Unity Ads starts with it.
            MetaData gdprMetaData = new MetaData("gdpr");
            gdprMetaData.Set("consent", showPersonalizedAds ? "true" : "false");
            Advertisement.SetMetaData(gdprMetaData);
            Advertisement.Initialize (unityAdsID);
		}

		// Initialize Chartboost
		Chartboost.CreateWithAppId (chartboostAppID, chartboostAppSignature);
        // Data collection is restricted unless the player agreed.
        Chartboost.restrictDataCollection(!showPersonalizedAds);

		// Initialize AdColony
		if (!string.IsNullOrEmpty (adColonyAppID))
		{
			AdColony.AppOptions appOptions = new AdColony.AppOptions ();
			// Sets landscape orientation and marks GDPR as required, with consent string "1" or
			// "0" from the stored choice. Both zones are registered here so they can be requested
			// further down.
			appOptions.AdOrientation = AdColony.AdOrientationType.AdColonyOrientationLandscape;
            appOptions.GdprRequired = true;
            appOptions.GdprConsentString = showPersonalizedAds ? "1" : "0";
			AdColony.Ads.Configure (adColonyAppID, appOptions, new string[] { adColonyVideoZoneID, adColonyRewardedVideoZoneID });
		}

		// Initialize Applovin
		AppLovin.SetUnityAdListener(gameObject.name);
		AppLovin.SetSdkKey(appLovinAppID);
		AppLovin.InitializeSdk();
        AppLovin.SetHasUserConsent(showPersonalizedAds ? "true" : "false");

		// Initialize Ogury
        if (!string.IsNullOrEmpty(oguryApiKey)) {
            Presage.Initialize(oguryApiKey);
            presageInterstitial = new PresageInterstitial();
            presageOptinVideo = new PresageOptinVideo(oguryRewardedVideoAdUnitID);
            // The callback acts only on a granted reward; see PresageOptinVideoImpl.
            presageOptinVideo.SetPresageOptinVideoCallback(new PresageOptinVideoImpl(presageOptinVideo));
        }

		// Cache Videos and Interstitial Ads
		CacheInterstitialAds();
		Chartboost.cacheRewardedVideo(ChartboostSDK.CBLocation.Default);
		Chartboost.cacheInterstitial(CB_VideoLocation);
		if (!string.IsNullOrEmpty (adColonyAppID)) {
			AdColony.Ads.RequestInterstitialAd (adColonyVideoZoneID, null);
			AdColony.Ads.RequestInterstitialAd (adColonyRewardedVideoZoneID, null);
		}

		AppLovin.PreloadInterstitial (null);
        AppLovin.LoadRewardedInterstitial(null);

		if (presageOptinVideo != null) {
			presageOptinVideo.Load();
		}
	}

    /// <summary>
    /// Shows the consent dialog only when no choice is stored (0) or isForced is true; a stored 1
    /// or -1 skips it. OnDialogClose saves the answer. Later AdMob requests built in
    /// CacheInterstitialAds use the new value, but the settings passed to other SDKs in Init are
    /// not changed here.
    /// </summary>
    public void GetGDPRConsent(bool isForced = false) {
        if (SecurePlayerPrefs.GetInt("personalized_ads", 0, true) == 0 || isForced) {
            string btnYes = "Yes, show relevant ads";
            string btnNo = "No, show less relevant ads";

            // Shorter button labels on screens under 1000 pixels tall; for example, a
            // 720-pixel-high screen gets "see relevant ads".
            if (Screen.height < 1000) {
                btnYes = "see relevant ads";
                btnNo = "see less relevant ads";
            }
            AndroidDialog dialog = AndroidDialog.Create("Help Keep Developer Profitable", "We care about your privacy and data security.\n\nCan we continue to use your data to tailor ads for you?\nYou can change your choice anytime.", btnYes, btnNo);
            dialog.ActionComplete += OnDialogClose;
        }
    }

    /// <summary>
    /// A refusal stores -1 rather than 0, so GetGDPRConsent can tell "refused" from "never asked".
    /// Any other result leaves both the stored value and the flag unchanged.
    /// </summary>
    private void OnDialogClose(IOSDialogResult result) {
        switch (result) {
            case IOSDialogResult.YES:
                showPersonalizedAds = true;
                SecurePlayerPrefs.SetInt("personalized_ads", 1, true);
                break;
            case IOSDialogResult.NO:
                showPersonalizedAds = false;
                SecurePlayerPrefs.SetInt("personalized_ads", -1, true);
                break;
        }
    }

    /// <summary>
    /// Same mapping as the overload above, for the Android dialog that GetGDPRConsent creates.
    /// </summary>
    private void OnDialogClose(AndroidDialogResult result) {
        switch (result) {
            case AndroidDialogResult.YES:
                showPersonalizedAds = true;
                SecurePlayerPrefs.SetInt("personalized_ads", 1, true);
                break;
            case AndroidDialogResult.NO:
                showPersonalizedAds = false;
                SecurePlayerPrefs.SetInt("personalized_ads", -1, true);
                break;
        }
    }

	/// <summary>
	/// The flag is saved at once, so it holds after a restart. Banners are destroyed now, and later
	/// interstitial, video and banner calls return early on it. ShowRewardedVideo does not read it,
	/// so rewarded videos stay available.
	/// </summary>
	public void DisableAllAds()
	{
        // Disable Ads (No Ads)
        SecurePlayerPrefs.SetInt("noads", 1, true);
        SecurePlayerPrefs.Save();

        // Destroy all banners
		DestroyAllBanners();
	}

	public void ShowAds(Location location)
	{
        if (SecurePlayerPrefs.GetInt("noads", 0, true) == 1) {
            Debug.Log("Starter Pack: Ads have been disabled, due to No Ads IAP!");
            return;
        }

		// The "location" string lists enabled placements. A placement is on when its enum name
		// appears anywhere in that string, so an empty string turns every placement off.
		string value = SecurePlayerPrefs.GetString("location", string.Empty, true);
		if (!value.Contains(location.ToString()))
		{
			Debug.Log(string.Format("Starter Pack: Ads for Placement '{0}' are disabled!", location.ToString()));
			return;
		}

		switch (location)
		{
		// The first PlayNext tries a video interstitial, which itself falls back to a plain one if
		// no video is ready. Later PlayNext calls go straight to a plain interstitial.
		case Location.PlayNext:
			if (!isPlayNextVideoShown)
			{
				ShowVideoInterstitial();
				isPlayNextVideoShown = true;
			}
			else
			{
				ShowInterstitial();
			}
			break;
		case Location.Back:
			ShowInterstitial();
			break;
		case Location.Paused:
			ShowVideoInterstitial();
			break;
		case Location.LevelFailed:
            // Level end picks randomly between a video, a plain interstitial or nothing; see
            // ShowAds().
            ShowAds();
			break;
		case Location.LevelClear:
            ShowAds();
			break;
		case Location.MainMenu:
			ShowVideoInterstitial();
			break;
		}
	}

	/// <summary>
	/// Opens the developer store page chosen by the configured account. An account with no case
	/// here opens an empty link.
	/// </summary>
	public void ShowMoreGames()
	{
		string linkMoreGames = string.Empty;
        switch (AccountUsed)
        {
            case AccountTitle.CaldaTro:
                linkMoreGames = "https://play.google.com/store/apps/developer?id=Sample+Team+Alpha";
                break;
            case AccountTitle.RaldeRen:
				linkMoreGames = "https://play.google.com/store/apps/developer?id=Sample+Team+Beta";
                break;
            case AccountTitle.MileRo:
				linkMoreGames = "https://play.google.com/store/apps/developer?id=Sample+Team+Gamma";
                break;
            case AccountTitle.RenroVel:
                linkMoreGames = "https://play.google.com/store/apps/developer?id=Sample+Team+Delta";
                break;
        }
		Application.OpenURL(linkMoreGames);
	}

	/// <summary>
	/// Tries networks in the "rewardedVideo" order, starts the first ready video and returns
	/// whether one started. The reward arrives later through a network callback and
	/// VideoWatchedCompletely. Example: with the list "Chartboost,UnityAds" and only Unity Ads
	/// ready, Chartboost is skipped and the Unity Ads video is shown.
	/// </summary>
	public bool ShowRewardedVideo()
	{
		bool isRewardedVideoShown = false;
		// Entries must match AdsProvider names exactly, including case. An empty setting splits
		// into one empty entry, so no network is tried.
		string[] ads_networks = SecurePlayerPrefs.GetString("rewardedVideo", string.Empty, true).Split(',');
		for (int i = 0; i < ads_networks.Length; i++)
		{
			if (ads_networks[i].Equals(AdsProvider.Ogury.ToString()))
			{
				if (presageOptinVideo != null && presageOptinVideo.IsLoaded())
				{
					presageOptinVideo.Show();
					isRewardedVideoShown = true;
				}
			}
			else if (ads_networks[i].Equals(AdsProvider.UnityAds.ToString()))
			{
				if (Advertisement.IsReady(unityRewardedVideoZoneID))
				{
					ShowOptions options = new ShowOptions();
					// OnUnityRewardedVideoShown pays only when the video finished.
					options.resultCallback = OnUnityRewardedVideoShown;
					Advertisement.Show(unityRewardedVideoZoneID, options);
					isRewardedVideoShown = true;
				}
			}
			else if (ads_networks[i].Equals(AdsProvider.AdColony.ToString()))
			{
				if (!string.IsNullOrEmpty(adColonyAppID) && rewardedVideoADC != null)
				{
					AdColony.Ads.ShowAd(rewardedVideoADC);
					// The AdColony ad is cleared and a new one requested right away, so
					// rewardedVideoADC stays null until the SDK fills it again.
					OnAdColonyVideoExpired(rewardedVideoADC);
					isRewardedVideoShown = true;
				}
			}
			else if (ads_networks[i].Equals(AdsProvider.Chartboost.ToString()))
			{
				if (Chartboost.hasRewardedVideo(ChartboostSDK.CBLocation.Default))
				{
					Chartboost.showRewardedVideo(ChartboostSDK.CBLocation.Default);
					isRewardedVideoShown = true;
				}
			}
			else if (ads_networks[i].Equals(AdsProvider.AppLovin.ToString()))
			{
				if (AppLovin.IsIncentInterstitialReady(null))
				{
					AppLovin.ShowRewardedInterstitial();
					isRewardedVideoShown = true;
				}
			}

			if (isRewardedVideoShown)
            {
				break;
            }
		}

		// Chartboost and Ogury are asked to cache again whether or not a video played.
		Chartboost.cacheRewardedVideo(ChartboostSDK.CBLocation.Default);
		if (presageOptinVideo != null)
		{
			presageOptinVideo.Load();
		}

		return isRewardedVideoShown;
	}

	/// <summary>
	/// Only the networks of the configured "rewardedVideo" list count, the ones ShowRewardedVideo
	/// tries.
	/// </summary>
	public bool IsRewardedVideoAvailable()
	{
		// List.Contains matches whole entries, so the list order matters only to
		// ShowRewardedVideo, not here.
		List<string> ads_networks = new List<string>(SecurePlayerPrefs.GetString("rewardedVideo", string.Empty, true).Split(','));
		if (ads_networks.Contains(AdsProvider.Ogury.ToString()) && presageOptinVideo != null && presageOptinVideo.IsLoaded())
		{
			return true;
		}

		if (ads_networks.Contains(AdsProvider.UnityAds.ToString()) && Advertisement.IsReady(unityRewardedVideoZoneID))
		{
			return true;
		}

		if (ads_networks.Contains(AdsProvider.AdColony.ToString()) && !string.IsNullOrEmpty(adColonyAppID) && rewardedVideoADC != null)
		{
			return true;
		}

		if (ads_networks.Contains(AdsProvider.Chartboost.ToString()) && Chartboost.hasRewardedVideo(ChartboostSDK.CBLocation.Default))
		{
			return true;
		}

		if (ads_networks.Contains(AdsProvider.AppLovin.ToString()) && AppLovin.IsIncentInterstitialReady(null))
		{
			return true;
		}

		return false;
	}

    /// <summary>
    /// Shows the banner configured at index with the first "banner" entry that is FB, Admob or
    /// AppLovin; other entries are skipped. It returns silently when noads is 1 and logs an error
    /// for an index outside Banners.
    /// </summary>
    public void ShowBanner(int index) {
        if (SecurePlayerPrefs.GetInt("noads", 0, true) == 1) return;

        if (index >= 0 && index < Configuration.SharedInstance.Banners.Length)
        {
            // While the cross-promo More Games screen is up, the index is queued instead. The
            // handler is subscribed only when the queue is empty, so it is attached once per
            // batch, and it replays the queue when the player picks a game.
            if (CrossPromoManager.SharedInstance.IsMoreGamesDisplayed())
            {
                if (pendingBanners == null)
                {
                    pendingBanners = new List<int>();
                }

                if (pendingBanners.Count <= 0)
                {
                    CrossPromoManager.SharedInstance.OnMoreGamesPlayGameClicked += OnCrossPromoMoreGamesPlayClickedEvent;
                }

                pendingBanners.Add(index);
                return;
            }

            string[] ads_network = SecurePlayerPrefs.GetString("banner", string.Empty, true).Split(',');
            for (int i = 0; i < ads_network.Length; i++) {
                // Only one FB banner exists at a time: each call disposes the previous one and
                // loads a new one, whatever the index. The loop stops as soon as the load starts,
                // so later networks are not tried even if FB fails to load.
                if (ads_network[i].Equals(AdsProvider.FB.ToString())) {
                    if (fbBannerAd) {
                        fbBannerAd.Dispose();
                    }

                    fbBannerAd = new AdView(fbBannerPlacementID, AudienceNetwork.AdSize.BANNER_HEIGHT_50);
                    fbBannerAd.Register(gameObject);
                    // Runs once the ad has loaded. The three bottom positions map to BOTTOM; every
                    // other position, including Center, maps to TOP.
                    fbBannerAd.AdViewDidLoad = () => {
                        fbBannerPosition = AudienceNetwork.AdPosition.TOP;
                        if (Configuration.SharedInstance.Banners[index].bannerPosition == GoogleMobileAds.Api.AdPosition.Bottom ||
                            Configuration.SharedInstance.Banners[index].bannerPosition == GoogleMobileAds.Api.AdPosition.BottomLeft ||
                            Configuration.SharedInstance.Banners[index].bannerPosition == GoogleMobileAds.Api.AdPosition.BottomRight) {
                            fbBannerPosition = AudienceNetwork.AdPosition.BOTTOM;
                        }

                        fbBannerAd.Show(fbBannerPosition);
                    };
                    fbBannerAd.LoadAd();
                    break;
                } else {
                    if (ads_network[i].Equals(AdsProvider.Admob.ToString())) {
                        // An Admob banner is created once per index, and again after it is
                        // destroyed; in between it is only shown and hidden.
                        if (bannerView[index] != null) {
                            bannerView[index].Show();
                        } else {
                            // Defaults to SmartBanner. Custom takes the width and height from this
                            // banner's configuration entry.
                            GoogleMobileAds.Api.AdSize adSize = GoogleMobileAds.Api.AdSize.SmartBanner;
                            switch (Configuration.SharedInstance.Banners[index].bannerSize) {
                                case BannerSize.Banner:
                                    adSize = GoogleMobileAds.Api.AdSize.Banner;
                                    break;
                                case BannerSize.IABBanner:
                                    adSize = GoogleMobileAds.Api.AdSize.IABBanner;
                                    break;
                                case BannerSize.Leaderboard:
                                    adSize = GoogleMobileAds.Api.AdSize.Leaderboard;
                                    break;
                                case BannerSize.MediumRectangle:
                                    adSize = GoogleMobileAds.Api.AdSize.MediumRectangle;
                                    break;
                                case BannerSize.SmartBanner:
                                    adSize = GoogleMobileAds.Api.AdSize.SmartBanner;
                                    break;
                                case BannerSize.Custom:
                                    adSize = new GoogleMobileAds.Api.AdSize(
                                        Configuration.SharedInstance.Banners[index].width,
                                        Configuration.SharedInstance.Banners[index].height);
                                    break;
                            }
                            bannerView[index] = new BannerView(admobBannerID,
                                adSize, Configuration.SharedInstance.Banners[index].bannerPosition);
                            AdRequest request = new AdRequest.Builder()
                                .Build();
                            bannerView[index].LoadAd(request);
                        }
                        break;
                    } else if (ads_network[i].Equals(AdsProvider.AppLovin.ToString())) {
                        // AppLovin gets a fixed coordinate pair per configured position. A
                        // position with no case keeps the Top pair.
                        float x = -10000.0f;
                        float y = -40000.0f;
                        switch (Configuration.SharedInstance.Banners[index].bannerPosition) {
                            case GoogleMobileAds.Api.AdPosition.Bottom:
                                x = -10000.0f;
                                y = -50000.0f;
                                break;
                            case GoogleMobileAds.Api.AdPosition.BottomLeft:
                                x = -20000.0f;
                                y = -50000.0f;
                                break;
                            case GoogleMobileAds.Api.AdPosition.BottomRight:
                                x = -30000.0f;
                                y = -50000.0f;
                                break;
                            case GoogleMobileAds.Api.AdPosition.Center:
                                x = -10000.0f;
                                y = -10000.0f;
                                break;
                            case GoogleMobileAds.Api.AdPosition.Top:
                                x = -10000.0f;
                                y = -40000.0f;
                                break;
                            case GoogleMobileAds.Api.AdPosition.TopLeft:
                                x = -20000.0f;
                                y = -40000.0f;
                                break;
                            case GoogleMobileAds.Api.AdPosition.TopRight:
                                x = -30000.0f;
                                y = -40000.0f;
                                break;
                        }

                        AppLovin.ShowAd(x, y);
                        break;
                    }
                }
            }
        }
        else
        {
            Debug.LogError("Starter Pack: Banner Index is out of Range, not showing ads. Index = " + index);
        }
    }

    /// <summary>
    /// Acts on the first kind of banner found: the AdMob banner at index, else the FB banner, else
    /// AppLovin's. The FB banner is disposed, not hidden, so the next ShowBanner loads a new one.
    /// </summary>
    public void HideBanner(int index) {
        if (index >= 0 && index < Configuration.SharedInstance.Banners.Length) {
            if (bannerView[index] != null) {
                bannerView[index].Hide();
            } else if (fbBannerAd != null) {
                fbBannerAd.Dispose();
            } else {
                AppLovin.HideAd();
            }
        } else {
            Debug.LogError("Banner Index is out of Range, not hiding ads. Index = " + index);
        }
    }

    /// <summary>
    /// Works like HideBanner, but an AdMob banner is also destroyed and its slot cleared. The next
    /// ShowBanner for that index then builds and loads a fresh banner.
    /// </summary>
    public void DestoryBanner(int index) {
        if (index >= 0 && index < Configuration.SharedInstance.Banners.Length) {
            if (bannerView[index] != null) {
                bannerView[index].Hide();
                bannerView[index].Destroy();
                bannerView[index] = null;
            } else if (fbBannerAd != null) {
                fbBannerAd.Dispose();
            } else {
                AppLovin.HideAd();
            }
        } else {
            Debug.LogError("Banner Index is out of Range, not destroying ads. Index = " + index);
        }
    }

    /// <summary>
    /// AdMob banners are only hidden and stay in bannerView, so ShowBanner can show them again
    /// without a new request.
    /// </summary>
    public void HideAllBanners() {
        for (int i = 0; i < Configuration.SharedInstance.Banners.Length; i++) {
            if (bannerView[i] != null) {
                bannerView[i].Hide();
            }
        }

        AppLovin.HideAd();

        if (fbBannerAd != null) {
            fbBannerAd.Dispose();
        }
    }

    /// <summary>
    /// Called by DisableAllAds; it clears every bannerView slot as well as hiding AppLovin's banner
    /// and disposing the FB banner.
    /// </summary>
    public void DestroyAllBanners() {
        for (int i = 0; i < Configuration.SharedInstance.Banners.Length; i++) {
            if (bannerView[i] != null) {
                bannerView[i].Hide();
                bannerView[i].Destroy();
                bannerView[i] = null;
            }
        }

        AppLovin.HideAd();

        if (fbBannerAd != null) {
            fbBannerAd.Dispose();
        }
    }

    /// <summary>
    /// Receives Ogury opt-in video events; every callback except OnAdRewarded is empty.
    /// </summary>
    private class PresageOptinVideoImpl : PresageOptinVideo.PresageOptinVideoCallback {

        public PresageOptinVideoImpl(PresageOptinVideo presageOptinVideo) {

        }

        public void OnAdAvailable() {

        }

        public void OnAdClosed() {

        }

        public void OnAdDisplayed() {

        }

        public void OnAdError(int code) {

        }

        public void OnAdLoaded() {

        }

        public void OnAdNotAvailable() {

        }

        public void OnAdNotLoaded() {

        }

        public void OnAdRewarded(PresageOptinVideo.RewardItem rewardItem) {
            // Pays the configured VideoReward and restores normal time scale.
            AdsManager.SharedInstance.VideoWatchedCompletely(Configuration.SharedInstance.VideoReward);
            Time.timeScale = 1;
        }
    }

    /// <summary>
    /// Random.Range(0, 10) returns 0 to 9. Values 0–2 (30%) try a video interstitial, 3–7 (50%) a
    /// plain interstitial, and 8–9 (20%) show nothing.
    /// </summary>
    private void ShowAds() {
        int ads = Random.Range(0, 10);
        if (ads <= 2) {
            ShowVideoInterstitial();
        } else if (ads >= 3 && ads <= 7) {
            ShowInterstitial();
        }
    }

    /// <summary>
    /// Asks each network to have an interstitial ready. Runs from Init and after every show
    /// attempt.
    /// </summary>
    private void CacheInterstitialAds() {
        if (SecurePlayerPrefs.GetInt("noads", 0, true) == 1) return;

        if (presageInterstitial != null && !presageInterstitial.IsLoaded()) {
			presageInterstitial.Load();
		}

        // Each call disposes the FB interstitial and requests a new one, so isFBInterstitialLoaded
        // stays false until the new ad's load callback fires.
        if (fbInterstitialAd != null) {
            fbInterstitialAd.Dispose();
        }
        isFBInterstitialLoaded = false;
        fbInterstitialAd = new AudienceNetwork.InterstitialAd(fbInterstitialPlacementID);
        fbInterstitialAd.Register(gameObject);

        // Set delegates to get notified on changes or when the user interacts with the ad.
        fbInterstitialAd.InterstitialAdDidLoad = () =>
        {
            isFBInterstitialLoaded = true;
        };
        // The closed ad is disposed; the next CacheInterstitialAds call creates its replacement.
        fbInterstitialAd.interstitialAdDidClose = () =>
        {
            if (fbInterstitialAd != null)
            {
                fbInterstitialAd.Dispose();
            }
        };

        // Initiate the request to load the ad.
        fbInterstitialAd.LoadAd();

        if (!AppLovin.HasPreloadedInterstitial(null)) {
            AppLovin.PreloadInterstitial(null);
        }

		// A loaded AdMob interstitial is kept; a used or failed one is destroyed and asked for
		// again with the player's consent.
		if (interstitial == null || !interstitial.IsLoaded()) {
			if (interstitial != null) {
				interstitial.Destroy();
			}
			interstitial = new GoogleMobileAds.Api.InterstitialAd(admobInterstitialID);
			AdRequest adRequest = new AdRequest.Builder().AddExtra("npa", showPersonalizedAds ? "0" : "1").Build();
			interstitial.LoadAd(adRequest);
		}

		// Cached only when no interstitial is already waiting at the default location.
		if (!Chartboost.hasInterstitial(ChartboostSDK.CBLocation.Default))
		{
			Chartboost.cacheInterstitial(ChartboostSDK.CBLocation.Default);
		}
	}

	/// <summary>
	/// Walks the "interstitial" list in order and shows the first network that is ready and, where
	/// one applies, out of its cooldown. The stamp of the network used is set to the current
	/// realtime.
	/// </summary>
	private void ShowInterstitial()
	{
        if (SecurePlayerPrefs.GetInt("noads", 0, true) == 1) return;

        bool isInterstitialShown = false;

        string[] ads_network = SecurePlayerPrefs.GetString("interstitial", string.Empty, true).Split(',');
        for (int i = 0; i < ads_network.Length; i++) {
            if (ads_network[i].Equals(AdsProvider.FB.ToString())) {
                if (isFBInterstitialLoaded) {
                    fbInterstitialAd.Show();
                    isFBInterstitialLoaded = false;
                    isInterstitialShown = true;
                }
            } else if (ads_network[i].Equals(AdsProvider.Ogury.ToString())) {
                if (presageInterstitial != null && presageInterstitial.IsLoaded()) {
                    presageInterstitial.Show();
                    isInterstitialShown = true;
                }
            } else if (ads_network[i].Equals(AdsProvider.Chartboost.ToString()) && lastChartboostServed + coolDownTimer <= Time.realtimeSinceStartup) {
                if (Chartboost.hasInterstitial(ChartboostSDK.CBLocation.Default)) {
                    Chartboost.showInterstitial(ChartboostSDK.CBLocation.Default);
                    isInterstitialShown = true;
                    lastChartboostServed = Time.realtimeSinceStartup;
                }
            } else if (ads_network[i].Equals(AdsProvider.Admob.ToString()) && lastAdmobServed + coolDownTimer <= Time.realtimeSinceStartup) {
                if (interstitial != null && interstitial.IsLoaded()) {
                    interstitial.Show();
                    isInterstitialShown = true;
                    lastAdmobServed = Time.realtimeSinceStartup;
                }
            } else if (ads_network[i].Equals(AdsProvider.AppLovin.ToString()) && lastAppLovinServed + coolDownTimer <= Time.realtimeSinceStartup) {
                if (AppLovin.HasPreloadedInterstitial(null)) {
                    AppLovin.ShowInterstitial();
                    isInterstitialShown = true;
                    lastAppLovinServed = Time.realtimeSinceStartup;
                }
            } else if (ads_network[i].Equals(AdsProvider.UnityAds.ToString()) && lastUnityServed + coolDownTimer <= Time.realtimeSinceStartup) {
                // Uses Unity Ads' default placement, unlike rewarded videos, which use
                // unityRewardedVideoZoneID.
                if (Advertisement.IsReady()) {
                    Advertisement.Show();
                    isInterstitialShown = true;
                    lastUnityServed = Time.realtimeSinceStartup;
                }
            }

            if (isInterstitialShown) {
                break;
            }
        }

        // Every network is cached again after a show attempt, whether or not anything was shown,
        // so the next call has an ad ready.
        CacheInterstitialAds();
	}

	/// <summary>
	/// Same walk over the "video" list, using Ogury's opt-in video, Chartboost's video location and
	/// AdColony's video zone; AdColony has no cooldown. If nothing is shown it falls back to
	/// ShowInterstitial. That call runs CacheInterstitialAds itself, so caching happens twice on
	/// this path.
	/// </summary>
	private void ShowVideoInterstitial()
	{
        if (SecurePlayerPrefs.GetInt("noads", 0, true) == 1) return;

        bool isInterstitialShown = false;

        string[] ads_network = SecurePlayerPrefs.GetString("video", string.Empty, true).Split(',');
        for (int i = 0; i < ads_network.Length; i++) {
            if (ads_network[i].Equals(AdsProvider.FB.ToString())) {
                if (isFBInterstitialLoaded) {
                    fbInterstitialAd.Show();
                    isFBInterstitialLoaded = false;
                    isInterstitialShown = true;
                }
            } else if (ads_network[i].Equals(AdsProvider.Ogury.ToString())) {
                if (presageOptinVideo != null && presageOptinVideo.IsLoaded()) {
                    presageOptinVideo.Show();
                    isInterstitialShown = true;
                }
            } else if (ads_network[i].Equals(AdsProvider.UnityAds.ToString()) && lastUnityServed + coolDownTimer <= Time.realtimeSinceStartup) {
                if (Advertisement.IsReady()) {
                    Advertisement.Show();
                    isInterstitialShown = true;
                    lastUnityServed = Time.realtimeSinceStartup;
                }
            } else if (ads_network[i].Equals(AdsProvider.Chartboost.ToString()) && lastChartboostServed + coolDownTimer <= Time.realtimeSinceStartup) {
                if (Chartboost.hasInterstitial(CB_VideoLocation)) {
                    Chartboost.showInterstitial(CB_VideoLocation);
                    isInterstitialShown = true;
                    lastChartboostServed = Time.realtimeSinceStartup;
                }
            } else if (ads_network[i].Equals(AdsProvider.AdColony.ToString()) && !string.IsNullOrEmpty (adColonyAppID) && videoADC != null) {
				AdColony.Ads.ShowAd (videoADC);
				OnAdColonyVideoExpired (videoADC);
				isInterstitialShown = true;
			}

            if (isInterstitialShown) {
                break;
            }
        }

        if (!isInterstitialShown) {
            ShowInterstitial();
        }

        // Video sources are requested again after every call, whether or not anything was shown.
        Chartboost.cacheInterstitial(CB_VideoLocation);
        if (presageOptinVideo != null) {
            presageOptinVideo.Load();
        }

        CacheInterstitialAds();
	}

	// Use this for initialization
	void Awake () {
		// The first instance wins and survives scene loads. Any later copy destroys its whole
		// GameObject, along with the other components on it.
		if (_instance == null) {
			_instance = this;
			DontDestroyOnLoad (gameObject);

            // Starting orientation, so Update does not re-show the banner on the first frame.
            currentDeviceOrientation = Input.deviceOrientation;
		} else {
			Destroy (gameObject);
		}
	}

	void Update () {
        // Re-shows the FB banner at its stored position whenever the orientation changes. Does
        // nothing while no FB banner exists.
        if (fbBannerAd != null && Input.deviceOrientation != currentDeviceOrientation) {
            fbBannerAd.Show(fbBannerPosition);
            currentDeviceOrientation = Input.deviceOrientation;
        }
    }

    /// <summary>
    /// These subscriptions mirror OnDisable exactly, so a disabled manager gets no Chartboost or
    /// AdColony callbacks, and enabling it again does not subscribe twice.
    /// </summary>
    void OnEnable () {
		Chartboost.didCompleteRewardedVideo += OnChartboostRewardedVideoCompleted;
		AdColony.Ads.OnRequestInterstitial += OnAdColonyVideoCached;
		AdColony.Ads.OnExpiring += OnAdColonyVideoExpired;
		AdColony.Ads.OnRewardGranted += OnAdColonyRewardedVideoCompleted;
	}
	
	void OnDisable () {
		Chartboost.didCompleteRewardedVideo -= OnChartboostRewardedVideoCompleted;
		AdColony.Ads.OnRequestInterstitial -= OnAdColonyVideoCached;
		AdColony.Ads.OnExpiring -= OnAdColonyVideoExpired;
		AdColony.Ads.OnRewardGranted -= OnAdColonyRewardedVideoCompleted;
	}

    /// <summary>
    /// Releases the FB ad objects when the manager is destroyed.
    /// </summary>
    void OnDestroy() {
        if (fbInterstitialAd != null) {
            fbInterstitialAd.Dispose();
        }

        if (fbBannerAd != null) {
            fbBannerAd.Dispose();
        }
    }

    /// <summary>
    /// Cross-promo interstitials use their own Chartboost location, separate from the game's
    /// interstitials.
    /// </summary>
    private void CacheCBCrossPromo() {
        if (SecurePlayerPrefs.GetInt("noads", 0, true) == 1) return;
        Chartboost.cacheInterstitial(CB_CrossPromoLocation);
    }

    private void ShowCBCrossPromo() {
        if (SecurePlayerPrefs.GetInt("noads", 0, true) == 1) return;

        if (Chartboost.hasInterstitial(CB_CrossPromoLocation)) {
            Chartboost.showInterstitial(CB_CrossPromoLocation);
        }
        // Caches again after every attempt, whether or not one was shown.
        CacheCBCrossPromo();
    }

    /// <summary>
    /// The single place where finished rewarded videos are reported.
    /// </summary>
    private void VideoWatchedCompletely(int reward) {
        Debug.Log("Rewarded Video Finished!!!");
        if (OnRewardedVideoCompleted != null) {
            OnRewardedVideoCompleted(reward);
        }
    }

    /// <summary>
    /// Unsubscribes first, so the handler runs once per queued batch. It replays the queued indexes
    /// in the order they were requested and then clears the queue.
    /// </summary>
    private void OnCrossPromoMoreGamesPlayClickedEvent()
    {
        CrossPromoManager.SharedInstance.OnMoreGamesPlayGameClicked -= OnCrossPromoMoreGamesPlayClickedEvent;

        if (pendingBanners != null)
        {
            for (int i = 0; i < pendingBanners.Count; i++)
            {
                ShowBanner(pendingBanners[i]);
            }
            pendingBanners.Clear();
        }
    }


    #region Chartboost
    /// <summary>
    /// Chartboost's own reward amount is not used. The configured VideoReward is paid and time
    /// scale is set back to 1.
    /// </summary>
    private void OnChartboostRewardedVideoCompleted (ChartboostSDK.CBLocation location, int reward) {
		VideoWatchedCompletely(Configuration.SharedInstance.VideoReward);
		Time.timeScale = 1;
	}

	private void OnChartboostRewardedVideoFinished (string arg1, string arg2) {
		Time.timeScale = 1;
	}
    #endregion


    #region UnityAds
    /// <summary>
    /// Only Finished pays; skipped or failed videos are just logged. In every case time scale
    /// returns to 1.
    /// </summary>
    private void OnUnityRewardedVideoShown(ShowResult result)
	{
		switch (result)
		{
			case ShowResult.Finished:
				VideoWatchedCompletely(Configuration.SharedInstance.VideoReward);
				break;
			case ShowResult.Skipped:
				Debug.LogWarning("Video was skipped.");
				break;
			case ShowResult.Failed:
				Debug.LogError("Video failed to show.");
				break;
		}
		
		Time.timeScale = 1;
	}
	#endregion


	#region AppLovin
	/// <summary>
	/// The event string is matched by substring. An approved reward pays out, a hidden rewarded ad
	/// reloads the rewarded interstitial, and a hidden interstitial preloads the next one.
	/// </summary>
	private void onAppLovinEventReceived(string eventArgs)
	{
		if (eventArgs.Contains("REWARDAPPROVEDINFO")) {
			VideoWatchedCompletely(Configuration.SharedInstance.VideoReward);
		} else if (eventArgs.Contains("HIDDENREWARDED")) {
			AppLovin.LoadRewardedInterstitial(null);
		} else if (eventArgs.Contains("HIDDENINTER")) {
			AppLovin.PreloadInterstitial(null);
		}
	}
	#endregion


	#region AdColony
	/// <summary>
	/// Called when AdColony fills a request. The ad's zone decides which slot it fills, and ads
	/// from other zones are ignored.
	/// </summary>
	private void OnAdColonyVideoCached(AdColony.InterstitialAd ad)
	{
		if (ad.ZoneId.Equals (adColonyVideoZoneID)) {
			videoADC = ad;
		} else if (ad.ZoneId.Equals (adColonyRewardedVideoZoneID)) {
			rewardedVideoADC = ad;
		}
	}

	/// <summary>
	/// An expired or shown ad is dropped and re-requested so a stale or used ad is never shown.
	/// </summary>
	private void OnAdColonyVideoExpired (AdColony.InterstitialAd ad) {
		if (ad.ZoneId.Equals (adColonyVideoZoneID)) {
			videoADC = null;
			AdColony.Ads.RequestInterstitialAd (adColonyVideoZoneID, null);
		} else if (ad.ZoneId.Equals (adColonyRewardedVideoZoneID)) {
			rewardedVideoADC = null;
			AdColony.Ads.RequestInterstitialAd (adColonyRewardedVideoZoneID, null);
		}
	}

	/// <summary>
	/// Pays only for a successful reward in the rewarded zone; the name and amount from the network
	/// are not used.
	/// </summary>
	private void OnAdColonyRewardedVideoCompleted (string zoneID, bool success, string name, int amount) {
		if (success && zoneID.Equals (adColonyRewardedVideoZoneID)) {
			VideoWatchedCompletely(Configuration.SharedInstance.VideoReward);
			Time.timeScale = 1;
		}
	}
	#endregion


	/// <summary>
	/// Copies each key from AdKeysController into its field. Init calls it before anything else.
	/// </summary>
	private void InitializeIDs() {
		admobBannerID = AdKeysController.AdmobBannerID;
		admobInterstitialID = AdKeysController.AdmobInterstitialID;
		unityAdsID = AdKeysController.UnityAdsID;
		chartboostAppID = AdKeysController.ChartboostAppID;
		chartboostAppSignature = AdKeysController.ChartboostAppSignature;
		appLovinAppID = AdKeysController.ApplovinAppID;
		adColonyAppID = AdKeysController.AdColonyAppID;
        oguryApiKey = AdKeysController.OguryAPIKey;
        unityRewardedVideoZoneID = AdKeysController.UnityRewardedVideoZoneID;
        adColonyVideoZoneID = AdKeysController.AdColonyVideoZoneID;
        adColonyRewardedVideoZoneID = AdKeysController.AdColonyRewardedVideoZoneID;
        oguryRewardedVideoAdUnitID = AdKeysController.OguryRewardedVideoAdUnitID;
        fbBannerPlacementID = AdKeysController.FBBannerPlacementID;
        fbInterstitialPlacementID = AdKeysController.FBInterstitialPlacementID;

        coolDownTimer = AdKeysController.CoolDownTimer;
        // Stamps start at -coolDownTimer so the first show of each network passes the cooldown
        // test. Example: with a cooldown of 45, each stamp is -45, and -45 + 45 = 0 is at most the
        // current realtime.
        lastAdmobServed = lastChartboostServed = lastUnityServed = lastAppLovinServed = -1 * coolDownTimer;
    }
}
