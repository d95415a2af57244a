/*
 * Prepares extracted invoice fields for export. It copies address tables into prefixed export
 * fields with a derived country, filters and annotates line item tables, and strips minus signs
 * from amounts into annotations. For Chinese invoices, interpretChineseFields drives a fixed
 * sequence. It prefers values split from an InvoiceQRCode node through replaceQRCodeData and falls
 * back to OCR values cleaned with valueReplace. It derives a category from the invoice code with
 * getCategory and re-reads the invoice date from the OCR result file beside the source image. A
 * Brazilian path moves nota fiscal fields into the export amount, currency and number fields
 * through clearField, and many helpers replace a field by removing it and adding a renamed clone.
 */
using Table = DrabeTix.Data.Xml.Table;
using InvoiceCENTER.Data;
using InvoiceCENTER.Data.IntelligentLineItemMatcher;
using DrabeTix.Data.Xml;
using DrabeTix.Runtime;
using DrabeTix.Runtime.Processor;
using DrabeTix.Diagnostics.Tracing;
using DrabeTix.USE;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml;
using DalmeVia.Common;

namespace InvoiceCENTER.Modules.Transformers
{
    public partial class IcVerification : BaseTransformer, IConfigurable, IDisposable
    {
        /// <summary>
        /// Copies the first row of the address table named AdrName into export fields whose names
        /// are AdrName followed by the column name, so an AdrName of "Ship" gives "ShipCountry",
        /// "ShipCity" and so on. Nothing is written unless the table's State is Verified, and row 0
        /// must then exist.
        /// </summary>
        void genAdr(DataPool pool, Field DSdoc, Field Export, String AdrName)
        {
            IcTable table = new IcTable(DSdoc, AdrName);

            if (table.State == DataState.Verified)
            {
                // A country is derived only when some column other than Country holds text; a
                // table that is empty apart from Country takes the configured default instead.
                if (((Table)(Field)table).Rows[0].Fields.Cast<Field>().Any(
                  f => f.Name != "Country" && f.Value != ""))
                {
                    // A ZIP with any letter counts as Canadian, for example "K1A 0B1" gives "CA",
                    // while a digits-only ZIP such as "90210" keeps "US".
                    string Country = "US";
                    if (Regex.IsMatch(table[0, "ZIP"].String, ".*[a-zA-Z].*"))
                    {
                        Country = "CA";
                    }
                    Export.Fields[AdrName + "Country"] =
                        new Field(pool, AdrName + "Country", Country);
                }
                else
                {
                    // Reads the default value of the matching output field of the first output
                    // channel; First throws if no output field has the name AdrName plus
                    // "Country".
                    string countryDefVal
                        = RDA_project.OutputChannels[0].OutputFields
                            .Where(f => f.Name == AdrName + "Country").First()
                            .CommonProperties.DefaultValue;
                    Export.Fields[AdrName + "Country"] = new Field(pool, AdrName + "Country", countryDefVal);
                }

                // Each address column of row 0 is passed to saveData together with the prefixed
                // export name.
                table[0, "City"]        .saveData(Export, AdrName + "City");
                table[0, "HouseNumber"] .saveData(Export, AdrName + "HouseNumber");
                table[0, "Region"]      .saveData(Export, AdrName + "Region");
                table[0, "Street"]      .saveData(Export, AdrName + "Street");
                table[0, "ZIP"]         .saveData(Export, AdrName + "ZIP");
            }
        }

        /// <summary>
        /// adds Annotation to all rows of the InvoiceItems table
        /// who's field ItemType has the value of the Annotation
        /// </summary>
        /// <param name="InvoiceItems"></param>
        static void itemType2Annotation(Table InvoiceItems)
        {
            // A missing table is not an error, so callers can pass the result of a field lookup
            // directly.
            if (InvoiceItems == null)
            {
                return;
            }
            for (int i = 0; i < InvoiceItems.Rows.Count; i++)
            {
                TableRow row = (TableRow)InvoiceItems.Rows[i];
                string itemType = ((Field)row.Columns["ItemType"]).Value;
                // Every row gets an annotation named "ItemType" that holds the row's own ItemType
                // value, including an empty one.
                row.Annotations.Add(new Annotation(row.OwnerDataPool, "ItemType", itemType));
            }
        }

