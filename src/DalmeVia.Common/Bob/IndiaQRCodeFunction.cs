/*
 * Turns a barcode read as an India e-invoice QR code into named sub-results. OnCheckContent
 * accepts two forms: plain JSON containing an "Irn" key, or a dot-delimited signed token. For a
 * token it checks the RSA SHA-256 signature against a certificate found by its x5t thumbprint in
 * the local machine store, decodes the middle segment, and appends a check mark if the signature
 * verified. WorkDocument takes the string from the base barcode function. ExtractQRData then
 * splits it into field/value pairs plus a SignatureVerified entry, which is "true" only when the
 * text ends with that mark.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography;
using DrabeTix.Data.Xml;
using DrabeTix.Diagnostics.Tracing;
using ProjectBaseIEE;
using DalmeVia.Common;
using DrabeTix.USE;



namespace Bob
{
    [Serializable()]
    public class IndiaQRCodeFunction : BarcodeFunction
    {
        private static ITrace trace = TraceManager.GetTracer(typeof(IndiaQRCodeFunction));

        public IndiaQRCodeFunction() { }
        public IndiaQRCodeFunction(string name, BarcodeParams parameters) : base(name, parameters) { }
        public IndiaQRCodeFunction(NormFieldManager nfm, DataSourceField dataSourceField,
            AutomationProperties ap, CommonProperties cp,
            PresentationProperties pp) : base(nfm, dataSourceField, ap, cp, pp) { }

        protected override void DefineTypes()
        {
            Parameters = typeof(IndiaQRCodeParams);
            ResultType = typeof(BobIndiaQRCodeResult);
        }

        protected override void DefineUI()
        {
            base.PresentationProperties.ControlType = ControlType.IndiaQRCode;
            this.DisplayName = "IndiaQRCode";
        }

        /// <summary>
        /// Go through the document and retrieve the India QR-Code.
        /// If the index or off-set-information is not provided, start from the first page.
        ///</summary>
        ///<param name="applicationData">The application configuration.</param>
        ///<param name="usedPages">Acts as flag for all the pages</param>
        ///<param name="cultures">culture information</param>
        ///<param name="parentname">name of the parent container</param>
        public override BobResult WorkDocument(ApplicationData applicationData, ProjectBaseIEE.UsedPages usedPages, string[] cultures, string parentname)
        {
            // The base barcode read is cast to a string result, and carriage returns are removed
            // so they cannot end up inside field values.
            BobStringResult returnValue = (BobStringResult)base.WorkDocument(applicationData, usedPages, cultures, parentname);
            List<BobStringResult> subResults = new List<BobStringResult>();
            string indiaQRCode = returnValue.Value.Replace("\r", "");
            trace.WriteInfo("QR Code info: " + indiaQRCode);
            // An empty read skips parsing, so the result has the raw value and no sub-results, not
            // even SignatureVerified.
            if (indiaQRCode != "")
            {
                    subResults = ExtractQRData(indiaQRCode, subResults);
            }
            // The raw base result is kept alongside the parsed sub-results.
            return new BobIndiaQRCodeResult(Name, returnValue, subResults.ToArray()); 
        }

        /// <summary>
        /// add padding if base64Url got lost padding char
        /// </summary>
        private static string Repad(string base64String)
        {
            var outputStr64 = base64String;

            // Pads to a multiple of four. A 10-character input gives 10 % 4 = 2, so two '=' are
            // added for 12 characters; a length already divisible by four is returned unchanged.
            var paddingCount = base64String.Length % 4;
            if (paddingCount > 0)
            {
                outputStr64 += new string('=', 4 - paddingCount);
            }

            return outputStr64;
        }

        /// <summary>
        /// Interpret the data of the barcode as India QR-code.
        ///</summary>
        ///<param name="indiaQRCode">The string from the barcode.</param>
        ///<param name="subResults">Contains all found subfields with its values</param>
        private static List<BobStringResult> ExtractQRData(string indiaQRCode, List<BobStringResult> subResults)
        {
            trace.WriteFinest("Valid India QR Code data found! Now extracting..");
            string content = string.Empty;
            // In the wrapped form, GetBetween takes the text between the opening data marker and
            // the closing NIC issuer suffix, e.g. {"data":"{"a":"1"}","iss":"NIC"} yields "a":"1".
            // If the suffix is absent GetBetween returns an empty string, and the loop then adds
            // no fields.
            if (indiaQRCode.StartsWith("{\"data\":\"{"))
            {
                //split '{"data":"{}","iss":"NIC"}' into single fields
                content = GetBetween(indiaQRCode, "{\"data\":\"{", "}\",\"iss\":\"NIC\"}");
            }
            else
            {
                // In the plain JSON form, all braces are dropped, leaving comma-separated
                // "key":value pairs.
                content = indiaQRCode.Replace("{", "");
                content = content.Replace("}", "");
            }
            trace.WriteFinest("QR Code content: " + content);
            String[] qrcodeData = Regex.Split(content, ",");  //split content
            trace.WriteFinest("No of data found in QR Code: " + qrcodeData.Length);
            for (int i = 0; i < qrcodeData.Length; i++)
            {
                // Splitting on a quote followed by a colon separates key from value: "Irn":"abc"
                // gives "Irn and "abc", and "TotInvVal":1500 gives "TotInvVal and 1500. Any part
                // that does not produce exactly two pieces is skipped with a warning.
                string[] fieldVSvalue = Regex.Split(qrcodeData[i], "\":");
                if (fieldVSvalue.Length != 2)
                {
                    trace.WriteWarning("Part of India QR code could not be interpreted");
                    continue;
                }
               
                // Quotes are stripped from both sides. The Irn key is renamed to the result's IRN
                // subfield name; other keys keep their own name.
                string fieldName = fieldVSvalue[0].Replace("\"", "");
                if(fieldName == "Irn")
                {
                    fieldName = BobIndiaQRCodeResult.sIndiaQRIrnNumber;
                }
                BobStringResult subRes = new BobStringResult(fieldName, fieldVSvalue[1].Replace("\"", ""));
                subResults.Add(subRes);
            }
            //set info about if signature could be verified
            BobStringResult bsrVerifier = new BobStringResult("SignatureVerified", "false");
            // OnCheckContent appends this mark only after a verified signature and strips it in
            // every other returned case. The flag entry is always added after all data fields.
            if (indiaQRCode.EndsWith("✓"))
            {
                bsrVerifier.Value = "true";
            }
            subResults.Add(bsrVerifier);


            return subResults;
        }

        private static string GetBetween(string strSource, string strStart, string strEnd)
        {
            // Returns an empty string unless both markers occur. The end marker is searched only
            // after the start marker, so text inside the start marker is never taken as the end.
            if (strSource.Contains(strStart) && strSource.Contains(strEnd))
            {
                int Start, End;
                Start = strSource.IndexOf(strStart, 0) + strStart.Length;
                End = strSource.IndexOf(strEnd, Start);
                return strSource.Substring(Start, End - Start);
            }
            else
            {
                return "";
            }
        }

        public override string[] Subfields
        {
            get
            {
                // Subfield names come from the components of a freshly constructed, empty
                // BobIndiaQRCodeResult.
                return new BobIndiaQRCodeResult().Components.Select(x => x.Name).ToArray();
            }
        }

        public override BobResult ReadCloudResult(SerializationResult result)
        {
            return new BobIndiaQRCodeResult((IndiaQRCodeSerializationResult)result);
        }

        /// <summary>
        /// Creates the base BobResult from the datapoolfield
        /// </summary>
        /// <param name="datapoolField">Datapool field of the current result</param>
        /// <returns>The created base BobResult</returns>
        public override BobResult ConvertToBobResult(IField datapoolField)
        {
            return new BobIndiaQRCodeResult(datapoolField);
        }
        
        protected override string OnCheckContent(string content)
        {

            // Plain JSON with an Irn key is passed on with any check mark removed, because no
            // signature was checked for it.
            if (content.StartsWith("{\"") && content.Contains("\"Irn\":\""))
            {
                
                return content.Replace("✓", "");
            }
            // A signed token has header, payload and signature separated by dots, so content with
            // fewer than three parts falls through to an empty string.
            string[] qrCodeReadingPartsSplitted = content.Split('.');
           
            trace.WriteFinest("No of separated parts within the QR code splitted by dot: " + qrCodeReadingPartsSplitted.Length);
            if (qrCodeReadingPartsSplitted.Length > 2)
            {
                try
                {
                    /**
                     * QR code content now looks like a signed token:
                     * base64 encoded header, data and signature, delimited by dots.
                     * 
                     * .. in general, we have to check if the data value within delimited content is base64 encoded.
                     */
                    bool isSignatureVerified = VerifyQrCodeSignature(content);

                    //try to decode first value after . delimiter
                    trace.WriteFinest("check for data of base64 encoded value and try to decode: " + qrCodeReadingPartsSplitted[1]);
                    // The second segment is the payload. It is base64url-decoded with every
                    // backslash stripped, and any check mark inside it is removed so that only the
                    // verification result can add one.
                    content = DecodeBase64(qrCodeReadingPartsSplitted[1], true).Replace("✓", "");
                    trace.WriteFinest("found base64 decoded data values: " + content);
                    // The decoded payload must itself look like JSON with an Irn key. Otherwise,
                    // or if decoding throws, the method falls through and returns an empty string.
                    if (content.StartsWith("{\"") && content.Contains("\"Irn\":\""))
                    {
                        if (isSignatureVerified)
                        {
                            content += "✓";
                        }
                        return content;
                    }

                }
                catch (Exception ex)
                {
                    trace.WriteWarning("IndiaQRCode: base64 decoding failed due to error: " + ex.Message);
                }
            }
            return string.Empty;
        }

        private string DecodeBase64(string base64encoded, bool replaceBackslashes)
        {

            // Repads the input and maps the URL alphabet ('-' to '+', '_' to '/') before standard
            // base64 decoding. Malformed input throws FormatException, which OnCheckContent
            // catches.
            byte[] base64EncodedBytes = System.Convert.FromBase64String(Repad(base64encoded).Replace('-', '+').Replace('_', '/'));
            if (replaceBackslashes)
            {
                return System.Text.Encoding.UTF8.GetString(base64EncodedBytes).Replace("\\", "");
            }
            else
            {
                return System.Text.Encoding.UTF8.GetString(base64EncodedBytes);
            }
        }

        public static X509Certificate2 FindThumbprintInStore(string thumbprint, StoreName name, StoreLocation location)
        {
            using (X509Store store = new X509Store(name, location))
            {
                store.Open(OpenFlags.ReadOnly);

                // With validOnly set to false, a certificate matches by thumbprint even if it has
                // expired or does not chain to a trusted root. The first match is returned, or
                // null when none is found.
                var results = store.Certificates
                                   .Find(X509FindType.FindByThumbprint, thumbprint, false);

                store.Close();

                return results.Count > 0 ? results[0] : null;
            }
        }

        private static byte[] FromBase64Url(string base64Url)
        {
            // Adds the missing '=' characters: length 11 gives 11 % 4 = 3, and "====".Substring(3)
            // appends one; length 10 appends two.
            var padded = base64Url.Length % 4 == 0 ? base64Url : base64Url + "====".Substring(base64Url.Length % 4);
            var base64 = padded.Replace("_", "/")
                                .Replace("-", "+");
            return Convert.FromBase64String(base64);
        }


        private static string Getx5t(string json)
        {
            var str = "\"x5t\"";
            // Takes the first quoted string after the "x5t" key in the header JSON, so
            // {"x5t":"abc"} yields abc.
            var start = json.IndexOf(str, 0) + str.Length;
            var x5tStart = json.IndexOf("\"", start) + 1;
            var x5tEnd = json.IndexOf("\"", x5tStart);
            var x5t = json.Substring(x5tStart, x5tEnd - x5tStart);
            return x5t;
        }

        private static bool VerifyQrCodeSignature(string jwt)
        { 
            try
            {
                    var jwtBase64Components = jwt.Split('.');
                    // The header segment is decoded, and its x5t value is base64url-decoded to raw
                    // bytes. Those bytes are written as hex without dashes (0xAB 0x01 becomes
                    // "AB01"), and that string is the thumbprint looked up in the local machine's
                    // personal store.
                    var certificate = FindThumbprintInStore(BitConverter.ToString(FromBase64Url(Getx5t(System.Text.Encoding.UTF8.GetString(FromBase64Url(jwtBase64Components[0]))))).Replace("-", ""), StoreName.My, StoreLocation.LocalMachine);
                    if (certificate != null)
                    {
                        // The cast requires the public key to be an RSACryptoServiceProvider; any
                        // other key type throws, is caught below, and gives false.
                        var rsaKey = (RSACryptoServiceProvider)certificate.PublicKey.Key;
                        var encoder = new System.Text.UTF8Encoding();
                        // The signed input is the header and payload segments exactly as they
                        // appear in the token, joined by a dot. It is hashed with SHA-256 and
                        // checked as an RSA PKCS#1 v1.5 signature against the decoded third
                        // segment.
                        var hash = SHA256.Create().ComputeHash(encoder.GetBytes(jwtBase64Components[0] + "." + jwtBase64Components[1]));
                        var rsaDeform = new RSAPKCS1SignatureDeformatter(rsaKey);
                        rsaDeform.SetHashAlgorithm("SHA256");
                        bool isVerified = rsaDeform.VerifySignature(hash, FromBase64Url(jwtBase64Components[2]));
                        trace.WriteFinest("India QRCode Signature validation is verified: " + isVerified);

                        if (isVerified)
                        {
                            return true;
                        }
                    }
                
            }
            catch (Exception ex)
            {
                trace.WriteWarning("Error verifying JWT token signature: " + ex.Message);
            }
            // A missing certificate, a failed verification or any exception all give false.
            return false;
        }
    }
}
