/*
 * Runs the splash scene against the example server folder. The tests check the loading bar, the
 * downloaded ad settings, the stored version and IDs, and the fallback to platform defaults on
 * failure. They also cover test mode, the iPhone file name and the support email. Results come
 * from AdKeysController, SecurePlayerPrefs, Configuration and the printed log.
 * SceneManager.requestedScene set to 1 shows the splash finished.
 */
using System.IO;
using AdsSDK;
using Secure;
using StarterPack;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class SplashTests : Host
{
    [Fact]
    public void SplashLoadsTheSettingsStartsAdsOnceAndAsksForSceneOne()
    {
        SplashScene.Build(SplashScene.ServerFolder);
        Image loadingBar = GameObject.Find("LoadingBar").GetComponent<Image>();
        Engine.Frame();
        Engine.Frame();
        float slowStep = loadingBar.fillAmount;
        Engine.Frame();
        // The fill after the third frame must be three times the fill after two, allowing float
        // rounding to four places.
        Assert.Equal(slowStep * 3, loadingBar.fillAmount, 4);
        Frames(10);

        string printed = Printed();
        Assert.Contains("VersionText: v1.0.15", printed);
        Assert.Contains("Does Data loaded from Server : True", printed);
        // Exactly one start message means ads were started once.
        Assert.Equal(1, Count(printed, "UnityAds: started with game ID unity-game-1"));
        Assert.True(CrossPromoManager.SharedInstance.isCrossPromoEnabled);
        Assert.Equal(1, SceneManager.requestedScene);
    }

    [Fact]
    public void SettingsAreSavedOnceAndTheSameVersionIsNotDownloadedAgain()
    {
        StartSplash();
        Assert.Equal("unity-game-1", AdKeysController.UnityAdsID);
        Assert.Equal("fb-banner-1", AdKeysController.FBBannerPlacementID);
        Assert.Equal(30, AdKeysController.CoolDownTimer);
        Assert.Equal("101,102,103,201,202", SecurePlayerPrefs.GetString("crossPromoIDs"));
        // Clears the log so the checks below see only the second start.
        Printed();

        Engine.Reset();
        StartSplash();
        string printed = Printed();
        // With the same version stored, the second start does not fetch the settings file again,
        // yet still reports success.
        Assert.DoesNotContain("android.json", printed);
        Assert.Contains("Does Data loaded from Server : True", printed);
        Assert.Contains("CrossPromoListItemView.ShowAd", printed);
        Assert.Equal(1, SceneManager.requestedScene);
    }

    [Fact]
    public void FailureSavesPlatformDefaultsOnlyWhenNoVersionIsStored()
    {
        string empty = Directory.CreateTempSubdirectory().FullName;
        // A failed download with nothing stored leaves the Android placeholder ID.
        StartSplash(empty);
        Assert.Contains("Does Data loaded from Server : False", Printed());
        Assert.Equal("YOUR_UNITY_ADS_GAME_ID_ANDROID", AdKeysController.UnityAdsID);
        Assert.Equal(1, SceneManager.requestedScene);

        Engine.Reset();
        StartSplash();
        Engine.Reset();
        StartSplash(empty);
        // After a good start has stored a version, a failed one keeps the server's ID instead of
        // the defaults.
        Assert.Equal("unity-game-1", AdKeysController.UnityAdsID);
    }

    [Fact]
    public void SettingsWithoutASectionCountAsAFailedDownload()
    {
        string server = ServerCopy();
        string settings = Path.Combine(server, "studio-two-ads.example", "starter-game", "data", "android.json");
        // Renaming the adPlacements key removes that section, and the load then counts as failed.
        File.WriteAllText(settings, File.ReadAllText(settings).Replace("adPlacements", "placements"));
        StartSplash(server);
        Assert.Contains("Does Data loaded from Server : False", Printed());
        Assert.Equal("YOUR_UNITY_ADS_GAME_ID_ANDROID", AdKeysController.UnityAdsID);
        Assert.Equal(1, SceneManager.requestedScene);
        Directory.Delete(server, true);
    }

    [Fact]
    public void TestModeDownloadsNothingAndIPhoneAsksForItsOwnFile()
    {
        SplashScene.Build(SplashScene.ServerFolder);
        // Set after Build but before any frame, so test mode is on from the first update.
        Engine.Set(Configuration.SharedInstance, "isTestEnabled", true);
        Frames(1);
        Assert.DoesNotContain("_version.json", Printed());

        Engine.Reset();
        SplashScene.Build(SplashScene.ServerFolder);
        Application.platform = RuntimePlatform.IPhonePlayer;
        Frames(1);
        // The 404 for iOS.json shows the request used the iPhone file name.
        Assert.Contains("starter-game/data/iOS.json: 404", Printed());
    }

    [Fact]
    public void SupportEmailFollowsTheAccount()
    {
        StartSplash();
        Assert.Equal(string.Empty, Configuration.SharedInstance.SupportEmail);
        // Changing the account changes the email read through the property.
        Engine.Set(Configuration.SharedInstance, "accountUsed", AccountTitle.CaldaTro);
        Assert.Equal("support@studio-three.example", Configuration.SharedInstance.SupportEmail);
    }
}
