/*
 * Shows one game from the manager in an exit dialog. InitAd stores the model, sets the title and
 * starts loading the icon image. The image-loaded callback raises OnCrossPromoExitAdCached, the
 * scene's ExitDialog shown event raises OnCrossPromoExitAdShown, and a click raises
 * OnCrossPromoExitAdClicked before opening the game's store page. The view hides itself on enable
 * without a model, at Start when cross-promotion is off, or when InitAd gets null.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace CrossPromoSDK
{

	public class CrossPromoExitAdView : MonoBehaviour
	{

		public Action<CrossPromoModel> OnCrossPromoExitAdShown;
		public Action<CrossPromoModel> OnCrossPromoExitAdClicked;
		public Action<CrossPromoModel> OnCrossPromoExitAdCached;

		[SerializeField] Text gameTitle;
		[SerializeField] LazyImageLoader smartImage;

		public CrossPromoModel Model { get; private set; }

		void OnEnable ()
		{
			if (Model == null)
			{
				gameObject.SetActive (false);
			}
		}

		void Start ()
		{
			if (!CrossPromoManager.SharedInstance.isCrossPromoEnabled)
			{
				gameObject.SetActive (false);
			}
		}


		public void InitAd (CrossPromoModel model)
		{
			if (model != null)
			{
				Model = model;
				gameObject.SetActive (true);

				// Both subscriptions detach themselves after one call, so each InitAd attaches
				// them again for the next show.
				FindObjectOfType <ExitDialog> ().OnExitDialogShown += OnExitDialogDisplayedEvent;
				smartImage.OnImageLoaded += OnAdShown;
				smartImage.ResetImage ();
				smartImage.LoadImage (Model.IconImage);
				gameTitle.text = Model.GameName;
			} else
			{
				gameObject.SetActive (false);
			}
		}

		public void OnClickAd ()
		{
			if (Model == null)
			{
				print ("Ad Data Null in OnClickAd");
				return;
			}

			string url = "market://details?id=" + Model.AndroidID;
			if (OnCrossPromoExitAdClicked != null)
			{
				OnCrossPromoExitAdClicked (Model);
			}

			Application.OpenURL (url);
		}

		void OnAdShown ()
		{
			smartImage.OnImageLoaded -= OnAdShown;
			if (OnCrossPromoExitAdCached != null)
			{
				OnCrossPromoExitAdCached (Model);
			}
		}

		void OnExitDialogDisplayedEvent ()
		{
			FindObjectOfType <ExitDialog> ().OnExitDialogShown -= OnExitDialogDisplayedEvent;
			if (OnCrossPromoExitAdShown != null)
			{
				OnCrossPromoExitAdShown (Model);
			}
		}

	}

}
