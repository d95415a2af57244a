/*
 * Supplies a down-payment field function on top of DSEFunction: it declares DownPaymentParams as
 * its parameter type and BobStringResult as its result type, and shows as a text box. At run time,
 * WorkDocument reduces any non-empty base result to the fixed value "01".
 */
using System;

namespace Bob
{
    [Serializable]
    public class DownPaymentFunction : DSEFunction
    {
        public DownPaymentFunction() : base()
        {
        }

        public DownPaymentFunction(string name, DownPaymentParams parameters)
            : base(name, parameters)
        {
        }

        public DownPaymentFunction(
            DalmeVia.Common.NormFieldManager nfm,
            DalmeVia.Common.DataSourceField dataSourceField,
            DalmeVia.Common.AutomationProperties ap,
            DalmeVia.Common.CommonProperties cp,
            DalmeVia.Common.PresentationProperties pp)
            : base(nfm, dataSourceField, ap, cp, pp)
        {
            // If the base left the parameters null or of another type, default DownPaymentParams
            // replace them; existing DownPaymentParams are kept.
            if (!(this.BobFunctionParams is DownPaymentParams))
                this.BobFunctionParams = new DownPaymentParams();
        }

        protected override void DefineTypes()
        {
            this.Parameters = typeof(DownPaymentParams);
            this.ResultType = typeof(BobStringResult);
        }

        protected override void DefineUI()
        {
            this.PresentationProperties.ControlType = DalmeVia.Common.ControlType.TextBox;
            this.DisplayName = "DownPayment";
        }

        public override BobResult WorkDocument(
            ApplicationData applicationData,
            ProjectBaseIEE.UsedPages usedPages,
            string[] cultures,
            string parentname)
        {
            BobStringResult obj = (BobStringResult) base.WorkDocument(applicationData, usedPages, cultures, parentname);
            // A null result or an empty value passes through unchanged; any other value, for
            // example "2500", becomes "01".
            if (obj != null && !string.IsNullOrEmpty(obj.Value))
                obj.Value = "01";
            return (BobResult) obj;
        }
    }
}
