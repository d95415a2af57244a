/*
 * Sets up Swedish invoice output in the same shape as the Norwegian strategy. The constructor
 * assigns the country from the sv-SE culture code and stores a culture list. setCountrySpecifics
 * shows the payment reference field on the given OutputChannel and gives each header field,
 * line-item column, remit and ship address part and list field a fixed Swedish label. The field
 * and column keys match the Norwegian ones call for call; only the label texts and the culture
 * order differ.
 */
namespace DalmeVia.Common
{
    /// <summary>
    /// Uses the same serialization marking as the other country strategies; new fields must be
    /// serializable or marked NonSerialized for instances to serialize.
    /// </summary>
    [System.Serializable]
    public class SE_InvoiceStrategy : InvoiceDocumentTypeStrategy
    {
        public SE_InvoiceStrategy()
        {
            // The country comes from sv-SE, which also heads the Cultures list set next.
            this.Country = Country.GetCountry("sv-SE");
            // sv-SE is listed first here, as the Norwegian and US lists start with their
            // own culture; changing this order changes which culture is preferred first.
            Cultures = "sv-SE de-DE nb-NO nn-NO da-DK de-AT fr-BE de-CH es-ES fi-FI fr-FR en-GB it-IT nl-NL nl-BE en-US ja-JP";
        }


        /// <summary>
        /// Changes visibility for InvoicePaymentReference only; all other calls set labels, leaving
        /// every other field's visibility as the channel already had it.
        /// </summary>
        public override void setCountrySpecifics(OutputChannel channel)
        {
            channel.setOutputFieldVisible("InvoicePaymentReference", true);

            // With an empty column key the call targets a top-level key; this one names the
            // line-item group, and the InvoiceItems calls further down name its columns.
            setDisplayName(channel, "InvoiceItems", "", "Fakturapost");
            setDisplayName(channel, "CompanyCode", "", "Företagskod");
            setDisplayName(channel, "ESRReferenceNumber", "", "ESR-nummer");
            setDisplayName(channel, "InvoiceCreditMemo", "", "Kreditnota");
            setDisplayName(channel, "InvoiceCurrency", "", "Valuta");
            setDisplayName(channel, "InvoiceDate", "", "Dokumentdatum");
            setDisplayName(channel, "InvoiceDeliveryDate", "", "Leveransdatum");
            setDisplayName(channel, "InvoiceDeliveryNote", "", "Följesedelsnummer");
            setDisplayName(channel, "InvoiceFreightAmount", "", "Fraktbelopp");
            setDisplayName(channel, "InvoiceHandlingCharges", "", "Expeditionsavgifter");
            setDisplayName(channel, "InvoiceNumber", "", "Referensnummer");
            setDisplayName(channel, "InvoiceOrderNumber", "", "Inköpsordernummer");
            setDisplayName(channel, "InvoiceRequesterEmail", "", "Beställarens e-postadress");
            setDisplayName(channel, "InvoiceNetAmount", "", "Nettobelopp");
            setDisplayName(channel, "InvoiceTotalAmount", "", "Bruttobelopp");
            setDisplayName(channel, "InvoiceTotalTaxAmount", "", "Totalt skattebelopp");
            setDisplayName(channel, "InvoiceVatAmount", "", "Momsbelopp");
            setDisplayName(channel, "InvoiceVatAmount1", "", "Momsbelopp 1");
            setDisplayName(channel, "InvoiceVatAmount2", "", "Momsbelopp 2");
            setDisplayName(channel, "InvoiceVatAmount3", "", "Momsbelopp 3");
            setDisplayName(channel, "InvoiceVatAmount4", "", "Momsbelopp 4");
            // InvoiceVatID gets a VAT-number label and InvoiceVatID1 to 5 get a tax-number label;
            // the numbered VAT amount and rate keys stop at 4.
            setDisplayName(channel, "InvoiceVatID", "", "Leverantörens momsnummer");
            setDisplayName(channel, "InvoiceVatID1", "", "Leverantörens skattenummer");
            setDisplayName(channel, "InvoiceVatID2", "", "Leverantörens skattenummer 2");
            setDisplayName(channel, "InvoiceVatID3", "", "Leverantörens skattenummer 3");
            setDisplayName(channel, "InvoiceVatID4", "", "Leverantörens skattenummer 4");
            setDisplayName(channel, "InvoiceVatID5", "", "Leverantörens skattenummer 5");
            // The header rate here and the item column ItemVatRate share the same label text, so
            // they are told apart only by where they appear.
            setDisplayName(channel, "InvoiceVatRate", "", "Skattesats");
            setDisplayName(channel, "InvoiceVatRate1", "", "Skattesats 1");
            setDisplayName(channel, "InvoiceVatRate2", "", "Skattesats 2");
            setDisplayName(channel, "InvoiceVatRate3", "", "Skattesats 3");
            setDisplayName(channel, "InvoiceVatRate4", "", "Skattesats 4");
            setDisplayName(channel, "InvoiceVendorName", "", "Leverantörens namn");
            setDisplayName(channel, "InvoiceVendorNumber", "", "Leverantörsnummer");

            // The delivery-note and order-number columns reuse the header labels for
            // InvoiceDeliveryNote and InvoiceOrderNumber.
            setDisplayName(channel, "InvoiceItems", "ItemAmount", "Belopp");
            setDisplayName(channel, "InvoiceItems", "ItemDeliveryNote", "Följesedelsnummer");
            setDisplayName(channel, "InvoiceItems", "ItemDescription", "Postbeskrivning");
            setDisplayName(channel, "InvoiceItems", "ItemPOLineNumber", "Inköpsorderradnummer");
            setDisplayName(channel, "InvoiceItems", "ItemOrderNumber", "Inköpsordernummer");
            setDisplayName(channel, "InvoiceItems", "ItemQuantity", "Kvantitet");
            setDisplayName(channel, "InvoiceItems", "ItemUnit", "Beställningsenhet");
            setDisplayName(channel, "InvoiceItems", "ItemUnitPrice", "Enhetspris");
            setDisplayName(channel, "InvoiceItems", "ItemVatAmount", "Skattebelopp");
            setDisplayName(channel, "InvoiceItems", "ItemVatRate", "Skattesats");

            // Remit and ship address parts are labelled but not made visible here, unlike the US
            // strategy, which shows them without labels.
            setDisplayName(channel, "RemitCity", "", "Betalningsort");
            setDisplayName(channel, "RemitCountry", "", "Betalningsland");
            setDisplayName(channel, "RemitHouseNumber", "", "Betalningsgatunummer");
            setDisplayName(channel, "RemitRegion", "", "Betalningsregion");
            setDisplayName(channel, "RemitStreet", "", "Betalningsgatunamn");
            setDisplayName(channel, "RemitZIP", "", "Betalningspostnummer");

            setDisplayName(channel, "ShipCity", "", "Leveransort");
            setDisplayName(channel, "ShipCountry", "", "Leveransland");
            setDisplayName(channel, "ShipHouseNumber", "", "Leveransgatunummer");
            setDisplayName(channel, "ShipRegion", "", "Leveransregion");
            setDisplayName(channel, "ShipStreet", "", "Leveransgatunamn");
            setDisplayName(channel, "ShipZIP", "", "Leveranspostnummer");

            setDisplayName(channel, "ListPO", "", "Inköpsordernummerlista");
            setDisplayName(channel, "ListDN", "", "Följesedelnummerlista");
            // This is an item-level column under InvoiceItems, placed after the top-level list
            // fields.
            setDisplayName(channel, "InvoiceItems", "ItemSignFlag", "Debet/Kredit");
        }
    }
}
