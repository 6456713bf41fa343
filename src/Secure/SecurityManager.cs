/*
 * Encrypts strings and value types to Base64 text with Rijndael in CBC mode, using a 256-bit key
 * derived from a built-in password and salt and an IV from a built-in string. Encrypt pads to
 * whole blocks with zero bytes. Decrypt reads without padding and strips trailing zero characters,
 * and Decrypt<T> converts the resulting text back to the requested type.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using System.IO;
using UnityEngine;

namespace Secure
{
	public static class SecurityManager
	{
		private static readonly string PASSWORD_HASH = "PASSWORD_PLACEHOLDER";
		private static readonly string SALT_KEY = "SALT_PLACEHOLDER";
		private static readonly string IV_KEY = "IV_PLACEHOLDER16";

		/// <summary>
		/// Encrypt the specified ValueType.
		/// </summary>
		/// <param name="value">Value.</param>
		public static string Encrypt(System.ValueType value)
		{
			// Value types go through ToString, e.g. the int 15 becomes "15", which Decrypt<int>
			// converts back.
			return Encrypt(value.ToString());
		}

		/// <summary>
		/// Encrypt the specified plainText.
		/// </summary>
		/// <param name="plainText">Plain text.</param>
		public static string Encrypt(string plainText)
		{
			byte[] plainTextBytes = Encoding.UTF8.GetBytes(plainText);
			// Rfc2898DeriveBytes (PBKDF2) turns the password and salt into 32 key bytes; the key
			// is derived again on every call.
			Rfc2898DeriveBytes password = new Rfc2898DeriveBytes(PASSWORD_HASH, Encoding.ASCII.GetBytes(SALT_KEY));
			byte[] keyBytes = password.GetBytes(256 / 8);
			RijndaelManaged symmetricKey = new RijndaelManaged();
			symmetricKey.Mode = CipherMode.CBC;
			// Zero padding fills the last block, e.g. "15" (2 bytes) becomes one 16-byte block
			// whose Base64 form is 24 characters.
			symmetricKey.Padding = PaddingMode.Zeros;
			// The IV is the ASCII bytes of IV_KEY, which must be 16 bytes to match Rijndael's
			// default 128-bit block.
			ICryptoTransform encryptor = symmetricKey.CreateEncryptor(keyBytes, Encoding.ASCII.GetBytes(IV_KEY));

			using (MemoryStream memoryStream = new MemoryStream ()) {
				using (CryptoStream cryptoStream = new CryptoStream (memoryStream, encryptor, CryptoStreamMode.Write)) {
					cryptoStream.Write (plainTextBytes, 0, plainTextBytes.Length);
					cryptoStream.FlushFinalBlock ();
					byte[] cipherTextBytes = memoryStream.ToArray ();
					memoryStream.Close ();
					cryptoStream.Close ();
					return Convert.ToBase64String (cipherTextBytes);
				}
			}			
		}

		/// <summary>
		/// Decrypt the specified encryptedText.
		/// </summary>
		/// <param name="encryptedText">Encrypted text.</param>
		/// <param name="value">Value.</param>
		public static void Decrypt<T>(string encryptedText, out T value)
		{
			string text = string.Empty;
			Decrypt(encryptedText, out text);

			try{
				// On a FormatException or InvalidCastException, value becomes default(T), e.g. 0
				// for int.
				value = (T)Convert.ChangeType(text, typeof(T));
			}
			catch(InvalidCastException) {
				value = default(T);
			}
			catch(FormatException) {
				value = default(T);
			}
		}

		/// <summary>
		/// Decrypt the specified encryptedText.
		/// </summary>
		/// <param name="encryptedText">Encrypted text.</param>
		/// <param name="value">Value.</param>
		public static void Decrypt(string encryptedText, out string value)
		{
			// The input must be Base64 text produced by Encrypt.
			byte[] cipherTextBytes = Convert.FromBase64String(encryptedText);
			Rfc2898DeriveBytes password = new Rfc2898DeriveBytes(PASSWORD_HASH, Encoding.ASCII.GetBytes(SALT_KEY));
			byte[] keyBytes = password.GetBytes (256 / 8);

			RijndaelManaged symmetricKey = new RijndaelManaged();
			symmetricKey.Mode = CipherMode.CBC;
			// No padding is removed here because Encrypt padded with zeros; the TrimEnd below
			// strips them, along with any trailing NUL characters the original text had.
			symmetricKey.Padding = PaddingMode.None;
			ICryptoTransform decryptor = symmetricKey.CreateDecryptor(keyBytes, Encoding.ASCII.GetBytes(IV_KEY));
			MemoryStream memoryStream = new MemoryStream (cipherTextBytes);
			CryptoStream cryptoStream = new CryptoStream (memoryStream, decryptor, CryptoStreamMode.Read);
			// Decrypting without padding yields as many bytes as the ciphertext, so a buffer of
			// that length holds the whole result, and bytesLength limits the decode to what Read
			// returned.
			byte[] plainTextBytes = new byte[cipherTextBytes.Length];
			int bytesLength = cryptoStream.Read (plainTextBytes, 0, plainTextBytes.Length);			
			memoryStream.Close ();
			cryptoStream.Close ();
			value = Encoding.UTF8.GetString (plainTextBytes, 0, bytesLength).TrimEnd("\0".ToCharArray());
		}
	}
}
