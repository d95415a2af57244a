/*
 * Sets up invoice capture for the Czech Republic. The constructor fixes the country to "cs-CZ" and
 * sets the culture list. It neither adds fields nor changes visibility: setCountrySpecifics only
 * gives Czech labels to the shared header fields, the "InvoiceItems" table and its columns, the
 * remit-to and ship-to address parts, and the recipient and vendor details. The labels use both
 * setDisplayName overloads.
 */
using System;
using DrabeTix.Diagnostics;
using DrabeTix.Runtime.Configuration;
using DrabeTix.Runtime;

namespace DalmeVia.Common
{
    [Serializable]
    public class CZ_InvoiceStrategy : InvoiceDocumentTypeStrategy
    {
        /// <summary>
        /// Cultures is one space-separated string of culture codes, with "cs-CZ" listed first.
        /// </summary>
        public CZ_InvoiceStrategy()
            : base()
        {
            this.Country = DalmeVia.Common.Country.GetCountry("cs-CZ");
            Cultures = "cs-CZ de-DE pl-PL fr-BE de-CH de-AT da-DK es-ES fi-FI fr-FR en-GB it-IT nl-NL nl-BE nb-NO nn-NO pt-PT sv-SE en-US ja-JP";
        }

        /// <summary>
        /// All work here is relabelling, and the region directive only groups the calls. Because no
        /// visibility is touched, which fields appear is left to the base strategy and the channel.
        /// </summary>
        public override void setCountrySpecifics(OutputChannel channel)
        {
            #region Setting country specific Display Names

            // An empty second name labels the named field itself. For "InvoiceItems", that is the
            // table rather than one of its columns.
            setDisplayName(channel, "InvoiceItems", "", "Položky fakturace");
            setDisplayName(channel, "CompanyCode", "", "Kód společnosti");
            // The ESR reference field gets a Czech label here. This method sets only its label and
            // does not change its visibility.
            setDisplayName(channel, "ESRReferenceNumber", "", "Numer ISR");
            setDisplayName(channel, "InvoiceCreditMemo", "", "Dobropis");
            setDisplayName(channel, "InvoiceCurrency", "", "Měna");
            setDisplayName(channel, "InvoiceDate", "", "Datum dokumentu");
            setDisplayName(channel, "InvoiceDeliveryDate", "", "Dodací lhůta");
            setDisplayName(channel, "InvoiceDeliveryNote", "", "Číslo dodacího listu");
            setDisplayName(channel, "InvoiceFreightAmount", "", "Dopravné");
            setDisplayName(channel, "InvoiceHandlingCharges", "", "Manipulační poplatky");
            setDisplayName(channel, "InvoiceNumber", "", "Referenční číslo");
            setDisplayName(channel, "InvoiceOrderNumber", "", "Číslo objednávky");
            setDisplayName(channel, "InvoiceRequesterEmail", "", "E-mail žadatele");
            setDisplayName(channel, "InvoiceNetAmount", "", "Základ DPH");
            setDisplayName(channel, "InvoiceTotalAmount", "", "Částka celkem");
            setDisplayName(channel, "InvoiceTotalTaxAmount", "", "Celková částka na daních");
            setDisplayName(channel, "InvoiceVatAmount", "", "Částka DPH");
            setDisplayName(channel, "InvoiceVatAmount1", "", "Částka DPH 1");
            setDisplayName(channel, "InvoiceVatAmount2", "", "Částka DPH 2");
            setDisplayName(channel, "InvoiceVatAmount3", "", "Částka DPH 3");
            setDisplayName(channel, "InvoiceVatAmount4", "", "Částka DPH 4");
            setDisplayName(channel, "InvoiceVatID", "", "DIČ dodavatele");
            setDisplayName(channel, "InvoiceVatID1", "", "DIČ dodavatele 1");
            setDisplayName(channel, "InvoiceVatID2", "", "DIČ dodavatele 2");
            setDisplayName(channel, "InvoiceVatID3", "", "DIČ dodavatele 3");
            setDisplayName(channel, "InvoiceVatID4", "", "DIČ dodavatele 4");
            setDisplayName(channel, "InvoiceVatID5", "", "DIČ dodavatele 5");
            setDisplayName(channel, "InvoiceVatRate", "", "Sazba DPH");
            setDisplayName(channel, "InvoiceVatRate1", "", "Sazba DPH 1");
            setDisplayName(channel, "InvoiceVatRate2", "", "Sazba DPH 2");
            setDisplayName(channel, "InvoiceVatRate3", "", "Sazba DPH 3");
            setDisplayName(channel, "InvoiceVatRate4", "", "Sazba DPH 4");
            setDisplayName(channel, "InvoiceVendorName", "", "Dodavatel – název");
            setDisplayName(channel, "InvoiceVendorNumber", "", "Číslo dodavatele");
            // With a column name as the second argument, the label applies to that column of the
            // "InvoiceItems" table only.
            setDisplayName(channel, "InvoiceItems", "ItemAmount", "Částka");
            setDisplayName(channel, "InvoiceItems", "ItemDeliveryNote", "Dodací list – číslo");
            setDisplayName(channel, "InvoiceItems", "ItemDescription", "Popis položky");
            setDisplayName(channel, "InvoiceItems", "ItemPOLineNumber", "Č. řádku objednávky");
            setDisplayName(channel, "InvoiceItems", "ItemOrderNumber", "Č. objednávky");
            setDisplayName(channel, "InvoiceItems", "ItemQuantity", "Množství");
            setDisplayName(channel, "InvoiceItems", "ItemUnit", "Jednotky");
            setDisplayName(channel, "InvoiceItems", "ItemUnitPrice", "Cena za jednotku");
            setDisplayName(channel, "InvoiceItems", "ItemVatAmount", "DPH");
            setDisplayName(channel, "InvoiceItems", "ItemVatRate", "Sazba DPH");
            // Remit-to and ship-to address parts get labels with two different prefixes, so the
            // two addresses can be told apart.
            setDisplayName(channel, "RemitCity", "", "Fakturační adresa – město");
            setDisplayName(channel, "RemitCountry", "", "Fakturační adresa – země");
            setDisplayName(channel, "RemitHouseNumber", "", "Fakturační adresa – č. p.");
            setDisplayName(channel, "RemitRegion", "", "Fakturační adresa – region");
            setDisplayName(channel, "RemitStreet", "", "Fakturační adresa – ulice");
            setDisplayName(channel, "RemitZIP", "", "Fakturační adresa – PSČ");
            setDisplayName(channel, "ShipCity", "", "Dodací adresa – město");
            setDisplayName(channel, "ShipCountry", "", "Dodací adresa – země");
            setDisplayName(channel, "ShipHouseNumber", "", "Dodací adresa – č. p.");
            setDisplayName(channel, "ShipRegion", "", "Dodací adresa – region");
            setDisplayName(channel, "ShipStreet", "", "Dodací adresa – ulice");
            setDisplayName(channel, "ShipZIP", "", "Dodací adresa – PSČ");
            setDisplayName(channel, "ListPO", "", "Seznam objednávek");
            setDisplayName(channel, "ListDN", "", "Seznam dodacích listů");
            setDisplayName(channel, "InvoiceItems", "ItemSignFlag", "Má dáti\u00A0/ Dal");

            // These calls use the overload without a sub-field argument, passing just field name
            // and label. They cover recipient and vendor bank and address fields.
            setDisplayName(channel, "InvoiceRecipientName", "Příjemce faktury");
            setDisplayName(channel, "InvoiceRecipientName2", "Příjemce faktury 2");
            setDisplayName(channel, "InvoiceRecipientVatID", "DIČ příjemce faktury");
            setDisplayName(channel, "InvoiceVendorBankAccount", "Číslo bankovního účtu dodavatele");
            setDisplayName(channel, "InvoiceVendorBankName", "Název banky dodavatele");
            setDisplayName(channel, "InvoiceVendorBankNumber", "Kód banky dodavatele");
            setDisplayName(channel, "InvoiceVendorCity", "Dodavatel – město");
            setDisplayName(channel, "InvoiceVendorIBAN", "Dodavatel – číslo IBAN");
            setDisplayName(channel, "InvoiceVendorName2", "Dodavatel – název 2");
            setDisplayName(channel, "InvoiceVendorPOBOX", "Dodavatel – P. O. BOX");
            setDisplayName(channel, "InvoiceVendorPOBOXZIP", "Dodavatel – PSČ P. O. BOX");
            setDisplayName(channel, "InvoiceVendorState", "Dodavatel – země");
            setDisplayName(channel, "InvoiceVendorStreet", "Dodavatel – ulice");
            setDisplayName(channel, "InvoiceVendorSWIFT", "Dodavatel – číslo SWIFT");
            setDisplayName(channel, "InvoiceVendorZIP", "Dodavatel – PSČ");
            #endregion

        }



    }


}
