/*
 * Sets up the invoice strategy for the nl-BE country and gives the channel's invoice fields Dutch
 * display names. The constructor fixes the country and a space-separated culture list.
 * setCountrySpecifics then walks through several groups of fields and passes each a label through
 * setDisplayName: the header fields, the InvoiceItems sub-fields, the remit and ship address
 * parts, the PO and delivery-note lists, and the vendor and recipient details. The field names
 * used here are the same names that createInvoiceFields in CHT_InvoiceStrategy gives its fields.
 */
using System;

namespace DalmeVia.Common
{
    [Serializable]
    public class BE_InvoiceStrategy : InvoiceDocumentTypeStrategy
    {
        public BE_InvoiceStrategy()
		{
            Country = Common.Country.GetCountry("nl-BE");
            // Cultures is one space-separated string; this one holds 17 codes, led by the
            // strategy's own nl-BE and then nl-NL.
            Cultures = "nl-BE nl-NL de-AT fr-BE de-CH de-DE da-DK es-ES fi-FI fr-FR en-GB it-IT nb-NO nn-NO sv-SE en-US ja-JP";
		}

        /// <summary>
        /// Only calls setDisplayName; unlike the en-AU strategy it sets no field visibility.
        /// </summary>
        public override void setCountrySpecifics(OutputChannel channel)
        {
            // The argument after the field name is empty for top-level fields. For sub-fields it
            // holds the item name, as in the InvoiceItems calls further down.
            setDisplayName(channel, "InvoiceItems", "", "Factuurposten");
            setDisplayName(channel, "CompanyCode", "", "Bedrijfsnummer");
            setDisplayName(channel, "ESRReferenceNumber", "", "ESR-nummer");
            setDisplayName(channel, "InvoiceCreditMemo", "", "Creditnota");
            setDisplayName(channel, "InvoiceCurrency", "", "Valuta");
            setDisplayName(channel, "InvoiceDate", "", "Datum van document");
            setDisplayName(channel, "InvoiceDeliveryDate", "", "Ontvangstdatum");
            setDisplayName(channel, "InvoiceDeliveryNote", "", "Nummer van afleveringsbewijs");
            setDisplayName(channel, "InvoiceFreightAmount", "", "Vrachtkosten");
            setDisplayName(channel, "InvoiceHandlingCharges", "", "Verwerkingskosten");
            setDisplayName(channel, "InvoiceNumber", "", "Referentienummer");
            setDisplayName(channel, "InvoiceOrderNumber", "", "PO-nummer");
            setDisplayName(channel, "InvoiceRequesterEmail", "", "E-mail van aanvrager");
            setDisplayName(channel, "InvoiceNetAmount", "", "Nettobedrag");
            setDisplayName(channel, "InvoiceTotalAmount", "", "Brutobedrag");
            setDisplayName(channel, "InvoiceTotalTaxAmount", "", "Totaal van omzetbelasting");
            setDisplayName(channel, "InvoiceVatAmount", "", "BTW-bedrag");
            // Numbered VAT amounts, rates and IDs each get a label ending in the same number as
            // the field, so a label keeps its field's index.
            setDisplayName(channel, "InvoiceVatAmount1", "", "BTW-bedrag 1");
            setDisplayName(channel, "InvoiceVatAmount2", "", "BTW-bedrag 2");
            setDisplayName(channel, "InvoiceVatAmount3", "", "BTW-bedrag 3");
            setDisplayName(channel, "InvoiceVatAmount4", "", "BTW-bedrag 4");
            setDisplayName(channel, "InvoiceVatID", "", "BTW-nummer van leverancier");
            setDisplayName(channel, "InvoiceVatID1", "", "Fiscaal nummer van leverancier");
            setDisplayName(channel, "InvoiceVatID2", "", "Fiscaal nummer van leverancier 2");
            setDisplayName(channel, "InvoiceVatID3", "", "Fiscaal nummer van leverancier 3");
            setDisplayName(channel, "InvoiceVatID4", "", "Fiscaal nummer van leverancier 4");
            setDisplayName(channel, "InvoiceVatID5", "", "Fiscaal nummer van leverancier 5");
            setDisplayName(channel, "InvoiceVatRate", "", "BTW-tarief");
            setDisplayName(channel, "InvoiceVatRate1", "", "BTW-tarief 1");
            setDisplayName(channel, "InvoiceVatRate2", "", "BTW-tarief 2");
            setDisplayName(channel, "InvoiceVatRate3", "", "BTW-tarief 3");
            setDisplayName(channel, "InvoiceVatRate4", "", "BTW-tarief 4");
            setDisplayName(channel, "InvoiceVendorName", "", "Naam van leverancier");
            setDisplayName(channel, "InvoiceVendorNumber", "", "Nummer van leverancier");
            // From here the sub-fields of the InvoiceItems group are labelled, each addressed by
            // group name plus item name; ItemSignFlag is labelled separately further down.
            setDisplayName(channel, "InvoiceItems", "ItemAmount", "Bedrag");
            setDisplayName(channel, "InvoiceItems", "ItemDeliveryNote", "Nr. van afleveringsbewijs");
            setDisplayName(channel, "InvoiceItems", "ItemDescription", "Art.omschrijving");
            setDisplayName(channel, "InvoiceItems", "ItemPOLineNumber", "PO-regelnr.");
            setDisplayName(channel, "InvoiceItems", "ItemOrderNumber", "PO-nr.");
            setDisplayName(channel, "InvoiceItems", "ItemQuantity", "Aantal");
            setDisplayName(channel, "InvoiceItems", "ItemUnit", "Ordereenheid");
            setDisplayName(channel, "InvoiceItems", "ItemUnitPrice", "Stukprijs");
            setDisplayName(channel, "InvoiceItems", "ItemVatAmount", "BTW-bedrag");
            setDisplayName(channel, "InvoiceItems", "ItemVatRate", "BTW-tarief");
            setDisplayName(channel, "RemitCity", "", "Plaats van remise");
            setDisplayName(channel, "RemitCountry", "", "Land van remise");
            setDisplayName(channel, "RemitHouseNumber", "", "Huisnummer van remise");
            setDisplayName(channel, "RemitRegion", "", "Regio van remise");
            setDisplayName(channel, "RemitStreet", "", "Straat van remise");
            setDisplayName(channel, "RemitZIP", "", "Postcode van remise");
            // The ship-to parts mirror the six remit-to parts above, field for field, in the same
            // order of city, country, house number, region, street and ZIP.
            setDisplayName(channel, "ShipCity", "", "Plaats van aflevering");
            setDisplayName(channel, "ShipCountry", "", "Land van aflevering");
            setDisplayName(channel, "ShipHouseNumber", "", "Huisnummer van aflevering");
            setDisplayName(channel, "ShipRegion", "", "Regio van aflevering");
            setDisplayName(channel, "ShipStreet", "", "Straat van aflevering");
            setDisplayName(channel, "ShipZIP", "", "Postcode van aflevering");
            // ListPO and ListDN are the list fields that createInvoiceFields in
            // CHT_InvoiceStrategy shows as ListView controls.
            setDisplayName(channel, "ListPO", "", "Lijst PO-nummer");
            setDisplayName(channel, "ListDN", "", "Lijst Afleveringsbriefnummer");
            setDisplayName(channel, "InvoiceItems", "ItemSignFlag", "Debet/Kredit");
            // From here the calls pass only the field name and the label, with no sub-field
            // argument, so they use a three-argument form of setDisplayName. All of these are
            // top-level vendor and recipient fields.
            setDisplayName(channel, "InvoiceRecipientName", "Factuuradres");
            setDisplayName(channel, "InvoiceRecipientName2", "Factuuradres 2");
            setDisplayName(channel, "InvoiceRecipientVatID", "Btw-nummer factuuradres");
            setDisplayName(channel, "InvoiceVendorBankAccount", "Bankrekeningnummer leverancier");
            setDisplayName(channel, "InvoiceVendorBankName", "Bankrekeningnaam leverancier");
            setDisplayName(channel, "InvoiceVendorBankNumber", "Banknaam leverancier");
            setDisplayName(channel, "InvoiceVendorCity", "Plaats leverancier");
            setDisplayName(channel, "InvoiceVendorIBAN", "IBAN leverancier");
            setDisplayName(channel, "InvoiceVendorName2", "Naam van leverancier 2");
            setDisplayName(channel, "InvoiceVendorPOBOX", "Postbus leverancier");
            setDisplayName(channel, "InvoiceVendorPOBOXZIP", "Postcode postbus leverancier");
            setDisplayName(channel, "InvoiceVendorState", "Status leverancier");
            setDisplayName(channel, "InvoiceVendorStreet", "Adres leverancier");
            setDisplayName(channel, "InvoiceVendorSWIFT", "SWIFT-nummer leverancier");
            setDisplayName(channel, "InvoiceVendorZIP", "Postcode leverancier");
        }

    }
}
