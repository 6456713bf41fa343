/*
 * Checks AdsManager from the outside. Each test begins with StartSplash, then changes settings
 * through SecurePlayerPrefs or Engine.Set and calls the manager through its shared instance. It
 * then matches the lines that the ad networks print. Lines are counted to check that an ad was
 * shown, loaded or made exactly as often as expected. Rewards are added up through the
 * OnRewardedVideoCompleted event.
 */
using Secure;
using StarterPack;
using UnityEngine;
using Xunit;

public class AdsTests : Host
{
    /// <summary>
    /// Read on each use rather than cached, so every test reaches whatever instance is shared at
    /// that moment.
    /// </summary>
    static AdsManager Ads { get { return AdsManager.SharedInstance; } }

    [Fact]
    public void InitStartsEachNetworkWithTheStoredKeys()
    {
        StartSplash();
        string printed = Printed();
        Assert.Contains("AdMob: loaded interstitial admob-interstitial-1", printed);
        Assert.Contains("UnityAds: started with game ID unity-game-1", printed);
        Assert.Contains("Chartboost: started with app ID chartboost-app-1", printed);
        Assert.Contains("AdColony: started with app ID adcolony-app-1", printed);
        Assert.Contains("AppLovin: started with SDK key", printed);
        Assert.Contains("Ogury: started with API key ogury-key-1", printed);
        Assert.Contains("Audience Network: loaded interstitial fb-interstitial-1", printed);
    }

    [Fact]
    public void InitSkipsAdMobWithNoAdsAndNetworksWithoutKeys()
    {
        StartSplash();
        // These keys change after start-up, so Init is called again to see how it reacts to them.
        // The emptied Chartboost key has to give the not-started line.
        SecurePlayerPrefs.SetInt("noads", 1, true);
        SecurePlayerPrefs.SetString("chartboostAppID", string.Empty);
        Printed();
        Ads.Init();
        string printed = Printed();
        Assert.DoesNotContain("AdMob: loaded interstitial", printed);
        Assert.Contains("Chartboost: no app ID, not started", printed);
    }

    [Fact]
    public void ConsentDialogAsksUntilAnsweredAndStoresTheAnswer()
    {
        StartSplash();
        // The dialog's wording is checked at two heights: at 1920 the yes button text is checked,
        // and at 800 the no button text.
        Screen.height = 1920;
        Ads.GetGDPRConsent();
        Assert.Equal("Yes, show relevant ads", AndroidDialog.current.yes);
        AndroidDialog.current.Press(AndroidDialogResult.YES);
        Assert.Equal(1, SecurePlayerPrefs.GetInt("personalized_ads", 0, true));

        // Once an answer is stored, asking again without the argument opens no dialog. Passing
        // true at 876 asks again anyway.
        Ads.GetGDPRConsent();
        Assert.Null(AndroidDialog.current);

        Screen.height = 800;
        Ads.GetGDPRConsent(true);
        Assert.Equal("see less relevant ads", AndroidDialog.current.no);
        AndroidDialog.current.Press(AndroidDialogResult.NO);
        // The NO answer replaces the earlier 1 with -1 under the same key.
        Assert.Equal(-1, SecurePlayerPrefs.GetInt("personalized_ads", 0, true));
    }

    [Fact]
    public void ConsentReachesTheNetworksAndEveryAdMobRequestAndALoadedInterstitialIsKept()
    {
        StartSplash();
        SecurePlayerPrefs.SetInt("personalized_ads", 1, true);
        Printed();
        Ads.Init();
        string printed = Printed();
        // The escaped parenthesis shows that Count reads its second argument as a pattern.
        // Together with the next count, this requires exactly one interstitial load, and that load
        // carries npa=0 because consent is 1.
        Assert.Equal(1, Count(printed, "AdMob: loaded interstitial admob-interstitial-1 \\(npa=0, test device"));
        Assert.Equal(1, Count(printed, "AdMob: loaded interstitial"));
        Assert.Contains("Chartboost: restrict data collection False", printed);

        // A video is shown first, and the interstitial it leaves loaded is kept; once shown, the
        // interstitial is asked for again with the consent.
        Ads.ShowAds(Location.PlayNext);
        Assert.DoesNotContain("AdMob: loaded interstitial", Printed());
        Ads.ShowAds(Location.PlayNext);
        printed = Printed();
        Assert.Contains("AdMob: showed interstitial", printed);
        Assert.Contains("AdMob: loaded interstitial admob-interstitial-1 (npa=0)", printed);
    }

