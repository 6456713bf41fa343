using System.Collections.Generic;
using UnityEngine;
using Secure;

namespace CrossPromoSDK
{

	/// <summary>
	/// Fetches the genres after the first one, one after another. Each loaded genre's games join the
	/// list the manager holds, which is then filtered again with the stored IDs.
	/// </summary>
	public class LazyServerDataLoader : MonoBehaviour
	{

		static LazyServerDataLoader _instance;

		GameGenreType[] genres;
		int nextIndex;
		int lastIndex;

		public static LazyServerDataLoader SharedInstance { get { return _instance; } }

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

		/// <summary>
		/// Fetches genres from fromIndex to toIndex; a toIndex of -1 means up to the last genre.
		/// </summary>
		public void FetchRemainingGenres (GameGenreType[] genres, int fromIndex, int toIndex)
		{
			this.genres = genres;
			nextIndex = fromIndex;
			lastIndex = toIndex < 0 ? genres.Length - 1 : toIndex;
			FetchNextGenre ();
		}

		void FetchNextGenre ()
		{
			ServerData.SharedInstance.OnDataLoadedSuccess -= OnGenreLoaded;
			ServerData.SharedInstance.OnDataLoadedFailed -= FetchNextGenre;
			if (nextIndex <= lastIndex)
			{
				ServerData.SharedInstance.OnDataLoadedSuccess += OnGenreLoaded;
				ServerData.SharedInstance.OnDataLoadedFailed += FetchNextGenre;
				ServerData.SharedInstance.Init (genres [nextIndex++]);
			}
		}

		void OnGenreLoaded (List<CrossPromoModel> list)
		{
			CrossPromoManager.SharedInstance.FilterOutExtraAds (SecurePlayerPrefs.GetString ("crossPromoIDs", string.Empty, true));
			FetchNextGenre ();
		}
	}

}
