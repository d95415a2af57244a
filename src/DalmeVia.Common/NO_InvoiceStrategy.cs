/*
 * Sets up Norwegian invoice output. The constructor assigns the country from the nb-NO culture
 * code and stores a list of culture codes. setCountrySpecifics, given an OutputChannel, shows the
 * payment reference field and gives each invoice field, line-item column, remit and ship address
 * part and list field a fixed Norwegian label. Each label call passes a field key, an optional
 * column key and the text, with no culture argument.
 */
namespace DalmeVia.Common
{
    /// <summary>
    /// Lets instances go through .NET runtime serialization; any field added here must itself be
    /// serializable or be marked NonSerialized, or serializing an instance fails.
    /// </summary>
    [System.Serializable]
    public class NO_InvoiceStrategy : InvoiceDocumentTypeStrategy
    {
        public NO_InvoiceStrategy()
        {
            this.Country = Country.GetCountry("nb-NO");
            // Seventeen culture codes separated by single spaces; this is the same set the Swedish
            // and US strategies use, reordered so that both Norwegian variants come first and
            // Swedish follows them.
            Cultures = "nb-NO nn-NO sv-SE da-DK de-AT fr-BE de-CH de-DE es-ES fi-FI fr-FR en-GB it-IT nl-NL nl-BE en-US ja-JP";
        }


