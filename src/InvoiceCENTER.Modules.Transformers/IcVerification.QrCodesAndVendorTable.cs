/*
 * Recognizes Indian, Swiss and Portuguese QR-code texts and adds the QR field plus values taken
 * from it as subfields of an Export field. For the Indian code, a JWT-shaped value is decoded, and
 * its signature is checked against a certificate found by thumbprint in the local machine store.
 * The file also fills an item-level SecurePOL line number, either from the whole page or from each
 * row's zone. It also builds the vendor table in three steps. PrepareVtab reads alternating
 * database and recognition rows into Vrow objects, FilterAndSortVtab narrows and orders them, and
 * CreateExportTab writes them back as row pairs annotated "database" and "recognition".
 */
using Table = DrabeTix.Data.Xml.Table;
using DrabeTix.Data.Xml;
using DrabeTix.Diagnostics.Tracing;
using DrabeTix.USE;
using InvoiceCENTER.Data;
using DalmeVia.Common;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Text.RegularExpressions;
using System.Collections;

namespace InvoiceCENTER.Modules.Transformers
{
    public partial class IcVerification : DrabeTix.Runtime.Processor.BaseTransformer, DrabeTix.Runtime.IConfigurable, IDisposable
    {
        // save qrcode as icField(s) of Export field
        private bool IndiaQRCodeFound(Field Export, Field indiaQRCode)
        {
            // A plain JSON value containing an Irn key is stored as it is, and its signature flag
            // is set to false because there is no signature part to check.
            if (indiaQRCode.Value.StartsWith("{\"") && indiaQRCode.Value.Contains("\"Irn\":\""))
            {
                fillIndiaQRCode(Export, indiaQRCode, indiaQRCode.Value, false);
                return true;
            }
            else
            {
                // Anything else is treated as a dot-separated token, and only values with at least
                // three parts (header, payload, signature) are tried.
                var splitQRCodes = indiaQRCode.Value.Split('.');
                if (splitQRCodes.Length > 2)
                {
                    try
                    {
                        // The signature check runs on the raw token before the payload is decoded,
                        // so the flag passed on reflects the undecoded value.
                        bool verified = VerifyQrCodeSignature(indiaQRCode.Value);

                        // Index 1 is the JWT payload. It is Base64url-encoded, so FromBase64Url
                        // restores the padding and the standard alphabet before decoding.
                        byte[] data1 = FromBase64Url(splitQRCodes[1]);
                        // Backslashes are stripped so that the escaped JSON inside the "data"
                        // string can be searched for the Irn key as plain text.
                        string decodedString = Encoding.UTF8.GetString(data1).Replace("\\", "");

                        if (decodedString.StartsWith("{\"data\":\"") && decodedString.Contains("\"Irn\":\""))
                        {
                            // Replacing the value here means the clone that fillIndiaQRCode adds
                            // to Export holds the decoded JSON, not the token.
                            indiaQRCode.Value = decodedString;
                            fillIndiaQRCode(Export, indiaQRCode, decodedString, verified);
                            return true;
                        }
                    }
                    catch (Exception ex)
                    {
                        // A bad Base64 payload or a short split is only logged, and the method
                        // then falls through to return false.
                        trace.WriteWarning("India QR-code: base64 decoding failed due to error: " + ex.Message);
                    }
                }
            }
            return false;
        }

        // x5t is a SHA-1 thumbprint of the cert base64-encoded
        private static string Getx5t(string json)
        {
            // Finds the "x5t" key and returns the text between the next pair of quotes, for
            // example {"x5t":"ABC"} gives ABC.
            string x5tTxt = "\"x5t\"";
            int start = json.IndexOf(x5tTxt, 0) + x5tTxt.Length;
            int startValue = json.IndexOf("\"", start) + 1;
            int endValue = json.IndexOf("\"", startValue);
            return json.Substring(startValue, endValue - startValue);
        }

        // find the matching cert in the specified store
        public static X509Certificate2 FindThumbprintInStore(string thumbprint, StoreName name, StoreLocation location)
        {
            // The using block disposes the store even if Find throws; validOnly is false, so
            // expired or untrusted certificates still match.
            using (X509Store instore = new X509Store(name, location))
            {
                instore.Open(OpenFlags.ReadOnly);
                var storecerts = instore.Certificates.Find(X509FindType.FindByThumbprint, thumbprint, false);
                instore.Close();
                return storecerts.Count > 0 ? storecerts[0] : null;
            }
        }

