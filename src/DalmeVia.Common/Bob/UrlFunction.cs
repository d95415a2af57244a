using System;
using Bob;
using DalmeVia.Common;
using ProjectBaseIEE;

namespace Bob
{
    /// <summary>
    /// The class supplies only the operator name "URLAddresses" and the UI settings. The inherited
    /// DSEListFunction members handle every other part of extraction.
    /// </summary>
    [Serializable]
    public class UrlFunction : DSEListFunction
    {
        public UrlFunction() : base() { }
        public UrlFunction(string name, UserPlainListParams parameters) : base(name, parameters) { }
        public UrlFunction(NormFieldManager nfm, DataSourceField dataSourceField, AutomationProperties ap, CommonProperties cp, PresentationProperties pp)
            : base(nfm, dataSourceField, ap, cp, pp) { }

        /// <summary>
        /// Overrides the operator name the base class reads as its main source.
        /// </summary>
        protected override string MainDseOperatorName
        {
            get { return "URLAddresses"; }
        }    

        /// <summary>
        /// Sets the control to a tag field labelled "UniformResourceLocators".
        /// </summary>
        protected override void DefineUI()
        {
            PresentationProperties.ControlType = ControlType.TagField;
            DisplayName = "UniformResourceLocators";
        }
    }
}
