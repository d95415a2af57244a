using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Text.RegularExpressions;
using DrabeTix.Data.Xml;
using DrabeTix.Diagnostics.Tracing;
using ProjectBaseIEE;
using DalmeVia.Common;

namespace Bob
{
    /// <summary>
    /// This function reads a PortugueseQRCode and converts the read result to a <see cref="BobPortugueseQRCodeResult"/>.
    /// </summary>
    [Serializable]
    public class PortugueseQRCodeFunction : BarcodeFunction
    {
        private static readonly ITrace trace = TraceManager.GetTracer(typeof(PortugueseQRCodeFunction));

        /// <summary>
        /// Creates a instance of PortugueseQRCodeFunction.
        /// </summary>
        public PortugueseQRCodeFunction() {

        }

        /// <summary>
        /// Creates a instance of PortugueseQRCodeFunction.
        /// </summary>
        /// <param name="name"></param>
        public PortugueseQRCodeFunction(string name)
            : base(name, new PortugueseQRCodeParams()) {
        }

        /// <summary>
        /// Sets up the PortugueseQRCodeFunction object from existing data. This is required
        /// when loading PortugueseQRCodeFunction object from Xml.
        /// </summary>
        /// <param name="nfm">Normalization field manager this function has been associated with. </param>
        /// <param name="dataSourceField">Data source field associated with the function. </param>
        /// <param name="ap">Automation parameters.</param>
        /// <param name="cp">Common properties.</param>
        /// <param name="pp">Presentation properties.</param>
        public PortugueseQRCodeFunction(NormFieldManager nfm, DataSourceField dataSourceField, AutomationProperties ap, CommonProperties cp, PresentationProperties pp)
            : base(nfm, dataSourceField, ap, cp, pp) {
        }

        protected override void DefineTypes() {
            Parameters = typeof(PortugueseQRCodeParams);
            ResultType = typeof(BobPortugueseQRCodeResult);
        }

        protected override void DefineUI() {
            PresentationProperties.ControlType = ControlType.ComplexBarcode;
            DisplayName = "PortugueseQRCode";
        }

        public override BobResult WorkDocument(ApplicationData applicationData, UsedPages usedPages, string[] cultures, string parentname) {
            // The base barcode read has already passed OnCheckContent, so its value is either
            // empty or a code starting "A:" that contains "*H:".
            var result = (BobStringResult) base.WorkDocument(applicationData, usedPages, cultures, parentname);
            List<BobStringResult> list = new List<BobStringResult>();
            string rawResult = result.Value;
            if (rawResult != "") {
                // The code is split on '*' into "key:value" parts, e.g. "A:123*H:ABC" gives A=123
                // and ATCUD=ABC.
                string[] splitQRCode = Regex.Split(rawResult, "\\*");
                for (int i = 0; i < splitQRCode.Length; i++) {
                    // Splitting on every ':' means a value that itself holds ':' keeps only its
                    // first piece, and a part with no ':' is skipped.
                    var qRCodeKeyValuePair = Regex.Split(splitQRCode[i], ":");
                    if (qRCodeKeyValuePair.Length < 2) {
                        continue;
                    }
                    // Key H holds the ATCUD and is stored under the result's ATCUD name; every
                    // other key keeps its own letter.
                    if (qRCodeKeyValuePair[0] == "H") {
                        var resultATCUD = new BobStringResult(BobPortugueseQRCodeResult.sATCUD, qRCodeKeyValuePair[1]);
                        list.Add(resultATCUD);
                    } else {
                        var resultKeyValuePair = new BobStringResult(qRCodeKeyValuePair[0], qRCodeKeyValuePair[1]);
                        list.Add(resultKeyValuePair);
                    }
                }
            }


            return new BobPortugueseQRCodeResult(Name, result, list.ToArray());
        }

        public override string[] Subfields
        {
            get
            {
                return new BobPortugueseQRCodeResult().Components.Select(x => x.Name).ToArray();
            }
        }

        /// <summary>
        /// Converts the cloud serialized result to a <see cref="BobPortugueseQRCodeResult"/> following the specification of <see cref="BobFunction"/>. 
        /// </summary>
        /// <param name="result">Cloud serialized result. </param>
        /// <returns>Result as <see cref="BobPortugueseQRCodeResult"/>. </returns>
        public override BobResult ReadCloudResult(SerializationResult result) {
            return new BobPortugueseQRCodeResult((PortugueseQRCodeSerializationResult)result);
        }

        public override BobResult ConvertToBobResult(IField datapoolField) {
            return new BobPortugueseQRCodeResult(datapoolField);
        }

        [SuppressMessage("ReSharper", "CommentTypo")]
        protected override string OnCheckContent(string content) {
            // A read counts as a Portuguese code only if it starts with field A and holds an H
            // field; anything else is dropped as empty.
            if (content.StartsWith("A:") && content.Contains("*H:")) {
                return content;
            }
            return string.Empty;
        }
    }
}
