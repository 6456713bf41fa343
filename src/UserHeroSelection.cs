using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The hero selection screen: shows the selected hero and whether it is still locked.
/// </summary>
public class UserHeroSelection : MonoBehaviour
{
    [SerializeField]
    private int selectedHero;
    [SerializeField]
    private Text heroLabel;

    public void ShowSelectedHero()
    {
        bool isUnlocked = UserHeroController.SharedInstance.IsUserHeroUnlocked(selectedHero);
        heroLabel.text = "Hero " + (selectedHero + 1) + (isUnlocked ? string.Empty : " (locked)");
    }
}
