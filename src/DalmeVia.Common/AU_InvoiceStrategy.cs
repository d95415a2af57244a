/*
 * Sets up the invoice strategy for the en-AU country: the constructor fixes the country and its
 * allowed cultures, and setCountrySpecifics shows the TaxInvoice field.
 */
using System;

namespace DalmeVia.Common
{
    [Serializable]
    public class AU_InvoiceStrategy : InvoiceDocumentTypeStrategy
    {
        public AU_InvoiceStrategy()
		{
            Country = Common.Country.GetCountry("en-AU");
            Cultures = "en-AU de-AT fr-BE de-CH de-DE da-DK es-ES fi-FI fr-FR en-GB it-IT nl-NL nl-BE nb-NO nn-NO sv-SE en-US ja-JP";
		}

        public override void setCountrySpecifics(OutputChannel channel)
        {
            channel.setOutputFieldVisible("TaxInvoice", true);
        }

    }
}