        /// <summary>
        /// Converts Base64url text to bytes by padding to a multiple of four and mapping '_' and
        /// '-' back to '/' and '+'.
        /// </summary>
        private static byte[] FromBase64Url(string base64Url)
        {
            // A remainder of 2 appends "==" and a remainder of 3 appends "=", so "YWI" becomes
            // "YWI=". A remainder of 1 appends "===", which Convert.FromBase64String rejects.
            string padded = base64Url.Length % 4 == 0
                ? base64Url : base64Url + "====".Substring(base64Url.Length % 4);
            string base64 = padded.Replace("_", "/").Replace("-", "+");
            return Convert.FromBase64String(base64);
        }

        // validate QR code signature
        private static bool VerifyQrCodeSignature(string jwt)
        {
            try
            {
                // Parts are header, payload and signature. A token with fewer parts throws on
                // indexing, and the catch then returns false.
                string[] parts = jwt.Split('.');

                string certHeaderJson = Encoding.UTF8.GetString(FromBase64Url(parts[0]));
                byte[] x5t = FromBase64Url(Getx5t(certHeaderJson));
                // The thumbprint bytes are written as uppercase hex with the dashes removed, for
                // example 0A-1B becomes 0A1B, which matches the form the certificate store
                // searches by.
                X509Certificate2 myCert = FindThumbprintInStore(BitConverter.ToString(x5t).Replace("-", ""), StoreName.My, StoreLocation.LocalMachine);

                if (myCert != null)
                {
                    // A public key that is not an RSACryptoServiceProvider makes this cast throw,
                    // which ends in the catch and a false result.
                    System.Security.Cryptography.RSACryptoServiceProvider key = (System.Security.Cryptography.RSACryptoServiceProvider)myCert.PublicKey.Key;
                    // The signed input is the Base64url header and payload text joined by a dot,
                    // hashed with SHA-256, not the decoded bytes.
                    byte[] hash = System.Security.Cryptography.SHA256.Create().ComputeHash(Encoding.UTF8.GetBytes(parts[0] + '.' + parts[1]));
                    System.Security.Cryptography.RSAPKCS1SignatureDeformatter keyFormatter = new System.Security.Cryptography.RSAPKCS1SignatureDeformatter(key);
                    keyFormatter.SetHashAlgorithm("SHA256");
                    bool verified = keyFormatter.VerifySignature(hash, FromBase64Url(parts[2]));
                    trace.WriteFinest("India QRCode Signature validation is verified: " + verified);

                    if (verified)
                    {
                        return true;
                    }
                }
            }
            catch (Exception ex)
            {
                trace.WriteWarning("Error verifying JWT token signature: " + ex.Message);
            }

            // A missing certificate, a failed check and any exception all give false.
            return false;
        }

        // save qrcode as icField(s) of Export field
        private bool SwissQRCodeFound(Field Export, Field swissQRCode)
        {
            // A value starting with "SPC" is always accepted, and the clone of the whole code is
            // added before any lines are split out.
            if (swissQRCode.Value.StartsWith("SPC"))
            {
                Export.Fields.Add((Field)swissQRCode.Clone());
                // Swiss bill: SwissCode version, Coding Table(Westeuropa), Account Number, Ultimate Debtor, Reference Type
                string[] qrCodeElems = Regex.Split(swissQRCode.Value, "\r\n");
                // Lines are split on CRLF only. Lines at indexes 3, 28 and 31 become the IBAN,
                // reference and bill-information fields, and a code with fewer lines just yields
                // fewer fields.
                for (int i = 0; i < qrCodeElems.Length; i++)
                {
                    if(i == 3)
                    {
                        // Each new field is a clone of the QR field, so it keeps its zone and
                        // sources and differs only in name and value.
                        Field swissQRCodeIBAN = (Field)swissQRCode.Clone();
                        swissQRCodeIBAN.Value = qrCodeElems[i];
                        swissQRCodeIBAN.Rename("SwissQRCodeIBAN");
                        Export.Fields.Add(swissQRCodeIBAN);
                    }
                    if (i == 28)
                    {
                        Field swissQRCodeReference = (Field)swissQRCode.Clone();
                        swissQRCodeReference.Value = qrCodeElems[i];
                        swissQRCodeReference.Rename("SwissQRCodeReference");
                        Export.Fields.Add(swissQRCodeReference);
                    }
                    if (i == 31)
                    {
                        Field swissQRCodeBillInformation = (Field)swissQRCode.Clone();
                        swissQRCodeBillInformation.Value = qrCodeElems[i];
                        swissQRCodeBillInformation.Rename("SwissQRCodeBillInformation");
                        Export.Fields.Add(swissQRCodeBillInformation);
                    }
                }
                return true;
            }
            return false;
        }

