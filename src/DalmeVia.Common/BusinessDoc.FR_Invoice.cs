/*
 * Defines invoice document-type strategies for France, Great Britain and Hungary, each deriving
 * from InvoiceDocumentTypeStrategy. Each constructor looks up Country from a culture code through
 * Country.GetCountry and stores a space-separated list of culture codes in Cultures. Each
 * setCountrySpecifics override receives an OutputChannel and relabels its fields by internal name.
 * The French and Hungarian versions supply native-language names for header fields, InvoiceItems
 * sub-fields, remit-to and ship-to address parts, and vendor and recipient details. The British
 * override leaves the channel untouched.
 */
using System;
using System.Windows.Forms;

using DrabeTix.Data.Xml.Norm;
using DrabeTix.Data.Xml.Schema;
using DrabeTix.Diagnostics.Tracing;
using DrabeTix.Runtime.Base;

namespace DalmeVia.Common
{
    /// <summary>
    /// Marked [Serializable], so the standard runtime formatters can serialize instances, provided
    /// the base class and any field types are serializable as well.
    /// </summary>
    [Serializable]
    public class FR_InvoiceStrategy : InvoiceDocumentTypeStrategy
    {
        /// <summary>
        /// The constructor only assigns the two inherited settings. All relabelling waits until
        /// setCountrySpecifics is called with a channel.
        /// </summary>
        public FR_InvoiceStrategy()
        {
            // The country comes from the "fr-FR" code. The other strategies use the same
            // GetCountry lookup with their own codes.
            Country = Country.GetCountry("fr-FR");
            // One string of 17 culture codes separated by single spaces, with the home culture
            // fr-FR placed first, as the British list does with en-GB.
            Cultures = "fr-FR de-AT fr-BE de-CH de-DE da-DK es-ES fi-FI en-GB it-IT nl-NL nl-BE nb-NO nn-NO sv-SE en-US ja-JP";
        }


