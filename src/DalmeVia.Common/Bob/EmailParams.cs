/*
 * Email function parameters that turn off intelligent normalization and identify the email
 * function by type and name.
 */
using System;
using DalmeVia.Common;
using DrabeTix.Diagnostics.Tracing;

namespace Bob
{
    [Serializable]
    public class EmailParams : UserPlainFieldParams
    {

        public EmailParams()
        {

            EnableIntelligentNormalization = false;
            this.Id = typeof(EmailFunction).FullName;
            this.Name = "Email";
        }

    }
}
