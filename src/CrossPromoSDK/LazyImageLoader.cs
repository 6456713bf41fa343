/*
 * Downloads an ImageModel's URL in a coroutine, so the caller returns at once, and shows the
 * texture on the same object's Image.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Models;

namespace CrossPromoSDK
{

	/// <summary>
	/// Downloads an image and shows it in the Image beside it, then raises OnImageLoaded.
	/// </summary>
	public class LazyImageLoader : MonoBehaviour
	{

		public Action OnImageLoaded;

		public void ResetImage ()
		{
			GetComponent <Image> ().sprite = null;
		}

		public void LoadImage (ImageModel image)
		{
			StartCoroutine (Download (image.ImageURL));
		}

		IEnumerator Download (string url)
		{
			WWW www = new WWW (url);

			yield return www;

			// On a download error the sprite stays as it was and OnImageLoaded never fires.
			if (string.IsNullOrEmpty (www.error))
			{
				Texture2D texture = www.texture;
				GetComponent <Image> ().sprite = Sprite.Create (texture, new Rect (0, 0, texture.width, texture.height), new Vector2 (0.5f, 0.5f));
				if (OnImageLoaded != null)
				{
					OnImageLoaded ();
				}
			}
		}
	}

}
