/*
 * Provides stateless helpers for a client library: conversion between DateTime and Unix-epoch
 * milliseconds, hex and URL-safe Base64 text, length-prefixed packing of byte arrays and string
 * maps, byte-order swaps, BinaryFormatter serialization, Rijndael encryption and PBKDF2 key
 * derivation. The swap functions feed the packers. BinaryWriter and BinaryReader always use
 * little-endian order, so each length is swapped before writing and after reading, which leaves it
 * big-endian in the bytes. MergeByteArray and SplitByteArray are inverse framings, and
 * CreateSSOTicket uses MergeByteArray to bundle its parts. The static logger is the only shared
 * state.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using log4net;
using System.Collections.Generic;
using System.Reflection;
using System.Linq;
using System.Security.Cryptography;
using System.Runtime.Serialization.Formatters.Binary;
using System.Runtime.InteropServices;

namespace Dalmemex.Client.CSharp
{
    /// <summary>
    /// All members except Base64Encode and Base64Decode are static, so most callers never need an
    /// instance.
    /// </summary>
    public class DalmemexUtils
    {
        /// <summary>
        /// Logger named after the declaring type found through reflection; TestUrl and the map
        /// decoder and encoder consult its debug level.
        /// </summary>
        public static readonly log4net.ILog logger = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /**
         * This method is used to access a URL and see if it can be reached. The check is only
         * made when debug logging is enabled; otherwise OK is returned. If there is an exception,
         * this method will return not OK. The calling thread will block until the HTTP response
         * returns. If the URL is not a HTTP(S) URL, no request is made and OK is returned.
         * This method can be a security issue by exposing internal IP addresses or the type of
         * connection. Call only when needed.
         * @param url URL to access
         * @param nRequestTimeOut Timeout in milliseconds to wait for the HTTP response call.
         * @return Whether the URL is OK or not
         */
        public static bool TestUrl(String url, int nRequestTimeOut)
        {
            // With debug logging off the method makes no request and falls through to return true.
            if (logger.IsDebugEnabled)
            {
                logger.DebugFormat("TestUrl: url = {0}, nRequestTimeOut = {1}", url, nRequestTimeOut);

                try
                {
                    // A malformed string throws UriFormatException here, which the catch below
                    // turns into false.
                    Uri testUrl = new Uri(url);
                    bool ok = false;
                    if (testUrl != null && (testUrl.Scheme == Uri.UriSchemeHttps || testUrl.Scheme == Uri.UriSchemeHttp))
                    {
                        // Non-HTTP schemes skip this block and reach the final return true.
                        HttpWebRequest httpWebReq = (HttpWebRequest)HttpWebRequest.Create(url);
                        httpWebReq.Timeout = nRequestTimeOut;
                        // For 4xx and 5xx statuses GetResponse throws WebException rather than
                        // returning, so those cases end in the catch and yield false; a timeout
                        // does the same.
                        HttpWebResponse httpWebRes = (HttpWebResponse)httpWebReq.GetResponse();
                        if (httpWebRes != null)
                        {
                            // Only a 200 status counts as reachable; other success codes such as
                            // 204 give false.
                            ok = httpWebRes.StatusCode == HttpStatusCode.OK;
                            httpWebRes.Close();
                        }
                        return ok;
                    }
                }
                catch (Exception e)
                {
                    if (logger.IsDebugEnabled)
                    {
                        logger.ErrorFormat("TestUrl: exception = {0}", e);
                    }

                    return false;
                }
            }

            return true;
        }

        /**
         * This method returns the current time in UTC milliseconds;
         * Unfortunately, .NET's DateTime structure does not allow milliseconds alone.
         * @return the current time in UTC milliseconds
         */
        public static UInt64 GetCurrentTimeMillisecondsUtc()
        {
            // The cast drops the fractional part, so 1.9996 ms after the epoch gives 1, and 1.5
            // seconds gives 1500.
            UInt64 retval = (UInt64)(DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalMilliseconds;
            return retval;
        }

        /**
         * This method returns the DateTime object from milliseconds passed in
         * @return DateTime object 
         */
        public static DateTime GetTimeFromMillisecondsUtc(UInt64 milliseconds)
        {
            // Inverse of GetCurrentTimeMillisecondsUtc, with Kind Utc; 1500 gives 1970-01-01
            // 00:00:01.500 UTC. Values that pass year 9999 make AddMilliseconds throw
            // ArgumentOutOfRangeException.
            DateTime timeUtc = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddMilliseconds(milliseconds);
            return timeUtc;
        }

        /**
         * This method converts the FILETIME formatted byte array to a DateTime object
         * @return DateTime object 
         */
        public static DateTime FileTimeToDateTime(byte[] ctime)
        {
            // Reads the first 8 bytes in the machine's byte order as milliseconds since 1970, so
            // the array needs at least 8 bytes; multiplying by 10000 turns 1 ms into 10000 ticks
            // of 100 ns.
            long ctime_quad_part = BitConverter.ToInt64(ctime, 0) * 10000L; //In 100-nano-second increments (hence the scaling multiplier)
            long mask = 116444736000000000L; //Offset from Jan 1, 1601 to Jan 1, 1970
            // FromFileTime returns local time, so a stored 0 comes back as the start of 1970 UTC
            // expressed in the local zone.
            return DateTime.FromFileTime(ctime_quad_part + mask);
        }

        /**
         * This method returns a byte array of 16 random bytes
         * uses Guid.NewGuid to generate the random bytes
         * @return byte[] random array
         */
        public static byte[] GenerateUuid()
        {
            // Only the bytes are returned; ToByteArray stores the first three Guid fields
            // little-endian, so the hex of these bytes differs from the Guid's usual string form.
            Guid uuid = Guid.NewGuid();
            return uuid.ToByteArray();
        }

        /**
         * This method returns a String from a byte array by converting raw bytes 
         * to a hexadecimal string
         * @param data  the byte array
         */
        public static String ByteArrayToHexString(byte[] data)
        {
            // An empty array gives an empty string; a null array throws NullReferenceException on
            // Length.
            if (data.Length == 0) return string.Empty;

            // Each byte becomes exactly two characters, so the capacity is known in advance.
            StringBuilder sb = new StringBuilder(data.Length * 2);

            char[] hexDigits = { '0', '1', '2', '3', '4', '5', '6', '7',
					    '8', '9', 'A', 'B', 'C', 'D', 'E', 'F' };

            foreach (byte b in data)
            {
                // The high nibble comes first and letters are uppercase: 0x3C gives "3C", and
                // {0x0A, 0xFF} gives "0AFF".
                sb.Append(hexDigits[b >> 4]).Append(hexDigits[b & 0xF]);
            }

            return sb.ToString();
        }

        /**
         * This method returns a byte array from a hexadecimal string 
         * @param hex  the String representing a hexadecimal string
         */
        public static byte[] HexStringToByteArray(String hex)
        {
            // An empty string gives null, not an empty array, which differs from
            // ByteArrayToHexString's empty result.
            if (hex.Length == 0) return null;
            // Spaces are dropped before pairing, so "0A FF" and "0AFF" both give {0x0A, 0xFF}.
            hex = hex.Replace(" ", "");

            // After spaces are removed the digit count must be even; an odd count makes the last
            // Substring throw ArgumentOutOfRangeException. Upper- and lowercase digits are both
            // accepted.
            byte[] buffer = new byte[hex.Length / 2];

            for (int i = 0; i < hex.Length; i += 2)
                buffer[i / 2] = Convert.ToByte(hex.Substring(i, 2), 16);
            return buffer;
        }

        /**
         * This method encodes a byte into a safe url String.
         *
         * @param    raw              the raw byte array.
         * @return   String           the safe url String version of the raw byte array.
         */
        public static String SafeEncode(byte[] raw)
        {
            // Empty input gives an empty string, which SafeDecode maps back to null rather than an
            // empty array.
            if (raw.Length == 0) return string.Empty;

            // Base64 output is ASCII, so working byte by byte after UTF-8 encoding keeps one byte
            // per character.
            String encoded = Convert.ToBase64String(raw);
            byte[] encodedBytes = Encoding.UTF8.GetBytes(encoded);

            for (int i = 0; i < encodedBytes.Length; ++i)
            {
                byte b = encodedBytes[i];
                // The three characters with special meaning in URLs are replaced one for one, so
                // the length is unchanged: {0xFB, 0xFF} encodes to "+/8=" and comes out as "-_8*".
                if (b == '+')
                {
                    encodedBytes[i] = (byte)'-';
                }
                else if (b == '/')
                {
                    encodedBytes[i] = (byte)'_';
                }
                else if (b == '=')
                {
                    encodedBytes[i] = (byte)'*';
                }
                else
                {
                    encodedBytes[i] = b;
                }
            }
            return Encoding.UTF8.GetString(encodedBytes);
        }

        /**
         * This method decodes a safe url String into a byte.
         *
         * @param	 s		          the safe url byte array.
         * @return   byte[]           the byte array.
         */

        public static byte[] SafeDecode(String s)
        {
            // An empty string gives null; a null string throws NullReferenceException on Length.
            if (s.Length == 0) return null;

            byte[] encodedBytes = Encoding.UTF8.GetBytes(s);

            // Reverses SafeEncode's mapping, so "-_8*" goes back to "+/8=" and decodes to {0xFB,
            // 0xFF}.
            for (int i = 0; i < encodedBytes.Length; ++i)
            {
                byte b = encodedBytes[i];
                if (b == (byte)'-')
                {
                    encodedBytes[i] = (byte)'+';
                }
                else if (b == (byte)'_')
                {
                    encodedBytes[i] = (byte)'/';
                }
                else if (b == (byte)'*')
                {
                    encodedBytes[i] = (byte)'=';
                }
                else
                {
                    encodedBytes[i] = b;
                }
            }

            // Plain Base64 using '+' and '/' also passes through unchanged and decodes; any other
            // character makes FromBase64String throw FormatException.
            return Convert.FromBase64String(Encoding.UTF8.GetString(encodedBytes));
        }

        /**
         * Merge the byte arrays into a single byte array
         * 
         * @param arr  The byte arrays
         * @return byte[] Merged byte array
         */
        public static byte[] MergeByteArray(byte[][] arr)
        {
            int totalLen = 0;

            // The total length computed here is not used by the writing loop below; the
            // MemoryStream grows on its own.
            foreach (byte[] b in arr)
            {
                if (b != null)
                {
                    totalLen += b.Length;
                }
                // add length bytes
                totalLen += 2; // sizeof UInt16
            }

            MemoryStream ms = new MemoryStream();
            using (BinaryWriter writer = new BinaryWriter(ms))
            {
                foreach (byte[] b in arr)
                {
                    // A null entry is written as a zero length with no body, so after
                    // SplitByteArray it comes back as an empty array, not null.
                    UInt16 len = 0;
                    if (b != null)
                    {
                        // The length is stored in 16 bits, so each entry must be shorter than
                        // 65536 bytes to round-trip.
                        len = (UInt16)b.Length;
                    }
                    // Swapping before the little-endian write puts the length high byte first: {1,
                    // 2, 3} followed by null packs as 00 03 01 02 03 00 00.
                    writer.Write(EndianSwapUInt16(len));
                    if (len > 0)
                    {
                        writer.Write(b);
                    }
                }
            }

            return (ms.ToArray());
        }

        /**
         * Split the byte arrays from a single byte array
         * 
         * @param arr The byte array
         * @return byte[][] List of the splitted byte arrays
         */
        public static byte[][] SplitByteArray(byte[] arr)
        {
            // Expects the layout MergeByteArray writes: a 2-byte big-endian length, then that many
            // bytes, repeated until the input ends.
            List<byte[]> barrList = new List<byte[]>();
            MemoryStream ms = new MemoryStream(arr);
            using (BinaryReader reader = new BinaryReader(ms))
            {

                int offset = 0;
                // An empty input gives an empty result. If a length field is cut off at the end,
                // ReadUInt16 throws EndOfStreamException.
                while (offset < arr.Length)
                {
                    UInt16 len = EndianSwapUInt16(reader.ReadUInt16());
                    // ReadBytes returns fewer bytes than len when the input runs short; offset
                    // still advances by the declared length, which ends the loop.
                    byte[] barr = (byte[])reader.ReadBytes(len);
                    offset += len + 2;
                    barrList.Add(barr);
                }
            }

            return barrList.ToArray();
        }

        /**
         * Convert the byte array to the string map.
         * 
         * @param bytes The bytes form of the map.
         * @return Map<String, String> Converted map.
         */
        public static Dictionary<String, String> ByteArrayToStringMap(byte[] bytes)
        {
            // Any failure leaves the entries parsed so far in this map, which is returned instead
            // of an exception.
            Dictionary<String, String> stringMap = new Dictionary<String, String>();

            try
            {
                MemoryStream ms = new MemoryStream(bytes);
                using (BinaryReader reader = new BinaryReader(ms))
                {
                    int offset = 0;
                    // Each entry is a 4-byte big-endian key length, the UTF-8 key, a 4-byte
                    // big-endian value length, then the UTF-8 value, as StringMapToByteArray
                    // writes them.
                    while (offset < bytes.Length)
                    {
                        int nKeyLen = EndianSwapInt32(reader.ReadInt32());
                        offset += 4;

                        String key = Encoding.UTF8.GetString((byte[])reader.ReadBytes(nKeyLen));
                        offset += nKeyLen;

                        int nValueLen = EndianSwapInt32(reader.ReadInt32());
                        offset += 4;

                        String value = Encoding.UTF8.GetString((byte[])reader.ReadBytes(nValueLen));
                        offset += nValueLen;

                        // A repeated key makes Add throw ArgumentException, which the catch
                        // swallows, keeping only the entries before it. A null input throws in the
                        // MemoryStream constructor and yields an empty map.
                        stringMap.Add(key, value);
                    }
                }
            }
            catch (Exception e)
            {
                if (logger.IsDebugEnabled)
                {
                    logger.ErrorFormat("StringMapToByteArray: exception = {0}", e);
                }
            }

            return stringMap;
        }

        /**
         * Convert the string map to byte array.
         * 
         * @param stringMap String map.
         * @return byte[] Converted byte array.
         */
        public static byte[] StringMapToByteArray(Dictionary<String, String> stringMap)
        {
            try
            {
                // A null or empty map falls through and returns null, and ByteArrayToStringMap
                // cannot take null back, so an empty map does not round-trip.
                if (stringMap != null && stringMap.Count() > 0)
                {
                    int remainingLen = 0;

                    foreach (KeyValuePair<String, String> entry in stringMap)
                    {
                        remainingLen += UTF8Encoding.UTF8.GetBytes(entry.Key).Length;
                        remainingLen += UTF8Encoding.UTF8.GetBytes(entry.Value).Length;
                    }
                    // This total is not used when writing; the MemoryStream sizes itself.
                    remainingLen += stringMap.Count * 2 * 4; // Length bytes for all str: 2 of 32-bit integers;

                    MemoryStream ms = new MemoryStream();
                    using (BinaryWriter writer = new BinaryWriter(ms))
                    {
                        // Entries are written in the dictionary's enumeration order, so equal maps
                        // built differently may encode to different bytes.
                        foreach (KeyValuePair<String, String> entry in stringMap)
                        {
                            byte[] key = Encoding.UTF8.GetBytes(entry.Key);
                            // A null value makes GetBytes throw ArgumentNullException, which the
                            // catch turns into a null result.
                            byte[] value = Encoding.UTF8.GetBytes(entry.Value);

                            // {"a": "bc"} encodes as 00 00 00 01 61 00 00 00 02 62 63.
                            writer.Write(EndianSwapInt32(key.Length));
                            writer.Write(key);

                            writer.Write(EndianSwapInt32(value.Length));
                            writer.Write(value);
                        }
                    }

                    return ms.ToArray();
                }
            }
            catch (Exception e)
            {
                if (logger.IsDebugEnabled)
                {
                    logger.ErrorFormat("StringMapToByteArray: exception = {0}", e);
                }
            }
            return null;
        }

        /**
         * Swaps Endian of a 16bit signed integer
         * @param v value of a signed integer to be swapped
         * @return the swapped value with respect to Endian
         */
        public static Int16 EndianSwapInt16(Int16 v)
        {
            // The mask keeps sign bits of a negative v out of the low byte, and the cast drops the
            // bits shifted past 16: 0x1234 gives 0x3412.
            return (Int16)(((v >> 8) & 0xFF) | (v << 8));
        }


        /**
         * Swaps Endian of a 16bit unsigned integer
         * @param v value of a unsigned integer to be swapped
         * @return the swapped value with respect to Endian
         */
        public static UInt16 EndianSwapUInt16(UInt16 v)
        {
            // The int produced by the shift is cut to 16 bits by the cast: 0x1234 gives 0x3412,
            // and swapping twice restores the value.
            return (UInt16)((v >> 8) | (v << 8));
        }

        public static Int32 EndianSwapInt32(Int32 v)
        {
            // Moves each of the four bytes to the mirrored position: 0x12345678 gives 0x78563412.
            // The last term masks after shifting so sign extension of a negative v does not leak
            // into the result.
            return (Int32)(((v & 0x000000FF) << 24) +
                            ((v & 0x0000FF00) << 8) +
                            ((v & 0x00FF0000) >> 8) +
                            ((v >> 24) & 0x000000FF));
        }

        /**
         * Swaps Endian of a 32bit unsigned integer
         * @param v value of a unsigned integer to be swapped
         * @return the swapped value with respect to Endian
         */
        public static UInt32 EndianSwapUInt32(UInt32 v)
        {
            // Same mirror as EndianSwapInt32 without sign concerns, since unsigned shifts fill
            // with zeros: 0x11223344 gives 0x44332211.
            return (UInt32)(((v & 0x000000FF) << 24) +
                            ((v & 0x0000FF00) << 8) +
                            ((v & 0x00FF0000) >> 8) +
                            ((v & 0xFF000000) >> 24));
        }

        /**
         * Swaps Endian of a 64bit signed integer
         * @param v value of a signed integer to be swapped
         * @return the swapped value with respect to Endian
         */
        public static Int64 EndianSwapInt64(Int64 v)
        {
            // Eight masked terms each move one byte to the mirrored position, so
            // 0x0102030405060708 gives 0x0807060504030201; the last term masks after shifting to
            // cancel sign extension.
            return (Int64)(((v & 0x00000000000000FF) << 56) +
                            ((v & 0x000000000000FF00) << 40) +
                            ((v & 0x0000000000FF0000) << 24) +
                            ((v & 0x00000000FF000000) << 8) +
                            ((v & 0x000000FF00000000) >> 8) +
                            ((v & 0x0000FF0000000000) >> 24) +
                            ((v & 0x00FF000000000000) >> 40) +
                            ((v >> 56) & 0x00000000000000FF));
        }

        /**
         * Swaps Endian of a 64bit unsigned integer
         * @param v value of a unsigned integer to be swapped
         * @return the swapped value with respect to Endian
         */
        public static UInt64 EndianSwapUInt64(UInt64 v)
        {
            return (UInt64)(((v & 0x00000000000000FF) << 56) +
                            ((v & 0x000000000000FF00) << 40) +
                            ((v & 0x0000000000FF0000) << 24) +
                            ((v & 0x00000000FF000000) << 8) +
                            ((v & 0x000000FF00000000) >> 8) +
                            ((v & 0x0000FF0000000000) >> 24) +
                            ((v & 0x00FF000000000000) >> 40) +
                            ((v & 0xFF00000000000000) >> 56));
        }

        /**
         * Object to Byte Array converter utils
         * 
         * @param obj
         * @return byte[]
         */
        public static byte[] ObjectToByteArray(Object obj)
        {
            // A null object gives null rather than an empty array.
            if (obj == null)
                return null;

            BinaryFormatter bf = new BinaryFormatter();
            MemoryStream ms = new MemoryStream();
            // The object's type must be serializable by BinaryFormatter or Serialize throws
            // SerializationException.
            bf.Serialize(ms, obj);

            return ms.ToArray();
        }

        /**
         * Byte Array to Object
         * 
         * @param arrBytes
         * @return
         */
        public static Object ByteArrayToObject(byte[] arrBytes)
        {

            // Reverses ObjectToByteArray; the caller casts the result to the expected type.
            MemoryStream memStream = new MemoryStream();
            BinaryFormatter binForm = new BinaryFormatter();
            memStream.Write(arrBytes, 0, arrBytes.Length);
            // Write leaves the position at the end, so the stream is rewound before Deserialize
            // reads it.
            memStream.Seek(0, SeekOrigin.Begin);
            Object obj = (Object)binForm.Deserialize(memStream);
            return obj;

        }

        public String Base64Encode(String data)
        {
            try
            {
                Byte[] encData_byte = new Byte[data.Length];
                encData_byte = System.Text.Encoding.UTF8.GetBytes(data);
                // The text is UTF-8 encoded before Base64, so Base64Decode reverses it exactly:
                // "hi" becomes "aGk=".
                String encodedData = Convert.ToBase64String(encData_byte);
                return encodedData;
            }
            catch (Exception e)
            {
                // Any failure, such as a null input, is wrapped in DalmemexException with the
                // DALMEMEX_BASE64ENCODE code.
                throw new DalmemexException("Error in Base64Encode", DalmemexAsGlobals.DALMEMEX_BASE64ENCODE, e);
            }
        }


        public String Base64Decode(String data)
        {
            try
            {
                System.Text.UTF8Encoding encoder = new System.Text.UTF8Encoding();
                Decoder utf8Decode = encoder.GetDecoder();
                // Invalid Base64 throws FormatException here, which the catch wraps in
                // DalmemexException with the DALMEMEX_BASE64DECODE code.
                Byte[] todecode_byte = Convert.FromBase64String(data);
                int charCount = utf8Decode.GetCharCount(todecode_byte, 0, todecode_byte.Length);
                Char[] decoded_char = new Char[charCount];
                // Byte sequences that are not valid UTF-8 are replaced with U+FFFD by this decoder
                // rather than raising an error.
                utf8Decode.GetChars(todecode_byte, 0, todecode_byte.Length, decoded_char, 0);
                String result = new String(decoded_char);
                return result;
            }
            catch (Exception e)
            {
                throw new DalmemexException("Error in Base64Encode", DalmemexAsGlobals.DALMEMEX_BASE64DECODE, e);
            }
        }

        /**
         * This method encrypts data (private key)
         */
        public static byte[] Encrypt(byte[] clearData, byte[] key, byte[] iv, int keySize, CipherMode ciphermode, PaddingMode paddingmode, int inputOffset, int inputLen)
        {
            if (clearData == null) throw new ArgumentNullException("clearData");
            if (key == null) throw new ArgumentNullException("key");
            if (iv == null) throw new ArgumentNullException("iv");

            RijndaelManaged rijn = null;
            byte[] encrypted = null;

            try
            {
                rijn = new RijndaelManaged();
                // KeySize is set first, but assigning Key afterwards sets the size from the key's
                // length, so the key must be 16, 24 or 32 bytes. The IV must match the 16-byte
                // default block size or the assignment throws CryptographicException.
                rijn.KeySize = keySize;
                rijn.Mode = ciphermode;
                rijn.Padding = paddingmode;
                rijn.Key = key;
                rijn.IV = iv;

                ICryptoTransform transform = rijn.CreateEncryptor();
                // The whole range is processed in one call. With PaddingMode.None inputLen must be
                // a multiple of 16, and with PKCS7 the output is the next multiple of 16 above
                // inputLen.
                encrypted = transform.TransformFinalBlock(clearData, inputOffset, inputLen);
            }
            finally
            {
                // Clear runs even when key setup or the transform throws, releasing the
                // algorithm's resources.
                if (rijn != null)
                    rijn.Clear();
            }
            return encrypted;
        }

        public static byte[] Encrypt(byte[] clearData, byte[] key, byte[] iv, int keySize, CipherMode ciphermode, PaddingMode paddingmode)
        {
            // Encrypts the whole array; a null clearData throws NullReferenceException here before
            // the overload's own check.
            return Encrypt(clearData, key, iv, keySize, ciphermode, paddingmode, 0, clearData.Length);
        }

        /**
         * This method decrypts data (private key)
         */
        public static byte[] Decrypt(byte[] data, byte[] key, byte[] iv, int keySize, CipherMode ciphermode, PaddingMode paddingmode, int inputOffset, int inputLen)
        {
            if (data == null) throw new ArgumentNullException("data");
            if (key == null) throw new ArgumentNullException("key");
            if (iv == null) throw new ArgumentNullException("iv");

            RijndaelManaged rijn = null;
            byte[] plainBytes = null;

            try
            {
                rijn = new RijndaelManaged();
                rijn.KeySize = keySize;
                rijn.Mode = ciphermode;
                rijn.Padding = paddingmode;
                rijn.Key = key;
                rijn.IV = iv;

                ICryptoTransform transform = rijn.CreateDecryptor();
                // Key, IV, mode and padding must equal those used by Encrypt, or padding removal
                // fails with CryptographicException or the output is wrong.
                plainBytes = transform.TransformFinalBlock(data, inputOffset, inputLen);
            }
            finally
            {
                if (rijn != null)
                    rijn.Clear();
            }
            return plainBytes;
        }

        public static byte[] Decrypt(byte[] data, byte[] key, byte[] iv, int keySize, CipherMode ciphermode, PaddingMode paddingmode)
        {
            // Decrypts the whole array with the same parameters as the full overload.
            return Decrypt(data, key, iv, keySize, ciphermode, paddingmode, 0, data.Length);
        }

        /**
         * Create an encrypted SSO Ticket
         *
         * @param:userId                    -- user id
         * @param:ticket                    -- existing Ticket
         * @param:skey                      -- secret key
         * @param:auth                      -- receives the authenticator when not null
         * @param:datamap                   -- optional data map
         * @return                          -- encrypted SSO Ticket
         */
        public static byte[] CreateSSOTicket(String userId, String ticket, DalmemexSecretKey skey, ref DalmemexAuthenticator auth, ref DalmemexDatamap datamap)
        {
            // A null skey throws NullReferenceException on the property access instead of reaching
            // this check.
            if (ticket == null || userId == null || skey.SecretKey == null)
            {
                throw new DalmemexException("CreateSSOTicket: ticket/userId/skey parameters cannot be null", DalmemexAsGlobals.DALMEMEX_INVALID_PARAMETER);
            }

            DalmemexAuthenticator authObj = new DalmemexAuthenticator(userId, skey);
            // auth is overwritten only when the caller passes a non-null reference; a null
            // reference stays null.
            if (auth != null)
            {
                auth = authObj;
            }

            byte[] authenticator = authObj.GetEncoded();
            byte[][] arrays = null;
            // The third slot is always present, empty when there is no data map or it has no
            // entries, so SplitByteArray on the ticket always returns three arrays: authenticator,
            // UTF-8 ticket text, data map.
            if (datamap != null && datamap.GetDataMap().Count > 0)
            {
                arrays = new byte[][] { authenticator, Encoding.UTF8.GetBytes(ticket), datamap.GetEncoded() };
            }
            else
            {
                arrays = new byte[][] { authenticator, Encoding.UTF8.GetBytes(ticket), new byte[0] };
            }

            // The framing limits each part to fewer than 65536 bytes.
            return MergeByteArray(arrays);

        }

        public static byte[] CreateKeyFromPassword(String pwd, String salt, String alg, int keyLenBytes)
        {
            UTF8Encoding encoding = new UTF8Encoding();
            byte[] pwdBytes = encoding.GetBytes(pwd);
            byte[] saltBytes = encoding.GetBytes(salt);
            // PBKDF2 with 1024 iterations; the same password, salt and length always give the same
            // key.
            int nIter = 1024;
            // The salt must encode to at least 8 bytes or the Rfc2898DeriveBytes constructor
            // throws ArgumentException.
            Rfc2898DeriveBytes rfc = new Rfc2898DeriveBytes(pwdBytes, saltBytes, nIter);
            // Asking for 32 bytes gives a key that fits Encrypt with a keySize of 256.
            byte[] keyBytes = rfc.GetBytes(keyLenBytes);
            return keyBytes;
        }
    }
}
