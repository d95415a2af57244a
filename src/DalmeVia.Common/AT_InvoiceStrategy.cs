/*
 * Sets up the Austrian invoice document type. The constructor binds the strategy to the de-AT
 * country and a list of allowed cultures. setCountrySpecifics then prepares an output channel: it
 * installs delivery-date handling, shows the delivery-date field and gives each invoice header
 * field, item column, address field and list a German display label.
 */
using System;

namespace DalmeVia.Common
{
   [Serializable]
   public class AT_InvoiceStrategy : InvoiceDocumentTypeStrategy
  {
    public AT_InvoiceStrategy()
    {
      Country = Country.GetCountry("de-AT");
      // Cultures is a single space-separated string, not a collection. It starts with de-AT, the
      // same culture as the country set above, so adding a culture means appending another
      // space-separated token.
      Cultures = "de-AT fr-BE de-CH de-DE da-DK es-ES fi-FI fr-FR en-GB it-IT nl-NL nl-BE nb-NO nn-NO sv-SE en-US ja-JP";
    }
    #region BaseApplicationStrategy overridden

    /// <summary>
    /// Every call below works on the same channel passed in. Each call names a field, optionally a
    /// column within it, and the label that field should show on this channel.
    /// </summary>
    public override void setCountrySpecifics(OutputChannel channel)
    {
      InstallDeliveryDatePractice(channel, false);
      // This comes after InstallDeliveryDatePractice, so it is the later of the two settings
      // applied to the delivery-date field on this channel.
      channel.setOutputFieldVisible(RDA_Names.deliveryDateFieldName, true);
      // In the three-argument form the second argument names a column inside the field, and an
      // empty string labels the field itself. Here the InvoiceItems table gets its own heading,
      // and its columns are labelled further down with the same first argument.
      setDisplayName(channel, "InvoiceItems", "", "Rechnungsposten");
      setDisplayName(channel, "CompanyCode", "", "Buchungskreis");
      setDisplayName(channel, "ESRReferenceNumber", "", "ESR-Nummer");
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
      setDisplayName(channel, "InvoiceVatID", "", "Kreditor-USt-Nummer");
      // The numbering is offset: InvoiceVatID1 gets the unnumbered label "Kreditor-Steuernummer",
      // InvoiceVatID2 gets "… 2", and so on up to 5. The VAT amount and rate fields instead carry
      // matching numbers, for example InvoiceVatAmount1 shows "MwSt-Betrag 1".
      setDisplayName(channel, "InvoiceVatID1", "", "Kreditor-Steuernummer");
      setDisplayName(channel, "InvoiceVatID2", "", "Kreditor-Steuernummer 2");
      setDisplayName(channel, "InvoiceVatID3", "", "Kreditor-Steuernummer 3");
      setDisplayName(channel, "InvoiceVatID4", "", "Kreditor-Steuernummer 4");
      setDisplayName(channel, "InvoiceVatID5", "", "Kreditor-Steuernummer 5");
      setDisplayName(channel, "InvoiceVatRate", "", "MwSt-Satz");
      setDisplayName(channel, "InvoiceVatRate1", "", "MwSt-Satz 1");
      setDisplayName(channel, "InvoiceVatRate2", "", "MwSt-Satz 2");
      setDisplayName(channel, "InvoiceVatRate3", "", "MwSt-Satz 3");
      setDisplayName(channel, "InvoiceVatRate4", "", "MwSt-Satz 4");
      setDisplayName(channel, "InvoiceVendorName", "", "Kreditorenname");
      setDisplayName(channel, "InvoiceVendorNumber", "", "Kreditorennummer");
      // These are the columns of the InvoiceItems table. Their labels are short abbreviated forms,
      // for example "Best.-Nr." for the order number column.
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
      // Remit and Ship address fields share one labelling pattern: a prefix for the address, then
      // " - " and the component, for example "Lieferadresse - PLZ" for ShipZIP.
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
      // From here on, the two-argument overload is used, with no column argument, for the
      // recipient and vendor detail fields.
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
      setDisplayName(channel, "InvoiceVendorZIP", "Kreditor-Postleitzahl");
      // Goes back to the three-argument form to label one more InvoiceItems column, after the
      // two-argument block.
      setDisplayName(channel, "InvoiceItems", "ItemSignFlag", "Soll/Haben");
    }

    #endregion
  }
}