        /// <summary>
        /// Removes every row of the table whose ItemState is exactly "uncertain".
        /// </summary>
        static void cleanUncertainItems(Table InvoiceItems)
        {
            if (InvoiceItems == null)
            {
                return;
            }
            for (int i = 0; i < InvoiceItems.Rows.Count; i++)
            {
                if (((Field)((TableRow)InvoiceItems.Rows[i]).Columns["ItemState"]).Value == "uncertain")
                {
                    // The post-decrement makes the next pass test the row that slid into index i
                    // after the removal, so two uncertain rows in a row are both removed.
                    InvoiceItems.Rows.RemoveAt(i--);
                }
            }
        }

        /// <summary>
        /// Filters line items by type and state. For a credit note, a row is kept only when its
        /// type is "simple" or "discount", it is not uncertain, and the type does not occur in
        /// "net,vat,total". For any other document, only "simple" rows that are not uncertain and
        /// pass the same "net,vat,total" test are kept.
        /// </summary>
        static void cleanInvoiceItems(Table InvoiceItems, bool isCreditNote)
        {
            if (InvoiceItems == null)
            {
                return;
            }
            for (int i = 0; i < InvoiceItems.Rows.Count; i++)
            {
                TableRow row = (TableRow)InvoiceItems.Rows[i];
                string itemType = ((Field)row.Columns["ItemType"]).Value;

                if (isCreditNote)
                {
                    // remove erroneous positive item entries
                    if (itemType.Length > 0 && "net,vat,total".IndexOf(itemType) >= 0
                    || ((Field)row.Columns["ItemType"]).Value != "simple" // parsed simple line item
                    && ((Field)row.Columns["ItemType"]).Value != "discount"
                    || ((Field)row.Columns["ItemState"]).Value == "uncertain")
                    {
                        // The index is stepped back so that the row shifted into position i is
                        // examined next.
                        InvoiceItems.Rows.RemoveAt(i--);
                    }
                }
                else // its no credit note
                {
                    // remove erroneous negative item entries
                    if (itemType.Length > 0 && "net,vat,total".IndexOf(itemType) >= 0
                    || ((Field)row.Columns["ItemType"]).Value != "simple" // parsed simple line item
                    || ((Field)row.Columns["ItemState"]).Value == "uncertain")
                    {
                        InvoiceItems.Rows.RemoveAt(i--);
                    }
                }
            }
        }

        /// <summary>
        /// Moves the sign of an amount into an annotation. A value of "-12.50" gets a "Sign"
        /// annotation of "-" and becomes "12.50", a value without a minus gets "+", and every minus
        /// in the value is removed, not just a leading one.
        /// </summary>
        static void signField(DataPool pool, Field fld)
        {
            if (fld.Value.Contains("-"))
            {
                fld.Annotations.Add(new Annotation(pool, "Sign", "-"));
            }
            else
            {
                fld.Annotations.Add(new Annotation(pool, "Sign", "+"));
            }
            fld.Value = fld.Value.Replace("-", "");
        }

        /// <summary>
        /// Writes the text at the finer trace level, and only when the condition is true.
        /// </summary>
        static void condWriteInfo(bool condition, string text)
        {
            if (condition)
            {
                trace.WriteFiner(text);
            }
        }


