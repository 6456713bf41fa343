using Secure;
using UnityEngine;

/// <summary>
/// The game's UI state that hero unlocks use: the player's cash and unlocked level, both kept in
/// SecurePlayerPrefs.
/// </summary>
public class UIManager : MonoBehaviour
{
    private static UIManager _instance;

    public static UIManager SharedInstance
    {
        get
        {
            return _instance;
        }
    }

    public int PlayerCash
    {
        get { return SecurePlayerPrefs.GetInt("playerCash", 0); }
        set { SecurePlayerPrefs.SetInt("playerCash", value); }
    }

    public int UnlockedLevelNumber
    {
        get { return SecurePlayerPrefs.GetInt("unlockedLevelNumber", 1); }
    }

    void Awake()
    {
        if (_instance == null)
        {
            _instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            DestroyImmediate(gameObject);
        }
    }

    public void OnAllHereosUnlocked()
    {
        Debug.Log("UIManager: all heroes unlocked");
    }
}
