using System;
using UnityEngine;

namespace CrossPromoSDK
{

	/// <summary>
	/// Full-screen ad for one promoted game. It hides once its banner has loaded and reports cached;
	/// ShowAd brings it up, and a tap on the ad or on close takes it down.
	/// </summary>
	public class CrossPromoInterstitialAdView : MonoBehaviour
	{

		public Action OnCrossPromoInterCached;
		public Action OnCrossPromoInterShown;
		public Action<bool> OnCrossPromoInterClosed;

		[SerializeField] LazyImageLoader smartImage;

		public CrossPromoModel Model { get; private set; }

		public void InitAd (CrossPromoModel model)
		{
			Model = model;
			smartImage.OnImageLoaded += OnImageCached;
			smartImage.LoadImage (Model.BannerImage);
		}

		public void ShowAd ()
		{
			gameObject.SetActive (true);
			Utility.Log ("CrossPromoInterstitialAdView", "ShowAd", Model.GameName);
			if (OnCrossPromoInterShown != null)
			{
				OnCrossPromoInterShown ();
			}
		}

		public void OnClickAd ()
		{
			Close (true);
			Application.OpenURL ("market://details?id=" + Model.AndroidID);
		}

		public void OnClickClose ()
		{
			Close (false);
		}

		void Close (bool clickedOnAd)
		{
			gameObject.SetActive (false);
			if (OnCrossPromoInterClosed != null)
			{
				OnCrossPromoInterClosed (clickedOnAd);
			}
		}

		void OnImageCached ()
		{
			smartImage.OnImageLoaded -= OnImageCached;
			gameObject.SetActive (false);
			if (OnCrossPromoInterCached != null)
			{
				OnCrossPromoInterCached ();
			}
		}
	}

}