    [Fact]
    public void PlayNextShowsAVideoThenInterstitialsInOrderWithTheCoolDown()
    {
        StartSplash();
        Printed();
        // PlayNext moves through a video, then AdMob, then Chartboost, one per call.
        Ads.ShowAds(Location.PlayNext);
        Assert.Contains("UnityAds: showed video", Printed());
        Ads.ShowAds(Location.PlayNext);
        Assert.Contains("AdMob: showed interstitial", Printed());
        Ads.ShowAds(Location.PlayNext);
        Assert.Contains("Chartboost: showed interstitial at Default", Printed());
        // Frames(31) lets time pass before the Back placement, so the cool-down no longer holds it
        // back.
        Frames(31);
        Ads.ShowAds(Location.Back);
        Assert.Contains("AdMob: showed interstitial", Printed());

        // LevelFailed comes straight after the Back ad with no frames in between, so nothing may
        // show.
        Ads.ShowAds(Location.LevelFailed);
        Assert.DoesNotContain("showed", Printed());
    }

    [Fact]
    public void AVideoPlacementFallsBackToAnInterstitial()
    {
        StartSplash();
        // With the video key emptied, the Paused placement has to fall back to the AdMob
        // interstitial.
        SecurePlayerPrefs.SetString("video", string.Empty);
        Printed();
        Ads.ShowAds(Location.Paused);
        Assert.Contains("AdMob: showed interstitial", Printed());
    }

    [Fact]
    public void EachListedNetworksRewardedVideoGrantsTheConfiguredReward()
    {
        StartSplash();
        int rewards = 0;
        Ads.OnRewardedVideoCompleted += (reward) => rewards += reward;
        // Each of the five networks is made the rewarded one in turn and must show exactly once.
        foreach (string network in new[] { "Chartboost", "UnityAds", "AdColony", "AppLovin", "Ogury" })
        {
            SecurePlayerPrefs.SetString("rewardedVideo", network);
            Printed();
            Assert.True(Ads.IsRewardedVideoAvailable());
            Assert.True(Ads.ShowRewardedVideo());
            Assert.Equal(1, Count(Printed(), "showed"));
        }
        // Five views at 50 each give 250; one view not reported, or reported twice, would change
        // the sum.
        Assert.Equal(5 * 50, rewards);
    }

    [Fact]
    public void AnAdColonyAdIsAskedForAgainAfterEachShow()
    {
        StartSplash();
        int rewards = 0;
        Ads.OnRewardedVideoCompleted += (reward) => rewards += reward;
        SecurePlayerPrefs.SetString("rewardedVideo", "AdColony");
        SecurePlayerPrefs.SetString("video", "AdColony");
        Printed();
        // Three rewarded shows must each find a new ad, so the ad is asked for again after every
        // show.
        for (int i = 0; i < 3; i++)
        {
            Assert.True(Ads.IsRewardedVideoAvailable());
            Assert.True(Ads.ShowRewardedVideo());
        }
        // The two Paused videos use the other zone and add no reward: 3 × 50 = 150 in all.
        Ads.ShowAds(Location.Paused);
        Ads.ShowAds(Location.Paused);
        string printed = Printed();
        Assert.Equal(3, Count(printed, "AdColony: showed ad of zone adcolony-rewarded"));
        Assert.Equal(2, Count(printed, "AdColony: showed ad of zone adcolony-video"));
        Assert.Equal(3 * 50, rewards);
    }

