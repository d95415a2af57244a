/*
 * Configures an inherited list function to read the "IBANCandidates" operator and show its values
 * as tags labelled "IbanNumbers". The class supplies only the operator name and UI settings. The
 * inherited members do all of the work.
 */
using ProjectBaseIEE;
using DalmeVia.Common;
using System;
using System.Security.Cryptography;

namespace Bob
{
    [Serializable]
    public class IbanNumberFunction : DSEListFunction
    {
        public IbanNumberFunction() : base() { }
        public IbanNumberFunction(string name, UserPlainListParams parameters) : base(name, parameters) { }
        public IbanNumberFunction(NormFieldManager nfm, DataSourceField dataSourceField, AutomationProperties ap, CommonProperties cp, PresentationProperties pp)
            : base(nfm, dataSourceField, ap, cp, pp) { }

        /// <summary>
        /// Overrides the operator name the base class reads as its main source.
        /// </summary>
        protected override string MainDseOperatorName
        {
            get { return "IBANCandidates"; }
        }

        protected override void DefineUI()
        {
            PresentationProperties.ControlType = ControlType.TagField;
            DisplayName = "IbanNumbers";
        }
    }
}
