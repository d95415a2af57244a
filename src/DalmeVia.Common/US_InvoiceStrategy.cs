/*
 * Sets up US invoice output. The constructor assigns the country from en-US and stores the same
 * culture codes as the other strategies, in another order. setCountrySpecifics only toggles field
 * visibility on the given OutputChannel and sets no display names.
 */
namespace DalmeVia.Common
{
    [System.Serializable]
    public class US_InvoiceStrategy : InvoiceDocumentTypeStrategy
    {
        public US_InvoiceStrategy()
        {
            this.Country = Country.GetCountry("en-US");

            Cultures = "en-US de-AT fr-BE de-CH de-DE da-DK es-ES fi-FI fr-FR en-GB it-IT nl-NL nl-BE nb-NO nn-NO sv-SE ja-JP";
        }

        public override void setCountrySpecifics(OutputChannel channel)
        {
            // All six remit and all six ship address parts are switched on.
            channel.setOutputFieldVisible("RemitHouseNumber", true);
            channel.setOutputFieldVisible("RemitStreet", true);
            channel.setOutputFieldVisible("RemitCity", true);
            channel.setOutputFieldVisible("RemitZIP", true);
            channel.setOutputFieldVisible("RemitCountry", true);
            channel.setOutputFieldVisible("RemitRegion", true);
            channel.setOutputFieldVisible("ShipHouseNumber", true);
            channel.setOutputFieldVisible("ShipStreet", true);
            channel.setOutputFieldVisible("ShipCity", true);
            channel.setOutputFieldVisible("ShipZIP", true);
            channel.setOutputFieldVisible("ShipCountry", true);
            channel.setOutputFieldVisible("ShipRegion", true);
            channel.setOutputFieldVisible("InvoiceTotalTaxAmount", true);
            // The VAT amount and the first two VAT ID keys are hidden; InvoiceVatID2 to 5 are left
            // as the channel had them.
            channel.setOutputFieldVisible("InvoiceVatAmount", false);
            channel.setOutputFieldVisible("InvoiceVatID", false);
            channel.setOutputFieldVisible("InvoiceVatID1", false);
        }
    }
}