        /// <summary>
        /// Every call names a field by the same internal name it is given when fields are created,
        /// for example by AddField or AddSubField in the Indian createInvoiceFields. The second
        /// string chooses between the field itself (empty) and one of its sub-fields, and the last
        /// string is the new label.
        /// </summary>
        public override void setCountrySpecifics(OutputChannel channel)
        {
            // With an empty sub-field name, the label goes to the InvoiceItems group entry itself.
            // The per-item column labels further down pass the same group name plus a sub-field
            // name.
            setDisplayName(channel, "InvoiceItems", "", "Postes facture");
            setDisplayName(channel, "CompanyCode", "", "Société ");
            setDisplayName(channel, "ESRReferenceNumber", "", "Numéro ESR ");
            setDisplayName(channel, "InvoiceCreditMemo", "", "Avoir ");
            setDisplayName(channel, "InvoiceCurrency", "", "Devise ");
            setDisplayName(channel, "InvoiceDate", "", "Date document ");
            setDisplayName(channel, "InvoiceDeliveryDate", "", "Date approv. ");
            setDisplayName(channel, "InvoiceDeliveryNote", "", "N° bon de livraison ");
            setDisplayName(channel, "InvoiceFreightAmount", "", "Montant du fret ");
            setDisplayName(channel, "InvoiceHandlingCharges", "", "Frais de manutention ");
            setDisplayName(channel, "InvoiceNumber", "", "N° de référence ");
            setDisplayName(channel, "InvoiceOrderNumber", "", "N° cde d'achat ");
            setDisplayName(channel, "InvoiceRequesterEmail", "", "E-mail demandeur ");
            setDisplayName(channel, "InvoiceNetAmount", "", "Montant net ");
            setDisplayName(channel, "InvoiceTotalAmount", "", "Montant brut ");
            setDisplayName(channel, "InvoiceTotalTaxAmount", "", "Total TVA ");
            setDisplayName(channel, "InvoiceVatAmount", "", "Montant TVA ");
            // The numbered VAT amount and rate slots 1 to 4 only get a numeric suffix here. The
            // Indian strategy gives the same slots specific meanings (CGST, IGST, SGST and TCS).
            setDisplayName(channel, "InvoiceVatAmount1", "", "Montant TVA 1");
            setDisplayName(channel, "InvoiceVatAmount2", "", "Montant TVA 2");
            setDisplayName(channel, "InvoiceVatAmount3", "", "Montant TVA 3");
            setDisplayName(channel, "InvoiceVatAmount4", "", "Montant TVA 4");
            setDisplayName(channel, "InvoiceVatID", "", "N° TVA intracom. fourn. ");
            // InvoiceVatID and InvoiceVatID1 to InvoiceVatID5 are six separate fields, so each one
            // needs its own label.
            setDisplayName(channel, "InvoiceVatID1", "", "N° TVA fourn. ");
            setDisplayName(channel, "InvoiceVatID2", "", "N° TVA fourn. 2");
            setDisplayName(channel, "InvoiceVatID3", "", "N° TVA fourn. 3");
            setDisplayName(channel, "InvoiceVatID4", "", "N° TVA fourn. 4");
            setDisplayName(channel, "InvoiceVatID5", "", "N° TVA fourn. 5");
            setDisplayName(channel, "InvoiceVatRate", "", "Taux de TVA");
            setDisplayName(channel, "InvoiceVatRate1", "", "Taux de TVA 1");
            setDisplayName(channel, "InvoiceVatRate2", "", "Taux de TVA 2");
            setDisplayName(channel, "InvoiceVatRate3", "", "Taux de TVA 3");
            setDisplayName(channel, "InvoiceVatRate4", "", "Taux de TVA 4");
            setDisplayName(channel, "InvoiceVendorName", "", "Nom fournisseur ");
            setDisplayName(channel, "InvoiceVendorNumber", "", "N° fournisseur ");
            // Item column labels: the first name is the group created by AddGroup and the second
            // is the sub-field inside it. These calls rename columns of each item row, not header
            // fields.
            setDisplayName(channel, "InvoiceItems", "ItemAmount", "Montant");
            setDisplayName(channel, "InvoiceItems", "ItemDeliveryNote", "N° bon de liv.");
            setDisplayName(channel, "InvoiceItems", "ItemDescription", "Descript. du poste");
            setDisplayName(channel, "InvoiceItems", "ItemPOLineNumber", "N° poste cde d'achat");
            setDisplayName(channel, "InvoiceItems", "ItemOrderNumber", "N° cde d'achat");
            setDisplayName(channel, "InvoiceItems", "ItemQuantity", "Quantité");
            setDisplayName(channel, "InvoiceItems", "ItemUnit", "Unité d'achat");
            setDisplayName(channel, "InvoiceItems", "ItemUnitPrice", "Prix unitaire");
            setDisplayName(channel, "InvoiceItems", "ItemVatAmount", "Montant TVA");
            setDisplayName(channel, "InvoiceItems", "ItemVatRate", "Taux de TVA");
            // Remit-to address block, split into six separate fields: city, country, house number,
            // region, street and postal code.
            setDisplayName(channel, "RemitCity", "", "Livraison : ville ");
            setDisplayName(channel, "RemitCountry", "", "Livraison : pays ");
            setDisplayName(channel, "RemitHouseNumber", "", "Livraison : n° bât. ");
            setDisplayName(channel, "RemitRegion", "", "Livraison : région ");
            setDisplayName(channel, "RemitStreet", "", "Livraison : rue ");
            setDisplayName(channel, "RemitZIP", "", "Livraison : code postal ");
            // Ship-to address block with the same six parts as the remit-to block.
            setDisplayName(channel, "ShipCity", "", "Destinataire : ville ");
            setDisplayName(channel, "ShipCountry", "", "Destinataire : pays ");
            setDisplayName(channel, "ShipHouseNumber", "", "Destinataire : n° bât. ");
            setDisplayName(channel, "ShipRegion", "", "Destinataire : région ");
            setDisplayName(channel, "ShipStreet", "", "Destinaire : rue ");
            setDisplayName(channel, "ShipZIP", "", "Destinataire : code postal ");
            // ListPO and ListDN are the fields the Indian strategy creates with the MultiValue
            // control, holding lists of order and delivery-note numbers.
            setDisplayName(channel, "ListPO", "", "Liste N° cde d'achat");
            setDisplayName(channel, "ListDN", "", "Liste N° de bon de livraison");
            // ItemSignFlag is an item sub-field. Although it comes after the header lists, it
            // still passes InvoiceItems as the group.
            setDisplayName(channel, "InvoiceItems", "ItemSignFlag", "Débit/Crédit");
            // From here on, calls pass three arguments and so bind to the setDisplayName overload
            // without a sub-field parameter. All of these are header-level recipient and vendor
            // fields.
            setDisplayName(channel, "InvoiceRecipientName", "Destinataire facture");
            setDisplayName(channel, "InvoiceRecipientName2", "Destinataire facture 2");
            setDisplayName(channel, "InvoiceRecipientVatID", "N° TVA Destinataire facture");
            setDisplayName(channel, "InvoiceVendorBankAccount", "N° de compte bancaire du fournisseur");
            setDisplayName(channel, "InvoiceVendorBankName", "Nom du compte bancaire du fournisseur");
            setDisplayName(channel, "InvoiceVendorBankNumber", "Nom de la banque du fournisseur");
            setDisplayName(channel, "InvoiceVendorCity", "Ville du fournisseur");
            setDisplayName(channel, "InvoiceVendorIBAN", "N° IBAN du fournisseur");
            setDisplayName(channel, "InvoiceVendorName2", "Nom du fournisseur 2");
            setDisplayName(channel, "InvoiceVendorPOBOX", "Boîte postale du fournisseur");
            setDisplayName(channel, "InvoiceVendorPOBOXZIP", "Code postal du fournisseur");
            setDisplayName(channel, "InvoiceVendorState", "Etat/Province du fournisseur");
            setDisplayName(channel, "InvoiceVendorStreet", "Rue du fournisseur");
            setDisplayName(channel, "InvoiceVendorSWIFT", "N° SWIFT du fournisseur");
            setDisplayName(channel, "InvoiceVendorZIP", "Code postal du fournisseur");
        }
    }

