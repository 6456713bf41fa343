/*
 * Checks hero unlocking by cash, by level, by in-app purchase, and all at once on a hand-built
 * scene. The constructor sets the platform to Android and builds a Configuration with two Android
 * SKUs, a UIManager, an IAPController and five hero entries. It also builds a selection set to
 * hero index 3. Results are read from PlayerCash, the unlockedLevelNumber pref, the printed log,
 * and the controller's queries.
 */
using System.Collections.Generic;
using Billing;
using Secure;
using StarterPack;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class HeroTests : Host
{
    readonly UserHeroController heroes;

    // Heroes: 0 free, 1 for 100 cash, 2 at level 5, 3 for product 0, 4 for 500 cash or product 1.
    public HeroTests()
    {
        Application.platform = RuntimePlatform.Android;
        Configuration configuration = new GameObject("Configuration").AddComponent<Configuration>();
        // The purchase value indexes this list: hero 3's 0 prints hero.pack.0, and hero 4's
        // secondary 1 prints hero.pack.1 in the tests.
        Engine.Set(configuration, "androidSKU", new List<string> { "hero.pack.0", "hero.pack.1" });
        new GameObject("UIManager", typeof(UIManager));
        new GameObject("IAPController", typeof(IAPController));
        heroes = new GameObject("Heroes").AddComponent<UserHeroController>();
        Engine.Set(heroes, "userHeroUnlockMeta", new[]
        {
            new UserHeroMetadata { isLocked = false },
            new UserHeroMetadata { isLocked = true, unlockCriteria = HeroUnlockCriteria.VirtualCurrency, primaryUnlockValue = 100 },
            new UserHeroMetadata { isLocked = true, unlockCriteria = HeroUnlockCriteria.LevelBased, primaryUnlockValue = 5 },
            new UserHeroMetadata { isLocked = true, unlockCriteria = HeroUnlockCriteria.IAP, primaryUnlockValue = 0 },
            new UserHeroMetadata { isLocked = true, unlockCriteria = HeroUnlockCriteria.Both, primaryUnlockValue = 500, secondaryUnlockValue = 1 }
        });
        UserHeroSelection selection = new GameObject("HeroSelection").AddComponent<UserHeroSelection>();
        // Index 3 is printed as Hero 4, so the label counts from one.
        Engine.Set(selection, "selectedHero", 3);
        Engine.Set(selection, "heroLabel", SplashScene.Child<Text>(selection.gameObject, "HeroLabel"));
    }

    [Fact]
    public void HeroesUnlockByCashAndByLevel()
    {
        // On failure, the out value holds the criterion that was not met.
        HeroUnlockCriteria failed;
        Assert.True(heroes.IsUserHeroUnlocked(0));
        UIManager.SharedInstance.PlayerCash = 50;
        // 50 is below the price of 100, so the unlock fails and no cash is taken.
        Assert.False(heroes.UnlockUserHero(1, out failed));
        Assert.Equal(HeroUnlockCriteria.VirtualCurrency, failed);
        Assert.Equal(50, UIManager.SharedInstance.PlayerCash);
        UIManager.SharedInstance.PlayerCash = 150;
        Assert.True(heroes.UnlockUserHero(1, out failed));
        // 150 minus the price of 100 leaves 50.
        Assert.Equal(50, UIManager.SharedInstance.PlayerCash);

        Assert.False(heroes.UnlockUserHero(2, out failed));
        // The stored level now equals hero 2's requirement of 5.
        SecurePlayerPrefs.SetInt("unlockedLevelNumber", 5);
        Assert.True(heroes.UnlockUserHero(2, out failed));
        // Heroes 0, 1 and 2 are unlocked.
        Assert.Equal(3, heroes.GetUnlockedHeroCount());
        // An unlock fails for a hero that is already unlocked.
        Assert.False(heroes.UnlockUserHero(2, out failed));
    }

    [Fact]
    public void AnUnpaidPurchaseLeavesTheHeroLockedAndAPaidOneUnlocksIt()
    {
        HeroUnlockCriteria failed;
        Assert.False(heroes.UnlockUserHero(3, out failed));
        Assert.Contains("AppStore: purchase of hero.pack.0 not paid", Printed());
        Assert.False(heroes.IsUserHeroUnlocked(3));

        UIManager.SharedInstance.PlayerCash = 100;
        // 100 cash is below hero 4's 500, so the purchase of product 1 is tried. It is not paid
        // and leaves the cash untouched.
        Assert.False(heroes.UnlockUserHero(4, out failed));
        Assert.Contains("AppStore: purchase of hero.pack.1 not paid", Printed());
        Assert.Equal(100, UIManager.SharedInstance.PlayerCash);

        AppStore.ApproveNextPurchase();
        heroes.UnlockUserHero(3, out failed);
        Assert.True(heroes.IsUserHeroUnlocked(3));
        // The selected hero is index 3, so unlocking it refreshes the label.
        Assert.Contains("HeroLabel: Hero 4\n", Printed());
    }

    [Fact]
    public void UnlockAllUnlocksEveryHeroRefreshesTheSelectionAndTellsTheUI()
    {
        heroes.UnlockAllHeroes();
        Assert.True(heroes.IsAllHeroesUnlocked());
        string printed = Printed();
        Assert.Contains("HeroLabel: Hero 4\n", printed);
        Assert.Contains("UIManager: all heroes unlocked", printed);
    }
}
