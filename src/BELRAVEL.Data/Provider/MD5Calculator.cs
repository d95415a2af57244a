/*
 * Computes MD5 digests of strings or file contents as 32 upper-case hex characters.
 */
using System;
using System.Security.Cryptography;
using System.IO;


namespace BELRAVEL.Data.Provider
{
	/// <summary>
	/// Summary description for MD5Calculator.
	/// </summary>
	public class MD5Calculator
	{
		public static string GetMD5ForText(string text, bool toUpper)
		{
			return GetMD5ForText(toUpper ? text.ToUpper() : text);
		}

		public static string GetMD5ForText(string text)
		{
			MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
			MemoryStream data = new MemoryStream();
			// BinaryWriter prefixes the string's UTF-8 bytes with their length, so the digest
			// isn't the MD5 of the plain text.
			new BinaryWriter(data).Write(text);
			data.Position = 0;
			return BeautifyMD5(md5.ComputeHash(data));
		}

		/// <summary>
		/// Get MD5 checksum from file.
		/// </summary>
		public static string GetMD5ForFile(string file)
		{
			MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
			using (FileStream s = new FileStream(file, FileMode.Open, FileAccess.Read))
				return BeautifyMD5(md5.ComputeHash(s));
		}

		private static string BeautifyMD5(byte[] buffer)
		{
			// BitConverter yields "0A-1B-…"; removing the dashes leaves "0A1B…".
			return BitConverter.ToString(buffer).Replace("-", String.Empty);
		}
	}
}
