/*
 * Encrypts and decrypts strings with Rijndael using a caller-supplied key and IV, passing text as
 * Encoding.Default bytes and ciphertext as Base64. Encrypt pushes the plaintext through a
 * CryptoStream in write mode into a memory stream and Base64-encodes the result. Decrypt reverses
 * this by reading through a CryptoStream in read mode. A round trip only succeeds with the same
 * key, IV and system default encoding on both sides.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace DrabeTix.Dispatch.Base
{
    public static class Encoder
    {
        public static string Decrypt(string inputString, byte[] key, byte[] iv)
        {
            // Null or empty input returns an empty string before any Base64 parsing or key setup
            // takes place.
            if (string.IsNullOrEmpty(inputString))
                return string.Empty;

            MemoryStream ms = new MemoryStream();
            byte[] ba = Convert.FromBase64String(inputString);
            ms.Write(ba, 0, ba.Length);
            ms.Position = 0;

            MemoryStream outStream = new MemoryStream();

            byte[] buffer = new byte[128];

            // Key must be 16, 24 or 32 bytes and the IV 16 bytes (the default block size); other
            // sizes make the setters throw.
            SymmetricAlgorithm crypt = SymmetricAlgorithm.Create("Rijndael");
            crypt.IV = iv;
            crypt.Key = key;
            ICryptoTransform transform = crypt.CreateDecryptor();

            CryptoStream decryptionStream = new CryptoStream(ms, transform, CryptoStreamMode.Read);
            // Decrypted bytes come out in chunks of up to 128 bytes until Read returns 0, with
            // padding removed at the end of the stream.
            int size = decryptionStream.Read(buffer, 0, buffer.Length);

            while (size > 0)
            {
                outStream.Write(buffer, 0, size);
                size = decryptionStream.Read(buffer, 0, buffer.Length);
            }

            // Must use the same encoding as Encrypt, or non-ASCII characters will not round-trip.
            string retVal = System.Text.Encoding.Default.GetString(outStream.ToArray());

            decryptionStream.Close();
            decryptionStream = null;
            ms.Close();
            ms = null;
            outStream.Close();
            outStream = null;

            return retVal;
        }

        public static string Encrypt(string inputString, byte[] key, byte[] iv)
        {
            byte[] encryptorsPassword = new byte[inputString.Length];
            encryptorsPassword = Encoding.Default.GetBytes(inputString);

            MemoryStream ms = new MemoryStream();
            ms.Write(encryptorsPassword, 0, encryptorsPassword.Length);
            ms.Position = 0;
            MemoryStream outStream = new MemoryStream();

            byte[] buffer = new byte[128];

            // Default CBC mode and PKCS7 padding apply, so even an empty string yields one 16-byte
            // block, which is 24 Base64 characters.
            SymmetricAlgorithm crypt = SymmetricAlgorithm.Create("Rijndael");
            crypt.IV = iv;
            crypt.Key = key;
            ICryptoTransform transform = crypt.CreateEncryptor();

            CryptoStream encryptionStream = new CryptoStream(outStream, transform, CryptoStreamMode.Write);
            int size = ms.Read(buffer, 0, buffer.Length);
            while (size > 0)
            {
                encryptionStream.Write(buffer, 0, size);
                size = ms.Read(buffer, 0, buffer.Length);
            }
            // Writes the final padded block into outStream; without this, ToArray would lack the
            // last block and decryption would fail.
            encryptionStream.FlushFinalBlock();

            string retVal = Convert.ToBase64String(outStream.ToArray());

            encryptionStream.Close();
            encryptionStream = null;
            ms.Close();
            ms = null;
            outStream.Close();
            outStream = null;

            return retVal;
        }

    }
}
