// The example: plays the engine's part for the splash scene, the start of the scripts. It builds the
// scene's objects with their inspector fields set, registers the cross-promo prefabs, points WWW at
// the server folder, sets the platform to Android, and runs frames until scene 1 is asked for.
using System;
using System.IO;
using AdsSDK;
using CrossPromoSDK;
using GoogleMobileAds.Api;
using StarterPack;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class SplashScene
{
    /// <summary>The servers' files that ship beside the example (stubs/server).</summary>
    public static readonly string ServerFolder = Path.Combine(AppContext.BaseDirectory, "server");

    public static void Main(string[] args)
    {
        Build(args.Length > 0 ? args[0] : ServerFolder);
        for (int frame = 0; frame < 10000 && SceneManager.requestedScene != 1; frame++)
        {
            Engine.Frame();
        }
    }

    public static void Build(string serverFolder)
    {
        Application.platform = RuntimePlatform.Android;
        WWW.root = serverFolder;
        RegisterPrefabs();

        Configuration configuration = new GameObject("Configuration").AddComponent<Configuration>();
        Engine.Set(configuration, "gameID", "starter-game");
        Engine.Set(configuration, "isTestEnabled", false);
        Engine.Set(configuration, "banners", new[]
        {
            new Banner { bannerSize = BannerSize.Banner, bannerPosition = AdPosition.Bottom },
            new Banner { bannerSize = BannerSize.MediumRectangle, bannerPosition = AdPosition.TopRight }
        });
        Engine.Set(configuration, "videoReward", 50);
        Engine.Set(configuration, "crossPromoID", 101L);
        Engine.Set(configuration, "gameGenre", new[] { GameGenreType.Racing, GameGenreType.Puzzle });

        new GameObject("AdsManager", typeof(AdsManager));
        new GameObject("AdsServerData", typeof(AdsSDK.ServerData));
        new GameObject("CrossPromoManager", typeof(CrossPromoManager));
        new GameObject("CrossPromoServerData", typeof(CrossPromoSDK.ServerData));
        new GameObject("LazyServerDataLoader", typeof(LazyServerDataLoader));

        GameObject splash = new GameObject("SplashLoader");
        splash.SetActive(false);
        SplashLoader loader = splash.AddComponent<SplashLoader>();
        Image loadingBar = Child<Image>(splash, "LoadingBar");
        loadingBar.fillAmount = 0;
        Engine.Set(loader, "loadingBar", loadingBar);
        Engine.Set(loader, "versionTxt", Child<Text>(splash, "VersionText"));
        splash.SetActive(true);
    }

    static void RegisterPrefabs()
    {
        GameObject list = new GameObject("CrossPromoMoreGames");
        CrossPromoListView listView = list.AddComponent<CrossPromoListView>();
        Engine.Set(listView, "listContent", Child<RectTransform>(list, "Content"));
        Engine.Set(listView, "localGameBG", Child<Image>(list, "Background"));
        Resources.Add("Prefabs/CrossPromoMoreGames", list);

        CrossPromoListItemView item = ImageView<CrossPromoListItemView>("CrossPromoMoreGamesItem");
        Engine.Set(item, "gameTitle", Child<Text>(item.gameObject, "Title"));
        item.gameObject.SetActive(true);
        Resources.Add("Prefabs/CrossPromoMoreGamesItem", item.gameObject);

        GameObject interstitial = ImageView<CrossPromoInterstitialAdView>("CrossPromoInterstitial").gameObject;
        interstitial.SetActive(true);
        Resources.Add("Prefabs/CrossPromoInterstitial", interstitial);
    }

    /// <summary>A new child object of the parent, holding a T (a RectTransform takes the Transform's place).</summary>
    public static T Child<T>(GameObject parent, string name) where T : Component
    {
        GameObject child = new GameObject(name, typeof(T));
        child.transform.parent = parent.transform;
        return child.GetComponent<T>();
    }

    /// <summary>
    /// An inactive object with an Image, its LazyImageLoader and the view T whose smartImage is that
    /// loader; the caller sets the other fields before it activates the object.
    /// </summary>
    public static T ImageView<T>(string name) where T : MonoBehaviour
    {
        GameObject view = new GameObject(name, typeof(RectTransform), typeof(Image), typeof(LazyImageLoader));
        view.SetActive(false);
        T script = view.AddComponent<T>();
        Engine.Set(script, "smartImage", view.GetComponent<LazyImageLoader>());
        return script;
    }
}
