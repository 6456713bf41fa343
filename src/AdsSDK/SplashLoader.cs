/*
 * Drives the splash screen: it starts the remote settings load, animates a loading bar, and loads
 * scene index 1 once both have finished. The data callback and the bar coroutine each call
 * LoadScene, which checks both flags, so whichever finishes last triggers the scene load. Ad
 * initialization runs once, as soon as data has arrived.
 */
using StarterPack;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Secure;


namespace AdsSDK
{
    internal class SplashLoader : MonoBehaviour
    {
        [SerializeField]
        Text versionTxt;
        [SerializeField]
        Image loadingBar;

        bool isDataLoaded;
        bool isAnimationCompleted;
        bool isMoreGamesShown;
        bool isAdInitialized;

        // Use this for initialization
        void Start()
        {
            versionTxt.text = "v" + Application.version + "." + 15;
            if (!AdsManager.SharedInstance.IsTestEnabled && string.IsNullOrEmpty(AdsManager.SharedInstance.GameID))
            {
                Debug.LogError("Set GameID in AdsManager");
            }

            // Assigned before Init, because Init can invoke this callback synchronously in test
            // mode.
            ServerData.SharedInstance.OnDataLoaded = (isSuccess) =>
                {
                    Debug.Log("STARTER PACK: Does Data loaded from Server : " + isSuccess);

                    CrossPromoManager.SharedInstance.isCrossPromoEnabled = SecurePlayerPrefs.GetBool("enableCrossPromo");

                    isDataLoaded = true;
                    LoadScene();
                };
            ServerData.SharedInstance.Init(AdsManager.SharedInstance.GameID, AdsManager.SharedInstance.IsTestEnabled, AdsManager.SharedInstance.AccountUsed);
            StartLoading();
        }

        public void StartLoading()
        {
            StartCoroutine(Loader());
        }

        void LoadScene()
        {
            ShowMoreGames();

            // The flag ensures AdsManager.Init runs once, even though LoadScene is reached from
            // both the callback and the coroutine.
            if (isDataLoaded && !isAdInitialized)
            {
                isAdInitialized = true;
                AdsManager.SharedInstance.Init();
            }


            if (isAnimationCompleted && isDataLoaded)
            {
                SceneManager.LoadSceneAsync(1);
                // Removes only this component, not its GameObject.
                Destroy(this);
            }
        }

        /// <summary>
        /// The bar fills at 0.1 per second while waiting for data and 0.2 per second after. For
        /// example, data at 4 s leaves 0.6 to fill, which takes 3 s more, for 7 s in total.
        /// </summary>
        IEnumerator Loader()
        {
            while (loadingBar.fillAmount < 1)
            {
                yield return null;
                if (!isDataLoaded)
                {
                    loadingBar.fillAmount += Time.deltaTime / 10;
                }
                else
                {
                    loadingBar.fillAmount += Time.deltaTime / 5;
                }

            }
            isAnimationCompleted = true;
            LoadScene();
        }

        void ShowMoreGames()
        {
            // Retried on every LoadScene call until the manager reports the screen shown.
            if (!isMoreGamesShown)
            {
                isMoreGamesShown = CrossPromoManager.SharedInstance.ShowMoreGamesIfLoaded();
            }
        }
    }
}