        /// <summary>
        /// Returns an invoice category from a code taken from the QR data if possible, otherwise
        /// from the OCR InvoiceCode field. A 10-character code is classified by its eighth
        /// character, a 12-character code is non-VAT, and any other length or an unmatched eighth
        /// character leaves cat_other.
        /// </summary>
        static string getCategory(Field checkDoc)
        {
            string category = DalmeVia.Common.RDA_Names.cat_other;
            string invoiceCode = "";

            // first try QR-Code
            Field fld = (Field)checkDoc.OwnerDataPool.RootNode.SelectSingleNode("//InvoiceQRCode");
            if (fld != null && fld.Value != string.Empty)
            {
                string[] dataStrings = fld.Value.Split(',');
                // The QR payload must have at least six comma-separated parts, and its third part
                // is used only if it is all digits. An empty third part also passes this check but
                // leaves invoiceCode empty, so the OCR fallback still runs.
                if (dataStrings.Length >= 6
                    && dataStrings[2].All(char.IsDigit))
                {
                    invoiceCode = dataStrings[2];
                }
            }
            // otherwise use the found string of the OCR if existing
            if (invoiceCode == string.Empty)
            {
                IField invoiceCode_fld = checkDoc.Fields["InvoiceCode"];
                if (invoiceCode_fld != null && !string.IsNullOrEmpty(invoiceCode_fld.Value))
                {
                    // This normalises the InvoiceCode field in the document itself, not a copy, so
                    // later steps see the cleaned and padded value.
                    valueReplace(invoiceCode_fld, chineseNumberReplaces);
                    invoiceCode_fld.Value = invoiceCode_fld.Value.Replace("~", "_");
                    // Short codes are left-padded with '_' to ten characters; "12345671" becomes
                    // "__12345671", whose eighth character '6' selects cat_vatCommon. Padded codes
                    // contain '_', which later makes interpretChineseFields discard the
                    // InvoiceCode unless the QR data replaces it.
                    while (invoiceCode_fld.Value.Length < 10)
                    {
                        invoiceCode_fld.Value = "_" + invoiceCode_fld.Value;
                    }
                    invoiceCode = invoiceCode_fld.Value;
                }
            }
            // evaluate invoice code
            if (invoiceCode != string.Empty)
            {
                if (invoiceCode.Length == 10)
                {
                    if (invoiceCode[7] == '1' || invoiceCode[7] == '2'
                      || invoiceCode[7] == '3' || invoiceCode[7] == '4')
                    {
                        category = RDA_Names.cat_vatSpecial;
                    }
                    else if (invoiceCode[7] == '6')
                    {
                        category = RDA_Names.cat_vatCommon;
                    }
                    else if (invoiceCode[7] == '7')
                    {
                        category = RDA_Names.cat_transport;
                    }
                }
                else if (invoiceCode.Length == 12)
                {
                    category = RDA_Names.cat_nonVat;
                }
            }
            return category;
        }

        /// <summary>
        /// Checks if provided date is in allowed limits
        /// </summary>
        /// <param name="yearInt"></param>
        /// <param name="monthInt"></param>
        /// <param name="dayInt"></param>
        /// <returns></returns>
        bool checkDateLimits(int yearInt, int monthInt, int dayInt)
        {
            // Tests a date against the configured upper and lower bounds, each either a fixed date
            // or a day offset from today's date at midnight. With UpperRelative set and
            // DaysUpperLimit 30, the upper bound is today plus 30 days. Both comparisons are
            // strict, so a date equal to a bound passes.
            DateTime now = DateTime.Now;
            DateTime today = new DateTime(now.Year, now.Month, now.Day);
            DateTime upperLimit = invoiceDatePractice.UpperRelative
                ? today + new TimeSpan(invoiceDatePractice.DaysUpperLimit, 0, 0, 0)
                : invoiceDatePractice.DateUpperLimit;
            DateTime lowerLimit = invoiceDatePractice.LowerRelative
                ? today + new TimeSpan(invoiceDatePractice.DaysLowerLimit, 0, 0, 0)
                : invoiceDatePractice.DateLowerLimit;
            // The DateTime constructor throws for impossible values such as month 13, so callers
            // must handle that exception.
            DateTime testDate = new DateTime(yearInt, monthInt, dayInt);

            if (testDate > upperLimit)
            {
                trace.WriteFinest(string.Format("fulfillsDateLimits: date '{0}' is newer than upperLimit '{1}", testDate, upperLimit));
                return false;
            }
            if (testDate < lowerLimit)
            {
                trace.WriteFinest(string.Format("fulfillsDateLimits: date '{0}' is older than lowerLimit '{1}", testDate, lowerLimit));
                return false;
            }
            return true;
        }

