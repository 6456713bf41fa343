using System.Collections.Generic;
using Billing;
using StarterPack;
using UnityEngine;

/// <summary>
/// Buys the products of Configuration's SKU list. A paid purchase unlocks the heroes it pays for:
/// an IAP hero by its primary value, a Both hero by its secondary value.
/// </summary>
public class IAPController : MonoBehaviour
{
    private static IAPController _instance;

    public static IAPController SharedInstance
    {
        get
        {
            return _instance;
        }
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

    public void PurchaseNonConsumableProduct(int index)
    {
        List<string> products = Application.platform == RuntimePlatform.IPhonePlayer ? Configuration.SharedInstance.IosProductID : Configuration.SharedInstance.AndroidSKU;
        AppStore.Purchase(products[index], (isPaid) =>
            {
                if (isPaid)
                {
                    OnProductPurchased(index);
                }
            });
    }

    private void OnProductPurchased(int index)
    {
        UserHeroController heroes = UserHeroController.SharedInstance;
        for (int i = 0; heroes.GetUserUnlockMeta(i) != null; i++)
        {
            UserHeroMetadata meta = heroes.GetUserUnlockMeta(i);
            if ((meta.unlockCriteria == HeroUnlockCriteria.IAP && meta.primaryUnlockValue == index) ||
                (meta.unlockCriteria == HeroUnlockCriteria.Both && meta.secondaryUnlockValue == index))
            {
                heroes.OnUserHeroUnlockedSuccessfully(i);
            }
        }
    }
}
