/*
 * Sets up invoice capture for Switzerland, with German field labels. The constructor fixes the
 * country to "de-CH" and sets the culture list. setCountrySpecifics changes no fields, which come
 * from the base class as they stand. It first applies the delivery-date handling and a few
 * visibility switches, then relabels fields. The labels go on header fields, on the "InvoiceItems"
 * table and its columns, and on the remit-to, ship-to and vendor address and bank fields.
 */
using DrabeTix.Runtime;
using DrabeTix.Runtime.Configuration;
using System;

namespace DalmeVia.Common
{    
    [Serializable]
    public class CH_InvoiceStrategy : InvoiceDocumentTypeStrategy
    {
        /// <summary>
        /// Cultures is one space-separated string of culture codes, with the Swiss German culture
        /// listed first.
        /// </summary>
        public CH_InvoiceStrategy()
            : base()
        {
            this.Country = DalmeVia.Common.Country.GetCountry("de-CH");
            Cultures ="de-CH de-DE de-AT fr-BE da-DK es-ES fi-FI fr-FR en-GB it-IT nl-NL nl-BE nb-NO nn-NO sv-SE en-US ja-JP";
            
        }
        /// <summary>
        /// Visibility is set before any labels. The labelling calls use two overloads of
        /// setDisplayName: one takes a sub-field name and one does not.
        /// </summary>
        public override void setCountrySpecifics(OutputChannel channel)
        {
            // InstallDeliveryDatePractice runs before the visibility switch on the next line. If
            // it changes that field's visibility, the explicit true that follows overrides it.
            InstallDeliveryDatePractice(channel,false);
            
            channel.setOutputFieldVisible(RDA_Names.deliveryDateFieldName, true);
            // The ESR reference field is shown, while all four SwissQRCode fields are hidden.
            // Their labels are still set further down, so they read correctly if another step
            // makes them visible.
            channel.setOutputFieldVisible("ESRReferenceNumber", true);
            channel.setOutputFieldVisible("SwissQRCode", false);
            channel.setOutputFieldVisible("SwissQRCodeIBAN", false);
            channel.setOutputFieldVisible("SwissQRCodeReference", false);
            channel.setOutputFieldVisible("SwissQRCodeBillInformation", false);
            
            // An empty second name means the label goes on the named field itself. For
            // "InvoiceItems", that means the table as a whole, not one of its columns.
            setDisplayName(channel, "InvoiceItems", "", "Rechnungsposten");
            setDisplayName(channel, "CompanyCode", "", "Buchungskreis");
            setDisplayName(channel, "ESRReferenceNumber", "", "ESR-Nummer");
            setDisplayName(channel, "SwissQRCode", "", "QR-Code");
            setDisplayName(channel, "SwissQRCodeIBAN", "", "QR-Code IBAN");
            setDisplayName(channel, "SwissQRCodeReference", "", "QR-Code Referenz");
            setDisplayName(channel, "SwissQRCodeBillInformation", "", "QR-Code Rechnungsdaten");
            setDisplayName(channel, "InvoiceCreditMemo", "", "Gutschrift");
            setDisplayName(channel, "InvoiceCurrency", "", "Währung");
            setDisplayName(channel, "InvoiceDate", "", "Belegdatum");
            setDisplayName(channel, "InvoiceDeliveryDate", "", "Lieferdatum");
            setDisplayName(channel, "InvoiceDeliveryNote", "", "Lieferscheinnummer");
            setDisplayName(channel, "InvoiceFreightAmount", "", "Frachtbetrag");
            setDisplayName(channel, "InvoiceHandlingCharges", "", "Abwicklungsgebühr");
            setDisplayName(channel, "InvoiceNumber", "", "Referenznummer");
            setDisplayName(channel, "InvoiceOrderNumber", "", "Bestellnummer");
            setDisplayName(channel, "InvoiceRequesterEmail", "", "Anforderer-E-Mail");
            setDisplayName(channel, "InvoiceNetAmount", "", "Nettobetrag");
            setDisplayName(channel, "InvoiceTotalAmount", "", "Bruttobetrag");
            setDisplayName(channel, "InvoiceTotalTaxAmount", "", "Steuerbetrag");
            setDisplayName(channel, "InvoiceVatAmount", "", "MwSt-Betrag");
            setDisplayName(channel, "InvoiceVatAmount1", "", "MwSt-Betrag 1");
            setDisplayName(channel, "InvoiceVatAmount2", "", "MwSt-Betrag 2");
            setDisplayName(channel, "InvoiceVatAmount3", "", "MwSt-Betrag 3");
            setDisplayName(channel, "InvoiceVatAmount4", "", "MwSt-Betrag 4");
            setDisplayName(channel, "InvoiceVatID", "", "Kreditor-Steuernummer");
            setDisplayName(channel, "InvoiceVatID1", "", "Steuernummer");
            setDisplayName(channel, "InvoiceVatID2", "", "Steuernummer 2");
            setDisplayName(channel, "InvoiceVatID3", "", "Steuernummer 3");
            setDisplayName(channel, "InvoiceVatID4", "", "Steuernummer 4");
            setDisplayName(channel, "InvoiceVatID5", "", "Steuernummer 5");
            setDisplayName(channel, "InvoiceVatRate", "", "MwSt-Satz");
            setDisplayName(channel, "InvoiceVatRate1", "", "MwSt-Satz 1");
            setDisplayName(channel, "InvoiceVatRate2", "", "MwSt-Satz 2");
            setDisplayName(channel, "InvoiceVatRate3", "", "MwSt-Satz 3");
            setDisplayName(channel, "InvoiceVatRate4", "", "MwSt-Satz 4");
            setDisplayName(channel, "InvoiceVendorName", "", "Kreditorenname");
            setDisplayName(channel, "InvoiceVendorNumber", "", "Kreditorennummer");
            // Here the second name picks a column inside the "InvoiceItems" table, so each label
            // replaces the caption of that column only.
            setDisplayName(channel, "InvoiceItems", "ItemAmount", "Betrag");
            setDisplayName(channel, "InvoiceItems", "ItemDeliveryNote", "Lieferscheinnummer");
            setDisplayName(channel, "InvoiceItems", "ItemDescription", "Pos.-Beschr.");
            setDisplayName(channel, "InvoiceItems", "ItemPOLineNumber", "Best.-Pos.-Nr.");
            setDisplayName(channel, "InvoiceItems", "ItemOrderNumber", "Best.-Nr.");
            setDisplayName(channel, "InvoiceItems", "ItemQuantity", "Menge");
            setDisplayName(channel, "InvoiceItems", "ItemUnit", "Best.-Mengeneinh.");
            setDisplayName(channel, "InvoiceItems", "ItemUnitPrice", "Stückpreis");
            setDisplayName(channel, "InvoiceItems", "ItemVatAmount", "MwSt-Betrag");
            setDisplayName(channel, "InvoiceItems", "ItemVatRate", "MwSt-Satz");
            
            // Remit-to and ship-to address parts get labels that share a prefix, so the two
            // addresses stay apart in the UI.
            setDisplayName(channel, "RemitCity", "", "Zahlungsempfänger - Ort");
            setDisplayName(channel, "RemitCountry", "", "Zahlungsempfänger - Land");
            setDisplayName(channel, "RemitHouseNumber", "", "Zahlungsempfänger - Hausnr.");
            setDisplayName(channel, "RemitRegion", "", "Zahlungsempfänger - Region");
            setDisplayName(channel, "RemitStreet", "", "Zahlungsempfänger - Straße");
            setDisplayName(channel, "RemitZIP", "", "Zahlungsempfänger - PLZ");
            setDisplayName(channel, "ShipCity", "", "Lieferadresse - Ort");
            setDisplayName(channel, "ShipCountry", "", "Lieferadresse - Land");
            setDisplayName(channel, "ShipHouseNumber", "", "Lieferadresse - Hausnr.");
            setDisplayName(channel, "ShipRegion", "", "Lieferadresse - Region");
            setDisplayName(channel, "ShipStreet", "", "Lieferadresse - Straße");
            setDisplayName(channel, "ShipZIP", "", "Lieferadresse - PLZ");
            setDisplayName(channel, "ListPO", "", "Bestellnummernliste");
            setDisplayName(channel, "ListDN", "", "Lieferscheinliste");
            // ItemSignFlag is a column of "InvoiceItems", so it needs the sub-field form even
            // though it sits among the header field labels.
            setDisplayName(channel, "InvoiceItems", "ItemSignFlag", "Soll/Haben");
            
            // These calls use the overload with no sub-field argument, passing only the field name
            // and the label. They cover recipient details and the vendor's bank and address
            // fields.
            setDisplayName(channel, "InvoiceRecipientName", "Debitor-Name");
            setDisplayName(channel, "InvoiceRecipientName2", "Debitor-Name 2");
            setDisplayName(channel, "InvoiceRecipientVatID", "Debitor-USt-Nummer");
            setDisplayName(channel, "InvoiceVendorBankAccount", "Kreditor-Kontonummer");
            setDisplayName(channel, "InvoiceVendorBankName", "Kreditor-Bankname");
            setDisplayName(channel, "InvoiceVendorBankNumber", "Kreditor-Bankleitzahl");
            setDisplayName(channel, "InvoiceVendorCity", "Kreditor-Stadt");
            setDisplayName(channel, "InvoiceVendorIBAN", "Kreditor-IBAN");
            setDisplayName(channel, "InvoiceVendorName2", "Kreditor-Name 2");
            setDisplayName(channel, "InvoiceVendorPOBOX", "Kreditor-Postfach");
            setDisplayName(channel, "InvoiceVendorPOBOXZIP", "Kreditor-POBOXZIP");
            setDisplayName(channel, "InvoiceVendorState", "Kreditor-Land");
            setDisplayName(channel, "InvoiceVendorStreet", "Kreditor-Straße");
            setDisplayName(channel, "InvoiceVendorSWIFT", "Kreditor-SWIFT");
            // This is the last label; the method ends without any further visibility changes.
            setDisplayName(channel, "InvoiceVendorZIP", "Kreditor-Postleitzahl");
            

        }     
    }
}
