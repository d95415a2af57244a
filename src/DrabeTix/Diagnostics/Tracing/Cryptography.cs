/*
 * Wraps AES encryption and decryption with either a caller-supplied key and IV or a fixed pair
 * built from ASCII literals. The string overloads encode text as UTF-8, run the byte overload and
 * Base64-encode the result. Decryption reverses that chain: Base64 decode, AES decrypt, then UTF-8
 * decode. The single-argument overloads only supply the fixed key and IV and delegate, so text
 * they encrypt can be read back only through the same literals. Each byte-level call creates and
 * disposes its own provider, so calls share no state.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace DrabeTix.Diagnostics.Tracing
{
	/// <summary>
	/// Contains Encrypt/Decrypt methods using the AES encryption method.
	/// </summary>
	/// <remarks>The three Encrypt methods take different parameters with
	/// default values implemented.  This alows for simple Encrypt methods that
	/// use predefined always private data.</remarks>
	public class Cryptography
	{
		/// <summary>
		/// The same Initialization Vector and Key will always decrypt encrypted data.
		/// </summary>
		/// <param name="text">The message to be encrypted.</param>
		/// <param name="key">The private key as an array of bytes.</param>
		/// <param name="iv">The Initialization Vector as an array of bytes</param>
		/// <returns>Returns the Base64-encoded encrypted text.</returns>
		static public string Encrypt(string text, byte[] key, byte[] iv)
		{
			// UTF-8 is used so that any string round-trips through Decrypt(string, key, iv), which
			// decodes with the same encoding.
			return Convert.ToBase64String(Encrypt(Encoding.UTF8.GetBytes(text), key, iv));
		}

		/// <summary>
		/// The same Initialization Vector and Key will always decrypt encrypted data.
		/// </summary>
		/// <param name="text">The Base64-encoded message to be decrypted.</param>
		/// <param name="key">The private key as an array of bytes.</param>
		/// <param name="iv">The Initialization Vector as an array of bytes</param>
		/// <returns>Returns the decrypted text.</returns>
		static public string Decrypt(string text, byte[] key, byte[] iv)
		{
			// Input that is not valid Base64 throws a FormatException from Convert before any
			// decryption is attempted; a wrong key or IV usually surfaces later as a
			// CryptographicException when the padding is checked.
			byte[] _text = Decrypt(Convert.FromBase64String(text), key, iv);
			return Encoding.UTF8.GetString(_text);
		}

  		/// <summary>
		/// Encrypt the given data with AES.  The key and iv is needed to decrypt the data later.
		/// </summary>
		/// <param name="source">The collection of bytes to encrypt.</param>
		/// <param name="key">The private key byte array.</param>
		/// <param name="iv">The initalization vector.</param>
		/// <returns>Returns the encrypted bytes.</returns>
		static public byte[] Encrypt(byte[] source, byte[] key, byte[] iv)
		{
			// The provider keeps its defaults, CBC mode and PKCS7 padding, so output is padded to
			// the next multiple of 16 bytes; for example 5 input bytes give 16 and 16 input bytes
			// give 32.
			using (AesCryptoServiceProvider aes = new AesCryptoServiceProvider())
			{
				// Setting Key throws unless its length is a valid AES key size (16, 24 or 32
				// bytes), and IV must be 16 bytes, so both arrays must have those lengths.
				aes.Key = key;
				aes.IV = iv;
				using (ICryptoTransform transform = aes.CreateEncryptor())
				{
					// TransformFinalBlock handles the whole array in one call and appends the
					// padding block; a null source fails at source.Length.
					return transform.TransformFinalBlock(source, 0, source.Length);
				}
			}
		}

		/// <summary>
		/// Decrypt the given data with AES.  The key and iv are the same from when the data was encrypted.
		/// </summary>
		/// <param name="source">The collection of bytes to decrypt.</param>
		/// <param name="key">The private key byte array.  Must the same as when encrypted.</param>
		/// <param name="iv">The initalization vector.  Must the same as when encrypted.</param>
		/// <returns>Returns the decrypted bytes.</returns>
		static public byte[] Decrypt(byte[] source, byte[] key, byte[] iv)
		{
            using (AesCryptoServiceProvider aes = new AesCryptoServiceProvider())
			{
				aes.Key = key;
				aes.IV = iv;

				// Passing aes.Key and aes.IV explicitly gives the same transform as the
				// parameterless overload used in Encrypt.
				using (ICryptoTransform transform = aes.CreateDecryptor(aes.Key, aes.IV))
				{
					// The final block's padding is verified and removed here, so the result has
					// the original plaintext length.
					return transform.TransformFinalBlock(source, 0, source.Length);
				}
			}
		}


		/// <summary>
		/// Decrypt encoded string
		/// </summary>
		/// <param name="inputString">encoded string</param>
		/// <returns>decoded string</returns>
		static public string Decrypt (string inputString)
		{
			// These literals must match those in Encrypt(string) exactly, or decryption fails or
			// yields garbage.
			byte[] key = Encoding.ASCII.GetBytes("KEY_PLACEHOLDER_");
			
			byte[] iv  = Encoding.ASCII.GetBytes("IV_PLACEHOLDER__");

			return Decrypt (inputString, key, iv);
		}

		/// <summary>
		/// Encrypt string
		/// </summary>
		/// <param name="inputString"> the string to be encypted</param>
		/// <returns> The encrypted string</returns>
		static public string Encrypt (string inputString)
		{
			// Same literals as Decrypt(string); changing either one leaves previously stored
			// ciphertext unreadable.
			byte[] key = Encoding.ASCII.GetBytes("KEY_PLACEHOLDER_");
			
			byte[] iv  = Encoding.ASCII.GetBytes("IV_PLACEHOLDER__");

			return Encrypt (inputString, key, iv);
		}
	}
}
