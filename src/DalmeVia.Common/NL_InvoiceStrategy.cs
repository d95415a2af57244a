/*
 * Supplies the Dutch labels for invoice fields. The constructor ties the strategy to the Dutch
 * country entry and a culture list led by the two Dutch-language codes. The setCountrySpecifics
 * override writes one fixed Dutch display name per field onto the output channel passed in. It
 * covers header fields, the InvoiceItems group and its item columns, and finally vendor, recipient
 * and bank fields through a shorter setDisplayName form. Nothing is kept between calls apart from
 * the Country and Cultures values assigned at construction.
 */
using System;
using DrabeTix.Diagnostics.Tracing;
using DrabeTix.Data.Xml.Schema;

/* ------------------------------------------------------------------------- */
namespace DalmeVia.Common
	{
	/// <summary>
	/// Instances can go through .NET runtime serialization, which requires any field added later to
	/// be serializable as well; otherwise serializing an instance throws.
	/// </summary>
	[Serializable]
	public class NL_InvoiceStrategy : InvoiceDocumentTypeStrategy
		{
		/// <summary>
		/// Country comes from a lookup by the culture name "nl-NL", and Cultures is a literal. Both
		/// are inherited properties filled before setCountrySpecifics can be called on the
		/// instance.
		/// </summary>
		public NL_InvoiceStrategy()
			{
			Country = Country.GetCountry( "nl-NL" );
			// Holds the same 17 codes as the Italian strategy, but nl-NL and nl-BE come first and
			// it-IT moves into the middle. Codes are separated by single spaces only.
			Cultures = "nl-NL nl-BE de-AT fr-BE de-CH de-DE da-DK es-ES fi-FI fr-FR en-GB it-IT nb-NO nn-NO sv-SE en-US ja-JP";
			}
		/// <summary>
		/// Its only effect is on the channel argument. Because every label and field name is a
		/// literal, the result for a given channel never varies between calls or instances.
		/// </summary>
		public override void setCountrySpecifics( OutputChannel channel )
			{
			// An empty second argument addresses a field by its first name alone. This call labels
			// the InvoiceItems group itself, while later calls pairing "InvoiceItems" with an item
			// field name label the columns within it.
			setDisplayName( channel, "InvoiceItems", "", "Factuurposten" );
			setDisplayName( channel, "CompanyCode", "", "Bedrijfsnummer" );
			setDisplayName( channel, "ESRReferenceNumber", "", "ESR-nummer" );
			setDisplayName( channel, "InvoiceCreditMemo", "", "Creditnota" );
			setDisplayName( channel, "InvoiceCurrency", "", "Valuta" );
			setDisplayName( channel, "InvoiceDate", "", "Datum van document" );
			setDisplayName( channel, "InvoiceDeliveryDate", "", "Ontvangstdatum" );
			setDisplayName( channel, "InvoiceDeliveryNote", "", "Nummer van afleveringsbewijs" );
			setDisplayName( channel, "InvoiceFreightAmount", "", "Vrachtkosten" );
			setDisplayName( channel, "InvoiceHandlingCharges", "", "Verwerkingskosten" );
			setDisplayName( channel, "InvoiceNumber", "", "Referentienummer" );
			setDisplayName( channel, "InvoiceOrderNumber", "", "PO-nummer" );
			setDisplayName( channel, "InvoiceRequesterEmail", "", "E-mail van aanvrager" );
			setDisplayName( channel, "InvoiceNetAmount", "", "Nettobedrag" );
			setDisplayName( channel, "InvoiceTotalAmount", "", "Brutobedrag" );
			setDisplayName( channel, "InvoiceTotalTaxAmount", "", "Totaal van omzetbelasting" );
			setDisplayName( channel, "InvoiceVatAmount", "", "BTW-bedrag" );
			// The numbered amount and rate variants run from 1 to 4 and repeat the base label with
			// the number appended. The VAT ID variants below run from 1 to 5.
			setDisplayName( channel, "InvoiceVatAmount1", "", "BTW-bedrag 1" );
			setDisplayName( channel, "InvoiceVatAmount2", "", "BTW-bedrag 2" );
			setDisplayName( channel, "InvoiceVatAmount3", "", "BTW-bedrag 3" );
			setDisplayName( channel, "InvoiceVatAmount4", "", "BTW-bedrag 4" );
			// The unnumbered VAT ID uses "BTW-nummer" wording, while the numbered ones use
			// "Fiscaal nummer". InvoiceVatID1 carries no trailing 1, unlike InvoiceVatID2 to
			// InvoiceVatID5.
			setDisplayName( channel, "InvoiceVatID", "", "BTW-nummer van leverancier" );
			setDisplayName( channel, "InvoiceVatID1", "", "Fiscaal nummer van leverancier" );
			setDisplayName( channel, "InvoiceVatID2", "", "Fiscaal nummer van leverancier 2" );
			setDisplayName( channel, "InvoiceVatID3", "", "Fiscaal nummer van leverancier 3" );
			setDisplayName( channel, "InvoiceVatID4", "", "Fiscaal nummer van leverancier 4" );
			setDisplayName( channel, "InvoiceVatID5", "", "Fiscaal nummer van leverancier 5" );
			setDisplayName( channel, "InvoiceVatRate", "", "BTW-tarief" );
			setDisplayName( channel, "InvoiceVatRate1", "", "BTW-tarief 1" );
			setDisplayName( channel, "InvoiceVatRate2", "", "BTW-tarief 2" );
			setDisplayName( channel, "InvoiceVatRate3", "", "BTW-tarief 3" );
			setDisplayName( channel, "InvoiceVatRate4", "", "BTW-tarief 4" );
			setDisplayName( channel, "InvoiceVendorName", "", "Naam van leverancier" );
			setDisplayName( channel, "InvoiceVendorNumber", "", "Nummer van leverancier" );
			// From here through ItemVatRate, the second argument names a field within each invoice
			// item, so these labels apply to item columns and not to the header fields of similar
			// name.
			setDisplayName( channel, "InvoiceItems", "ItemAmount", "Bedrag" );
			setDisplayName( channel, "InvoiceItems", "ItemDeliveryNote", "Nr. van afleveringsbewijs" );
			setDisplayName( channel, "InvoiceItems", "ItemDescription", "Art.omschrijving" );
			setDisplayName( channel, "InvoiceItems", "ItemPOLineNumber", "PO-regelnr." );
			setDisplayName( channel, "InvoiceItems", "ItemOrderNumber", "PO-nr." );
			setDisplayName( channel, "InvoiceItems", "ItemQuantity", "Aantal" );
			setDisplayName( channel, "InvoiceItems", "ItemUnit", "Ordereenheid" );
			setDisplayName( channel, "InvoiceItems", "ItemUnitPrice", "Stukprijs" );
			// The text is identical to the header InvoiceVatAmount label; only the InvoiceItems
			// group argument and the item field name separate the two fields.
			setDisplayName( channel, "InvoiceItems", "ItemVatAmount", "BTW-bedrag" );
			setDisplayName( channel, "InvoiceItems", "ItemVatRate", "BTW-tarief" );
			setDisplayName( channel, "RemitCity", "", "Plaats van remise" );
			setDisplayName( channel, "RemitCountry", "", "Land van remise" );
			setDisplayName( channel, "RemitHouseNumber", "", "Huisnummer van remise" );
			setDisplayName( channel, "RemitRegion", "", "Regio van remise" );
			setDisplayName( channel, "RemitStreet", "", "Straat van remise" );
			setDisplayName( channel, "RemitZIP", "", "Postcode van remise" );
			setDisplayName( channel, "ShipCity", "", "Plaats van aflevering" );
			setDisplayName( channel, "ShipCountry", "", "Land van aflevering" );
			setDisplayName( channel, "ShipHouseNumber", "", "Huisnummer van aflevering" );
			setDisplayName( channel, "ShipRegion", "", "Regio van aflevering" );
			setDisplayName( channel, "ShipStreet", "", "Straat van aflevering" );
			setDisplayName( channel, "ShipZIP", "", "Postcode van aflevering" );
			setDisplayName( channel, "ListPO", "", "Lijst PO-nummer" );
			setDisplayName( channel, "ListDN", "", "Lijst Afleveringsbriefnummer" );
			// ItemSignFlag is placed after the address and list fields but is still addressed
			// through the InvoiceItems group, like the other item columns.
			setDisplayName( channel, "InvoiceItems", "ItemSignFlag", "Debet/Kredit" );
			// The remaining calls use the three-argument overload of setDisplayName, which takes
			// no second field name. Recipient, vendor address and bank fields are each identified
			// by one name.
			setDisplayName( channel, "InvoiceRecipientName", "Factuuradres" );
			setDisplayName( channel, "InvoiceRecipientName2", "Factuuradres 2" );
			setDisplayName( channel, "InvoiceRecipientVatID", "Btw-nummer factuuradres" );
			setDisplayName( channel, "InvoiceVendorBankAccount", "Bankrekeningnummer leverancier" );
			setDisplayName( channel, "InvoiceVendorBankName", "Bankrekeningnaam leverancier" );
			setDisplayName( channel, "InvoiceVendorBankNumber", "Banknaam leverancier" );
			setDisplayName( channel, "InvoiceVendorCity", "Plaats leverancier" );
			setDisplayName( channel, "InvoiceVendorIBAN", "IBAN leverancier" );
			setDisplayName( channel, "InvoiceVendorName2", "Naam van leverancier 2" );
			setDisplayName( channel, "InvoiceVendorPOBOX", "Postbus leverancier" );
			setDisplayName( channel, "InvoiceVendorPOBOXZIP", "Postcode postbus leverancier" );
			setDisplayName( channel, "InvoiceVendorState", "Status leverancier" );
			setDisplayName( channel, "InvoiceVendorStreet", "Adres leverancier" );
			setDisplayName( channel, "InvoiceVendorSWIFT", "SWIFT-nummer leverancier" );
			setDisplayName( channel, "InvoiceVendorZIP", "Postcode leverancier" );
			}
		}
		}
