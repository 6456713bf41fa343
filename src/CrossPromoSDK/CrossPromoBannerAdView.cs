/*
 * A banner view that asks the cross-promo manager for an ad when enabled, and hides itself if none
 * is available or cross promotion is off. InitAd stores the model and loads its banner image. Once
 * the image appears, the placeholder text is removed and OnCrossPromoBannerShown fires, while a
 * click fires OnCrossPromoBannerClicked and opens a store page.
 */
using UnityEngine;
using UnityEngine.UI;
using Models;

namespace CrossPromoSDK
{
    /// <summary>
    /// Cross Promotion ad view.
    /// </summary>
    public class CrossPromoBannerAdView : MonoBehaviour
    {
        public System.Action<CrossPromoModel> OnCrossPromoBannerShown;
        public System.Action<CrossPromoModel> OnCrossPromoBannerClicked;

        [SerializeField]
        LazyImageLoader smartImage;

        public CrossPromoModel Model { get; private set; }

        void OnEnable()
        {
            if (!CrossPromoManager.SharedInstance.LoadBannerAd(gameObject))
            {
                gameObject.SetActive(false);
            }
        }

        void Start()
        {
            if (!CrossPromoManager.SharedInstance.isCrossPromoEnabled)
                gameObject.SetActive(false);
        }

        /// <summary>
        /// Init the ad with the given model and load its banner image.
        /// </summary>
        /// <param name="model">Model.</param>
        public void InitAd(CrossPromoModel model)
        {
            if (model == null)
            {
                gameObject.SetActive(false);
                return;
            }
            this.Model = model;
            // The handler unsubscribes itself when it runs, so one InitAd call raises the shown
            // event once.
            smartImage.OnImageLoaded += OnImageDisplayed;
            smartImage.ResetImage();
            smartImage.LoadImage(Model.BannerImage);
        }

        /// <summary>
        /// This is to be called while Clicking on Cross Promotion Ad.
        /// </summary>
        public void OnClickAd()
        {
            if (Model == null)
            {
                Debug.Log("Ad Data Null in OnClickAd");
                return;
            }

            // The store URI is built from the Android ID regardless of the running platform.
            string url = "market://details?id=" + Model.AndroidID;
            if (OnCrossPromoBannerClicked != null)
            {
                OnCrossPromoBannerClicked(Model);
            }
            // Listeners are notified before the URL opens.
            Application.OpenURL(url);
        }

        void OnImageDisplayed()
        {
            smartImage.OnImageLoaded -= OnImageDisplayed;
            // GetComponentInChildren also searches this GameObject itself, and only the first Text
            // found is destroyed.
            Destroy(GetComponentInChildren<Text>());
            

            if (OnCrossPromoBannerShown != null)
            {
                OnCrossPromoBannerShown(Model);
            }
        }
    }

}
