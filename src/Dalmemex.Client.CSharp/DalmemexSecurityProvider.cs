/*
 * Encrypts and decrypts byte arrays through one process-wide instance configured by
 * InitSecurityProvider, which must run first because Encrypt and Decrypt read Algorithm and
 * KeyLength. Each caller key is turned into an encryption key and a separate HMAC key, and the
 * pair is cached in a shared dictionary under a lock. Encrypt produces CBC ciphertext with a
 * random IV plus an HMAC-SHA1 over IV and ciphertext, merged as MAC, IV, ciphertext. Decrypt
 * splits that layout, checks the MAC, then decrypts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace Dalmemex.Client.CSharp
{
    public sealed class DalmemexSecurityProvider
    {
        /// <summary>
        /// Guards the one-time creation of the singleton in Instance.
        /// </summary>
        private static object syncRoot = new Object();
        /// <summary>
        /// Guards keyCache, which is static and so shared by every thread calling Encrypt or
        /// Decrypt.
        /// </summary>
        private static object syncDictionary = new Object();

        /// <summary>
        /// Maps a caller's key to its derived pair: index 0 is the encryption key and index 1 the
        /// HMAC key. Entries are added and never removed, and they use the Algorithm and KeyLength
        /// in force when first built, so a later KeyLength change does not alter keys already
        /// cached.
        /// </summary>
        static Dictionary<DalmemexSecretKey, List<DalmemexSecretKey>> keyCache = new Dictionary<DalmemexSecretKey, List<DalmemexSecretKey>>();
        public static readonly log4net.ILog logger = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        private DalmemexSecurityProvider()
        { }

        public string Algorithm { get; private set; }
        public int KeyLength { get; private set; }

        /// <summary>
        /// Writes through Instance, the same object as this because the constructor is private, so
        /// the settings apply to every user of the provider.
        /// </summary>
        public void InitSecurityProvider(string algorithm, int keylength)
        {
            if (logger.IsDebugEnabled) logger.DebugFormat("initialize security provider {0} {1}", algorithm, keylength);
            Instance.Algorithm = algorithm;
            Instance.KeyLength = keylength;
        }

        public static DalmemexSecurityProvider Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                            instance = new DalmemexSecurityProvider();
                    }
                }
          
                return instance;
            }
        }
        /// <summary>
        /// Marked volatile so a thread taking the unlocked fast path in Instance sees a fully built
        /// object.
        /// </summary>
        private static volatile DalmemexSecurityProvider instance;

        public byte[] Encrypt(byte[] data, DalmemexSecretKey key)
        {
            // Throws NullReferenceException if InitSecurityProvider has not set Algorithm; any
            // name containing AES passes this check.
            if (!Algorithm.Contains("AES"))
                throw new DalmemexException("Not supported algorithm", DalmemexAsGlobals.DALMEMEX_NOTSUPPORTED_ALGORITHM);

            if (key == null)
                throw new DalmemexException("DalmemexSecurityProvider::Encrypt: security key is null", DalmemexAsGlobals.DALMEMEX_INVALID_PARAMETER);

            if (data == null)
                throw new DalmemexException("DalmemexSecurityProvider::Encrypt: data is null", DalmemexAsGlobals.DALMEMEX_INVALID_PARAMETER);

            DalmemexSecretKey encryptionKey = null;
            DalmemexSecretKey hashingKey = null;

            lock (syncDictionary)
            {
                List<DalmemexSecretKey> dalmemexKeys = null;
                // On a miss both derived keys are built and stored inside the lock, so concurrent
                // callers with the same key add it only once.
                if (!keyCache.TryGetValue(key, out dalmemexKeys))
                {
                    // gen key from password
                    string password = DalmemexUtils.ByteArrayToHexString(key.SecretKey);
                    // The raw key bytes, as hex, serve as the password. KeyLength / 8 gives the
                    // derived length in bytes, for example 256 bits gives 32 bytes. The two calls
                    // use distinct constants, so the encryption and HMAC keys differ.
                    byte[] keydata = DalmemexUtils.CreateKeyFromPassword(password, DalmemexAsGlobals.ENCRYPTION_KEY, Algorithm, KeyLength / 8);
                    encryptionKey = new DalmemexSecretKey(keydata);
                    byte[] hashingkeydata = DalmemexUtils.CreateKeyFromPassword(password, DalmemexAsGlobals.HASHING_KEY, Algorithm, KeyLength / 8);
                    hashingKey = new DalmemexSecretKey(hashingkeydata);

                    dalmemexKeys = new List<DalmemexSecretKey>();
                    dalmemexKeys.Add(encryptionKey);
                    dalmemexKeys.Add(hashingKey);
                    keyCache.Add(key, dalmemexKeys);
                }
                else
                {
                    encryptionKey = dalmemexKeys[0];
                    hashingKey = dalmemexKeys[1];
                }
            }

            CipherMode mode = CipherMode.CBC;
            PaddingMode padding = PaddingMode.PKCS7;

            /* create IV */
            byte[] iv = new byte[16];
            // 16 random bytes, the AES block size, seed the IV, so encrypting the same data twice
            // gives different output.
            RNGCryptoServiceProvider csp = new RNGCryptoServiceProvider();
            csp.GetBytes(iv);
            SHA1Managed hash = new SHA1Managed();
            // Hashing keeps the IV at the AES block size, whatever the key length: 16 random
            // bytes go in, SHA-1 gives 20 bytes, and the first 16 are kept.
            iv = hash.ComputeHash(iv).Take(iv.Length).ToArray();

            /* encrypt */
            byte[] encryptedByte = null;            
            // Under PKCS7 the ciphertext is the input rounded up to the next 16-byte block. For
            // example, the 4-byte "Test" gives 16 bytes, and empty data gives one full padding
            // block.
            encryptedByte = DalmemexUtils.Encrypt(data, encryptionKey.SecretKey, iv, KeyLength, mode, padding, 0, data.Length);

			/* create MAC */
            HMACSHA1 hmac = new HMACSHA1(hashingKey.SecretKey);
            hmac.Initialize();
            // The MAC covers the IV as well as the ciphertext, so altering either makes Decrypt
            // reject the data.
            byte[] macData = iv.Concat(encryptedByte).ToArray();
            byte[] mac = hmac.ComputeHash(macData);

            /* merge mac + iv + encrypted byte*/
            byte[][] mergeQueue = new byte[][]
            {
                mac,
                iv,
                encryptedByte,
            };

            // The layout is MAC (20 bytes from HMAC-SHA1), IV (16 bytes), then ciphertext. Decrypt
            // depends on SplitByteArray returning these same three parts in this order.
            return DalmemexUtils.MergeByteArray(mergeQueue);
        }

        public byte[] Decrypt(byte[] data, DalmemexSecretKey key)
        {
            if (!Algorithm.Contains("AES"))
                throw new DalmemexException("Not supported algorithm", DalmemexAsGlobals.DALMEMEX_NOTSUPPORTED_ALGORITHM);

            if (key == null)
                throw new DalmemexException("DalmemexSecurityProvider::Decrypt: security key is null", DalmemexAsGlobals.DALMEMEX_INVALID_PARAMETER);

            if (data == null)
                throw new DalmemexException("DalmemexSecurityProvider::Decrypt: data is null", DalmemexAsGlobals.DALMEMEX_INVALID_PARAMETER);

            DalmemexSecretKey encryptionKey = null;
            DalmemexSecretKey hashingKey = null;

            lock (syncDictionary)
            {
                List<DalmemexSecretKey> dalmemexKeys = null;
                // Same derivation and caching as Encrypt, so whichever call sees a key first fills
                // the cache for both.
                if (!keyCache.TryGetValue(key, out dalmemexKeys))
                {
                    // gen key from password
                    string password = DalmemexUtils.ByteArrayToHexString(key.SecretKey);
                    byte[] keydata = DalmemexUtils.CreateKeyFromPassword(password, DalmemexAsGlobals.ENCRYPTION_KEY, Algorithm, KeyLength / 8);
                    encryptionKey = new DalmemexSecretKey(keydata);
                    byte[] hashingkeydata = DalmemexUtils.CreateKeyFromPassword(password, DalmemexAsGlobals.HASHING_KEY, Algorithm, KeyLength / 8);
                    hashingKey = new DalmemexSecretKey(hashingkeydata);

                    dalmemexKeys = new List<DalmemexSecretKey>();
                    dalmemexKeys.Add(encryptionKey);
                    dalmemexKeys.Add(hashingKey);
                    keyCache.Add(key, dalmemexKeys);
                }
                else
                {
                    encryptionKey = dalmemexKeys[0];
                    hashingKey = dalmemexKeys[1];
                }
            }

            byte[][] splitData = DalmemexUtils.SplitByteArray(data);
            // Anything other than exactly three parts is rejected before the MAC is computed.
            if ((splitData == null) || (splitData.Length != 3))
            {
                throw new DalmemexException("Invalid encrypted byte array", DalmemexAsGlobals.DALMEMEX_INVALID_ENCRYPTED_ARRAY);
            }

            byte[] mac = splitData[0];
            byte[] iv = splitData[1];
            byte[] encryptedData = splitData[2];
            
            /* verify mac */
            HMACSHA1 hmac = new HMACSHA1(hashingKey.SecretKey);
            hmac.Initialize();
            byte[] macData = iv.Concat(encryptedData).ToArray();
            byte[] actualMAC = hmac.ComputeHash(macData);
            // The MAC is checked before any decryption, so tampered data is rejected with
            // DALMEMEX_INVALID_MAC and never reaches the cipher.
            bool validMac = FixedTimeEquals(actualMAC, mac);
            if (!validMac)
            {
                throw new DalmemexException("Invalid MAC on encrypted byte array", DalmemexAsGlobals.DALMEMEX_INVALID_MAC);
            }

            /* decrypt */
            CipherMode mode = CipherMode.CBC;
            PaddingMode padding = PaddingMode.PKCS7;

            // Decrypts with the IV read from the input, which is the one Encrypt generated.
            return DalmemexUtils.Decrypt(encryptedData, encryptionKey.SecretKey, iv, KeyLength, mode, padding, 0, encryptedData.Length);
        }

        private static bool FixedTimeEquals(byte[] a, byte[] b)
        {
            // Different lengths fail at once; a correct MAC part is 20 bytes, the HMAC-SHA1 size.
            if (a.Length != b.Length) return false;
            int diff = 0;
            // Every byte pair is XORed into diff without stopping early, so the loop time does not
            // depend on where the first mismatch is.
            for (int i = 0; i < a.Length; i++) diff |= a[i] ^ b[i];
            return diff == 0;
        }

        /// <summary>
        /// Returns a random key of keySize bits; the generated IV is discarded and only the key is
        /// kept.
        /// </summary>
        private static DalmemexSecretKey GenerateKey(int keySize)
        {
            RijndaelManaged aes = new RijndaelManaged();
            aes.KeySize = keySize;
            aes.BlockSize = 128;
            aes.Mode = CipherMode.CBC;
            aes.Padding = PaddingMode.PKCS7;
            aes.GenerateIV();
            aes.GenerateKey();
            return new DalmemexSecretKey(aes.Key); 
        }

        /// <summary>
        /// Sets KeyLength and Algorithm directly, which changes them for every user of the
        /// singleton. It then round-trips the UTF-8 bytes of "Test" through Encrypt and Decrypt
        /// with a fresh 128-bit key.
        /// </summary>
        public void Test()
        {
            KeyLength = 128;
            Algorithm = "AES";

            DalmemexSecretKey key = GenerateKey(128);
            byte[] plaintext = UTF8Encoding.UTF8.GetBytes("Test");
            byte[] encrypted = this.Encrypt(plaintext, key);
            byte[] decrypted = this.Decrypt(encrypted, key);
            string res = UTF8Encoding.UTF8.GetString(decrypted);
        }
    }
}
