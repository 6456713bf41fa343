/*
 * Tracks which heroes the player has unlocked and runs their unlocks through one persistent
 * instance. Inspector-set metadata says whether a hero starts locked and how it unlocks, while
 * PlayerPrefs stores heroes unlocked later under "_isHeroUnlocked" plus the hero's index.
 * UnlockUserHero checks the hero's rule against cash or reached level on UIManager, or starts an
 * IAPController purchase. A successful unlock goes through OnUserHeroUnlockedSuccessfully, which
 * saves the flag, refreshes any UserHeroSelection and tells UIManager once every hero counts as
 * unlocked.
 */
using System;
using UnityEngine;

[Serializable]
public class UserHeroStats
{

}

/// <summary>
/// primaryUnlockValue is the cash price, the IAP product value or the required level, depending on
/// unlockCriteria; secondaryUnlockValue is read only for Both, as the IAP value when cash falls
/// short.
/// </summary>
[Serializable]
public class UserHeroMetadata
{
    public bool isLocked;
    public HeroUnlockCriteria unlockCriteria;
    public int primaryUnlockValue;
    public int secondaryUnlockValue;
}

public class UserHeroController : MonoBehaviour {

    [SerializeField]
    private UserHeroStats[] userStats;
    [SerializeField]
    private UserHeroMetadata[] userHeroUnlockMeta;
    private static UserHeroController _controller;

    public static UserHeroController SharedInstance
    {
        get
        {
            return _controller;
        }
    }

    void Awake()
    {
        // The first instance becomes the shared one and survives scene loads; a later copy
        // destroys its own GameObject, so SharedInstance keeps pointing at the first.
        if (_controller == null)
        {
            _controller = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            DestroyImmediate(gameObject);
        }
    }

    public UserHeroStats GetUserStats(int index)
    {
        // An index out of range returns null rather than throwing.
        if (index >= 0 && index < userStats.Length) return userStats[index];
        return null;
    }

    public UserHeroMetadata GetUserUnlockMeta(int index)
    {
        if (index >= 0 && index < userHeroUnlockMeta.Length) return userHeroUnlockMeta[index];
        return null;
    }

    public bool IsUserHeroUnlocked(int index)
    {
        if(index >= 0  && index < userHeroUnlockMeta.Length)
        {
            // A hero counts as unlocked if its metadata isn't locked or its saved flag is 1; a
            // missing key reads as 0.
            return !userHeroUnlockMeta[index].isLocked || PlayerPrefs.GetInt("_isHeroUnlocked" + index, 0) == 1;
        }
        return false;
    }

    public int GetUnlockedHeroCount()
    {
        int count = 0;
        for(int i = 0 ; i < userHeroUnlockMeta.Length ; i++)
        {
            if (IsUserHeroUnlocked(i)) count++;
        }
        return count;
    }

    /// <summary>
    /// Returns true only when this call unlocks the hero. failedCriteria is the hero's criterion
    /// while it was locked; an invalid or already unlocked index, or a criterion with no case, sets
    /// it to Both.
    /// </summary>
    public bool UnlockUserHero(int index, out HeroUnlockCriteria failedCriteria)
    {
        if(index  >= 0 && index < userHeroUnlockMeta.Length)
        {
            UserHeroMetadata meta = userHeroUnlockMeta[index];
            if(meta.isLocked && !IsUserHeroUnlocked(index))
            {
                failedCriteria = meta.unlockCriteria;
                switch (meta.unlockCriteria)
                {
                    case HeroUnlockCriteria.VirtualCurrency:
                        // With cash 500 and price 300, cash drops to 200 and the hero unlocks.
                        if (meta.primaryUnlockValue <= UIManager.SharedInstance.PlayerCash)
                        {
                            UIManager.SharedInstance.PlayerCash -= meta.primaryUnlockValue;
                            OnUserHeroUnlockedSuccessfully(index);
                            return true;
                        }
                        return false;
                    case HeroUnlockCriteria.IAP:
                        // The purchase is only started here, so this path always returns false.
                        IAPController.SharedInstance.PurchaseNonConsumableProduct(meta.primaryUnlockValue);
                        return false;
                    // With price 300 and cash 200, no cash is taken and the purchase for
                    // secondaryUnlockValue starts instead.
                    case HeroUnlockCriteria.Both:
                        if (meta.primaryUnlockValue <= UIManager.SharedInstance.PlayerCash)
                        {
                            UIManager.SharedInstance.PlayerCash -= meta.primaryUnlockValue;
                            OnUserHeroUnlockedSuccessfully(index);
                            return true;
                        }
                        else
                        {
                            IAPController.SharedInstance.PurchaseNonConsumableProduct(meta.secondaryUnlockValue);
                        }
                        return false;
                    case HeroUnlockCriteria.LevelBased:
                        // Level unlocks spend nothing; they only compare against the reached
                        // level.
                        if (meta.primaryUnlockValue <= UIManager.SharedInstance.UnlockedLevelNumber)
                        {
                            OnUserHeroUnlockedSuccessfully(index);
                            return true;
                        }
                        return false;
                }
            }
        }
        failedCriteria = HeroUnlockCriteria.Both;
        return false;
    }

    public void OnUserHeroUnlockedSuccessfully(int index)
    {
        if(index >= 0  && index < userHeroUnlockMeta.Length)
        {
            PlayerPrefs.SetInt("_isHeroUnlocked" + index, 1);
            UserHeroSelection userHeroSelection = FindObjectOfType<UserHeroSelection>();
            if (userHeroSelection != null) userHeroSelection.ShowSelectedHero();
        }

        // This check runs even for an invalid index, which writes no flag.
        if (IsAllHeroesUnlocked()) UIManager.SharedInstance.OnAllHereosUnlocked();
    }

    public void UnlockAllHeroes()
    {
        for(int i = 0 ; i < userHeroUnlockMeta.Length ; i++)
        {
            // Flags are written for every index, and UIManager is notified even if all heroes were
            // already unlocked.
            PlayerPrefs.SetInt("_isHeroUnlocked" + i, 1);
        }
        UserHeroSelection userHeroSelection = FindObjectOfType<UserHeroSelection>();
        if (userHeroSelection != null) userHeroSelection.ShowSelectedHero();
        UIManager.SharedInstance.OnAllHereosUnlocked();
    }

    public bool IsAllHeroesUnlocked()
    {
        // With an empty metadata array, 0 >= 0 makes this true.
        return GetUnlockedHeroCount() >= userHeroUnlockMeta.Length;
    }

}