        /// <summary>
        /// Expects a value of the form year.month.day, for example "2019.3.7", and rewrites an
        /// accepted one as day.month.year with zero padding, giving "07.03.2019". A value outside
        /// the date limits, with too few parts, with non-numeric parts or with an impossible date
        /// is blanked and its state set to Empty.
        /// </summary>
        void checkAndFormatChineseDateField(Field fld)
        {
            if (fld == null)
            {
                return;
            }
            try
            {
                string[] dateParts = fld.Value.Split('.');
                int yearInt = int.Parse(dateParts[0]);
                int monthInt = int.Parse(dateParts[1]);
                int dayInt = int.Parse(dateParts[2]);

                if (checkDateLimits(yearInt, monthInt, dayInt))
                {
                    fld.Value = dayInt.ToString("00", System.Globalization.CultureInfo.InvariantCulture) + "."
                              + monthInt.ToString("00", System.Globalization.CultureInfo.InvariantCulture) + "."
                              + yearInt.ToString("0000", System.Globalization.CultureInfo.InvariantCulture);
                    fld.State = DataState.Verified;
                }
                else
                {
                    fld.Value = "";
                    fld.State = DataState.Empty;
                }
            }
            catch
            {
                fld.Value = "";
                fld.State = DataState.Empty;
            }
        }

        /// <summary>
        /// reads the date from the OCR data
        /// </summary>
        /// <param name="VOTdoc"></param>
        /// <param name="fulltextExtension"></param>
        void chineseInvoiceDate(Document VOTdoc, string fulltextExtension)
        {
            // check the value of the current InvoiceDate
            Field currInvoiceDateFld = (Field)VOTdoc.Fields["InvoiceDate"];
            // The current date is normalised first, so a date out of range is already blank if the
            // OCR search below finds nothing better.
            checkAndFormatChineseDateField(currInvoiceDateFld);

            // no sources are provided, so we have nothing to search for
            if (VOTdoc.Sources.Count == 0)
            {
                return;
            }
            // other sources as imagesources are not supported
            ImageSource imgSrc = VOTdoc.Sources[0] as ImageSource;
            if (imgSrc == null)
            {
                return;
            }

            // get ocr result path from images source url
            string ocrResFilePath = Path.ChangeExtension(imgSrc.Url, fulltextExtension);

            XmlDocument ocrDoc = new XmlDocument();
            ocrDoc.Load(ocrResFilePath);
            DrabeTixOcrPage ocrPage = new DrabeTixOcrPage(ocrDoc, Rectangle.Empty, false, true);

            //Rectangle befindet sich im rechten oberen Eck des Dokuments (Verfahrens-Nachweis), rechts von den Fapiao-Nr. und Fapiao-Code
            Rectangle searchRect = new Rectangle(1536, 147, 1042, 249);
            // Matches four digits, the year marker, two digits, the month marker, two digits and
            // an optional day marker, with single optional spaces between the parts.
            RegExpSearch regExpSearch = new RegExpSearch("InvoiceDate", searchRect, @"(\d{4} ?年 ?\d{2} ?月 ?\d{2} ?日?)");
            List<SearchResult> resultList = regExpSearch.search(ocrPage);
            // The date is read from the Value of the returned field; an empty Value means no
            // usable match.
            Field foundDateFld = SearchResultList2Field(resultList, ocrPage, VOTdoc.OwnerDataPool, VOTdoc, 1);
            if (!string.IsNullOrEmpty(foundDateFld.Value))
            {
                foundDateFld.Rename("InvoiceDate");
                // Removing spaces and turning the year and month markers into dots while dropping
                // the day marker turns YYYY年MM月DD日 into YYYY.MM.DD, the form that
                // checkAndFormatChineseDateField parses.
                foundDateFld.Value = foundDateFld.Value.Replace(" ", "");
                foundDateFld.Value = foundDateFld.Value.Replace("年", ".");
                foundDateFld.Value = foundDateFld.Value.Replace("月", ".");
                foundDateFld.Value = foundDateFld.Value.Replace("日", "");

                // check boundaries on new found Date
                checkAndFormatChineseDateField(foundDateFld);
                // The OCR date replaces the current InvoiceDate only when it lies within the
                // limits; otherwise the normalised or blanked current field stays.
                if (foundDateFld.State == DataState.Verified)
                {
                    if (currInvoiceDateFld != null)
                    {
                        VOTdoc.Fields.Remove(currInvoiceDateFld);
                    }
                    VOTdoc.Fields.Add(foundDateFld);
                }
            }
        }