    [Fact]
    public void RewardedVideoIsUnavailableWhenOnlyUnlistedNetworksAreReady()
    {
        StartSplash();
        // FB is not among the five networks tried above, so the rewarded video reports nothing
        // available.
        SecurePlayerPrefs.SetString("rewardedVideo", "FB");
        Assert.False(Ads.IsRewardedVideoAvailable());
        Assert.False(Ads.ShowRewardedVideo());
    }

    [Fact]
    public void BannersShowTheConfiguredSizeAndPositionOnceEach()
    {
        StartSplash();
        Printed();
        // Index 0 gives a 320x50 banner at Bottom and index 1 a 300x250 banner at TopRight, each
        // printed once.
        Ads.ShowBanner(0);
        Ads.ShowBanner(1);
        string printed = Printed();
        Assert.Contains("AdMob: showed banner admob-banner-1 320x50 at Bottom", printed);
        Assert.Contains("AdMob: showed banner admob-banner-1 300x250 at TopRight", printed);
        Assert.Equal(2, Count(printed, "showed banner"));

        Ads.HideBanner(0);
        Assert.Contains("AdMob: hid banner", Printed());
        // Only two banners are configured, so index 2 must give the range message.
        Ads.ShowBanner(2);
        Assert.Contains("Banner Index is out of Range", Printed());
        // Banner 1 was made by AdMob, so destroying it still reaches AdMob even though the banner
        // key now names AppLovin. The next show of banner 1 then goes to AppLovin.
        SecurePlayerPrefs.SetString("banner", "AppLovin");
        Ads.DestoryBanner(1);
        Assert.Contains("AdMob: destroyed banner", Printed());
        Ads.ShowBanner(1);
        Assert.Contains("AppLovin: showed banner at -30000,-40000", Printed());
    }

    [Fact]
    public void ADestroyedAdMobBannerIsMadeAgainOnTheNextShow()
    {
        StartSplash();
        Printed();
        // Show, destroy, show, destroy all, show: each destroy forces the next show to make the
        // banner again, so the count is 3.
        Ads.ShowBanner(1);
        Ads.DestoryBanner(1);
        Ads.ShowBanner(1);
        Ads.DestroyAllBanners();
        Ads.ShowBanner(1);
        Assert.Equal(3, Count(Printed(), "AdMob: showed banner admob-banner-1 300x250"));
    }

    [Fact]
    public void AnAudienceNetworkBannerIsTheOnlyBannerShown()
    {
        StartSplash();
        // The list names FB before Admob. Only the Audience Network banner may appear, with no
        // AdMob line at all.
        SecurePlayerPrefs.SetString("banner", "FB,Admob");
        Printed();
        Ads.ShowBanner(1);
        string printed = Printed();
        Assert.Contains("Audience Network: showed banner fb-banner-1 at TOP", printed);
        Assert.DoesNotContain("AdMob", printed);
    }

    [Fact]
    public void NoAdsDestroysBannersAndStopsEveryAd()
    {
        StartSplash();
        Ads.ShowBanner(0);
        Printed();
        // Disabling ads must destroy the banner already showing and store noads as 1.
        Ads.DisableAllAds();
        Assert.Contains("AdMob: destroyed banner", Printed());
        Assert.Equal(1, SecurePlayerPrefs.GetInt("noads", 0, true));

        // After that, the PlayNext, Back and banner calls, and the cross-promo interstitial, may
        // show nothing.
        Ads.ShowAds(Location.PlayNext);
        Ads.ShowAds(Location.Back);
        Ads.ShowBanner(0);
        Assert.False(CrossPromoManager.SharedInstance.ShowInterstitial());
        Assert.DoesNotContain("showed", Printed());
    }

    [Fact]
    public void MoreGamesOpensTheAccountsDeveloperPage()
    {
        StartSplash();
        // Sets a non-public field the way the inspector would. The expected URL has the account's
        // spaces written as plus signs.
        Engine.Set(Configuration.SharedInstance, "accountUsed", AccountTitle.CaldaTro);
        Ads.ShowMoreGames();
        Assert.Equal("https://play.google.com/store/apps/developer?id=Sample+Team+Alpha", Application.openedURL);
    }
}
