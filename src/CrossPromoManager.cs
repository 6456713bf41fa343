/*
 * Loads the cross-promotion game list for the first configured genre from ServerData and keeps
 * only the IDs stored under "crossPromoIDs". From that list it builds one more-games list view and
 * one interstitial as children of this object. Banner and icon views in scenes call LoadBannerAd
 * and LoadIconAd to get a random game. They are kept in dictionaries keyed by game ID, so two
 * views of the same kind never hold the same game, and exit-dialog views are filled through
 * CacheExitCrossPromos. Each selector walks the ad list from a random start and skips this game's
 * own ID and ads lacking the image it needs. View events return to the handlers at the end, which
 * set the cached and displayed flags that ShowInterstitial and ShowMoreGamesIfLoaded check.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using CrossPromoSDK;
using StarterPack;
using Secure;

/// <summary>
/// Master CrossPromoManager. This is the Starting point for the CrossPromo SDK.
/// Gets all the games list from the server, filters it and caches the more games list view at start.
/// </summary>
public class CrossPromoManager : MonoBehaviour
{

	/// <summary>
	/// Raised after the list's play-game button has hidden the more-games view.
	/// </summary>
	public Action OnMoreGamesPlayGameClicked;
	/// <summary>
	/// Raised once per show of the more-games list; OnCrossPromoListShownHandler filters the
	/// repeated reports.
	/// </summary>
	public Action OnMoreGamesDisplayed;

	static CrossPromoManager _instance = null;

	/// <summary>
	/// Checked by ShowInterstitial and by the views, which hide themselves or refuse to show when
	/// it is false.
	/// </summary>
	[HideInInspector]
	public bool isCrossPromoEnabled;

	public static CrossPromoManager SharedInstance { get { return _instance; } }

	//All Cross Promo Views

	List<CrossPromoModel> crossPromoAds;

	// Interstitial
	CrossPromoInterstitialAdView crossPromoInter;
	/// <summary>
	/// Set by the interstitial's cached event and cleared by its shown event.
	/// </summary>
	bool isCrossPromoInterCached;

	// Banner
	Dictionary<long, CrossPromoBannerAdView> crossPromoBanners;

	//Icon
	Dictionary<long, CrossPromoIconAdView> crossPromoIcons;

	// Exit
	Dictionary<long, CrossPromoExitAdView> crossPromoExitAds;

	// List View
	CrossPromoListView crossPromoListView;
	/// <summary>
	/// Set only when the list view reports its items cached; ShowMoreGamesIfLoaded needs it.
	/// </summary>
	bool isCrossPromoListCached;
	/// <summary>
	/// True from the first shown report of a show until play-game is clicked.
	/// </summary>
	bool isCrossPromoListDisplayed;

	void Awake ()
	{
		// The first instance becomes the shared one and survives scene loads; any later copy is
		// destroyed at once, so its Start never runs.
		if (_instance == null)
		{
			_instance = this;
			DontDestroyOnLoad (gameObject);
		} else
		{
			DestroyImmediate (gameObject);
		}
	}

	// Use this for initialization
	void Start ()
	{
		// The handlers are attached before Init is called, so a result raised during Init still
		// reaches them.
		ServerData.SharedInstance.OnDataLoadedSuccess += OnDataLoadedSuccessEventHandler;
		ServerData.SharedInstance.OnDataLoadedFailed += OnDataLoadedFailedEventHandler;
		ServerData.SharedInstance.Init (Configuration.SharedInstance.GameGenre [0]);
		crossPromoBanners = new Dictionary<long, CrossPromoBannerAdView> ();
		crossPromoIcons = new Dictionary<long, CrossPromoIconAdView> ();
		crossPromoExitAds = new Dictionary<long, CrossPromoExitAdView> ();
	}

	public bool IsDeviceOrientationLandscape ()
	{
		return true;
	}

	/// <summary>
	/// Keeps an ad only if its ID is one of the comma-separated IDs of adsToShow.
	/// </summary>
	public void FilterOutExtraAds (string adsToShow)
	{
		// IDs are matched as exact strings against each ID's ToString, so "12,40" keeps ads 12 and
		// 40 and drops the rest, while "12, 40" keeps only 12.
		string[] ids = adsToShow.Split (',');
		crossPromoAds.RemoveAll (delegate (CrossPromoModel model)
				{
					return Array.IndexOf (ids, model.ID.ToString ()) < 0;
				}
		);
	}

	/// <summary>
	/// Shows the cached interstitial.
	/// </summary>
	public bool ShowInterstitial ()
	{
		// Players who bought ad removal get no interstitial, and nobody gets one while
		// cross-promotion is off.
		if (Secure.SecurePlayerPrefs.GetInt ("noads", 0, true) == 1 || !isCrossPromoEnabled)
		{
			return false;
		}
		// The interstitial is built once, from the success handler. Its shown event clears the
		// flag, after which this returns false.
		if (isCrossPromoInterCached && crossPromoInter != null)
		{
			crossPromoInter.ShowAd ();
			return true;
		}

		return false;
	}

	public bool LoadBannerAd (GameObject viewGO)
	{
		CrossPromoBannerAdView adView = viewGO.GetComponent <CrossPromoBannerAdView> ();
		// The view is being reused. Its old entry and handlers are removed first, so it is
		// registered only under its new game's ID and its old game can be picked again.
		if (crossPromoBanners.ContainsValue (adView))
		{
			crossPromoBanners [adView.Model.ID].OnCrossPromoBannerClicked -= OnCrossPromoBannerClickedEvent;
			crossPromoBanners [adView.Model.ID].OnCrossPromoBannerShown -= OnCrossPromoBannerShownEvent;
			crossPromoBanners.Remove (adView.Model.ID);
		}
		// A null model means no unused eligible game. The view is then left without an entry, and
		// the call returns false.
		CrossPromoModel model = GetBannerCrossPromo ();

		if (model != null)
		{
			crossPromoBanners.Add (model.ID, adView);
			adView.OnCrossPromoBannerClicked += OnCrossPromoBannerClickedEvent;
			adView.OnCrossPromoBannerShown += OnCrossPromoBannerShownEvent;
			adView.InitAd (model);
			return true;
		}
		return false;
	}

	public bool LoadIconAd (GameObject viewGO)
	{
		CrossPromoIconAdView adView = null;
		// Unlike LoadBannerAd, a null object or one without the icon component yields false. The
		// reuse step releases the view's old game just as the banner path does.
		if (viewGO != null)
		{
			adView = viewGO.GetComponent <CrossPromoIconAdView> ();
		}
		if (adView != null)
		{
			if (crossPromoIcons.ContainsValue (adView))
			{
				crossPromoIcons [adView.Model.ID].OnCrossPromoIconClicked -= OnCrossPromoIconClickedEvent;
				crossPromoIcons [adView.Model.ID].OnCrossPromoIconShown -= OnCrossPromoIconShownEvent;
				crossPromoIcons.Remove (adView.Model.ID);
			}
		}

		CrossPromoModel model = GetIconCrossPromo ();
		if (adView != null && model != null)
		{
			crossPromoIcons.Add (model.ID, adView);
			adView.OnCrossPromoIconClicked += OnCrossPromoIconClickedEvent;
			adView.OnCrossPromoIconShown += OnCrossPromoIconShownEvent;
			adView.InitAd (model);
			return true;
		}

		return false;
	}

	public bool ShowMoreGamesIfLoaded ()
	{
		// Only the ad-removal flag is checked here. The cross-promo switch is checked inside the
		// list's ShowAd, which then returns false.
		if (Secure.SecurePlayerPrefs.GetInt ("noads", 0, true) == 1)
		{
			return false;
		}
		if (isCrossPromoListCached && crossPromoListView != null)
		{
			crossPromoListView.gameObject.SetActive (true);
			return crossPromoListView.ShowAd (Configuration.SharedInstance.MoreGamesLocalImage);
		}
		return false;
	}

	public bool IsMoreGamesDisplayed ()
	{
		return isCrossPromoListDisplayed;
	}

	public void CacheExitCrossPromos (List<GameObject> adViewObjects)
	{
		// Each call replaces the mapping. The selector returns at most adViewObjects.Count games,
		// so index i always has a view, and views past the returned count are left as they are.
		// With 3 views and 2 eligible games, views 0 and 1 are filled.
		crossPromoExitAds.Clear ();
		List<CrossPromoModel> modelList = GetExitCrossPromos (adViewObjects.Count);

		if (modelList != null)
		{
			for (int i = 0; i < modelList.Count; i++)
			{
				CrossPromoExitAdView view = adViewObjects [i].GetComponent <CrossPromoExitAdView> ();

				crossPromoExitAds.Add (modelList [i].ID, view);
				view.OnCrossPromoExitAdShown += OnCrossPromoExitAdShownEvent;
				view.OnCrossPromoExitAdClicked += OnCrossPromoExitAdClickedEvent;
				view.OnCrossPromoExitAdCached += OnCrossPromoExitAdCachedEvent;

				view.InitAd (modelList [i]);
			}
		} else
		{
			// The list is null only when no ad list is loaded or it is empty; then every view is
			// hidden.
			for (int i = 0; i < adViewObjects.Count; i++)
			{
				adViewObjects [i].SetActive (false);
			}
		}
	}

	void CacheListView ()
	{
		// The cached flag stops the list from being rebuilt once it has cached. The list view
		// reports cached only when at least 2 items are cached, so with fewer eligible games More
		// Games stays unavailable.
		if (!isCrossPromoListCached)
		{
			List<CrossPromoModel> modelList = GetListCrossPromos ();

			if (modelList != null)
			{
				crossPromoListView = null;
				GameObject crossPromoListPrefab = Resources.Load ("Prefabs/CrossPromoMoreGames") as GameObject;
				GameObject go = Utility.CreateChildUI (crossPromoListPrefab, transform);
				crossPromoListView = go.GetComponent <CrossPromoListView> ();
				crossPromoListView.OnCrossPromoListCached += OnCrossPromoListCachedHandler;
				crossPromoListView.OnCrossPromoListShown += OnCrossPromoListShownHandler;
				crossPromoListView.OnCrossPromoListItemShown += OnCrossPromoListItemShownHandler;
				crossPromoListView.OnCrossPromoListItemClicked += OnCrossPromoListItemClickedHandler;
				crossPromoListView.OnCrossPromoPlayGameClicked += OnPlayGameClicked;
				crossPromoListView.InitAd (modelList);
			}
		}
	}

	void CacheInterstitial ()
	{
		CrossPromoModel model = GetInterstitialCrossPromo ();

		if (model != null)
		{
			// The prefab is instantiated under this object, which is kept across scene loads, so
			// the interstitial lives as long as the manager.
			GameObject crossPromoInterPrefab = Resources.Load ("Prefabs/CrossPromoInterstitial") as GameObject;
			GameObject go = Utility.CreateChildUI (crossPromoInterPrefab, transform);
			crossPromoInter = go.GetComponent <CrossPromoInterstitialAdView> ();
			crossPromoInter.OnCrossPromoInterCached += OnCrossPromoInterCachedEvent;
			crossPromoInter.OnCrossPromoInterShown += OnCrossPromoInterShownEvent;
			crossPromoInter.OnCrossPromoInterClosed += OnCrossPromoInterClosedEvent;
			crossPromoInter.InitAd (model);
		}
	}

	//---------------Get Random Cross Promos to Display------------------

	CrossPromoModel GetInterstitialCrossPromo ()
	{
		if (crossPromoAds == null || crossPromoAds.Count <= 0)
		{
			return null;
		}
		CrossPromoModel selectedCrossPromo = null;

		int index = UnityEngine.Random.Range (0, crossPromoAds.Count);
		int checkedCount = 0;

		// Walks the ads circularly from a random start, one lap at most, and takes the first one
		// that is not this game and has a banner image.
		while (selectedCrossPromo == null && checkedCount++ < crossPromoAds.Count)
		{
			if (crossPromoAds [index].ID != Configuration.SharedInstance.CrossPromoID &&
			!string.IsNullOrEmpty (crossPromoAds [index].BannerImage.ImageURL))
			{
				selectedCrossPromo = crossPromoAds [index];
			}
			index = (index + 1) % crossPromoAds.Count;
		}
		return selectedCrossPromo;
	}

	CrossPromoModel GetBannerCrossPromo ()
	{
		if (crossPromoAds == null || crossPromoAds.Count <= 0)
		{
			return null;
		}

		// No search happens once the registered banners reach one fewer than the ad count. With 4
		// ads and 3 banners, this returns null at once.
		if (crossPromoBanners.Count >= crossPromoAds.Count - 1)
		{
			return null;
		}
		CrossPromoModel selectedCrossPromo = null;
		int index = UnityEngine.Random.Range (0, crossPromoAds.Count);
		int checkedCount = 0;

		// Walks the ads circularly from a random start, one lap at most, and takes the first unused
		// one that is not this game and has a banner image; null when none is.
		while (selectedCrossPromo == null && checkedCount++ < crossPromoAds.Count)
		{

			if (!crossPromoBanners.ContainsKey (crossPromoAds [index].ID) &&
			crossPromoAds [index].ID != Configuration.SharedInstance.CrossPromoID &&
			!string.IsNullOrEmpty (crossPromoAds [index].BannerImage.ImageURL))
			{
				selectedCrossPromo = crossPromoAds [index];
			}

			index = (index + 1) % crossPromoAds.Count;
		}

		return selectedCrossPromo;
	}

	CrossPromoModel GetIconCrossPromo ()
	{
		if (crossPromoAds == null || crossPromoAds.Count <= 0)
		{
			return null;
		}

		// Same cap and walk as GetBannerCrossPromo, but it checks icon entries and the icon image
		// instead of the banner image.
		if (crossPromoIcons.Count >= crossPromoAds.Count - 1)
		{
			return null;
		}
		CrossPromoModel selectedCrossPromo = null;
		int index = UnityEngine.Random.Range (0, crossPromoAds.Count);
		int checkedCount = 0;

		while (selectedCrossPromo == null && checkedCount++ < crossPromoAds.Count)
		{
			if (!crossPromoIcons.ContainsKey (crossPromoAds [index].ID) &&
			crossPromoAds [index].ID != Configuration.SharedInstance.CrossPromoID &&
			!string.IsNullOrEmpty (crossPromoAds [index].IconImage.ImageURL))
			{
				selectedCrossPromo = crossPromoAds [index];
			}
			index = (index + 1) % crossPromoAds.Count;
		}

		return selectedCrossPromo;
	}

	List <CrossPromoModel> GetListCrossPromos ()
	{
		if (crossPromoAds == null || crossPromoAds.Count <= 0)
		{
			return null;
		}

		List<CrossPromoModel> modelList = new List<CrossPromoModel> ();
		int index = UnityEngine.Random.Range (0, crossPromoAds.Count);
		CrossPromoModel model = null;

		// The stop test runs after the index has advanced. With one ad, the walk ends after that
		// ad. With 7 ads and a start of 5, it visits 5, 6, 0, 1… until five are kept or it is back
		// at 5.
		int currentIndex = index;

		// Walks circularly from a random start and collects up to 5 ads, skipping this game and any
		// without an icon image (its item would never report cached). The walk stops after one
		// full lap.
		do
		{
			model = crossPromoAds [currentIndex];
			currentIndex = (currentIndex + 1) % crossPromoAds.Count;
			if (model.ID != Configuration.SharedInstance.CrossPromoID && !string.IsNullOrEmpty (model.IconImage.ImageURL))
			{
				modelList.Add (model);
			}
		} while (currentIndex != index && modelList.Count < 5);

		return modelList;
	}

	List <CrossPromoModel> GetExitCrossPromos (int count)
	{
		if (crossPromoAds == null || crossPromoAds.Count <= 0)
		{
			return null;
		}

		List <CrossPromoModel> modelList = new List<CrossPromoModel> ();
		int index = UnityEngine.Random.Range (0, crossPromoAds.Count);
		int checkedCount = 0;

		// The cap is the caller's count, and checkedCount bounds the walk to one lap. The result
		// can be an empty list when no ad is eligible, which fills no view.
		while (modelList.Count < count && checkedCount < crossPromoAds.Count)
		{
			if (crossPromoAds [index].ID != Configuration.SharedInstance.CrossPromoID &&
			!string.IsNullOrEmpty (crossPromoAds [index].IconImage.ImageURL))
			{
				modelList.Add (crossPromoAds [index]);
			}
			index = (index + 1) % crossPromoAds.Count;
			checkedCount++;
		}
		return modelList;
	}

	#region Event handlers

	void OnDataLoadedSuccessEventHandler (List<CrossPromoModel> list)
	{
		// It detaches so the genre fetches started below cannot rerun caching. Filtering comes
		// before caching, so the list and the interstitial draw only from the allowed IDs.
		ServerData.SharedInstance.OnDataLoadedSuccess -= OnDataLoadedSuccessEventHandler;
		// A later genre's failure leaves this list as it is.
		ServerData.SharedInstance.OnDataLoadedFailed -= OnDataLoadedFailedEventHandler;
		crossPromoAds = list;
		FilterOutExtraAds (SecurePlayerPrefs.GetString ("crossPromoIDs", string.Empty, true));
		CacheListView ();
		CacheInterstitial ();
		// Genre 0 was requested in Start, so fetching the rest starts at index 1.
		LazyServerDataLoader.SharedInstance.FetchRemainingGenres (Configuration.SharedInstance.GameGenre, 1, -1);
	}

	void OnDataLoadedFailedEventHandler ()
	{
		// An empty list makes every selector return null, so no view gets a game. The success
		// handler stays attached.
		ServerData.SharedInstance.OnDataLoadedFailed -= OnDataLoadedFailedEventHandler;
		crossPromoAds = new List<CrossPromoModel> ();
	}

	void OnCrossPromoInterCachedEvent ()
	{
		crossPromoInter.OnCrossPromoInterCached -= OnCrossPromoInterCachedEvent;
		// This one-shot flag lets ShowInterstitial show the single prebuilt interstitial.
		isCrossPromoInterCached = true;
	}

	void OnCrossPromoInterShownEvent ()
	{
		crossPromoInter.OnCrossPromoInterShown -= OnCrossPromoInterShownEvent;
		// Clearing the flag makes later ShowInterstitial calls return false.
		isCrossPromoInterCached = false;
	}

	void OnCrossPromoInterClosedEvent (bool isClickedOnAd)
	{
		crossPromoInter.OnCrossPromoInterClosed -= OnCrossPromoInterClosedEvent;
	}

	void OnCrossPromoBannerShownEvent (CrossPromoModel model)
	{
		// It detaches from the view registered under the shown game's ID and only logs.
		crossPromoBanners [model.ID].OnCrossPromoBannerShown -= OnCrossPromoBannerShownEvent;

		Utility.Log ("CrossPromoManager", "OnCrossPromoBannerShownEvent", "Banner Displayed");
	}

	void OnCrossPromoBannerClickedEvent (CrossPromoModel model)
	{
		// The entry is removed before reloading, so LoadBannerAd's reuse step finds nothing and
		// the clicked game becomes eligible again. The same view is then filled with a new random
		// game.
		crossPromoBanners [model.ID].OnCrossPromoBannerClicked -= OnCrossPromoBannerClickedEvent;

		CrossPromoBannerAdView crossPromoBannerAdView = crossPromoBanners [model.ID];
		crossPromoBanners.Remove (model.ID);

		LoadBannerAd (crossPromoBannerAdView.gameObject);
	}

	void OnCrossPromoIconShownEvent (CrossPromoModel model)
	{
		crossPromoIcons [model.ID].OnCrossPromoIconShown -= OnCrossPromoIconShownEvent;

		Utility.Log ("CrossPromoManager", "OnCrossPromoIconShownEvent", "Icon Displayed");
	}

	void OnCrossPromoIconClickedEvent (CrossPromoModel model)
	{
		// Same flow as the banner click: the entry is dropped, then the same icon view is
		// refilled.
		crossPromoIcons [model.ID].OnCrossPromoIconClicked -= OnCrossPromoIconClickedEvent;

		CrossPromoIconAdView crossPromoIconAdView = crossPromoIcons [model.ID];
		crossPromoIcons.Remove (model.ID);

		LoadIconAd (crossPromoIconAdView.gameObject);
	}

	void OnCrossPromoExitAdCachedEvent (CrossPromoModel model)
	{
		// The exit-ad cached, shown and clicked handlers each detach from the view under that
		// game's ID; only the first two log.
		crossPromoExitAds [model.ID].OnCrossPromoExitAdCached -= OnCrossPromoExitAdCachedEvent;

		Utility.Log ("CrossPromoManager", "OnCrossPromoExitAdShownEvent", "Exit Ad Displayed");
	}

	void OnCrossPromoExitAdShownEvent (CrossPromoModel model)
	{
		crossPromoExitAds [model.ID].OnCrossPromoExitAdShown -= OnCrossPromoExitAdShownEvent;

		Utility.Log ("CrossPromoManager", "OnCrossPromoExitAdShownEvent", "Icon Displayed");
	}

	void OnCrossPromoExitAdClickedEvent (CrossPromoModel model)
	{
		crossPromoExitAds [model.ID].OnCrossPromoExitAdClicked -= OnCrossPromoExitAdClickedEvent;
	}

	void OnCrossPromoListCachedHandler ()
	{
		crossPromoListView.OnCrossPromoListCached -= OnCrossPromoListCachedHandler;
		// Once set, ShowMoreGamesIfLoaded can show the list.
		isCrossPromoListCached = true;
	}

	void OnCrossPromoListShownHandler ()
	{
		// The list raises this at each show and again when its items first report, so only the
		// first call of a show counts.
		if (isCrossPromoListDisplayed)
		{
			return;
		}
		isCrossPromoListDisplayed = true;
		if (OnMoreGamesDisplayed != null)
		{
			OnMoreGamesDisplayed ();
		}
	}

	void OnCrossPromoListItemShownHandler (CrossPromoModel model)
	{
		// This detaches from the list after the first report, so later item reports do not reach
		// the manager.
		crossPromoListView.OnCrossPromoListItemShown -= OnCrossPromoListItemShownHandler;
	}

	void OnCrossPromoListItemClickedHandler (CrossPromoModel model)
	{
		crossPromoListView.OnCrossPromoListItemClicked -= OnCrossPromoListItemClickedHandler;
	}

	void OnPlayGameClicked ()
	{
		// It hides the list and resets the displayed flag, so the next show raises
		// OnMoreGamesDisplayed again.
		crossPromoListView.gameObject.SetActive (false);
		isCrossPromoListDisplayed = false;
		if (OnMoreGamesPlayGameClicked != null)
		{
			OnMoreGamesPlayGameClicked ();
		}
	}

	#endregion

}
