/*
 * Sets up Polish invoice handling in two steps. The constructor fixes the country and culture list
 * when the strategy is built. Later, setCountrySpecifics adjusts one output channel: it first
 * applies the delivery date practice and two visibility changes, then rewrites display labels.
 * Every step names its target field by string through inherited helpers, and the method creates no
 * fields of its own. Labels for top-level fields and item subfields use the four-argument
 * setDisplayName. Vendor and recipient fields use the three-argument form.
 */
using System;
using DalmeVia.Common;


namespace DalmeVia.Common
{
    /// <summary>
    /// Polish invoice strategy; adjusts visibility and sets Polish display labels on fields already
    /// on the channel.
    /// </summary>
    [Serializable]
    public class PL_InvoiceStrategy : InvoiceDocumentTypeStrategy
    {

        /// <summary>
        /// The base constructor runs before this body, so any Country or Cultures value it sets is
        /// overwritten by the two assignments below.
        /// </summary>
        public PL_InvoiceStrategy()
            : base()
        {
            // The country is taken from "pl-PL", though de-DE is first in this Cultures list.
            this.Country = DalmeVia.Common.Country.GetCountry("pl-PL");
            // Nineteen culture names separated by single spaces. pt-PT appears here as well, while
            // ko-KR and th-TH do not.
            Cultures = "de-DE pl-PL fr-BE de-CH de-AT da-DK es-ES fi-FI fr-FR en-GB it-IT nl-NL nl-BE nb-NO nn-NO pt-PT sv-SE en-US ja-JP";
        }
        /// <summary>
        /// Runs per channel; each label call names the field, and for items the subfield, whose
        /// text it replaces.
        /// </summary>
        public override void setCountrySpecifics(OutputChannel channel)
        {
            // Installs the delivery date practice with false, then the next line makes the
            // delivery date field visible.
            InstallDeliveryDatePractice(channel, false);

            // This follows InstallDeliveryDatePractice, so within this method the explicit true is
            // the last visibility call made for that field name.
            channel.setOutputFieldVisible(RDA_Names.deliveryDateFieldName, true); // make the delivery date field visible

            // An empty second argument names the top-level field itself; a subfield name addresses
            // an item inside the InvoiceItems group.
            setDisplayName(channel, "InvoiceItems", "", "Pozycje faktury");
            // Each header call must use the exact name the field was created under, such as
            // CompanyCode; a name the channel lacks gets no label.
            setDisplayName(channel, "CompanyCode", "", "Kod firmy");
            setDisplayName(channel, "ESRReferenceNumber", "", "Numer ISR");
            setDisplayName(channel, "InvoiceCreditMemo", "", "Informacja o kredycie");
            setDisplayName(channel, "InvoiceCurrency", "", "Waluta");
            setDisplayName(channel, "InvoiceDate", "", "Data dokumentu");
            setDisplayName(channel, "InvoiceDeliveryDate", "", "Data dostawy");
            setDisplayName(channel, "InvoiceDeliveryNote", "", "Numer informacji o dostawie");
            // Labels are set for fields such as InvoiceDeliveryNote and the InvoiceVatID series
            // that the Korean strategy does not create.
            setDisplayName(channel, "InvoiceFreightAmount", "", "Przesłana ilość");
            setDisplayName(channel, "InvoiceHandlingCharges", "", "Opłaty za obsługę");
            setDisplayName(channel, "InvoiceNumber", "", "Numer referencyjny");
            setDisplayName(channel, "InvoiceOrderNumber", "", "Numer zamówienia zakupu");
            setDisplayName(channel, "InvoiceRequesterEmail", "", "Adres e-mail zamawiającego");
            setDisplayName(channel, "InvoiceNetAmount", "", "Kwota netto");
            setDisplayName(channel, "InvoiceTotalAmount", "", "Kwota brutto");
            setDisplayName(channel, "InvoiceTotalTaxAmount", "", "Łączna kwota podatków");
            setDisplayName(channel, "InvoiceVatAmount", "", "Kwota podatku VAT");
            setDisplayName(channel, "InvoiceVatAmount1", "", "Kwota podatku VAT 1");
            setDisplayName(channel, "InvoiceVatAmount2", "", "Kwota podatku VAT 2");
            setDisplayName(channel, "InvoiceVatAmount3", "", "Kwota podatku VAT 3");
            setDisplayName(channel, "InvoiceVatAmount4", "", "Kwota podatku VAT 4");
            // InvoiceVatID and InvoiceVatID1 are worded differently. IDs 2 to 5 reuse the
            // InvoiceVatID1 text with their number appended.
            setDisplayName(channel, "InvoiceVatID", "", "Kod VAT dostawcy");
            setDisplayName(channel, "InvoiceVatID1", "", "NIP dostawcy");
            setDisplayName(channel, "InvoiceVatID2", "", "NIP dostawcy 2");
            setDisplayName(channel, "InvoiceVatID3", "", "NIP dostawcy 3");
            setDisplayName(channel, "InvoiceVatID4", "", "NIP dostawcy 4");
            setDisplayName(channel, "InvoiceVatID5", "", "NIP dostawcy 5");
            // The same text is set again below for the ItemVatRate subfield. The two strings are
            // separate literals, so editing one leaves the other unchanged.
            setDisplayName(channel, "InvoiceVatRate", "", "Stawka podatku");
            setDisplayName(channel, "InvoiceVatRate1", "", "Stawka podatku 1");
            setDisplayName(channel, "InvoiceVatRate2", "", "Stawka podatku 2");
            setDisplayName(channel, "InvoiceVatRate3", "", "Stawka podatku 3");
            setDisplayName(channel, "InvoiceVatRate4", "", "Stawka podatku 4");
            setDisplayName(channel, "InvoiceVendorName", "", "Nazwa dostawcy");
            setDisplayName(channel, "InvoiceVendorNumber", "", "Numer dostawcy");
            // From here the second argument names a subfield of InvoiceItems. These item labels
            // are independent of the group label set at the top of the method.
            setDisplayName(channel, "InvoiceItems", "ItemAmount", "Kwota");
            setDisplayName(channel, "InvoiceItems", "ItemDeliveryNote", "Nr inf. o dostawie");
            setDisplayName(channel, "InvoiceItems", "ItemDescription", "Opis pozycji");
            setDisplayName(channel, "InvoiceItems", "ItemPOLineNumber", "Nr wiersza w zamów. zakupu");
            setDisplayName(channel, "InvoiceItems", "ItemOrderNumber", "Nr zamów. zakupu");
            setDisplayName(channel, "InvoiceItems", "ItemQuantity", "Ilość");
            setDisplayName(channel, "InvoiceItems", "ItemUnit", "Jedn. zamów.");
            setDisplayName(channel, "InvoiceItems", "ItemUnitPrice", "Cena jedn.");
            setDisplayName(channel, "InvoiceItems", "ItemVatAmount", "Kwota podatku");
            setDisplayName(channel, "InvoiceItems", "ItemVatRate", "Stawka podatku");
            // Remit and Ship labels each cover six address parts and differ only in the text
            // before the dash.
            setDisplayName(channel, "RemitCity", "", "Przesyłka do — miasto");
            setDisplayName(channel, "RemitCountry", "", "Przesyłka do — kraj");
            setDisplayName(channel, "RemitHouseNumber", "", "Przesyłka do — numer domu");
            setDisplayName(channel, "RemitRegion", "", "Przesyłka do — region");
            setDisplayName(channel, "RemitStreet", "", "Przesyłka do — ulica");
            setDisplayName(channel, "RemitZIP", "", "Przesyłka do — kod pocztowy");
            setDisplayName(channel, "ShipCity", "", "Dostawa do — miasto");
            setDisplayName(channel, "ShipCountry", "", "Dostawa do — kraj");
            setDisplayName(channel, "ShipHouseNumber", "", "Dostawa do — numer domu");
            setDisplayName(channel, "ShipRegion", "", "Dostawa do — region");
            setDisplayName(channel, "ShipStreet", "", "Dostawa do — ulica");
            setDisplayName(channel, "ShipZIP", "", "Dostawa do — kod pocztowy");
            // The list fields are labelled under their own top-level names, not through the
            // InvoiceItems group.
            setDisplayName(channel, "ListPO", "", "Lista nr. zam. zakupu");
            setDisplayName(channel, "ListDN", "", "Lista nr. inf. o dostawie");
            // ItemSignFlag is labelled apart from the other item subfields. Each call names its
            // field, so its place in the sequence does not change which field it labels.
            setDisplayName(channel, "InvoiceItems", "ItemSignFlag", "Obciąż./kredyt");

            // This group uses the three-argument overload with no subfield argument, for the
            // vendor and recipient fields.
            setDisplayName(channel, "InvoiceRecipientName", "Odbiorca faktury");
            // The recipient and vendor labels from here on use the overload without a subfield
            // argument. The InvoiceRecipientName2 text is the InvoiceRecipientName text with a 2
            // added.
            setDisplayName(channel, "InvoiceRecipientName2", "Odbiorca faktury 2");
            setDisplayName(channel, "InvoiceRecipientVatID", "Odbiorca faktury VAT o numerze");
            setDisplayName(channel, "InvoiceVendorBankAccount", "Numer konta bankowego dostawcy");
            setDisplayName(channel, "InvoiceVendorBankName", "Nazwa konta bankowego dostawcy");
            setDisplayName(channel, "InvoiceVendorBankNumber", "Nazwa banku dostawcy");
            setDisplayName(channel, "InvoiceVendorCity", "Miasto dostawcy");
            setDisplayName(channel, "InvoiceVendorIBAN", "Numer IBAN dostawcy");
            setDisplayName(channel, "InvoiceVendorName2", "Nazwa dostawcy 2");
            setDisplayName(channel, "InvoiceVendorPOBOX", "Skrytka pocztowa dostawcy");
            setDisplayName(channel, "InvoiceVendorPOBOXZIP", "Kod skrytki pocztowej dostawcy");
            setDisplayName(channel, "InvoiceVendorState", "Dostawca: stan/region/województwo");
            setDisplayName(channel, "InvoiceVendorStreet", "Dostawca: ulica");
            setDisplayName(channel, "InvoiceVendorSWIFT", "Numer SWIFT dostawcy");
            setDisplayName(channel, "InvoiceVendorZIP", "Kod pocztowy dostawcy");

            // The split-payment field is made visible and labelled here, as a Polish-specific
            // field.
            channel.setOutputFieldVisible("SplitPayment", true);
            // The label is set after the field is made visible. It uses the four-argument form
            // with an empty subfield, like the header fields, rather than the three-argument form
            // used for the vendor fields just above.
            setDisplayName(channel, "SplitPayment", "", "Podział płatności");
        }
    }
}
