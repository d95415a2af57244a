/*
 * Defines the Singapore invoice output: the country is set from en-SG with a long list of
 * European, US and Japanese cultures, and setCountrySpecifics adds nothing.
 */
using System;
using DrabeTix.Diagnostics.Tracing;

namespace DalmeVia.Common
{
    [Serializable]
    public class SG_InvoiceStrategy : InvoiceDocumentTypeStrategy
    {
        public SG_InvoiceStrategy()
        {
            Country = Country.GetCountry("en-SG");
            Cultures = "en-GB de-AT fr-BE de-CH de-DE da-DK es-ES fi-FI fr-FR it-IT nl-NL nl-BE nb-NO nn-NO sv-SE en-US ja-JP";
        }

        public override void setCountrySpecifics(OutputChannel channel)
        {
        }
    }
}
