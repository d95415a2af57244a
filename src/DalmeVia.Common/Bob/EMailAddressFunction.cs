/*
 * Configures an inherited list function to read the "MailAddresses" operator and show its values
 * as tags labelled "EmailAddresses". The class supplies only the operator name and UI settings.
 * The inherited members do all of the work.
 */
using ProjectBaseIEE;
using DalmeVia.Common;
using System;
using System.Security.Cryptography;

namespace Bob
{
    [Serializable]
    public class EMailAddressFunction : DSEListFunction
    {
        public EMailAddressFunction() : base() { }
        public EMailAddressFunction(string name, UserPlainListParams parameters) : base(name, parameters) { }
        public EMailAddressFunction(NormFieldManager nfm, DataSourceField dataSourceField, AutomationProperties ap, CommonProperties cp, PresentationProperties pp)
            : base(nfm, dataSourceField, ap, cp, pp) { }

        /// <summary>
        /// Overrides the operator name the base class reads as its main source; a different string
        /// would point it at other results.
        /// </summary>
        protected override string MainDseOperatorName
        {
            get { return "MailAddresses"; }
        }    

        protected override void DefineUI()
        {
            PresentationProperties.ControlType = ControlType.TagField;
            DisplayName = "EmailAddresses";
        }
    }
}