        // save qrcode as icField(s) of Export field
        private bool portugueseQRCodeFound(Field Export, Field portugueseQRCode)
        {
            // The code is accepted only when it starts with an "A:" element and contains an "H"
            // element.
            if (portugueseQRCode.Value.StartsWith("A:") && portugueseQRCode.Value.Contains("*H:"))
            {
                Export.Fields.Add((Field)portugueseQRCode.Clone());
                // find portugueseQRCode ATCUD value
                string[] portugueseQRCodeElems = Regex.Split(portugueseQRCode.Value, @"\*");
                foreach (var qrCodeElem in portugueseQRCodeElems)
                {
                    string[] qrCodeKeyVal = Regex.Split(qrCodeElem, ":");
                    // Every element keyed H adds a field, so a value repeating H adds more than
                    // one ATCUD field.
                    if (qrCodeKeyVal[0] == "H")
                    {
                        Field portugueseQRCodeATCUP = (Field)portugueseQRCode.Clone();
                        portugueseQRCodeATCUP.Value = qrCodeKeyVal[1];
                        portugueseQRCodeATCUP.Rename("PortugueseQRCodeATCUD");
                        Export.Fields.Add(portugueseQRCodeATCUP);
                    }
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Adds up to three subfields to Export: the QR field, the Irn value when one is found, and
        /// the verification flag as the text of the bool.
        /// </summary>
        private static void fillIndiaQRCode(Field Export, Field indiaQRCode, string qrCodeValue, bool verified)
        {
            Export.Fields.Add((Field)indiaQRCode.Clone());
            // find indiaQRcode Irn value, see https://einvoice1.gst.gov.in/Others/eINV_DynamicQRCode
            string qrCodeIrnNumber = getBetween(qrCodeValue, "\"Irn\":\"", "\"");
            // If no Irn is found, getBetween returns an empty string and the Irn field is left
            // out, but the verification field is still added.
            if (qrCodeIrnNumber != "")
            {
                Field indiaQRCodeIrnNumber = (Field)indiaQRCode.Clone();
                indiaQRCodeIrnNumber.Value = qrCodeIrnNumber;
                indiaQRCodeIrnNumber.Rename("IndiaQRCodeIrnNumber");
                Export.Fields.Add(indiaQRCodeIrnNumber);
            }

            // generate '_verified' field
            Field indiaQRCodeVerification = (Field)indiaQRCode.Clone();
            indiaQRCodeVerification.Value = verified.ToString();
            indiaQRCodeVerification.Rename("IndiaQRCodeSignatureVerified");
            Export.Fields.Add(indiaQRCodeVerification);
        }

        /// <summary>
        /// Returns the text after the first strStart, up to the next strEnd that follows it. For
        /// example, {"Irn":"abc"} with the keys used above gives abc.
        /// </summary>
        private static string getBetween(string strSource, string strStart, string strEnd)
        {
            if (strSource.Contains(strStart) && strSource.Contains(strEnd))
            {
                int Start, End;
                Start = strSource.IndexOf(strStart, 0) + strStart.Length;
                End = strSource.IndexOf(strEnd, Start);
                return strSource.Substring(Start, End - Start);
            }
            // Returns an empty string when either marker is missing from the source.
            return "";
        }

        // OFW in CN: filter matched line items to show same VendorNumber and VATID(as deep subfield due to article change check)
        private static void FilterVendors4China1(string SnapMatch, string VATID_DSE_beforeReplace, Field root)
        {
            // Collects the matched line-item fields under the Invoice node and the VAT ID fields
            // named by the second argument, which are normalized in place by valueReplace.
            Field[] IvFlds = root.SelectNodes("//Invoice/" + SnapMatch).Cast<Field>().ToArray();
            var cnFlds = root.SelectNodes("//" + VATID_DSE_beforeReplace).Cast<Field>();
            foreach (var f in cnFlds)
            {
                valueReplace(f, chineseNumberReplaces);
            }
            // Count and First enumerate the query again, so the first VAT ID field supplies the
            // value that items are compared with.
            if (cnFlds.Count() > 0) // APPC try mode
            {
                string VATID_DSE = cnFlds.First().Value;
                foreach (var IvFld in IvFlds.Where(fld => VATID_DSE != "" && fld != null))
                {
                    FieldList L = new FieldList(IvFld);
                    // Alternative matches are the entries that have no subfield with "VATID" in
                    // its name whose non-empty value equals the document VAT ID.
                    var AlternativeMatches = new FieldList(IvFld).Cast<Field>().Where(f => !f.Fields.Cast<Field>().Any(cf => cf.Name.Contains("VATID") && cf.Value != "" && cf.Value == VATID_DSE)).ToArray();
                    // Entries are removed only when at least one entry matches the VAT ID. When
                    // none match, the list stays whole, so this filter never empties it.
                    if (AlternativeMatches.Count() < L.Count)
                    { // APPC check: do we use alternative VendorNumber?
                        foreach (Field f in AlternativeMatches)
                        {
                            L.Remove(f);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Resets every recognized cell of the given name in the InvoiceItems table. Value, zone
        /// and sources are cleared, and the state is set to Edited so that the change counts as a
        /// user edit.
        /// </summary>
        private void clearTabCell(Document tabDoc, string cellName)
        {
            if (tabDoc != null)
            {
                Table ivTab = (Table)tabDoc.Fields["InvoiceItems"];
                if (ivTab != null)
                {
                    foreach (TableRow row in ivTab.Rows)
                    {
                        foreach (Field fld in row.Fields)
                        {
                            if (fld.Name == cellName && fld.Value != "")
                            { // was recognized
                                fld.Value = "";
                                fld.Zone = new System.Drawing.Rectangle(); // empty
                                fld.Sources.Clear();
                                fld.State = DataState.Edited;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// determine the SecurePOL line number at line items and copy to headers
        /// </summary>
        /// <param name="myDoc">document</param>
        /// <returns>number of SecurePOL line numbers</returns>
        private int findHeaderPOLineNumber(Document myDoc, DataPool dPool)
        {
            // Counts how many rows received the header value, so the result is either 0 or the
            // number of item rows.
            int tabcCntHdr = 0;

            // determine ocrPage and bitmap of first line item
            DrabeTixOcrPage ocrPage = null;
            string bmpFileName = "";
            qualifyOcrPage(myDoc, ref bmpFileName, ref ocrPage);
            // Without an OCR page for the document nothing can be searched, and 0 is returned.
            if (ocrPage == null)
            {
                return 0;
            }
            // The pattern is the trimmed SecKeyText, optional spaces and 1 to 7 digits. With
            // SecKeyText "POL" it matches "POL 123" and "pol123".
            SearchField fs = new RegExpSearch("SecurePOLHeader",
                                 new Rectangle(0, 0, 5000, 5000), /* whole page since it is rather a header field than a position markerz */
                                 this.invoiceParameter.SecKeyText.Trim() + "([ ]+)?" + "[0-9]{1,7}", RegexOptions.IgnoreCase);
            List<SearchResult> sres = fs.search(ocrPage);
            if (sres.Count > 0 && sres[0].Value != "")
            { // get the first match only
                Table ivTabHdr = (Table)myDoc.Fields["InvoiceItems"];
                if (ivTabHdr != null)
                {
                    // The single header match is copied into every item row, so all rows get the
                    // same line number and zone.
                    foreach (TableRow row in ivTabHdr.Rows)
                    {
                        Field tabcFld = (Field)row.Fields["ItemSecurePOLineNumber"];
                        if (tabcFld == null)
                        {
                            // A missing cell is created empty, with the document's first source
                            // cloned so that it has a source like the recognized cells.
                            tabcFld = new Field(dPool, "ItemSecurePOLineNumber");
                            tabcFld.Value = "";
                            tabcFld.Zone = new System.Drawing.Rectangle();
                            tabcFld.State = DataState.Edited;
                            tabcFld.Sources.Add((Source)myDoc.Sources[0].Clone());
                            row.Fields.Add(tabcFld);
                        }
                        // Removing the key text and spaces leaves only the digits, for example
                        // "POL 123" becomes "123".
                        tabcFld.Value = Regex.Replace(sres[0].Value, this.invoiceParameter.SecKeyText.Trim() + "([ ]+)?", "", RegexOptions.IgnoreCase);
                        tabcFld.Zone = sres[0].Zone;
                        tabcFld.State = DataState.Edited;
                        tabcCntHdr++;
                    }
                }
            }
            return tabcCntHdr;
        }

        /// <summary>
        /// determine the SecurePOL line number at line items and fill a new field for it
        /// </summary>
        /// <param name="tabDoc">document</param>
        /// <returns>number of SecurePOL line numbers</returns>
        private int findSecurePOLineNumber(Document tabDoc, DataPool dPool)
        {
            int tabcCnt = 0;

            if (tabDoc != null)
            {
                Table tab = (Table)tabDoc.Fields["InvoiceItems"];
                if (tab != null)
                {
                    foreach (TableRow row in tab.Rows)
                    {
                        // Each row resolves its own OCR page, and rows without a page or without
                        // an ItemText cell are skipped.
                        DrabeTixOcrPage ocrPage = null;
                        string bmpFileName = "";
                        qualifyOcrPage(row, ref bmpFileName, ref ocrPage);
                        if (ocrPage != null)
                        {
                            Field ivTabcFld = (Field)row.Fields["ItemText"];
                            if (ivTabcFld != null)
                            {
                                // The search is limited to the row's zone, so each item gets only
                                // a number printed inside its own row.
                                SearchField fs = new RegExpSearch("SecurePOL", row.Zone,
                                                                  this.invoiceParameter.SecKeyText.Trim() + "([ ]+)?" + "[0-9]{1,7}", RegexOptions.IgnoreCase);
                                List<SearchResult> sres = fs.search(ocrPage);
                                if (sres.Count > 0 && sres[0].Value != "")
                                { // get the first match only
                                    Field tabcFld = (Field)row.Fields["ItemSecurePOLineNumber"];
                                    if (tabcFld == null)
                                    {
                                        // A new cell is cloned from ItemText so that it inherits
                                        // its sources, then it is emptied and renamed.
                                        tabcFld = (Field)ivTabcFld.Clone();
                                        tabcFld.Value = "";
                                        tabcFld.Zone = new System.Drawing.Rectangle();
                                        tabcFld.State = DataState.Edited;
                                        tabcFld.Rename("ItemSecurePOLineNumber");
                                        row.Fields.Add(tabcFld);
                                    }
                                    tabcFld.Value = Regex.Replace(sres[0].Value, this.invoiceParameter.SecKeyText.Trim() + "([ ]+)?", "", RegexOptions.IgnoreCase);
                                    tabcFld.Zone = sres[0].Zone;
                                    tabcFld.State = DataState.Edited;
                                    // Only rows that matched are counted, so the result can be
                                    // lower than the number of rows.
                                    tabcCnt++;
                                }
                            }
                        }
                    }
                }
            }
            return tabcCnt;
        }

        /// <summary>
        /// Adds one Vrow in which every column has an empty database value and an empty recognition
        /// field.
        /// </summary>
        private static void PrepareEmptyVtab(DataPool pool, IEnumerable<string> Vcols, List<Vrow> Vtab3)
        {
            Dictionary<string, string> DBvals = Vcols.ToDictionary(uk => uk, uv => "");
            Dictionary<string, Field> RevertFlds = Vcols.ToDictionary(uk => uk, uv => new Field(pool, uv, ""));
            Vrow r = Vrow.Create(Vcols, DBvals, RevertFlds, true);
            if (r != null)
            {
                Vtab3.Add(r);
            }
        }

        /// <summary>
        /// Each Vrow becomes two consecutive rows, database first and recognition second, which is
        /// the layout PrepareVtab reads back in pairs.
        /// </summary>
        private static Table CreateExportTab(DataPool pool, List<Vrow> Vtab3)
        {
            Table ExportTab = new Table(pool, "InvoiceVendor_2");
            foreach (var r in Vtab3)
            {
                TableRow trDB = new TableRow(pool, "row");
                TableRow trRec = new TableRow(pool, "row");
                foreach (var h in r.DBvalues.Keys)
                {
                    Field fld = new Field(pool, h, r.DBvalues[h]);
                    // Recognition data is copied onto the database cell only when the recognized
                    // field has a zone. In that case the zone, cloned sources and the recognized
                    // value are stored as a "foundValue" attribute.
                    if (r.RevertFlds != null && r.RevertFlds.Keys.Contains(h) && r.RevertFlds[h].Zone != Rectangle.Empty)
                    {
                        fld.Zone = r.RevertFlds[h].Zone;
                        foreach (Source recSrc in r.RevertFlds[h].Sources)
                        {
                            fld.Sources.Add((Source)recSrc.Clone());
                        }
                        fld.SetAttribute("foundValue", r.RevertFlds[h].Value);
                    }
                    trDB.Fields.Add(fld);

                    if (r.RevertFlds != null && r.RevertFlds.Keys.Contains(h))
                    { // for VendorID
                        // The recognized Field instance itself is added to the recognition row.
                        trRec.Fields.Add(r.RevertFlds[h]);
                    }
                    else
                    { // For BankIBAN: empty fields have to be added; otherwise, it will negatively influence the field order in the final xml
                        trRec.Fields.Add(new Field(pool, h, ""));
                    }
                }
                trDB.Annotations.Add(new Annotation(pool, "database"));
                ExportTab.Rows.Add(trDB);

                trRec.Annotations.Add(new Annotation(pool, "recognition"));
                ExportTab.Rows.Add(trRec);
            }
            return ExportTab;
        }

        private List<Vrow> FilterAndSortVtab(string CompanyCode, string System, List<Vrow> Vtab, IEnumerable<string> VisibleVcols, string VendorNumber)
        {
            // When IgnoreCCAtVendor is set, Vtab2 is the same list as Vtab. Otherwise it is a new
            // list holding only rows of the given company code and system.
            List<Vrow> Vtab2 = Vtab;
            if (!invoiceParameter.IgnoreCCAtVendor)
            {
                Vtab2 = Vtab.Where(r => r.DBvalues["COMPANYCODE"] == CompanyCode && r.DBvalues["SYSTEM"] == System).ToList();
            }

            // The database lookup runs only when no kept row has the vendor number and the
            // WorkWithoutDB slot is false, and it gets Vtab2 as its list.
            if (Vtab2.All(r => r.DBvalues["VENDORID"] != VendorNumber) && !(bool)IcWorkbench.GetSlot("WorkWithoutDB").Contents)
            { // check entry in DB
                LookUpEntryInDB(CompanyCode, System, VisibleVcols, VendorNumber, Vtab2);
            }

            // Vendor IDs keep their first-seen order, with the requested vendor moved to the
            // front. For example, IDs A, B, A, C with vendor C give C, A, B.
            List<string> VIDsequence = Vtab2.Select(r => r.DBvalues["VENDORID"]).Distinct().ToList();
            if (VIDsequence.Contains(VendorNumber))
            { // the most matched VIDs to the first
                VIDsequence.Remove(VendorNumber);
                VIDsequence.Insert(0, VendorNumber);
            }

            List<Vrow> Vtab3 = new List<Vrow>();

            if (VendorShowDuplicate)
            {
                // With duplicates shown, one row is kept for each distinct VisibilitySignature,
                // and rows are ordered by the position of their vendor ID in that sequence.
                Vtab3 = Vtab2.GroupBy(r => r.VisibilitySignature).Select(g => g).Select(n => n.First()).OrderBy(r => VIDsequence.IndexOf(r.DBvalues["VENDORID"])).ToList();
            }
            else
            {
                // Otherwise, exactly one row is kept per vendor ID, the first one found. In the
                // example above that gives three rows in the order C, A, B.
                Vtab3 = VIDsequence.Select(s => Vtab2.Where(r => r.DBvalues["VENDORID"] == s).First()).ToList();
            }
            return Vtab3;
        }

        private static void PrepareVtab(Field DSdoc, List<Vrow> Vtab, IEnumerable<string> VisibleVcols)
        {
            // InvoiceVendor rows come in pairs: row i holds the database values and row i+1 holds
            // the recognized fields for the same vendor.
            for (int i = 0; i < ((Table)DSdoc.Fields["InvoiceVendor"]).Rows.Count; i += 2)
            {
                Dictionary<string, string> DBvals = ((Table)DSdoc.Fields["InvoiceVendor"]).Rows[i].Fields.Cast<Field>().ToDictionary(uk => uk.Name, uv => uv.Value);
                Dictionary<string, Field> RevertFlds = ((Table)DSdoc.Fields["InvoiceVendor"]).Rows[i + 1].Fields.Cast<Field>().ToDictionary(uk => uk.Name, uv => uv);

                // originally recognized values (foundValue attribute), currently revert to them for read-only mode (no enrichment)
                Dictionary<string, string> recVals = ((Table)DSdoc.Fields["InvoiceVendor"]).Rows[i].Fields.Cast<Field>().ToDictionary(uk => uk.Name, uv => uv.Value);

                // Vrow.Create can return null, and such pairs are left out of Vtab.
                Vrow r = Vrow.Create(VisibleVcols, DBvals, RevertFlds, false);
                if (r != null)
                {
                    Vtab.Add(r);
                }
            }
        }
    }
}
