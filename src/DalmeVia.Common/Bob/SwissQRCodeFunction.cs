/*
 * Reads a barcode through BarcodeFunction and, for Swiss QR-bill payloads starting with "SPC",
 * splits the decoded text into lines, each wrapped as a subresult. Five lines get named component
 * keys (the QR-IBAN, reference type, reference, unstructured and structured bill information), and
 * all others are keyed by their 1-based line number. The subresults and the whole-barcode result
 * are combined into a BobSwissQRCodeResult, whose component names also serve as the function's
 * subfields.
 */
using System.Text.RegularExpressions;
using DrabeTix.Diagnostics.Tracing;
using DalmeVia.Common;
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Linq;
using ProjectBaseIEE;
using DalmeVia;
using DrabeTix.Data.Xml;
using DrabeTix.Data;
using ZENRATOR.Table;

namespace Bob
{
    [Serializable]
    public class SwissQRCodeFunction : BarcodeFunction
    {
        private static readonly ITrace trace = TraceManager.GetTracer(typeof(SwissQRCodeFunction));

        public SwissQRCodeFunction()
        {
        }

        public SwissQRCodeFunction(string name)
            : base(name, new SwissQRCodeParams())
        {
        }

        public SwissQRCodeFunction(NormFieldManager nfm, DataSourceField dataSourceField, AutomationProperties ap, CommonProperties cp, PresentationProperties pp)
            : base(nfm, dataSourceField, ap, cp, pp)
        {
        }

        protected override void DefineTypes()
        {
            this.Parameters = typeof(SwissQRCodeParams);
            this.ResultType = typeof(BobSwissQRCodeResult);
        }

        protected override void DefineUI()
        {
            base.PresentationProperties.ControlType = 
            ControlType.SwissQRCode;
            base.DisplayName = "SwissQRCode";
        }

        public override BobResult WorkDocument(ApplicationData applicationData, UsedPages usedPages, string[] cultures, string parentname)
        {
            // The base result must be a BobStringResult, otherwise the cast throws
            // InvalidCastException.
            var bobResult = (BobStringResult)base.WorkDocument(applicationData, usedPages, cultures, parentname);
            var subBobResults = new List<BobStringResult>();
            // Dropping carriage returns lets CRLF and LF payloads split the same way:
            // "SPC\r\n0200\r\n1" becomes ["SPC", "0200", "1"].
            var sValue = bobResult.Value.Replace("\r", "");
            // An empty value yields the whole result with no subresults; a trailing newline adds
            // an empty final line that still gets its own subresult.
            if (sValue != "")
            {
                var tempArray = Regex.Split(sValue, "\n");
                for(int i = 0; i < tempArray.Length; i++)
                {
                    // i is zero-based, so i == 3 is the fourth line; a payload with fewer lines
                    // simply has no entry for the named keys it does not reach.
                    if (i == 3)
                    {
                        var tempBobStringResult = new BobStringResult(BobSwissQRCodeResult.sIBAN, tempArray[i]); //4 - Kontonummer QR-IBAN des Kreditors
                        subBobResults.Add(tempBobStringResult);
                    }
                    else if (i == 27)
                    {
                        var tempBobStringResult = new BobStringResult(BobSwissQRCodeResult.sQRReferenceType, tempArray[i]); //28 - Referenztyp
                        subBobResults.Add(tempBobStringResult);
                    }
                    else if (i == 28)
                    {
                        var tempBobStringResult = new BobStringResult(BobSwissQRCodeResult.sReference, tempArray[i]); //29 - Referenz (QR-Referenz; max. 27 Positionen; soweit vorhanden)
                        subBobResults.Add(tempBobStringResult);
                    }
                    else if (i == 31)
                    {
                        var tempBobStringResult = new BobStringResult(BobSwissQRCodeResult.sBillInformation, tempArray[i]); //32 - fakultativ Rechnungsinformation (strukturiert)
                        subBobResults.Add(tempBobStringResult);
                    }
                    else if (i == 29)
                    {
                        var tempBobStringResult = new BobStringResult(BobSwissQRCodeResult.sQRUnstructInfo, tempArray[i]); //30 - zusätzliche Informationen (unstrukturiert)
                        subBobResults.Add(tempBobStringResult);
                    }
                    else
                    {
                        // Unnamed lines are keyed by their 1-based position, e.g. index 0 becomes
                        // "1".
                        var tempBobStringResult = new BobStringResult((i+1).ToString(), tempArray[i]);
                        subBobResults.Add(tempBobStringResult);
                    }
                }
            }

            return new BobSwissQRCodeResult(this.Name, bobResult, subBobResults.ToArray());
        }

        public override string[] Subfields
        {
            get
            {
                // Names come from a freshly constructed result's components, so they match the
                // keys used for the named lines.
                return new BobSwissQRCodeResult().Components.Select(x => x.Name).ToArray();
            }
        }

        public override BobResult ReadCloudResult(SerializationResult result)
        {
            return new BobSwissQRCodeResult((SwissQRCodeSerializationResult)result);
        }

        public override BobResult ConvertToBobResult(IField datapoolField)
        {
            return new BobSwissQRCodeResult(datapoolField);
        }

        /// <summary>
        /// Content not beginning with "SPC" is replaced by an empty string.
        /// </summary>
        protected override string OnCheckContent(string content)
        {
            if (content.StartsWith("SPC"))
            {
                return content;
            }
            else
            {
                return string.Empty;
            }
        }
    }
}
