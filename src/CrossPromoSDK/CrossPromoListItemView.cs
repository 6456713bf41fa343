/*
 * Shows one promoted game in the list and reports to its callbacks. InitAd keeps the model, sets
 * the title and loads the icon, whose arrival raises cached; ShowAd logs and raises shown; a click
 * raises clicked, then opens the game's store page by AndroidID.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace CrossPromoSDK
{

	/// <summary>
	/// One game of the "more games" list. It reports cached once its icon has loaded.
	/// </summary>
	public class CrossPromoListItemView : MonoBehaviour
	{

		public Action<CrossPromoModel> OnCrossPromoListItemCached;
		public Action<CrossPromoModel> OnCrossPromoListItemShown;
		public Action<CrossPromoModel> OnCrossPromoListItemClicked;

		[SerializeField] Text gameTitle;
		[SerializeField] LazyImageLoader smartImage;

		public CrossPromoModel Model { get; private set; }

		public void InitAd (CrossPromoModel model)
		{
			Model = model;
			smartImage.OnImageLoaded += OnImageCached;
			smartImage.ResetImage ();
			smartImage.LoadImage (Model.IconImage);
			gameTitle.text = Model.GameName;
		}

		public void ShowAd ()
		{
			Utility.Log ("CrossPromoListItemView", "ShowAd", Model.GameName);
			if (OnCrossPromoListItemShown != null)
			{
				OnCrossPromoListItemShown (Model);
			}
		}

		public void OnClickAd ()
		{
			if (OnCrossPromoListItemClicked != null)
			{
				OnCrossPromoListItemClicked (Model);
			}
			Application.OpenURL ("market://details?id=" + Model.AndroidID);
		}

		void OnImageCached ()
		{
			// The handler removes itself, so each subscription serves only the next image load.
			smartImage.OnImageLoaded -= OnImageCached;
			if (OnCrossPromoListItemCached != null)
			{
				OnCrossPromoListItemCached (Model);
			}
		}
	}

}
