using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The dialog shown when the player leaves the game. Each time it is shown it gives its exit tiles
/// their games, then raises OnExitDialogShown.
/// </summary>
public class ExitDialog : MonoBehaviour
{
    public Action OnExitDialogShown;

    [SerializeField]
    private List<GameObject> exitAdViews;

    void OnEnable()
    {
        CrossPromoManager.SharedInstance.CacheExitCrossPromos(exitAdViews);
        if (OnExitDialogShown != null)
        {
            OnExitDialogShown();
        }
    }
}
