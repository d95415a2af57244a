/*
 * Supplies the Italian labels for invoice fields. The constructor binds the strategy to the
 * Italian country entry and a list of culture codes. The setCountrySpecifics override then pushes
 * one fixed Italian display name per field onto whichever output channel it is given. Each
 * setDisplayName call names a field, sometimes a field inside the InvoiceItems group, and the text
 * to show for it. The only state is the inherited Country and Cultures values set at construction,
 * so the labels written depend on nothing but the channel passed in.
 */
using System;
using DrabeTix.Diagnostics.Tracing;
using DrabeTix.Data.Xml.Schema;

/* ------------------------------------------------------------------------- */
namespace DalmeVia.Common
	{
	/// <summary>
	/// Marked for .NET runtime serialization, so any field added to this class must itself be
	/// serializable, or serializing an instance will throw.
	/// </summary>
	[Serializable]
	public class IT_InvoiceStrategy : InvoiceDocumentTypeStrategy
		{
		/// <summary>
		/// Both inherited properties are set here, before the strategy is used. Country is looked
		/// up by the culture name "it-IT" rather than built locally.
		/// </summary>
		public IT_InvoiceStrategy()
			{
			Country = Country.GetCountry( "it-IT" );
			// This holds 17 space-separated culture codes with it-IT first. NL_InvoiceStrategy
			// lists the same 17 codes in a different order, with nl-NL and nl-BE leading. Edit it
			// as a space-separated list: no commas and no trailing separator.
			Cultures = "it-IT de-AT fr-BE de-CH de-DE da-DK es-ES fi-FI fr-FR en-GB nl-NL nl-BE nb-NO nn-NO sv-SE en-US ja-JP";
			}
		/// <summary>
		/// Only writes labels into the given channel and returns nothing. Every argument except the
		/// channel is a literal, so two channels passed here receive identical Italian labels.
		/// </summary>
		public override void setCountrySpecifics( OutputChannel channel )
			{
			// Calls with an empty second argument address a field by its first name alone. Here
			// that is the InvoiceItems group itself, as opposed to the item-level calls further
			// down, which pass a second name.
			setDisplayName( channel, "InvoiceItems", "", "Voci della fattura" );
			setDisplayName( channel, "CompanyCode", "", "Società" );
			setDisplayName( channel, "ESRReferenceNumber", "", "Numero ESR" );
			setDisplayName( channel, "InvoiceCreditMemo", "", "Nota di accredito" );
			setDisplayName( channel, "InvoiceCurrency", "", "Divisa" );
			setDisplayName( channel, "InvoiceDate", "", "Data documento" );
			setDisplayName( channel, "InvoiceDeliveryDate", "", "Data consegna" );
			setDisplayName( channel, "InvoiceDeliveryNote", "", "Numero bolla di consegna" );
			setDisplayName( channel, "InvoiceFreightAmount", "", "Importo trasporto" );
			setDisplayName( channel, "InvoiceHandlingCharges", "", "Spese di gestione" );
			setDisplayName( channel, "InvoiceNumber", "", "Numero di riferimento" );
			setDisplayName( channel, "InvoiceOrderNumber", "", "Numero OdA" );
			setDisplayName( channel, "InvoiceRequesterEmail", "", "E-mail richiedente" );
			setDisplayName( channel, "InvoiceNetAmount", "", "Importo netto" );
			setDisplayName( channel, "InvoiceTotalAmount", "", "Importo lordo" );
			setDisplayName( channel, "InvoiceTotalTaxAmount", "", "Importo totale imposta" );
			setDisplayName( channel, "InvoiceVatAmount", "", "Importo IVA" );
			// Each numbered variant gets its own label with the same suffix number. The VAT
			// amounts and rates run from 1 to 4, while the VAT IDs below run from 1 to 5.
			setDisplayName( channel, "InvoiceVatAmount1", "", "Importo IVA 1" );
			setDisplayName( channel, "InvoiceVatAmount2", "", "Importo IVA 2" );
			setDisplayName( channel, "InvoiceVatAmount3", "", "Importo IVA 3" );
			setDisplayName( channel, "InvoiceVatAmount4", "", "Importo IVA 4" );
			setDisplayName( channel, "InvoiceVatID", "", "P. IVA fornitore" );
			setDisplayName( channel, "InvoiceVatID1", "", "P. IVA fornitore 1" );
			setDisplayName( channel, "InvoiceVatID2", "", "P. IVA fornitore 2" );
			setDisplayName( channel, "InvoiceVatID3", "", "P. IVA fornitore 3" );
			setDisplayName( channel, "InvoiceVatID4", "", "P. IVA fornitore 4" );
			setDisplayName( channel, "InvoiceVatID5", "", "P. IVA fornitore 5" );
			setDisplayName( channel, "InvoiceVatRate", "", "Aliquota fiscale" );
			setDisplayName( channel, "InvoiceVatRate1", "", "Aliquota fiscale 1" );
			setDisplayName( channel, "InvoiceVatRate2", "", "Aliquota fiscale 2" );
			setDisplayName( channel, "InvoiceVatRate3", "", "Aliquota fiscale 3" );
			setDisplayName( channel, "InvoiceVatRate4", "", "Aliquota fiscale 4" );
			setDisplayName( channel, "InvoiceVendorName", "", "Nome fornitore" );
			setDisplayName( channel, "InvoiceVendorNumber", "", "Numero fornitore" );
			// From here to the ItemVatRate call, the first argument stays "InvoiceItems" and the
			// second names a field inside each invoice item. These labels therefore attach to item
			// columns, not to the header fields above, even where the Italian text matches, as
			// "Aliquota fiscale" does.
			setDisplayName( channel, "InvoiceItems", "ItemAmount", "Importo" );
			setDisplayName( channel, "InvoiceItems", "ItemDeliveryNote", "N. bolla di consegna" );
			setDisplayName( channel, "InvoiceItems", "ItemDescription", "Descr. articolo" );
			setDisplayName( channel, "InvoiceItems", "ItemPOLineNumber", "N. riga OdA" );
			setDisplayName( channel, "InvoiceItems", "ItemOrderNumber", "N. OdA" );
			setDisplayName( channel, "InvoiceItems", "ItemQuantity", "Quantità" );
			setDisplayName( channel, "InvoiceItems", "ItemUnit", "Unità ordine" );
			setDisplayName( channel, "InvoiceItems", "ItemUnitPrice", "Prezzo unitario" );
			setDisplayName( channel, "InvoiceItems", "ItemVatAmount", "Importo imposta" );
			setDisplayName( channel, "InvoiceItems", "ItemVatRate", "Aliquota fiscale" );
			setDisplayName( channel, "RemitCity", "", "Città di restituzione" );
			setDisplayName( channel, "RemitCountry", "", "Paese di restituzione" );
			setDisplayName( channel, "RemitHouseNumber", "", "N. civico di restituzione" );
			setDisplayName( channel, "RemitRegion", "", "Regione di restituzione" );
			setDisplayName( channel, "RemitStreet", "", "Via di restituzione" );
			setDisplayName( channel, "RemitZIP", "", "CAP di restituzione" );
			setDisplayName( channel, "ShipCity", "", "Città di spedizione" );
			setDisplayName( channel, "ShipCountry", "", "Paese di spedizione" );
			setDisplayName( channel, "ShipHouseNumber", "", "N. civico di spedizione" );
			setDisplayName( channel, "ShipRegion", "", "Regione di spedizione" );
			setDisplayName( channel, "ShipStreet", "", "Via di spedizione" );
			setDisplayName( channel, "ShipZIP", "", "CAP di spedizione" );
			setDisplayName( channel, "ListPO", "", "Elenco numeri OdA" );
			setDisplayName( channel, "ListDN", "", "Elenco numeri bolle di consegna" );
			// ItemSignFlag sits after the remit, ship and list fields but is still addressed as an
			// item field, through the same group-plus-field pair as the other item labels.
			setDisplayName( channel, "InvoiceItems", "ItemSignFlag", "Dare/Avere" );
			// From here to the end, setDisplayName is called with three arguments, an overload
			// without the second field name. The recipient, vendor address and bank fields are
			// each addressed by a single name.
			setDisplayName( channel, "InvoiceRecipientName", "Destinatario fattura" );
			setDisplayName( channel, "InvoiceRecipientName2", "Destinatario fattura 2" );
			setDisplayName( channel, "InvoiceRecipientVatID", "P. IVA destinatario fattura" );
			setDisplayName( channel, "InvoiceVendorBankAccount", "Numero conto bancario fornitore" );
			setDisplayName( channel, "InvoiceVendorBankName", "Nome conto bancario fornitore" );
			setDisplayName( channel, "InvoiceVendorBankNumber", "Nome banca fornitore" );
			setDisplayName( channel, "InvoiceVendorCity", "Città fornitore" );
			setDisplayName( channel, "InvoiceVendorIBAN", "IBAN fornitore" );
			setDisplayName( channel, "InvoiceVendorName2", "Nome fornitore 2" );
			setDisplayName( channel, "InvoiceVendorPOBOX", "Cassetta postale fornitore" );
			setDisplayName( channel, "InvoiceVendorPOBOXZIP", "CAP cassetta postale fornitore" );
			setDisplayName( channel, "InvoiceVendorState", "Stato fornitore" );
			setDisplayName( channel, "InvoiceVendorStreet", "Indirizzo fornitore" );
			setDisplayName( channel, "InvoiceVendorSWIFT", "Numero BIC fornitore" );
			setDisplayName( channel, "InvoiceVendorZIP", "CAP fornitore" );
			}
		}
		}