        /// <summary>
        /// Builds a field named "UnknownSearchResult" and fills a FieldList over it, one entry per
        /// search result in order. Each entry takes the result's name, zone, value and confidence,
        /// plus a clone of the document's first source, so the document must have at least one
        /// source.
        /// </summary>
        static Field SearchResultList2Field(List<SearchResult> searchResults, OcrPage ocrPage, DataPool pool, Document doc, int level)
        {
            Field retVal = new Field(pool, "UnknownSearchResult");
            FieldList fieldList = new FieldList(retVal);

            int curPos = 0;
            IField fld;

            foreach (SearchResult res in searchResults)
            {
                // Entries already in the list are reused by position, and only results beyond the
                // current count add new fields.
                if (curPos < fieldList.Count)
                {
                    fld = fieldList[curPos];
                }
                else
                {
                    fld = new Field(pool, res.Name);
                    fieldList.Add(fld);
                }
                fld.Rename(res.Name);
                fld.Zone = res.Zone;
                fld.Value = res.Value;
                fld.Confidence = res.Confidence;
                fld.Sources.Add((Source)doc.Sources[0].Clone());

                trace.WriteInfo(res.Name + ".Value: " + fld.Value);

                curPos++;
            }
            return retVal;
        }


        /// <summary>
        /// corrects the result value with QR-code data, if correct
        /// </summary>
        bool replaceQRCodeData(DataPool pool, Document doc, string fieldName)
        {
            // Overwrites one document field with the matching comma-separated part of the QR
            // payload and returns true only if it did. Part 2 is the invoice code, part 3 the
            // number, part 4 the net amount and part 5 the date, so a payload with fewer than six
            // parts changes nothing.
            bool retVal = false;
            string fldVal = "";
            Field fld = (Field)pool.RootNode.SelectSingleNode("//InvoiceQRCode");

            if (fld != null && fld.Value != string.Empty)
            {
                string[] dataStrings = fld.Value.Split(',');
                if (dataStrings.Length < 6)
                {
                    return retVal;
                }
                switch (fieldName)
                {
                    case "InvoiceDate":
                        // Only the date is checked: it must be eight digits and is rearranged from
                        // YYYYMMDD to DD.MM.YYYY. The other parts are taken as they are, even when
                        // empty.
                        if (dataStrings[5].Length == 8 && dataStrings[5].All(char.IsDigit))
                        {
                            fldVal = dataStrings[5].Substring(6, 2) + "." + dataStrings[5].Substring(4, 2) + "." + dataStrings[5].Substring(0, 4);
                            retVal = true;
                        }
                        break;
                    case "InvoiceNetAmount":
                        fldVal = dataStrings[4];
                        retVal = true;
                        break;
                    case "InvoiceNumber":
                        fldVal = dataStrings[3];
                        retVal = true;
                        break;
                    case "InvoiceCode":
                        fldVal = dataStrings[2];
                        retVal = true;
                        break;
                    default:
                        break;
                }
                if (retVal)
                {
                    Field currDocFld = (Field)doc.Fields[fieldName];
                    // The replacement is a clone of the QR field carrying the new value, so it
                    // keeps the QR field's other properties, and it is renamed after being added
                    // to the document.
                    Field replFld = (Field)fld.Clone();
                    replFld.Value = fldVal;
                    doc.Fields.Remove(currDocFld);
                    doc.Fields.Add(replFld);
                    replFld.Rename(fieldName);
                }
            }
            return retVal;
        }

