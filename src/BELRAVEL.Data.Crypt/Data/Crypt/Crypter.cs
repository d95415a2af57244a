/*
 * Decrypts data and checks whether a buffer can be decrypted, and looks up localized strings from
 * the assembly's first embedded resource set. Each public decrypt entry point first runs
 * TokenTransfer.CheckToken with the calling assembly's location and the method name. It then runs
 * Callstack.Check, which throws unless an ExecutionAccess-marked method from this assembly's key
 * is on the stack. The base64 overload decodes to bytes and passes them to the stream overload,
 * then turns the result into text with the caller's encoding. The stream overload returns null
 * when activation is off, while DecryptNoCheck skips that test, and both hand the work to
 * DecryptImpl.
 */
using System;
using System.Resources;
using System.Windows.Forms;
using System.Threading;
using System.Reflection;
using System.IO;
using System.Text;
using System.Security.Permissions;

using System.Security.Cryptography;
using System.CodeDom.Compiler;
using System.Runtime.InteropServices;

using BELRAVEL.Security;

#pragma warning disable 1591

namespace BELRAVEL.Data.Crypt
{
    /// <summary>
    /// Defines a class used to crypt and decrypt data
    /// </summary>
    [StrongNameIdentityPermission(SecurityAction.LinkDemand, PublicKey = "00240000048000009400000006020000002400005253413100040000010001005dfd3042e83d8edc452ca3b8f41022d73c591b9c720a43e43d0f722b3b27d0f5867f4aaedae1695df1aadaf6da9c5a8c9aa56fd01d2d05d702c321e2dd81240e96ab0cd4299b6cec1cc7162e79788ac3b57354cd0c08f30d90dd427f6e3652a49aab53f0c5f0eba9fbce84b0e2895974656a149126826e8e6245afeaab45e6a9")]
    public partial class Crypter
    {
        /// <summary>
        /// Decrypt data from base64...
        /// </summary>
        /// <param name="base64">encrypted data</param>
        /// <param name="encoding">decrypted data is returned with help of this encoder</param>
        /// <returns></returns>
        public static string Decrypt(string base64, Encoding encoding)
        {
            BELRAVEL.Security.TokenTransfer.CheckToken(System.Reflection.Assembly.GetCallingAssembly().Location, System.Reflection.MethodBase.GetCurrentMethod().Name);
            Callstack.Check();

            MemoryStream mem = null;
            // Convert.FromBase64String throws FormatException on malformed text and
            // ArgumentNullException on null, before any decryption is tried.
            MemoryStream memBin = new MemoryStream(Convert.FromBase64String(base64));
            // The length starts as the encrypted byte count and is passed by reference, so
            // DecryptImpl may replace it.
            uint len = (uint)memBin.Length;

            mem = Decrypt(memBin, ref len);

            // A null result, for example when the product is not activated, passes through as null
            // rather than an empty string, so callers must test for it.
            return mem != null ? encoding.GetString(mem.ToArray()) : null;
        }

        /// <summary>
        /// Decrypt a memory stream
        /// </summary>
        /// <param name="data">encrypted data</param>
        /// <param name="length">the original length of the unencrypted data</param>
        /// <returns></returns>
        public static MemoryStream Decrypt(MemoryStream data, ref uint length)
        {
            BELRAVEL.Security.TokenTransfer.CheckToken(System.Reflection.Assembly.GetCallingAssembly().Location, System.Reflection.MethodBase.GetCurrentMethod().Name);
            Callstack.Check();

            // When activation reports false the caller gets null instead of an exception.
            if (BELRAVEL.Security.Activator.IsActivated() == false)
            {
                return null;
            }

            return DecryptImpl(data, ref length);
        }

        /// <summary>
        /// Decrypt a memory stream without regarding the activation state.
        /// </summary>
        /// <param name="data">encrypted data</param>
        /// <param name="length">the original length of the unencrypted data</param>
        /// <returns></returns>
        public static MemoryStream DecryptNoCheck(MemoryStream data, ref uint length)
        {
            BELRAVEL.Security.TokenTransfer.CheckToken(System.Reflection.Assembly.GetCallingAssembly().Location, System.Reflection.MethodBase.GetCurrentMethod().Name);
            Callstack.Check();

            // Same path as Decrypt without the activation test; CryptedXml.FromBytes uses this
            // variant to read its XML.
            return DecryptImpl(data, ref length);
        }

        /// <summary>
        /// Copies the whole stream into a buffer from CLRSCE.MemoryAllocate, asks
        /// IsMemoryDecryptable about it, frees the buffer and maps a result of 1 to true; a null
        /// stream gives false without allocating.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public static bool IsCrypted(MemoryStream stream)
        {
            if (stream == null)
            {
                return false;
            }
            unsafe
            {
                sbyte* pCrypted = (sbyte*)CLRSCE.MemoryAllocate((uint)stream.Length);
                IntPtr ip = new IntPtr(pCrypted);

                // ToArray copies every byte of the stream whatever its current Position, matching
                // the Length used for the allocation.
                System.Runtime.InteropServices.Marshal.Copy(stream.ToArray(), 0, ip, (int)stream.Length);

                int ret = CLRSCE.IsMemoryDecryptable(pCrypted);
                CLRSCE.MemoryFree(pCrypted);

                return ret == 1;
            }
        }

        /// <summary>
        /// Uses only the first manifest resource and returns an empty string when the assembly has
        /// none; ResourceManager.GetString gives null for an unknown key.
        /// </summary>
        protected internal static string LoadResourceString(string resource)
        {
            Assembly thisAssembly = typeof(Crypter).Assembly;
            string[] resourceNames = thisAssembly.GetManifestResourceNames();

            if (resourceNames.Length > 0)
            {
                // Strips the ".resources" suffix to get the base name ResourceManager expects,
                // e.g. "A.Strings.resources" becomes "A.Strings".
                string name = resourceNames[0].Substring(0, resourceNames[0].Length - ".resources".Length);
                ResourceManager manager = new ResourceManager(name, thisAssembly);

                return manager.GetString(resource, Thread.CurrentThread.CurrentUICulture);
            }

            return string.Empty;
        }
    }
}
