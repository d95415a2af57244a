/*
 * Small shared types: a helper that builds a TLS protocol flag set, gzip compression and
 * decompression over memory streams, and plain data holders for multipart parts, errors, JSON
 * exception details and a list of culture names. Compress.Zip supplies the compressed bytes that
 * BaseHelper.AddResultFile puts into Content entries.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Text;

namespace IXRARIX.Base
{
    public class ArchiveSecurityProtocolType
    {
        /// <summary>
        /// Starts from Tls and ORs in every enum member whose name begins with "Tls", so the result
        /// holds each TLS version the running framework defines; members such as Ssl3 or
        /// SystemDefault, whose names start otherwise, are left out.
        /// </summary>
        public static SecurityProtocolType GetDefault()
        {
            var out_SecurityProtocolType = SecurityProtocolType.Tls;

            var v = Enum.GetValues(typeof(SecurityProtocolType));
            var r = Enum.GetNames(typeof(SecurityProtocolType));


            foreach (var item in v) {
                if (Enum.GetName(typeof(SecurityProtocolType), item).StartsWith("Tls")) {
                    out_SecurityProtocolType |= (SecurityProtocolType)item;
                }
            }

            return out_SecurityProtocolType;
        }
    }

    public class Compress
    {

        /// <summary>
        /// Copies in 4096-byte chunks until Read returns 0, writing only the count actually read on
        /// each pass.
        /// </summary>
        public static void CopyTo(Stream src, Stream dest)
        {
            byte[] bytes = new byte[4096];

            int cnt;

            while ((cnt = src.Read(bytes, 0, bytes.Length)) != 0) {
                dest.Write(bytes, 0, cnt);
            }
        }

        public static byte[] Zip(string str)
        {
            // The string is encoded as UTF-8 before compression.
            using (var msi = new MemoryStream(Encoding.UTF8.GetBytes(str))) {
                using (var mso = new MemoryStream()) {
                    // The GZipStream must be disposed before ToArray so that its final block and
                    // footer are written into mso; that is why ToArray comes after the inner
                    // using.
                    using (var gs = new GZipStream(mso, CompressionMode.Compress)) {
                        CopyTo(msi, gs);
                    }
                    return mso.ToArray();
                }
            }
        }

        public static byte[] Unzip(byte[] bytes)
        {
            using (var msi = new MemoryStream(bytes)) {
                using (var mso = new MemoryStream()) {
                    // Data that is not valid gzip makes the read throw, and the exception reaches
                    // the caller.
                    using (var gs = new GZipStream(msi, CompressionMode.Decompress)) {
                        CopyTo(gs, mso);
                    }
                    return mso.ToArray();
                }
            }
        }
    }
    /// <summary>
    /// Describes one multipart part: CreateContentRequest and CreateContentResponse turn Name,
    /// FileName, MimeType, Encoding and BinaryData into the part's headers and body.
    /// </summary>
    [Serializable]
    public class Content
    {
        // Variables propres
        public string Name { get; set; }   //the name of the part (with number)
        public string FileName { get; set; } //the name of the file
        public string MimeType { get; set; }  // the mime type multipart
        public string ContentType { get; set; }                 // The content type (equivalent to documentFieldId)
        public string Encoding { get; set; }  // The content encoding
        public byte[] BinaryData { get; set; }  // The array of raw data bytes

    }

    /// <summary>
    /// Manage error display.
    /// </summary>
    public class Error
    {

        // Variables membres
        public string Id { get; set; }
        public string Message { get; set; }
        public string Identifier { get; set; }
        public Type Type { get; set; }
    }

    /// <summary>
    /// Holds culture names as "language-region" strings, some with a script subtag such as "Cyrl"
    /// or "Latn".
    /// </summary>
    public static class FormatInterpretationList
    {
        /// <summary>
        /// List of languages supported
        /// </summary>
        public static string[] formatInterpretationList = { "en-GB", "de-AT", "fr-BE", "fr-FR", "de-CH", "de-DE", "da-DK", "es-ES", "es-US", "pt-PT", "fi-FI", "it-IT", "nl-NL", "nl-BE", "nb-NO", "nn-NO", "sv-SE", "en-US", "en-AU", "en-NZ", "en-NZ", "pl-PL", "ro-RO", "tr-TR", "az-Cyrl-AZ", "az-Latn-AZ", "be-BY", "bg-BG", "bs-Cyrl-BA", "bs-Latn-BA", "cs-CZ", "el-GR", "en-ZA", "es-419", "et-EE", "fr-CH", "hr-BA", "hr-HR", "hu-HU", "id-ID", "it-CH", "ja-JP", "kk-KZ", "ko-KR", "lt-LT", "pt-BR", "ru-BY", "ru-KG", "ru-KZ", "ru-MD", "ru-RU", "ru-UA", "sk-SK", "sl-SI", "sq-AL", "sq-MK", "sq-XK", "sr-Cyrl-BA", "sr-Cyrl-ME", "sr-Cyrl-RS", "sr-Cyrl-XK", "sr-Latn-BA", "sr-Latn-ME", "sr-Latn-RS", "sr-Latn-XK", "th-TH", "tr-CY", "vi-VN", "uk-UA", "zh-CN", "zh-SG", "zh-TW", "he-IL" };
    }

    /// <summary>
    /// Manage json exception display.
    /// </summary>
    public class JsonException
    {

        // Variables membres
        public string message { get; set; }
        public string exceptionMessage { get; set; }
        public string exceptionType { get; set; }
        public string stackTrace { get; set; }
    }
}