        /// <summary>
        /// Normalises a Chinese invoice in a fixed order. It maps the currency, sets the number and
        /// category, splits and cleans the secret codes, fills the VAT rate, then sets the date,
        /// code and net amount. getCategory runs before the InvoiceCode completeness check because
        /// it pads short OCR codes with '_'.
        /// </summary>
        void interpretChineseFields(Field VOTdoc, DataPool pool)
        {
            IField fld = VOTdoc.Fields["InvoiceCurrency"];
            // A JPY currency is rewritten as CNY; any other currency is left unchanged.
            if (fld != null && fld.Value == "JPY")
            {
                fld.Value = "CNY";
            }
            if (!replaceQRCodeData(pool, (Document)VOTdoc, "InvoiceNumber"))
            {
                valueReplace(VOTdoc.Fields["InvoiceNumber"], chineseNumberReplaces);
            }

            fld = VOTdoc.Fields["InvoiceCategory"];
            if (fld == null)
            {
                fld = new Field(VOTdoc.OwnerDataPool, "InvoiceCategory");
                VOTdoc.Fields.Add(fld);
            }
            // getCategory also rewrites the InvoiceCode field as a side effect.
            fld.Value = getCategory(VOTdoc);

            IField invSrtCode = VOTdoc.Fields["InvoiceSecretCode"];

            // split combined secret codes entries
            IField invSecCode1Fld = VOTdoc.Fields["InvoiceSecretCode1"];
            IField invSecCode2Fld = VOTdoc.Fields["InvoiceSecretCode2"];
            IField invSecCode3Fld = VOTdoc.Fields["InvoiceSecretCode3"];
            IField invSecCode4Fld = VOTdoc.Fields["InvoiceSecretCode4"];

            if (invSrtCode != null && invSrtCode.Value != "")
            {
                // A filled combined InvoiceSecretCode field is read as a list, and its first four
                // non-empty entries replace InvoiceSecretCode1 to InvoiceSecretCode4 by position.
                // An entry is used only when the numbered field already exists, so missing
                // numbered fields are never created here.
                FieldList srtCdLst = new FieldList(invSrtCode);
                if (srtCdLst.Count > 0 && srtCdLst[0].Value != "" && invSecCode1Fld != null)
                {
                    VOTdoc.Fields.Remove(invSecCode1Fld);
                    Field replaceSecFld = (Field)srtCdLst[0].Clone();
                    replaceSecFld.Rename("InvoiceSecretCode1");
                    VOTdoc.Fields.Add(replaceSecFld);
                }
                if (srtCdLst.Count > 1 && srtCdLst[1].Value != "" && invSecCode2Fld != null)
                {
                    VOTdoc.Fields.Remove(invSecCode2Fld);
                    Field replaceSecFld = (Field)srtCdLst[1].Clone();
                    replaceSecFld.Rename("InvoiceSecretCode2");
                    VOTdoc.Fields.Add(replaceSecFld);
                }
                if (srtCdLst.Count > 2 && srtCdLst[2].Value != "" && invSecCode3Fld != null)
                {
                    VOTdoc.Fields.Remove(invSecCode3Fld);
                    Field replaceSecFld = (Field)srtCdLst[2].Clone();
                    replaceSecFld.Rename("InvoiceSecretCode3");
                    VOTdoc.Fields.Add(replaceSecFld);
                }
                if (srtCdLst.Count > 3 && srtCdLst[3].Value != "" && invSecCode4Fld != null)
                {
                    VOTdoc.Fields.Remove(invSecCode4Fld);
                    Field replaceSecFld = (Field)srtCdLst[3].Clone();
                    replaceSecFld.Rename("InvoiceSecretCode4");
                    VOTdoc.Fields.Add(replaceSecFld);
                }
            }

            // Character replacements run on all four numbered codes, whether or not they came from
            // the combined field; a missing field is skipped by valueReplace.
            valueReplace(VOTdoc.Fields["InvoiceSecretCode1"], chineseSecretCodeReplaces);
            valueReplace(VOTdoc.Fields["InvoiceSecretCode2"], chineseSecretCodeReplaces);
            valueReplace(VOTdoc.Fields["InvoiceSecretCode3"], chineseSecretCodeReplaces);
            valueReplace(VOTdoc.Fields["InvoiceSecretCode4"], chineseSecretCodeReplaces);

            IField vatRateFld = VOTdoc.Fields["InvoiceVatRate"];
            // An empty invoice VAT rate is filled only when all verified item rates agree, as
            // worked out by getVatRateFromItems.
            if (vatRateFld != null && string.IsNullOrEmpty(vatRateFld.Value))
            {
                IField ItemVatRateFld = getVatRateFromItems((Table)VOTdoc.Fields["InvoiceItems"]);
                if (ItemVatRateFld != null)
                {
                    VOTdoc.Fields.Remove(vatRateFld);
                    ItemVatRateFld.Rename("InvoiceVatRate");
                    VOTdoc.Fields.Add(ItemVatRateFld);
                }
            }

            // The QR date takes priority, and the OCR date search runs only when the QR date is
            // missing or malformed.
            if (!replaceQRCodeData(pool, (Document)VOTdoc, "InvoiceDate"))
            {
                //if no data replacement via QR-Code took place, check the invoice date on its own
                chineseInvoiceDate((Document)VOTdoc, RDA_Names.recostarResultFileExtension);
            }

            if (!replaceQRCodeData(pool, (Document)VOTdoc, "InvoiceCode"))
            {
                fld = VOTdoc.Fields["InvoiceCode"];
                // Without QR data, an InvoiceCode that still holds a '_' placeholder is swapped
                // for an empty field of the same name.
                if (fld != null && !string.IsNullOrEmpty(fld.Value) && fld.Value.Contains('_')) // check if field is complete
                {
                    trace.WriteInfo("deleting incomplete InvoiceCode '" + fld.Value + "'");
                    VOTdoc.Fields.Remove(fld);
                    VOTdoc.Fields.Add(new Field(VOTdoc.OwnerDataPool, "InvoiceCode"));
                }
            }

            // The net amount is overwritten from the QR data whenever a payload is present, and
            // the return value is not needed.
            replaceQRCodeData(pool, (Document)VOTdoc, "InvoiceNetAmount");
        }

