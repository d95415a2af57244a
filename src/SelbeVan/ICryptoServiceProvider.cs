/*
 * Contract for pass-phrase-based string encryption with a caller-supplied hex salt, IV and
 * iteration count.
 */
namespace SelbeVan
{
	internal interface ICryptoServiceProvider
	{
		short KeyStrength { get; set; }
		string Encrypt(string plainText, string passPhrase, string salt, string iv, int? iterationCount);
		string Decrypt(string cipherText, string passPhrase, string salt, string iv, int? iterationCount);
	}
}
