/*
 * Static helpers around the shared crypto provider. PELBETOREncryption draws a fresh random salt
 * and IV, encrypts with 1000 iterations, and packs the results into one string. The hex helpers
 * convert between bytes and lowercase hex. GetKey builds a date-based digit string that serves as
 * the default pass phrase.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace SelbeVan
{	

    public class  Utils
    {
		private static readonly ICryptoServiceProvider cryptoServiceProvider = new CryptoServiceProvider { KeyStrength = 32 };

		public static string PELBETOREncryption(string plainText, string passPhrase)
		{
			if (String.IsNullOrWhiteSpace(passPhrase))
			{
				passPhrase = GetKey();
			}
			// SHA-256 HashSize is 256 bits, so 256 / 8 = 32 random bytes, giving 64 hex
			// characters.
			string salt = ByteArrayToHexString(GenerateRandomNumberBytes(System.Security.Cryptography.SHA256.Create().HashSize / 8));
			// The default Rijndael BlockSize is 128 bits, giving 16 bytes, which matches the AES
			// IV length.
			string iv = ByteArrayToHexString(GenerateRandomNumberBytes(System.Security.Cryptography.RijndaelManaged.Create().BlockSize / 8));
			var cypherText = cryptoServiceProvider.Encrypt(plainText, passPhrase, salt, iv, 1000);

			// Hex and Base64 never contain "~", so splitting on it recovers the IV, the ciphertext
			// and the salt.
			return iv + "~" + cypherText + "~" + salt;
		}

        internal static byte[] HexStringToByte(string hexString)
        {           
            // An odd-length string drops its last character, and a non-hex pair makes
            // Convert.ToByte throw FormatException.
            int bytecount = hexString.Length / 2;

            byte[] returnBytes = new byte[bytecount];
            for (int i = 0; i < bytecount; i++)
            {
                returnBytes[i] = Convert.ToByte(hexString.Substring(i * 2, 2), 16);
            }
            return returnBytes;
        }

        internal static string ByteArrayToHexString(byte[] hexBytes)
        {
            var sb = new StringBuilder(hexBytes.Length * 2);

            foreach (byte b in hexBytes)
            {
                sb.AppendFormat("{0:x2}", b);
            }

            return sb.ToString();
        }

        internal static byte[] GenerateRandomNumberBytes(int size)
        {
            var returnData = new byte[size];

            using (var cryptoProvider = new RNGCryptoServiceProvider())
            {
                cryptoProvider.GetBytes(returnData);
                return returnData;
            }
        }
        internal static string GetKey()
        {
            //This key changes every day. 
            var now = DateTime.Now;

            int year = now.Year;
            // The month is zero-based here (0–11). Only values below 10 get a leading zero.
            int month = now.Month - 1;
            int day = now.Day;

            string m_string = month.ToString();
            string d_string = day.ToString();
            if (month < 10)//0 pad it
            {
                m_string = "0" + m_string;
            }
            if (day < 10)//0 pad it
            {
                d_string = "0" + d_string;
            }
            return year.ToString() + m_string + d_string;

        }

    }
}
