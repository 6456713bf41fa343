/*
 * Rotating icon ad. While enabled, it asks the manager for a new game at once and then every 5
 * seconds, and pulses its scale between 1 and 1.1 over 0.75 seconds. LoadIconAd calls InitAd back
 * with the chosen model, which loads the icon and title. When the manager has no game to give, the
 * view hides itself and OnDisable stops the timer. A click raises OnCrossPromoIconClicked and then
 * opens the game's store page.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace CrossPromoSDK {

	public class CrossPromoIconAdView : MonoBehaviour {

		public Action<CrossPromoModel> OnCrossPromoIconShown;
		public Action<CrossPromoModel> OnCrossPromoIconClicked;

		[SerializeField] Text gameTitle;
		[SerializeField] LazyImageLoader smartImage;
		[SerializeField] GameObject loadingText;

		public CrossPromoModel Model { get; private set; }

		void OnEnable ()
		{
			InvokeRepeating ("ChangeAd", 0f, 5f);
			iTween.ScaleTo (gameObject, iTween.Hash (
				"scale", Vector3.one * 1.1f, 
				"time", 0.75f, 
				"looptype", iTween.LoopType.pingPong, 
				"easetype", iTween.EaseType.linear));
		}

		void Start ()
		{
			if (!CrossPromoManager.SharedInstance.isCrossPromoEnabled)
			{
				gameObject.SetActive (false);
			}
		}

		void OnDisable ()
		{
			CancelInvoke ("ChangeAd");
		}

		void ChangeAd ()
		{
			if (!CrossPromoManager.SharedInstance.LoadIconAd (gameObject))
			{
				gameObject.SetActive (false);
			}
		}

		public void InitAd (CrossPromoModel model)
		{
			if (model == null)
			{
				gameObject.SetActive (false);
				return;
			}

			Model = model;
			smartImage.OnImageLoaded += OnImageDisplayed;
			smartImage.ResetImage ();
			smartImage.LoadImage (Model.IconImage);

			gameTitle.text = Model.GameName;
		}

		public void OnClickAd ()
		{
			if (Model == null)
			{
				print ("Ad Data Null in OnClickAd");
				return;
			}

			string url = "market://details?id=" + Model.AndroidID;
			if (OnCrossPromoIconClicked != null)
			{
				OnCrossPromoIconClicked (Model);
			}

			Application.OpenURL (url);
		}

		void OnImageDisplayed ()
		{
			smartImage.OnImageLoaded -= OnImageDisplayed;
			// The loading placeholder is removed once the first image has loaded.
			Destroy (loadingText);
			if (OnCrossPromoIconShown != null)
			{
				OnCrossPromoIconShown (Model);
			}
		}

	}

}
