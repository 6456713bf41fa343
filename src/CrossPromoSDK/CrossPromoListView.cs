/*
 * Builds the More Games list, with one item view per model, and turns the items' per-game events
 * into list-level ones. InitAd creates the items under listContent. Each item's cached, shown and
 * clicked reports pass through the handlers below, which detach from that item after one call and
 * re-raise the event with the model. Counters across items decide when the whole list counts as
 * cached or shown, and ShowAd makes the list visible and asks each item to show.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace CrossPromoSDK
{

	public class CrossPromoListView : MonoBehaviour
	{

		public Action OnCrossPromoListCached;
		public Action OnCrossPromoListShown;
		public Action<CrossPromoModel> OnCrossPromoListItemCached;
		public Action<CrossPromoModel> OnCrossPromoListItemShown;
		public Action<CrossPromoModel> OnCrossPromoListItemClicked;
		public Action OnCrossPromoPlayGameClicked;

		[SerializeField] Transform listContent;
		[SerializeField] Image localGameBG;

		List<CrossPromoListItemView> listItemViews;
		int cachedCount;
		int shownCount;

		public void InitAd (List<CrossPromoModel> modelList)
		{
			listItemViews = new List<CrossPromoListItemView> ();
			GameObject listItemPrefab = Resources.Load ("Prefabs/CrossPromoMoreGamesItem") as GameObject;
			for (int i = 0; i < modelList.Count; i++)
			{
				GameObject go = Utility.CreateChildUI (listItemPrefab, listContent);
				CrossPromoListItemView view = go.GetComponent <CrossPromoListItemView> ();
				RectTransform rect = go.GetComponent <RectTransform> ();
				// The item height is 350, and a zero width delta makes the item exactly as wide as
				// its anchors span.
				rect.sizeDelta = new Vector2 (0, 350);
				view.OnCrossPromoListItemCached += OnListItemCached;
				view.OnCrossPromoListItemShown += OnListItemShown;
				view.OnCrossPromoListItemClicked += OnListItemClicked;
				listItemViews.Add (view);
				view.InitAd (modelList [i]);
			}
		}

		public bool ShowAd (Sprite moreGamesLocalImage = null)
		{
			if (!CrossPromoManager.SharedInstance.isCrossPromoEnabled)
			{
				return false;
			}
			if (moreGamesLocalImage != null)
			{
				localGameBG.sprite = moreGamesLocalImage;
			}
			// Reactivates every child and grandchild of this object before the items are shown.
			foreach (Transform contentChild in transform)
			{
				contentChild.gameObject.SetActive (true);
				foreach (Transform child in contentChild)
				{
					child.gameObject.SetActive (true);
				}
			}
			for (int i = 0; i < listItemViews.Count; i++)
			{
				listItemViews [i].ShowAd ();
			}

			// Raised here on every call and again by OnListItemShown, so a listener sees more than
			// one report per show.
			if (OnCrossPromoListShown != null)
			{
				OnCrossPromoListShown ();
			}
			return true;
		}

		public void OnPlayGameClicked ()
		{
			if (OnCrossPromoPlayGameClicked != null)
			{
				OnCrossPromoPlayGameClicked ();
			}
		}

		void OnListItemCached (CrossPromoModel model)
		{
			CrossPromoListItemView itemView = GetViewByID (model.ID);
			itemView.OnCrossPromoListItemCached -= OnListItemCached;
			if (OnCrossPromoListItemCached != null)
			{
				OnCrossPromoListItemCached (model);
			}

			cachedCount++;
			// It needs at least 2 items and all of them cached: with 5 items it fires on the fifth
			// report, and with 1 item it never fires.
			if (cachedCount >= 2 && cachedCount >= listItemViews.Count)
			{
				if (OnCrossPromoListCached != null)
				{
					OnCrossPromoListCached ();
				}
			}
		}

		void OnListItemShown (CrossPromoModel model)
		{
			CrossPromoListItemView itemView = GetViewByID (model.ID);
			itemView.OnCrossPromoListItemShown -= OnListItemShown;
			if (OnCrossPromoListItemShown != null)
			{
				OnCrossPromoListItemShown (model);
			}

			shownCount++;
			// Each item reports once before detaching, so this fires once, on the last item's
			// first show; the counter is never reset.
			if (shownCount >= listItemViews.Count)
			{
				if (OnCrossPromoListShown != null)
				{
					OnCrossPromoListShown ();
				}
			}
		}

		void OnListItemClicked (CrossPromoModel model)
		{
			CrossPromoListItemView itemView = GetViewByID (model.ID);
			itemView.OnCrossPromoListItemClicked -= OnListItemClicked;
			if (OnCrossPromoListItemClicked != null)
			{
				OnCrossPromoListItemClicked (model);
			}
		}

		CrossPromoListItemView GetViewByID (long id)
		{
			// Linear search that returns the first item holding the ID, or null when none does.
			CrossPromoListItemView view = null;
			for (int i = 0; i < listItemViews.Count; i++)
			{
				view = listItemViews [i];
				if (view.Model.ID == id)
				{
					return view;
				}
			}
			return null;
		}
	}

}
