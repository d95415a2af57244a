/*
 * Sets up invoice capture for Canada. The constructor fixes the country and the list of cultures.
 * createInvoiceFields first builds the shared field set, then adds invoice-level and line-item
 * fields for three separate Canadian sales-tax kinds. Each kind gets both a rate and an amount.
 * setCountrySpecifics changes no labels; it only turns on visibility of the six remit-to address
 * fields.
 */
using System;
using DrabeTix.Diagnostics;
using DrabeTix.Runtime;
using DrabeTix.Runtime.Configuration;

namespace DalmeVia.Common
{
    [Serializable]
    public class CA_InvoiceStrategy : InvoiceDocumentTypeStrategy
    {
        /// <summary>
        /// Country comes from the "en-CA" lookup. Cultures is one space-separated string of culture
        /// codes, with "en-CA" listed first.
        /// </summary>
        public CA_InvoiceStrategy()
            : base()
        {
            this.Country = DalmeVia.Common.Country.GetCountry("en-CA");
            Cultures = "en-CA fr-FR en-US de-AT fr-BE de-CH de-DE da-DK es-ES fi-FI en-GB it-IT nl-NL nl-BE nb-NO nn-NO sv-SE ja-JP";
        }
        /// <summary>
        /// Only visibility is set here, and always to true. All six fields belong to the remit-to
        /// address: house number, street, city, ZIP, country and region.
        /// </summary>
        public override void setCountrySpecifics(OutputChannel channel)
        {
            channel.setOutputFieldVisible("RemitHouseNumber", true);
            channel.setOutputFieldVisible("RemitStreet", true);
            channel.setOutputFieldVisible("RemitCity", true);
            channel.setOutputFieldVisible("RemitZIP", true);
            channel.setOutputFieldVisible("RemitCountry", true);
            channel.setOutputFieldVisible("RemitRegion", true);
            
        }

        /// <summary>
        /// base.createInvoiceFields runs first so the shared fields already exist before the tax
        /// fields are added. The cast of channel.DataSource throws InvalidCastException if the
        /// source does not implement IEditableDataSource.
        /// </summary>
        public override void createInvoiceFields(OutputChannel channel)
        {
            base.createInvoiceFields(channel);
            IEditableDataSource a = (IEditableDataSource)channel.DataSource;

            // Invoice-level rate/amount pairs for GST, PST/QST and HST. Their trailing numbers
            // rise in steps of five, from 240 to 265.
            AddField(channel, a, "InvoiceVatRateGST", "GST Rate ", "InvoiceVatRateGST", true, false, 240);
            AddField(channel, a, "InvoiceVatAmountGST", "GST Amount", "InvoiceVatAmountGST", true, false, 245);

            AddField(channel, a, "InvoiceVatRatePSTQST", "PST/QST Rate ", "InvoiceVatRatePSTQST", true, false, 250);
            AddField(channel, a, "InvoiceVatAmountPSTQST", "PST/QST Amount", "InvoiceVatAmountPSTQST", true, false, 255);

            AddField(channel, a, "InvoiceVatRateHST", "HST Rate", "InvoiceVatRateHST", true, false, 260);
            AddField(channel, a, "InvoiceVatAmountHST", "HST Amount", "InvoiceVatAmountHST", true, false, 265);

            // Per-item rate and amount columns for the same three taxes, attached to the
            // "InvoiceItems" table through its name argument.
            AddSubField(channel, a, "ItemVatAmountGST", "GST Amount", "InvoiceItems_ItemVatAmountGST", "InvoiceItems", false, 70);
            AddSubField(channel, a, "ItemVatRateGST", "GST Rate", "InvoiceItems_ItemVatRateGST", "InvoiceItems", false, 74);

            AddSubField(channel, a, "ItemVatAmountPSTQST", "PST/QST Amount", "InvoiceItems_ItemVatAmountPSTQST", "InvoiceItems", false, 77);
            AddSubField(channel, a, "ItemVatRatePSTQST", "PST/QST Rate", "InvoiceItems_ItemVatRatePSTQST", "InvoiceItems", false, 80);

            AddSubField(channel, a, "ItemVatAmountHST", "HST Amount", "InvoiceItems_ItemVatAmountHST", "InvoiceItems", false, 84);
            AddSubField(channel, a, "ItemVatRateHST", "HST Rate", "InvoiceItemsItemVatRateHST", "InvoiceItems", false, 87);
        }
    }
}
