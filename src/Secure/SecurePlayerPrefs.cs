/*
 * Wraps Unity PlayerPrefs. By default it encrypts values through SecurityManager into Base64
 * strings; with the flag false it stores native ints, floats and strings. A read must pass the
 * same flag used for the write, since encrypted ints and floats are kept as strings. Getters
 * without a default return a sentinel for a missing key.
 */
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

namespace Secure
{
	public static class SecurePlayerPrefs
	{
		/// <summary>
		/// Bools are stored as the int 1 or 0, using the same encryption flag.
		/// </summary>
		public static void SetBool (string key, bool value, bool shouldEncrypt = true)
		{
			SetInt (key, value ? 1 : 0, shouldEncrypt);
		}

		/// <summary>
		/// A missing key yields int.MinValue and so reads as false; only a stored 1 is true.
		/// </summary>
		public static bool GetBool (string key, bool isEncrypted = true)
		{
			return GetInt (key, isEncrypted) == 1;
		}

		public static bool GetBool (string key, bool defaultValue, bool isEncrypted = true)
		{
			return GetInt (key, defaultValue ? 1 : 0, isEncrypted) == 1;
		}

		public static void SetInt (string key, int value, bool shouldEncrypt = true)
		{
			if (shouldEncrypt) {
				PlayerPrefs.SetString (key, SecurityManager.Encrypt (value));
			} else {
				PlayerPrefs.SetInt (key, value);
			}
		}

		/// <summary>
		/// A missing key returns int.MinValue. An encrypted entry whose decrypted text does not
		/// convert yields 0 through Decrypt&lt;T&gt;.
		/// </summary>
		public static int GetInt (string key, bool isEncrypted = true)
		{
			if (PlayerPrefs.HasKey (key)) {
				int value;

				if (isEncrypted) {
					SecurityManager.Decrypt<int> (PlayerPrefs.GetString (key), out value);
				} else {
					value = PlayerPrefs.GetInt (key);
				}

				return value;
			}

			return int.MinValue;
		}

		/// <summary>
		/// defaultValue is used only when the key is absent; a present but unconvertible encrypted
		/// entry yields 0, not defaultValue.
		/// </summary>
		public static int GetInt (string key, int defaultValue, bool isEncrypted = true)
		{
			int value = defaultValue;

			if (PlayerPrefs.HasKey (key)) {
				if (isEncrypted) {
					SecurityManager.Decrypt<int> (PlayerPrefs.GetString (key), out value);
				} else {
					value = PlayerPrefs.GetInt (key, defaultValue);
				}
			}

			return value;
		}

		public static void SetFloat (string key, float value, bool shouldEncrypt = true)
		{
			if (shouldEncrypt) {
				PlayerPrefs.SetString (key, SecurityManager.Encrypt (value));
			} else {
				PlayerPrefs.SetFloat (key, value);
			}
		}

		public static float GetFloat (string key, bool isEncrypted = true)
		{
			if (PlayerPrefs.HasKey (key)) {
				float value;

				if (isEncrypted) {
					SecurityManager.Decrypt<float> (PlayerPrefs.GetString (key), out value);
				} else {
					value = PlayerPrefs.GetFloat (key);
				}

				return value;
			}

			// float.MinValue is the most negative float, not the smallest positive one.
			return float.MinValue;
		}

		public static float GetFloat (string key, float defaultValue, bool isEncrypted = true)
		{
			float value = defaultValue;

			if (PlayerPrefs.HasKey (key)) {
				if (isEncrypted) {
					SecurityManager.Decrypt<float> (PlayerPrefs.GetString (key), out value);
				} else {
					value = PlayerPrefs.GetFloat (key, defaultValue);
				}
			}

			return value;
		}

		public static void SetString (string key, string value, bool shouldEncrypt = true)
		{
			if (shouldEncrypt) {
				PlayerPrefs.SetString (key, SecurityManager.Encrypt (value));
			} else {
				PlayerPrefs.SetString (key, value);
			}
		}

		public static string GetString (string key, bool isEncrypted = true)
		{
			if (PlayerPrefs.HasKey (key)) {
				string text;

				if (isEncrypted) {
					SecurityManager.Decrypt (PlayerPrefs.GetString (key), out text);
				} else {
					text = PlayerPrefs.GetString (key);
				}

				return text;
			}

			// A missing key returns the empty string, the same result as a stored empty string.
			return string.Empty;
		}

		public static string GetString (string key, string defaultValue, bool isEncrypted = true)
		{
			// When the key exists and is encrypted, the decrypted text replaces defaultValue
			// entirely.
			string text = defaultValue;

			if (PlayerPrefs.HasKey (key)) {
				if (isEncrypted) {
					SecurityManager.Decrypt (PlayerPrefs.GetString (key), out text);
				} else {
					text = PlayerPrefs.GetString (key, defaultValue);
				}
			}

			return text;
		}

		/// <summary>
		/// Clears every PlayerPrefs entry, including those not written through this class.
		/// </summary>
		public static void DeleteAll ()
		{
			PlayerPrefs.DeleteAll ();
		}

		public static void DeleteKey (string key)
		{
			PlayerPrefs.DeleteKey (key);
		}

		public static bool HasKey (string key)
		{
			return PlayerPrefs.HasKey (key);
		}

		public static void Save ()
		{
			PlayerPrefs.Save ();
		}
	}
}