    /// <summary>
    /// British strategy. It is serializable like the others, and only its constructor does any
    /// work.
    /// </summary>
    [Serializable]
    public class GB_InvoiceStrategy : InvoiceDocumentTypeStrategy
    {
        public GB_InvoiceStrategy()
        {
            // The country is resolved from "en-GB".
            Country = Country.GetCountry("en-GB");
            // 18 codes with en-GB first. Among the strategies shown, this is the only list
            // containing pt-PT.
            Cultures = "en-GB de-AT fr-BE de-CH de-DE da-DK es-ES pt-PT fi-FI fr-FR it-IT nl-NL nl-BE nb-NO nn-NO sv-SE en-US ja-JP";
        }


        /// <summary>
        /// Empty override: no field is renamed or hidden for British invoices, so the channel keeps
        /// whatever labels it already has when this is called.
        /// </summary>
        public override void setCountrySpecifics(OutputChannel channel)
        {
        }
    }

    /// <summary>
    /// Hungarian strategy, built the same way as the French one.
    /// </summary>
    [Serializable]
    public class HU_InvoiceStrategy : InvoiceDocumentTypeStrategy
    {
        public HU_InvoiceStrategy()
        {
            // The country is resolved from "hu-HU". The culture list that follows starts with
            // de-DE rather than the home culture.
            Country = Country.GetCountry("hu-HU");
            // alapban minden nyelven menjen
            Cultures = "de-DE hu-HU en-GB de-AT fr-BE de-CH de-DE da-DK es-ES fi-FI fr-FR it-IT nl-NL nl-BE nb-NO nn-NO sv-SE en-US ja-JP";
        }


