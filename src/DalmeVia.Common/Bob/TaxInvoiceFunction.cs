using DalmeVia;
using DalmeVia.Common;
using System;

namespace Bob
{
    /// <summary>
    /// Gets value 'X' if Tax Invoice 
    /// </summary>
    [Serializable]
    public class TaxInvoiceFunction : DSEFunction
    {
        public TaxInvoiceFunction() : base() { } //needed for serialization

        /// <summary>
        /// For use in DataStrategy Designer.
        /// </summary>
        public TaxInvoiceFunction(string name, TaxInvoiceParams parameters) : base(name, parameters) { }

        /// <summary>
        /// Must be able to be instanciated by reflection for use in the Wizard.
        /// </summary>
        public TaxInvoiceFunction(DalmeVia.Common.NormFieldManager nfm, DalmeVia.Common.DataSourceField dataSourceField,
            AutomationProperties ap, CommonProperties cp, PresentationProperties pp) : base(nfm, dataSourceField, ap, cp, pp)
        {
            // Missing parameters, or parameters of another type, are replaced with defaults so
            // later TaxInvoiceParams use holds.
            if (BobFunctionParams as TaxInvoiceParams == null)
            {
                BobFunctionParams = new TaxInvoiceParams();
            }
        }

        protected override void DefineTypes()
        {
            Parameters = typeof(TaxInvoiceParams);
            ResultType = typeof(BobStringResult);
        }

        protected override void DefineUI()
        {
            PresentationProperties.ControlType = ControlType.TextBoxControl;
            DisplayName = "TaxInvoice";
        }

        public override BobResult WorkDocument(ApplicationData applicationData, ProjectBaseIEE.UsedPages usedPages, string[] cultures, string parentname)
        {
            // This cast throws if the base returns any other result type, so ResultType must stay
            // MelvazoStringResult.
            BobStringResult result = (BobStringResult)base.WorkDocument(applicationData, usedPages, cultures, parentname);
            // A null result is returned as is. Any non-empty value, whatever its text, becomes
            // "X", while an empty or null value stays unchanged.
            if (result != null)
            {
                // DANGER: getting this function to work requires that a first page is set as invoice through preprocessing !!!!
                if (!string.IsNullOrEmpty (result.Value)) result.Value = "X";
            }
            return result;
        }
    }
}
