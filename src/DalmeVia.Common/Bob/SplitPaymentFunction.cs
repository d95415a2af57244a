/*
 * Reports split payment as a flag. WorkDocument takes the base extraction's string result and
 * replaces any non-empty value with "X", while a null or empty result passes through unchanged.
 */
using System;
using CaptureEngines.MLBase.IO;
using ProjectBaseIEE;
using DalmeVia.Common;
using System.Windows.Forms;
using System.Xml.Linq;
using DrabeTix.Extraction.Result;
using DrabeTix.USE;
using static ProjectBaseIEE.UsedPages;

namespace Bob
{
    [Serializable()]
    public class SplitPaymentFunction : DSEFunction
    {
        public SplitPaymentFunction() { }
        public SplitPaymentFunction(string name, SplitPaymentParams parameters)
            : base(name, parameters) { }

        public SplitPaymentFunction(NormFieldManager nfm, DataSourceField dataSourceField, AutomationProperties ap,
            CommonProperties cp, PresentationProperties pp) : base(nfm, dataSourceField, ap, cp, pp)
        {
            // If the base constructor left no parameter object, or one of another type, it is
            // replaced by default SplitPaymentParams.
            if (!(BobFunctionParams is SplitPaymentParams)) { BobFunctionParams = new SplitPaymentParams(); }
        }

        protected override void DefineTypes()
        {
            Parameters = typeof(SplitPaymentParams);
            ResultType = typeof(BobStringResult);
        }

        protected override void DefineUI()
        {
            base.PresentationProperties.ControlType = ControlType.Detail;
            this.DisplayName = "SplitPayment";
        }

        public override BobResult WorkDocument(ApplicationData applicationData, ProjectBaseIEE.UsedPages usedPages, string[] cultures, string parentname)
        {
            BobStringResult returnValue = (BobStringResult)base.WorkDocument(applicationData, usedPages, cultures, parentname);
            if (returnValue != null && !String.IsNullOrEmpty(returnValue.Value))
            {
                // The found text itself is discarded and only its presence matters, so any
                // extracted phrase becomes "X".
                returnValue.Value = "X"; 
            }
            return returnValue;
        }
    }
}