        /// <summary>
        /// Uses the same field names and the same split between four-argument calls (with
        /// sub-field) and three-argument calls as the French method. It sets no label for
        /// ESRReferenceNumber, so that field keeps the label it already has on the channel.
        /// </summary>
        public override void setCountrySpecifics(OutputChannel channel)
        {
            // An empty sub-field name again targets the InvoiceItems group entry, not a column.
            setDisplayName(channel, "InvoiceItems", "", "Számlatételek");
            setDisplayName(channel, "CompanyCode", "", "Vállalat");
            setDisplayName(channel, "InvoiceCreditMemo", "", "Jóváírás");
            setDisplayName(channel, "InvoiceCurrency", "", "Pénznem");
            setDisplayName(channel, "InvoiceDate", "", "Bizonylat dátuma");
            setDisplayName(channel, "InvoiceDeliveryDate", "", "Teljesítés dátuma");
            setDisplayName(channel, "InvoiceDeliveryNote", "", "Szállítólevél száma");
            setDisplayName(channel, "InvoiceFreightAmount", "", "Szállítási költség");
            setDisplayName(channel, "InvoiceHandlingCharges", "", "Kezelési költségek");
            setDisplayName(channel, "InvoiceNumber", "", "Referencia");
            setDisplayName(channel, "InvoiceOrderNumber", "", "Megrendelés száma");
            setDisplayName(channel, "InvoiceRequesterEmail", "", "Számlafogadó email címe");
            setDisplayName(channel, "InvoiceNetAmount", "", "Nettó összeg");
            setDisplayName(channel, "InvoiceTotalAmount", "", "Bruttó összeg");
            setDisplayName(channel, "InvoiceTotalTaxAmount", "", "Teljes adóösszeg");
            setDisplayName(channel, "InvoiceVatAmount", "", "ÁFA összege");
            // The numbered VAT slots carry an ordinal prefix ("1.", "2." and so on) instead of the
            // numeric suffix used in the French labels.
            setDisplayName(channel, "InvoiceVatAmount1", "", "1. ÁFA összege");
            setDisplayName(channel, "InvoiceVatAmount2", "", "2. ÁFA összege");
            setDisplayName(channel, "InvoiceVatAmount3", "", "3. ÁFA összege");
            setDisplayName(channel, "InvoiceVatAmount4", "", "4. ÁFA összege");
            setDisplayName(channel, "InvoiceVatID", "", "Szállító ÁFA azonosítója");
            setDisplayName(channel, "InvoiceVatID1", "", "Szállító adószáma");
            setDisplayName(channel, "InvoiceVatID2", "", "Szállító adószáma 2");
            setDisplayName(channel, "InvoiceVatID3", "", "Szállító adószáma 3");
            setDisplayName(channel, "InvoiceVatID4", "", "Szállító adószáma 4");
            setDisplayName(channel, "InvoiceVatID5", "", "Szállító adószáma 5");
            setDisplayName(channel, "InvoiceVatRate", "", "Adókulcs");
            setDisplayName(channel, "InvoiceVatRate1", "", "1. adókulcs");
            setDisplayName(channel, "InvoiceVatRate2", "", "2. adókulcs");
            setDisplayName(channel, "InvoiceVatRate3", "", "3. adókulcs");
            setDisplayName(channel, "InvoiceVatRate4", "", "4. adókulcs");
            setDisplayName(channel, "InvoiceVendorName", "", "Szállító neve");
            setDisplayName(channel, "InvoiceVendorNumber", "", "Szállító kódja");
            // Item column labels, each addressed as the InvoiceItems group plus a sub-field name.
            setDisplayName(channel, "InvoiceItems", "ItemAmount", "Összeg");
            setDisplayName(channel, "InvoiceItems", "ItemDeliveryNote", "Szállítólevél száma");
            setDisplayName(channel, "InvoiceItems", "ItemDescription", "Tétel megnevezése");
            setDisplayName(channel, "InvoiceItems", "ItemPOLineNumber", "Megrendelés tétel");
            setDisplayName(channel, "InvoiceItems", "ItemOrderNumber", "Megrendelés száma");
            setDisplayName(channel, "InvoiceItems", "ItemQuantity", "Mennyiség");
            setDisplayName(channel, "InvoiceItems", "ItemUnit", "Megrendelési egység");
            setDisplayName(channel, "InvoiceItems", "ItemUnitPrice", "Egységár");
            setDisplayName(channel, "InvoiceItems", "ItemVatAmount", "Adó összege");
            setDisplayName(channel, "InvoiceItems", "ItemVatRate", "Adókulcs");
            // The remit-to block uses a shared prefix word, and the ship-to block below uses
            // another, so the six address parts of each stay distinguishable.
            setDisplayName(channel, "RemitCity", "", "Átutalási helység");
            setDisplayName(channel, "RemitCountry", "", "Átutalási ország");
            setDisplayName(channel, "RemitHouseNumber", "", "Átutalási házszám");
            setDisplayName(channel, "RemitRegion", "", "Átutalási régió");
            setDisplayName(channel, "RemitStreet", "", "Átutalási utcanév");
            setDisplayName(channel, "RemitZIP", "", "Átutalási irányítószám");
            setDisplayName(channel, "ShipCity", "", "Árufogadó helység");
            setDisplayName(channel, "ShipCountry", "", "Árufogadó ország");
            setDisplayName(channel, "ShipHouseNumber", "", "Árufogadó házszám");
            setDisplayName(channel, "ShipRegion", "", "Árufogadó régió");
            setDisplayName(channel, "ShipStreet", "", "Árufogadó utcanév");
            setDisplayName(channel, "ShipZIP", "", "Árufogadó irányítószám");
            setDisplayName(channel, "ListPO", "", "Megrendelésszám-lista");
            setDisplayName(channel, "ListDN", "", "Szállítólevélszám-lista");
            // ItemSignFlag belongs to the item group, even though it sits after ListPO and ListDN.
            setDisplayName(channel, "InvoiceItems", "ItemSignFlag", "Tartozik/követel");
            // Three-argument overload from here on, covering recipient and vendor header fields.
            setDisplayName(channel, "InvoiceRecipientName", "Számlafogadó");
            setDisplayName(channel, "InvoiceRecipientName2", "2. számlafogadó");
            setDisplayName(channel, "InvoiceRecipientVatID", "Számlafogadó ÁFA-azonosítója");
            setDisplayName(channel, "InvoiceVendorBankAccount", "Szállító bankszámlaszáma");
            setDisplayName(channel, "InvoiceVendorBankName", "Szállító bankszámlájának neve");
            setDisplayName(channel, "InvoiceVendorBankNumber", "Szállító bankjának neve");
            setDisplayName(channel, "InvoiceVendorCity", "Szállító helysége");
            setDisplayName(channel, "InvoiceVendorIBAN", "Szállító IBAN-kódja");
            setDisplayName(channel, "InvoiceVendorName2", "2. szállító neve");
            setDisplayName(channel, "InvoiceVendorPOBOX", "Szállító postafiókszáma");
            setDisplayName(channel, "InvoiceVendorPOBOXZIP", "Szállító postafiókjának irányítószáma");
            setDisplayName(channel, "InvoiceVendorState", "Szállító állama");
            setDisplayName(channel, "InvoiceVendorStreet", "Szállító utcaneve");
            setDisplayName(channel, "InvoiceVendorSWIFT", "Szállító SWIFT-kódja");
            setDisplayName(channel, "InvoiceVendorZIP", "Szállító irányítószáma");
        }
    }
}
