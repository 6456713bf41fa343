using System.Collections.Generic;
using System.IO;
using CrossPromoSDK;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class CrossPromoTests : Host
{
    static CrossPromoManager Manager { get { return CrossPromoManager.SharedInstance; } }

    static CrossPromoBannerAdView BannerView()
    {
        CrossPromoBannerAdView view = SplashScene.ImageView<CrossPromoBannerAdView>("Banner");
        SplashScene.Child<Text>(view.gameObject, "Loading");
        view.gameObject.SetActive(true);
        return view;
    }

    static CrossPromoIconAdView IconView()
    {
        CrossPromoIconAdView view = SplashScene.ImageView<CrossPromoIconAdView>("Icon");
        Engine.Set(view, "gameTitle", SplashScene.Child<Text>(view.gameObject, "Title"));
        Engine.Set(view, "loadingText", SplashScene.Child<Text>(view.gameObject, "Loading").gameObject);
        view.gameObject.SetActive(true);
        return view;
    }

    /// <summary>An exit dialog with its tiles, shown.</summary>
    static List<CrossPromoExitAdView> ShowExitDialog(int tiles)
    {
        GameObject dialog = new GameObject("ExitDialog");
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
        Frames(0.1f);
        return views;
    }

    [Fact]
    public void TheManagerKeepsTheStoredGamesAndTheSecondGenreJoinsLater()
    {
        StartTwice();
        List<CrossPromoExitAdView> tiles = ShowExitDialog(6);
        List<long> shown = tiles.FindAll(tile => tile.gameObject.activeSelf).ConvertAll(tile => tile.Model.ID);
        shown.Sort();
        Assert.Equal(new List<long> { 102, 103, 201, 202 }, shown);
    }

    [Fact]
    public void WholeIDsAreMatched()
    {
        StartTwice();
        Manager.FilterOutExtraAds("1020,2020");
        Assert.False(BannerView().gameObject.activeSelf);
    }

    [Fact]
    public void EveryViewHidesWhenTheServerFails()
    {
        StartSplash(Directory.CreateTempSubdirectory().FullName);
        CrossPromoBannerAdView banner = BannerView();
        CrossPromoIconAdView icon = IconView();
        List<CrossPromoExitAdView> tiles = ShowExitDialog(2);
        Frames(0.1f);
        Assert.False(banner.gameObject.activeSelf);
        Assert.False(icon.gameObject.activeSelf);
        Assert.False(tiles[0].gameObject.activeSelf || tiles[1].gameObject.activeSelf);
    }

    [Fact]
    public void TheMoreGamesListShowsOtherGamesAndPlayReleasesWaitingBanners()
    {
        StartTwice();
        string printed = Printed();
        Assert.Equal(2, Count(printed, "CrossPromoListItemView.ShowAd"));
        Assert.DoesNotContain("ShowAd: Racing Rivals", printed);
        Assert.True(Manager.IsMoreGamesDisplayed());

        AdsManager.SharedInstance.ShowBanner(0);
        Assert.DoesNotContain("showed banner", Printed());
        CrossPromoListItemView item = Object.FindObjectOfType<CrossPromoListItemView>();
        item.OnClickAd();
        Assert.Equal("market://details?id=" + item.Model.AndroidID, Application.openedURL);

        CrossPromoListView list = Object.FindObjectOfType<CrossPromoListView>();
        list.OnPlayGameClicked();
        Assert.False(list.gameObject.activeSelf);
        Assert.False(Manager.IsMoreGamesDisplayed());
        Assert.Contains("showed banner", Printed());
    }

    [Fact]
    public void TheListIsShownOnlyWithCrossPromoOnAndWithoutNoAds()
    {
        StartTwice();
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
        Assert.NotEqual(101, view.Model.ID);
        Assert.Null(view.GetComponentInChildren<Text>());
        Assert.Contains("Banner Displayed", Printed());

        string page = "market://details?id=" + view.Model.AndroidID;
        view.OnClickAd();
        Frames(0.1f);
        Assert.Equal(page, Application.openedURL);
        Assert.NotEqual(101, view.Model.ID);
        Assert.Contains("Banner Displayed", Printed());
    }

    [Fact]
    public void AnIconRotatesEveryFiveSecondsPulsesAndHidesWhenNoGameIsLeft()
    {
        StartTwice();
        CrossPromoIconAdView icon = IconView();
        Frames(0.5f);
        Assert.NotNull(icon.Model);
        Assert.InRange(icon.transform.localScale.x, 1.01f, 1.1f);
        Printed();
        Frames(5);
        Assert.Equal(1, Count(Printed(), "Icon Displayed"));

        string page = "market://details?id=" + icon.Model.AndroidID;
        icon.OnClickAd();
        Assert.Equal(page, Application.openedURL);

        List<CrossPromoIconAdView> icons = new List<CrossPromoIconAdView> { IconView(), IconView(), IconView(), IconView() };
        Frames(0.1f);
        Assert.Equal(3, icons.FindAll(view => view.gameObject.activeSelf).Count);
    }

    [Fact]
    public void ExitTilesGetOneOtherGameEachRaiseTheirEventsAndEmptyTilesHide()
    {
        StartSplash();
        List<CrossPromoExitAdView> tiles = ShowExitDialog(3);
        Assert.Equal(2, Count(Printed(), "OnCrossPromoExitAdShownEvent: Icon Displayed"));
        Assert.NotEqual(tiles[0].Model.ID, tiles[1].Model.ID);
        Assert.False(tiles[2].gameObject.activeSelf);

        tiles[1].OnClickAd();
        Assert.Equal("market://details?id=" + tiles[1].Model.AndroidID, Application.openedURL);
    }

    [Fact]
    public void TheInterstitialIsCachedAfterTheDataAndShownOnce()
    {
        StartTwice();
        CrossPromoInterstitialAdView view = Object.FindObjectOfType<CrossPromoInterstitialAdView>();
        Assert.Null(view);
        Assert.True(Manager.ShowInterstitial());
        view = Object.FindObjectOfType<CrossPromoInterstitialAdView>();
        Assert.NotNull(view.Model);
        Assert.False(Manager.ShowInterstitial());

        view.OnClickAd();
        Assert.False(view.gameObject.activeSelf);
        Assert.Equal("market://details?id=" + view.Model.AndroidID, Application.openedURL);
    }
}
