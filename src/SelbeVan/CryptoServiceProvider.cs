/*
 * Encrypts and decrypts UTF-8 text with AES in CBC mode and PKCS7 padding, producing and reading
 * Base64 ciphertext. Encrypt and Decrypt both call DoCryptoTransform, which derives the key from
 * the pass phrase and hex salt with PBKDF2 (Rfc2898DeriveBytes), sets the hex IV and returns an
 * encryptor or decryptor. Decryption succeeds only with the same pass phrase, salt, IV, iteration
 * count and KeyStrength that were used to encrypt.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace SelbeVan
{
	internal sealed class CryptoServiceProvider : ICryptoServiceProvider
	{
		/// <summary>
		/// Number of key bytes taken from PBKDF2. AES accepts only 16, 24 or 32, so any other value
		/// makes the Key setter throw.
		/// </summary>
		public short KeyStrength { get; set; } = 32;

		public string Encrypt(string plainText, string passPhrase, string salt, string iv, int? iterationCount = 1000)
		{
            using (var aesManaged = new AesManaged())
            {
                // Passing null explicitly for iterationCount makes .Value throw
                // InvalidOperationException.
                using (var cryptoTransform = DoCryptoTransform(aesManaged, salt, iv, passPhrase, iterationCount.Value))
                {
                    var plainTextBytes = Encoding.UTF8.GetBytes(plainText);
                    var cipherTextBytes = Convert.ToBase64String(cryptoTransform.TransformFinalBlock(plainTextBytes, 0, plainTextBytes.Length));
                    return cipherTextBytes;
                }
            }
        }

        public string Decrypt(string cipherText, string passPhrase, string salt, string iv, int? iterationCount = 1000)
        {
            using (var aesManaged = new AesManaged())
            {
                using (var cryptoTransform = DoCryptoTransform(aesManaged, salt, iv, passPhrase, iterationCount.Value, shouldCreateEncryptor: false))
                {
                    var cipherBytes = Convert.FromBase64String(cipherText);
                    // A mismatched key or IV usually shows up here as a CryptographicException
                    // when the padding check fails.
                    var plainTextBytes = cryptoTransform.TransformFinalBlock(cipherBytes, 0, cipherBytes.Length);
                    var plainText = Encoding.UTF8.GetString(plainTextBytes);

                    return plainText;
                }
            }
        }

        private ICryptoTransform DoCryptoTransform(AesManaged aesManaged, string salt, string iv, string passPhrase, int iterationCount, bool shouldCreateEncryptor = true)
        {
            aesManaged.Mode = System.Security.Cryptography.CipherMode.CBC;
            aesManaged.Padding = System.Security.Cryptography.PaddingMode.PKCS7;

            // Rfc2898DeriveBytes needs a salt of at least 8 bytes, which is 16 hex characters, and
            // throws ArgumentException otherwise.
            var saltedBytes = Utils.HexStringToByte(salt);
            using (var rfc2898DeriveBytes = new Rfc2898DeriveBytes(passPhrase, saltedBytes))
            {
                rfc2898DeriveBytes.IterationCount = iterationCount;
                var keyBytes = rfc2898DeriveBytes.GetBytes(this.KeyStrength);
                var ivBytes = Utils.HexStringToByte(iv);
                    // An AES IV must be 16 bytes, which is 32 hex characters. Any other length
                    // makes the setter throw.
                    aesManaged.IV = ivBytes;
                aesManaged.Key = keyBytes;
                // Key and IV must be set before this line, because the transform takes them when
                // it is created.
                return (shouldCreateEncryptor ? aesManaged.CreateEncryptor() : aesManaged.CreateDecryptor());
            }
        }
	}
}
