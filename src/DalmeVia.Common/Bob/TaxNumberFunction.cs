/*
 * Builds a list of tax number candidates from an inherited list function. InitApplication adds
 * rotated and per-country operator names to the base's additional fields. WorkDocument runs the
 * base extraction, trims and uppercases each value, then sends entries that start with "CIF_" to
 * CIFnumberChecker. The checker's output replaces those entries in the result.
 */
using System;
using System.Linq;
using Bob;
using DalmeVia.Common;
using ProjectBaseIEE;

namespace Bob
{
    [Serializable]
    public class TaxNumberFunction : DSEListFunction
    {
        public TaxNumberFunction() : base() { }
        public TaxNumberFunction(string name, TaxNumberParams parameters):base(name,parameters){ }
        public TaxNumberFunction(NormFieldManager nfm, DataSourceField dataSourceField, AutomationProperties ap, CommonProperties cp, PresentationProperties pp)
            : base(nfm, dataSourceField, ap, cp, pp) { }

        protected override string MainDseOperatorName
        {
            get { return "TaxNumberCandidates"; }
        }

        /// <summary>
        /// The base setup runs first, then the extra operator names are appended to
        /// AdditionalDseFields.
        /// </summary>
        public override void InitApplication(string engineBaseDir)
        {
            base.InitApplication(engineBaseDir);

            // Lists the "_Rotate270" and "_Rotate90" variants and the country-suffixed names
            // alongside the main "TaxNumberCandidates" operator.
            AdditionalDseFields.Add("TaxNumberCandidates_Rotate270");
            AdditionalDseFields.Add("TaxNumberCandidates_Rotate90");
            AdditionalDseFields.Add("TaxNumberCandidates_CH");
            AdditionalDseFields.Add("TaxNumberCandidates_CH_Rotate270");
            AdditionalDseFields.Add("TaxNumberCandidates_CH_Rotate90");
            AdditionalDseFields.Add("TaxNumberCandidates_ES");
            AdditionalDseFields.Add("TaxNumberCandidates_ES_Rotate270");
            AdditionalDseFields.Add("TaxNumberCandidates_ES_Rotate90");
            AdditionalDseFields.Add("TaxNumberCandidates_AU");
            AdditionalDseFields.Add("TaxNumberCandidates_CA");
            AdditionalDseFields.Add("TaxNumberCandidates_NZ");
            AdditionalDseFields.Add("TaxNumberCandidates_SG");
            AdditionalDseFields.Add("TaxNumberCandidates_IN");
            AdditionalDseFields.Add("TaxNumberCandidates_BR");
            AdditionalDseFields.Add("TaxNumberCandidates_GR");
        }

        public override BobResult WorkDocument(ApplicationData applicationData, UsedPages usedPages, string[] cultures, string parentname)
        {
            // The cast requires the base result to be a BobStringsResult whose elements are
            // BobStringResult; any other type throws InvalidCastException.
            var taxNumberCandidates = (BobStringsResult)base.WorkDocument(applicationData, usedPages, cultures, parentname);

            foreach (var r in taxNumberCandidates.Elements)
            {
                var e = (BobStringResult)r;                
                // Strips any run of leading ':' and '.' characters, then uppercases with the
                // current culture, so ":.es123" becomes "ES123"; a null Value throws here.
                e.Value = e.Value.TrimStart(':', '.').ToUpper();
            }
            checkCIFs(taxNumberCandidates);
            return taxNumberCandidates;
        }

        /// <summary>
        /// Splits the elements by whether their ToString starts with "CIF_". Only those entries go
        /// to CIFnumberChecker.doIt, and its output is put back after the other entries.
        /// </summary>
        private bool checkCIFs(BobStringsResult taxNumberCandidates)
        {
            var cifs = taxNumberCandidates.Elements.Where(y => y.ToString().StartsWith("CIF_")).ToList();
            var primeres = taxNumberCandidates.Elements.Where(y => !y.ToString().StartsWith("CIF_")).ToList();
            var result = CIFnumberChecker.doIt(cifs);
            var rc = result.Select(y => y.ToString().Distinct()).Count();
            // Non-CIF entries keep their order and come first; the checker's results follow.
            taxNumberCandidates.Elements = primeres.Concat(result).ToArray();
            taxNumberCandidates.Distinct();
            return rc == 1;
        }

        protected override void DefineUI()
        {
            PresentationProperties.ControlType = ControlType.TagField;
            DisplayName = "TaxNumbers";
        }
    }
}
