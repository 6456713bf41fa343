/*
 * Exercises the cross-promotion manager and its banner, icon, exit-dialog, list and interstitial
 * views against a server folder that SplashScene reads. The tests check which game IDs each view
 * gets, when views hide, and what a tap opens. Most tests call StartTwice from Host, so the second
 * start finds stored settings and IDs. Views are then built in code with SplashScene helpers,
 * their fields are filled by name through Engine.Set, and Frames advances time so the views can
 * pick games. The printed log and Application.openedURL are the outputs the tests read.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CrossPromoSDK;
using Secure;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class CrossPromoTests : Host
{
    /// <summary>
    /// Read through the property on each use rather than kept in a field.
    /// </summary>
    static CrossPromoManager Manager { get { return CrossPromoManager.SharedInstance; } }

    static CrossPromoBannerAdView BannerView()
    {
        CrossPromoBannerAdView view = SplashScene.ImageView<CrossPromoBannerAdView>("Banner");
        // The Loading child lets a test check that, once a game is shown, no Text is left under
        // the banner.
        SplashScene.Child<Text>(view.gameObject, "Loading");
        view.gameObject.SetActive(true);
        return view;
    }

    static CrossPromoIconAdView IconView()
    {
        CrossPromoIconAdView view = SplashScene.ImageView<CrossPromoIconAdView>("Icon");
        // Engine.Set fills the view's fields by name; gameTitle takes the Text component, while
        // loadingText takes its GameObject.
        Engine.Set(view, "gameTitle", SplashScene.Child<Text>(view.gameObject, "Title"));
        Engine.Set(view, "loadingText", SplashScene.Child<Text>(view.gameObject, "Loading").gameObject);
        view.gameObject.SetActive(true);
        return view;
    }

    /// <summary>An exit dialog with its tiles, shown.</summary>
    static List<CrossPromoExitAdView> ShowExitDialog(int tiles)
    {
        GameObject dialog = new GameObject("ExitDialog");
        // The dialog stays inactive while its tiles and ExitDialog are set up, so nothing under it
        // is enabled before the tile list exists.
        dialog.SetActive(false);
        List<GameObject> tileObjects = new List<GameObject>();
        List<CrossPromoExitAdView> views = new List<CrossPromoExitAdView>();
        for (int i = 0; i < tiles; i++)
        {
            CrossPromoExitAdView view = SplashScene.ImageView<CrossPromoExitAdView>("Tile");
            Engine.Set(view, "gameTitle", SplashScene.Child<Text>(view.gameObject, "Title"));
            view.transform.parent = dialog.transform;
            view.gameObject.SetActive(true);
            tileObjects.Add(view.gameObject);
            views.Add(view);
        }
        Engine.Set(dialog.AddComponent<ExitDialog>(), "exitAdViews", tileObjects);
        dialog.SetActive(true);
        // About 0.1 s of frames, enough for the tiles to take their games before the caller checks
        // them.
        Frames(0.1f);
        return views;
    }

    /// <summary>
    /// A server folder with the example's ad settings and images, whose Racing genre holds this game
    /// (101), games with images (102, 201) and one without (103), and whose Puzzle genre is empty.
    /// </summary>
    static string ServerWithAGameWithoutImages()
    {
        string folder = ServerCopy();
        string games = Path.Combine(folder, "cross-promo.example", "games");
        // Doubled braces are literal JSON braces. {0} fills the ID, name and AndroidID, and {1}
        // fills both image URLs, so string.Format(game, 103, string.Empty) gives a game whose
        // images have empty URLs.
        string game = "{{\"ID\":{0},\"GameName\":\"Game {0}\",\"AndroidID\":\"com.example.game{0}\",\"BannerImage\":{{\"ImageURL\":\"{1}\"}},\"IconImage\":{{\"ImageURL\":\"{1}\"}}}}";
        string image = "https://cross-promo.example/images/blank.png";
        // Overwrites the copied Racing list with 101, 102, 103 and 201 in that order.
        File.WriteAllText(Path.Combine(games, "Racing.json"), "[" + string.Format(game, 101, image) + "," + string.Format(game, 102, image) + "," + string.Format(game, 103, string.Empty) + "," + string.Format(game, 201, image) + "]");
        File.WriteAllText(Path.Combine(games, "Puzzle.json"), "[]");
        return folder;
    }

    [Fact]
    public void TheManagerKeepsTheStoredGamesAndLaterGenresJoinPastAFailedOne()
    {
        // The example's server has no Shooting genre.
        StartTwice(genres: new[] { GameGenreType.Racing, GameGenreType.Shooting, GameGenreType.Puzzle });
        List<CrossPromoExitAdView> tiles = ShowExitDialog(6);
        List<long> shown = tiles.FindAll(tile => tile.gameObject.activeSelf).ConvertAll(tile => tile.Model.ID);
        // Sorted because the test asserts which games are shown, not which tile gets which.
        shown.Sort();
        Assert.Equal(new List<long> { 102, 103, 201, 202 }, shown);
    }

    [Fact]
    public void WholeIDsAreMatched()
    {
        StartTwice();
        // 1020 and 2020 contain 102 and 202 but equal no game's ID. The banner hides, so no game
        // passes, which shows that a partial match does not count.
        Manager.FilterOutExtraAds("1020,2020");
        Assert.False(BannerView().gameObject.activeSelf);
    }

    [Fact]
    public void EveryViewHidesWhenTheServerFails()
    {
        // A new empty folder has no server files, so every download fails.
        StartSplash(Directory.CreateTempSubdirectory().FullName);
        CrossPromoBannerAdView banner = BannerView();
        CrossPromoIconAdView icon = IconView();
        List<CrossPromoExitAdView> tiles = ShowExitDialog(2);
        // Extra frames give the views time to react to the failure before the checks.
        Frames(0.1f);
        Assert.False(banner.gameObject.activeSelf);
        Assert.False(icon.gameObject.activeSelf);
        Assert.False(tiles[0].gameObject.activeSelf || tiles[1].gameObject.activeSelf);
    }

    [Fact]
    public void TheMoreGamesListShowsOtherGamesAndPlayReleasesWaitingBannersAtEveryShow()
    {
        StartTwice();
        string printed = Printed();
        // Two list items are printed on the second start.
        Assert.Equal(2, Count(printed, "CrossPromoListItemView.ShowAd"));
        Assert.DoesNotContain("ShowAd: Racing Rivals", printed);
        CrossPromoListItemView item = Object.FindObjectOfType<CrossPromoListItemView>();
        item.OnClickAd();
        Assert.Equal("market://details?id=" + item.Model.AndroidID, Application.openedURL);

        CrossPromoListView list = Object.FindObjectOfType<CrossPromoListView>();
        int displayed = 0;
        Manager.OnMoreGamesDisplayed += () => displayed++;
        for (int show = 1; show <= 2; show++)
        {
            Assert.True(Manager.IsMoreGamesDisplayed());
            AdsManager.SharedInstance.ShowBanner(0);
            Assert.DoesNotContain("showed banner", Printed());
            list.OnPlayGameClicked();
            Assert.False(list.gameObject.activeSelf);
            Assert.False(Manager.IsMoreGamesDisplayed());
            Assert.Contains("showed banner", Printed());

            // The list can be shown again after closing, and the event count then equals the
            // number of shows: 1 on the first pass, 2 on the second.
            Assert.True(Manager.ShowMoreGamesIfLoaded());
            Assert.Equal(show, displayed);
        }
    }

    [Fact]
    public void TheListIsShownOnlyWithCrossPromoOnAndWithoutNoAds()
    {
        StartTwice();
        // Closes the list from the start first, so each show call below starts with the list
        // hidden.
        Object.FindObjectOfType<CrossPromoListView>().OnPlayGameClicked();
        Manager.isCrossPromoEnabled = false;
        Assert.False(Manager.ShowMoreGamesIfLoaded());
        Manager.isCrossPromoEnabled = true;
        Assert.True(Manager.ShowMoreGamesIfLoaded());
        AdsManager.SharedInstance.DisableAllAds();
        Assert.False(Manager.ShowMoreGamesIfLoaded());
    }

    [Fact]
    public void ABannerShowsAnotherGameAndATapOpensItsPageAndRotates()
    {
        StartTwice();
        CrossPromoBannerAdView view = BannerView();
        Frames(0.1f);
        // 101 is the game running, so the banner must hold another game.
        Assert.NotEqual(101, view.Model.ID);
        Assert.Null(view.GetComponentInChildren<Text>());
        Assert.Contains("Banner Displayed", Printed());

        // The page is taken before the tap, because the tap rotates the banner to another game.
        string page = "market://details?id=" + view.Model.AndroidID;
        view.OnClickAd();
        Frames(0.1f);
        Assert.Equal(page, Application.openedURL);
        Assert.NotEqual(101, view.Model.ID);
        Assert.Contains("Banner Displayed", Printed());
    }

    [Fact]
    public void OnlyOtherGamesWithImagesArePickedOrListedAndAViewWithNoneLeftHides()
    {
        string server = ServerWithAGameWithoutImages();
        StartTwice(server);
        // Two other games have images: 102 and 201. Game 101 is excluded as the running game, and
        // 103 has empty image URLs.
        Assert.True(Manager.ShowMoreGamesIfLoaded());
        List<CrossPromoBannerAdView> banners = new List<CrossPromoBannerAdView> { BannerView(), BannerView(), BannerView() };
        List<CrossPromoIconAdView> icons = new List<CrossPromoIconAdView> { IconView(), IconView(), IconView() };
        Frames(0.1f);
        List<long> others = new List<long> { 102, 201 };
        // The two banners hold different games; OrderBy makes the check independent of which
        // banner got which.
        Assert.Equal(others, new List<long> { banners[0].Model.ID, banners[1].Model.ID }.OrderBy(id => id));
        // With both usable games taken, the third banner has none and hides; the icons below
        // follow the same rule.
        Assert.False(banners[2].gameObject.activeSelf);
        Assert.Equal(others, new List<long> { icons[0].Model.ID, icons[1].Model.ID }.OrderBy(id => id));
        Assert.False(icons[2].gameObject.activeSelf);

        // Twenty new starts on the same server each check the interstitial's pick, covering more
        // than one pick if the choice varies between starts.
        for (int start = 0; start < 20; start++)
        {
            Engine.Reset();
            StartSplash(server);
            Assert.True(Manager.ShowInterstitial());
            Assert.Contains(Object.FindObjectOfType<CrossPromoInterstitialAdView>().Model.ID, others);
        }
        // The server copy is a temporary folder made by this test.
        Directory.Delete(server, true);
    }

    [Fact]
    public void AnIconRotatesEveryFiveSecondsPulsesAndHidesWhenNoGameIsLeft()
    {
        StartTwice();
        CrossPromoIconAdView icon = IconView();
        Frames(0.5f);
        Assert.NotNull(icon.Model);
        // After half a second the icon is mid-pulse, scaled between 1.01 and 1.1.
        Assert.InRange(icon.transform.localScale.x, 1.01f, 1.1f);
        Printed();
        Frames(5);
        // Exactly one display in five seconds matches one rotation per five seconds.
        Assert.Equal(1, Count(Printed(), "Icon Displayed"));

        string page = "market://details?id=" + icon.Model.AndroidID;
        icon.OnClickAd();
        Assert.Equal(page, Application.openedURL);

        // The first icon still holds one of the four other games, so the four new icons share
        // three games. One is left without a game and hides.
        List<CrossPromoIconAdView> icons = new List<CrossPromoIconAdView> { IconView(), IconView(), IconView(), IconView() };
        Frames(0.1f);
        Assert.Equal(3, icons.FindAll(view => view.gameObject.activeSelf).Count);
    }

    [Fact]
    public void ExitTilesGetOneOtherGameEachRaiseTheirEventsAndEmptyTilesHide()
    {
        // Shown before the game list arrives, every tile hides; shown again after, each tile with a
        // game shows.
        SplashScene.Build(SplashScene.ServerFolder);
        // One frame, before the game list arrives, so the tiles are shown with no data.
        Engine.Frame();
        List<CrossPromoExitAdView> tiles = ShowExitDialog(3);
        Assert.True(tiles.TrueForAll(tile => !tile.gameObject.activeSelf));
        // Ten seconds lets the download finish.
        Frames(10);
        GameObject dialog = tiles[0].transform.parent.gameObject;
        // Turning the dialog off and on shows it again, now with the game list loaded.
        dialog.SetActive(false);
        dialog.SetActive(true);
        Frames(0.1f);
        Assert.True(tiles[0].gameObject.activeSelf && tiles[1].gameObject.activeSelf);
        Assert.Equal(2, Count(Printed(), "OnCrossPromoExitAdShownEvent: Icon Displayed"));
        // Each tile gets its own game; the third gets none and hides.
        Assert.NotEqual(tiles[0].Model.ID, tiles[1].Model.ID);
        Assert.False(tiles[2].gameObject.activeSelf);

        tiles[1].OnClickAd();
        Assert.Equal("market://details?id=" + tiles[1].Model.AndroidID, Application.openedURL);
    }

    [Fact]
    public void TheInterstitialIsCachedAfterTheDataAndShownOnceAndNotWithCrossPromoOff()
    {
        StartTwice();
        CrossPromoInterstitialAdView view = Object.FindObjectOfType<CrossPromoInterstitialAdView>();
        // The interstitial view does not exist until a show is asked for.
        Assert.Null(view);
        Assert.True(Manager.ShowInterstitial());
        view = Object.FindObjectOfType<CrossPromoInterstitialAdView>();
        Assert.NotNull(view.Model);
        // A second show returns false, so the interstitial is shown once.
        Assert.False(Manager.ShowInterstitial());

        view.OnClickAd();
        Assert.False(view.gameObject.activeSelf);
        Assert.Equal("market://details?id=" + view.Model.AndroidID, Application.openedURL);

        // The stored pref outlives Engine.Reset, as StartTwice also relies on, so the next start
        // reads cross-promo as off.
        SecurePlayerPrefs.SetBool("enableCrossPromo", false);
        Engine.Reset();
        StartSplash();
        Assert.False(Manager.ShowInterstitial());
    }
}