        /// <summary>
        /// Copies a clone of the source field under the target name, replacing any existing target
        /// field; nothing happens when the source is missing.
        /// </summary>
        static void copyField(Field doc, string sourceName, string targetName)
        {
            IField srcField = doc.Fields[sourceName];
            IField dstField = doc.Fields[targetName];
            if (srcField != null)
            {
                if (dstField != null)
                {
                    doc.Fields.Remove(dstField);
                }
                IField copyField = (IField)srcField.Clone();
                copyField.Rename(targetName);
                doc.Fields.Add(copyField);
            }
        }

        /// <summary>
        /// Returns the squared distance from the middle of one rectangle's right edge to the middle
        /// of the other's left edge, so results can only be compared with other squared distances.
        /// For (0,0,10,10) and (20,0,10,10) the points are (10,5) and (20,5), giving 100.
        /// </summary>
        protected static int rectDist(Rectangle rect1, Rectangle rect2)
        {
            int x1, y1, x2, y2;
            // When rect1 does not end left of rect2, the else branch measures from rect2's right
            // edge to rect1's left edge.
            if (rect1.X + rect1.Width <= rect2.X)
            {
                x1 = rect1.X + rect1.Width;
                y1 = rect1.Y + rect1.Height / 2;
                x2 = rect2.X;
                y2 = rect2.Y + rect2.Height / 2;
            }
            else
            {
                x1 = rect2.X + rect2.Width;
                y1 = rect2.Y + rect2.Height / 2;
                x2 = rect1.X;
                y2 = rect1.Y + rect1.Height / 2;
            }

            return (x1 - x2) * (x1 - x2) + (y1 - y2) * (y1 - y2);
        }

        /// <summary>
        /// returns the Vat rate for a given table, if all rows have the same vat rate set.
        /// </summary>
        static IField getVatRateFromItems(Table items)
        {
            if (items == null)
            {
                return null;
            }
            IField commonVatRate = null;
            // Only rows whose ItemVatRate is non-empty and Verified are counted; other rows never
            // cause a mismatch.
            foreach (TableRow row in items.Rows)
            {
                IField itemVatRate = row.Fields["ItemVatRate"];

                if (itemVatRate != null
                 && !string.IsNullOrEmpty(itemVatRate.Value)
                 && itemVatRate.State == DataState.Verified)
                {
                    if (commonVatRate == null)
                    {
                        commonVatRate = itemVatRate;
                    }
                    else if (itemVatRate.Value != commonVatRate.Value)
                    {
                        // Any two differing counted rates mean there is no common rate, so null is
                        // returned; rates 19, 19 and an unverified 7 give 19, while verified 19
                        // and 7 give null.
                        return null;
                    }
                    else
                    {
                        commonVatRate = itemVatRate;
                    }
                }
            }
            if (commonVatRate != null)
            {
                // A clone is returned so the caller can rename it and add it to the document
                // without changing the item row.
                return (IField)commonVatRate.Clone();
            }
            return null;
        }

