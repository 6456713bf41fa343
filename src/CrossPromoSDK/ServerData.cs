using System;
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

namespace CrossPromoSDK
{

	/// <summary>
	/// Downloads one genre's game list from the cross-promotion server. New games join the one list
	/// handed to every success listener, so a holder of that list sees later genres' games too.
	/// </summary>
	public class ServerData : MonoBehaviour
	{

		public Action<List<CrossPromoModel>> OnDataLoadedSuccess;
		public Action OnDataLoadedFailed;

		private string baseURL = "https://cross-promo.example/games/";

		List<CrossPromoModel> crossPromoAds = new List<CrossPromoModel> ();

		static ServerData _instance;

		public static ServerData SharedInstance { get { return _instance; } }

		void Awake ()
		{
			if (_instance == null)
			{
				_instance = this;
				DontDestroyOnLoad (gameObject);
			} else
			{
				DestroyImmediate (gameObject);
			}
		}

		public void Init (GameGenreType genre)
		{
			StartCoroutine (LoadGenre (genre));
		}

		IEnumerator LoadGenre (GameGenreType genre)
		{
			WWW www = new WWW (baseURL + genre + ".json");

			yield return www;

			if (!string.IsNullOrEmpty (www.error))
			{
				if (OnDataLoadedFailed != null)
				{
					OnDataLoadedFailed ();
				}
			} else
			{
				foreach (CrossPromoModel model in JsonConvert.DeserializeObject<List<CrossPromoModel>> (www.text))
				{
					if (!crossPromoAds.Exists (ad => ad.ID == model.ID))
					{
						crossPromoAds.Add (model);
					}
				}
				if (OnDataLoadedSuccess != null)
				{
					OnDataLoadedSuccess (crossPromoAds);
				}
			}
		}
	}

}
