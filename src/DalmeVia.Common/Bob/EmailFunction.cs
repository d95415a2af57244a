/*
 * Adds an email field function to UserPlainFieldFunction. It sets only EmailParams as the
 * parameter type and "Email" as the display name, and inherits everything else.
 */
using System;

namespace Bob
{
    [Serializable]
    public class EmailFunction : UserPlainFieldFunction
    {
        public EmailFunction() : base()
        {
        }

        public EmailFunction(string name, EmailParams parameters)
            : base(name, parameters)
        {
        }

        public EmailFunction(
            DalmeVia.Common.NormFieldManager nfm,
            DalmeVia.Common.DataSourceField dataSourceField,
            DalmeVia.Common.AutomationProperties ap,
            DalmeVia.Common.CommonProperties cp,
            DalmeVia.Common.PresentationProperties pp)
            : base(nfm, dataSourceField, ap, cp, pp)
        {
            // If the base left the parameters null or of another type, default EmailParams replace
            // them.
            if (!(this.BobFunctionParams is EmailParams))
                this.BobFunctionParams = new EmailParams();
        }

        protected override void DefineTypes()
        {
            this.Parameters = typeof(EmailParams);
        }

        protected override void DefineUI()
        {
            this.DisplayName = "Email";
        }
    }
}