        /// <summary>
        /// chinese OCR uses Chinese numerals: this method replaces
        /// these chars with their latin equivalents
        /// </summary>
        /// <param name="fld"></param>
        /// <param name="replDict"></param>
        static void valueReplace(IField fld, Dictionary<string, string> replDict)
        {
            if (fld == null)
            {
                return;
            }
            // Replacements are applied one after another in the dictionary's enumeration order, so
            // a later entry can act on text produced by an earlier one.
            string val = fld.Value;
            foreach (KeyValuePair<string, string> dictEntry in replDict)
            {
                val = val.Replace(dictEntry.Key, dictEntry.Value);
            }
            fld.Value = val;
        }

        /// <summary>
        /// When the Brazilian nota fiscal total is filled, all amount fields and the currency are
        /// reset, and the total and net amount are both set to that total with currency BRL. A
        /// filled nota fiscal number replaces the export InvoiceNumber.
        /// </summary>
        void BrazilNotaFiscalHandling(Document dsDoc, Document exportDoc)
        {
            string srcTotalAmountField = "NotaFiscalTotalAmount_BR";
            string srcInvoiceNumberField = "NotaFiscalNumber_BR";

            string totalAmountField = "InvoiceTotalAmount";
            string netAmountField = "InvoiceNetAmount";
            string currencyField = "InvoiceCurrency";
            string numberField = "InvoiceNumber";

            if (dsDoc != null && exportDoc != null)
            {
                IField srcFld = dsDoc.Fields[srcTotalAmountField];
                if (srcFld != null && srcFld.Value.Length > 0)
                {
                    ClearAllAmountFields(exportDoc);
                    clearField(exportDoc, currencyField);
                    exportDoc.Fields.Remove(exportDoc.Fields[totalAmountField]);
                    srcFld.Rename(totalAmountField);
                    // The total and net amount get separate clones of the same source field,
                    // renamed before each clone is taken.
                    exportDoc.Fields.Add((IField)srcFld.Clone());
                    exportDoc.Fields.Remove(exportDoc.Fields[netAmountField]);
                    srcFld.Rename(netAmountField);
                    exportDoc.Fields.Add((IField)srcFld.Clone());

                    // correct Currency
                    IField currencyExpFld = exportDoc.Fields[currencyField];
                    currencyExpFld.Value = "BRL";
                    currencyExpFld.State = DataState.Verified;
                    currencyExpFld.Confidence = 100;
                }

                srcFld = dsDoc.Fields[srcInvoiceNumberField];
                if (srcFld != null && srcFld.Value.Length > 0)
                {
                    clearField(exportDoc, numberField);
                    exportDoc.Fields.Remove(exportDoc.Fields[numberField]);
                    srcFld.Rename(numberField);
                    exportDoc.Fields.Add(srcFld);
                }
            }
        }

        /// <summary>
        /// Resets the total, net, VAT amount and VAT rate fields, plain and numbered 1 to 4, to
        /// empty fields of the same names.
        /// </summary>
        void ClearAllAmountFields(DrabeTix.Data.Xml.Document doc)
        {
            clearField(doc, "InvoiceTotalAmount");
            clearField(doc, "InvoiceNetAmount");
            clearField(doc, "InvoiceVatAmount");
            clearField(doc, "InvoiceVatRate");
            clearField(doc, "InvoiceVatAmount1");
            clearField(doc, "InvoiceVatRate1");
            clearField(doc, "InvoiceVatAmount2");
            clearField(doc, "InvoiceVatRate2");
            clearField(doc, "InvoiceVatAmount3");
            clearField(doc, "InvoiceVatRate3");
            clearField(doc, "InvoiceVatAmount4");
            clearField(doc, "InvoiceVatRate4");
        }

        /// <summary>
        /// Afterwards the document always holds an empty field of this name: an existing field is
        /// removed and a new blank one is added even when none existed before.
        /// </summary>
        void clearField(DrabeTix.Data.Xml.Document doc, string fieldName)
        {
            IField fld = doc.Fields[fieldName];
            if (fld != null)
            {
                doc.Fields.Remove(fld);
            }
            doc.Fields.Add(new Field(doc.OwnerDataPool, fieldName));
        }

    }
}