        /// <summary>
        /// Apart from InvoicePaymentReference this only sets display names, so every other field
        /// keeps whatever visibility the channel already has.
        /// </summary>
        public override void setCountrySpecifics(OutputChannel channel)
        {
            channel.setOutputFieldVisible("InvoicePaymentReference", true);

            // An empty column key addresses a top-level field or group; here it labels the
            // line-item group itself, while later calls pass a column key to label that group's
            // columns.
            setDisplayName(channel, "InvoiceItems", "", "Fakturapost");
            setDisplayName(channel, "CompanyCode", "", "Selskapskode");
            setDisplayName(channel, "ESRReferenceNumber", "", "ESR-nummer");
            setDisplayName(channel, "InvoiceCreditMemo", "", "Kredittnotat");
            setDisplayName(channel, "InvoiceCurrency", "", "Valuta");
            setDisplayName(channel, "InvoiceDate", "", "Dokumentdato");
            setDisplayName(channel, "InvoiceDeliveryDate", "", "Leveringsdato");
            setDisplayName(channel, "InvoiceDeliveryNote", "", "Nummer for leveringsnotat");
            setDisplayName(channel, "InvoiceFreightAmount", "", "Fraktbeløp");
            setDisplayName(channel, "InvoiceHandlingCharges", "", "Ekspedisjonsgebyr");
            setDisplayName(channel, "InvoiceNumber", "", "Referansenummer");
            setDisplayName(channel, "InvoiceOrderNumber", "", "PO-nummer");
            setDisplayName(channel, "InvoiceRequesterEmail", "", "Bestillers e-postadresse");
            setDisplayName(channel, "InvoiceNetAmount", "", "Nettobeløp");
            setDisplayName(channel, "InvoiceTotalAmount", "", "Bruttobeløp");
            setDisplayName(channel, "InvoiceTotalTaxAmount", "", "Totalt avgiftsbeløp");
            setDisplayName(channel, "InvoiceVatAmount", "", "MVA-beløp");
            setDisplayName(channel, "InvoiceVatAmount1", "", "MVA-beløp 1");
            setDisplayName(channel, "InvoiceVatAmount2", "", "MVA-beløp 2");
            setDisplayName(channel, "InvoiceVatAmount3", "", "MVA-beløp 3");
            setDisplayName(channel, "InvoiceVatAmount4", "", "MVA-beløp 4");
            // The plain VAT ID is labelled as a VAT number and the numbered keys 1 to 5 as
            // supplier tax numbers; there are five such keys but only four numbered amounts and
            // rates.
            setDisplayName(channel, "InvoiceVatID", "", "MVA-nummer for leverandør");
            setDisplayName(channel, "InvoiceVatID1", "", "Avgiftsnummer for leverandør");
            setDisplayName(channel, "InvoiceVatID2", "", "Avgiftsnummer for leverandør 2");
            setDisplayName(channel, "InvoiceVatID3", "", "Avgiftsnummer for leverandør 3");
            setDisplayName(channel, "InvoiceVatID4", "", "Avgiftsnummer for leverandør 4");
            setDisplayName(channel, "InvoiceVatID5", "", "Avgiftsnummer for leverandør 5");
            setDisplayName(channel, "InvoiceVatRate", "", "Avgiftsprosent");
            setDisplayName(channel, "InvoiceVatRate1", "", "Avgiftsprosent 1");
            setDisplayName(channel, "InvoiceVatRate2", "", "Avgiftsprosent 2");
            setDisplayName(channel, "InvoiceVatRate3", "", "Avgiftsprosent 3");
            setDisplayName(channel, "InvoiceVatRate4", "", "Avgiftsprosent 4");
            setDisplayName(channel, "InvoiceVendorName", "", "Leverandørnavn");
            setDisplayName(channel, "InvoiceVendorNumber", "", "Leverandørnummer");

            // The delivery-note and order-number columns reuse the wording of the header keys
            // InvoiceDeliveryNote and InvoiceOrderNumber, so both levels read alike.
            setDisplayName(channel, "InvoiceItems", "ItemAmount", "Beløp");
            setDisplayName(channel, "InvoiceItems", "ItemDeliveryNote", "Nummer for leveringsnotat");
            setDisplayName(channel, "InvoiceItems", "ItemDescription", "Beskrivelse av element");
            setDisplayName(channel, "InvoiceItems", "ItemPOLineNumber", "PO-linjenummer");
            setDisplayName(channel, "InvoiceItems", "ItemOrderNumber", "PO-nummer");
            setDisplayName(channel, "InvoiceItems", "ItemQuantity", "Antall");
            setDisplayName(channel, "InvoiceItems", "ItemUnit", "Bestillingsenhet");
            setDisplayName(channel, "InvoiceItems", "ItemUnitPrice", "Enhetspris");
            setDisplayName(channel, "InvoiceItems", "ItemVatAmount", "Avgiftsbeløp");
            setDisplayName(channel, "InvoiceItems", "ItemVatRate", "Avgiftsprosent");

            // Address parts get labels here although this method does not switch them on; the US
            // strategy does the reverse, showing them without setting labels.
            setDisplayName(channel, "RemitCity", "", "Poststed for retur");
            setDisplayName(channel, "RemitCountry", "", "Land for retur");
            setDisplayName(channel, "RemitHouseNumber", "", "Gatenummer for retur");
            setDisplayName(channel, "RemitRegion", "", "Region for retur");
            setDisplayName(channel, "RemitStreet", "", "Gate for retur");
            setDisplayName(channel, "RemitZIP", "", "Postnummer for retur");

            setDisplayName(channel, "ShipCity", "", "Poststed for levering");
            setDisplayName(channel, "ShipCountry", "", "Land for levering");
            setDisplayName(channel, "ShipHouseNumber", "", "Gatenummer for levering");
            setDisplayName(channel, "ShipRegion", "", "Region for levering");
            setDisplayName(channel, "ShipStreet", "", "Gate for levering");
            setDisplayName(channel, "ShipZIP", "", "Postnummer for levering");

            setDisplayName(channel, "ListPO", "", "PO-nummerliste");
            setDisplayName(channel, "ListDN", "", "Følgeseddelnummerliste");
            // This is a line-item column, passed with the InvoiceItems group like the columns
            // above, though it comes after the list fields.
            setDisplayName(channel, "InvoiceItems", "ItemSignFlag", "Debet/Kredit");
        }
    }
}
