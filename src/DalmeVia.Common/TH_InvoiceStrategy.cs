/*
 * Defines the Thai invoice output. Unlike most country strategies, it overrides
 * createInvoiceFields and builds the whole field set itself. It adds a two-entry category combo
 * box, and vendor number and company code lookups, each followed by its database-backed fields.
 * Then come remit-to and ship-to addresses, header amounts and numbered VAT pairs, and an
 * InvoiceItems group with visible and hidden columns. List box, tax invoice and system fields come
 * last. Every field is added while the base installpredefinedfields flag is true, and the flag is
 * cleared at the end.
 */
using System;
using System.Collections.Generic;
using DrabeTix.Diagnostics.Tracing;

namespace DalmeVia.Common
{
	[Serializable]
	
	public class TH_InvoiceStrategy : InvoiceDocumentTypeStrategy
	{
		public TH_InvoiceStrategy()
		{
			Country = Country.GetCountry("th-TH");
			Cultures = "th-TH de-AT fr-BE de-CH de-DE da-DK es-ES fi-FI fr-FR en-GB it-IT nl-NL nl-BE nb-NO nn-NO sv-SE en-US ja-JP";
		}
		
		/// <summary>
		/// Fields are added in the order of the code, and each AddField or AddSubField call ends
		/// with an increasing number such as 10, 40 or 100. The only break is the System field,
		/// which is added last.
		/// </summary>
		public override void createInvoiceFields(OutputChannel channel)
		{
			// This flag is set before the first field and cleared after the last one, so it covers
			// every AddField, AddGroup and AddSubField call in this method.
			installpredefinedfields = true;

			// The cast throws InvalidCastException unless the channel's data source implements
			// IEditableDataSource.
			var ods = (IEditableDataSource) channel.DataSource;
			var field =
				AddField(channel, ods, "InvoiceCategory", "InvoiceCategory", "ART", false, false, 4);

			// The combo box gets one item per dictionary value, here the two Thai labels, and the
			// English keys are used only for lookup.
			field.PresentationProperties.ControlType = ControlType.ComboBox;
			var list = new Dictionary<string, string>();
			list.Add("Down payment","ชำระเงินลง");
			list.Add("Other", "อื่น ๆ");
			foreach (string key in list.Keys)
			{
				field.PresentationProperties.ComboBoxSettings.List.Add(new ComboBoxItem(list[key]));
			}

			// The vendor number is a lookup list over the VENDORID column of VendorsTableName. The
			// DisplayFormat places a row's values into a three-line template: company, then
			// street, then ZIP and city on one line.
			var vendornumber =
				AddField(channel, ods, "InvoiceVendorNumber", "Vendor Number", "InvoiceVendorNumber", true, true, 10);
			vendornumber.PresentationProperties.ControlType = ControlType.LookupList;
			vendornumber.PresentationProperties.LookupListSettings.Table = VendorsTableName;
			vendornumber.PresentationProperties.LookupListSettings.Column = "VENDORID";
			vendornumber.PresentationProperties.LookupListSettings.DisplayFormat =
				"<COMPANY>\n<STREET>\n<ZIP> <CITYNAME>";

			// This is called right after the vendor lookup is set up and before the remit-to
			// fields.
			createVendorDbFields(channel);

			// The remit-to address fields are numbered 40 to 90 in steps of ten. Country comes
			// first and the postal code last.
			AddField(channel, ods, "RemitCountry", "Remit to Country", "ART", false, false, 40);
			AddField(channel, ods, "RemitHouseNumber", "Remit to House No", "ART", false, false, 50);
			AddField(channel, ods, "RemitStreet", "Remit to Street", "ART", false, false, 60);
			AddField(channel, ods, "RemitCity", "Remit to City", "ART", false, false, 70);
			AddField(channel, ods, "RemitRegion", "Remit to Region", "ART", false, false, 80);
			AddField(channel, ods, "RemitZIP", "Remit to Postal Code", "ART", false, false, 90);

			// This mirrors the vendor lookup, but it reads the COMPANYCODE column of
			// RecipientsTableName with the same three-line display template.
			var companycode =
				AddField(channel, ods, "CompanyCode", "Company Code", "CompanyCode", true, true, 100);
			companycode.PresentationProperties.ControlType = ControlType.LookupList;
			companycode.PresentationProperties.LookupListSettings.Table = RecipientsTableName;
			companycode.PresentationProperties.LookupListSettings.Column = "COMPANYCODE";
			companycode.PresentationProperties.LookupListSettings.DisplayFormat =
				"<COMPANY>\n<STREET>\n<ZIP> <CITYNAME>";

			// This adds the recipient database fields right after the company code lookup.
			createRecipientDbFields(channel);

			AddField(channel, ods, "InvoiceRequesterEmail", "Requester Email", "ART", true, false, 110);

			// The ship-to address fields repeat the remit-to order with numbers 120 to 170.
			AddField(channel, ods, "ShipCountry", "Ship to Country", "ART", false, false, 120);
			AddField(channel, ods, "ShipHouseNumber", "Ship to House No", "ART", false, false, 130);
			AddField(channel, ods, "ShipStreet", "Ship to Street", "ART", false, false, 140);
			AddField(channel, ods, "ShipCity", "Ship to City", "ART", false, false, 150);
			AddField(channel, ods, "ShipRegion", "Ship to Region", "ART", false, false, 160);
			AddField(channel, ods, "ShipZIP", "Ship to Postal Code", "ART", false, false, 170);
			AddField(channel, ods, "InvoiceNumber", "Reference Number", "ART", true, true, 180);
			// The document date and supply date pass "ArtDate" where the other header fields pass
			// "ART".
			AddField(channel, ods, "InvoiceDate", "Document Date", "ArtDate", true, true, 190);
			AddField(channel, ods, "InvoiceDeliveryDate", "Supply Date", "ArtDate", false, false, 200);
			AddField(channel, ods, "InvoiceBOL", "Bill Of Lading", "ART", false, false, 201);
			AddField(channel, ods, "InvoiceOrderNumber", "PO Number", "ART", false, false, 210);
			AddField(channel, ods, "InvoiceNetAmount", "Net Amount", "ART", true, true, 220);
			AddField(channel, ods, "InvoiceTotalAmount", "Gross Amount", "ART", true, true, 230);
			AddField(channel, ods, "InvoiceVatRate", "VAT Rate", "ART", true, false, 240);
			AddField(channel, ods, "InvoiceVatAmount", "VAT Amount", "ART", true, false, 250);
			// Each numbered VAT rate and amount is added as a pair with consecutive numbers,
			// 251/252 up to 257/258. This keeps each pair between the main VAT amount (250) and
			// the total tax amount (260).
			AddField(channel, ods, "InvoiceVatRate1", "VAT Rate 1", "ART", false, false, 251);
			AddField(channel, ods, "InvoiceVatAmount1", "VAT Amount 1", "ART", false, false, 252);
			AddField(channel, ods, "InvoiceVatRate2", "VAT Rate 2", "ART", false, false, 253);
			AddField(channel, ods, "InvoiceVatAmount2", "VAT Amount 2", "ART", false, false, 254);
			AddField(channel, ods, "InvoiceVatRate3", "VAT Rate 3", "ART", false, false, 255);
			AddField(channel, ods, "InvoiceVatAmount3", "VAT Amount 3", "ART", false, false, 256);
			AddField(channel, ods, "InvoiceVatRate4", "VAT Rate 4", "ART", false, false, 257);
			AddField(channel, ods, "InvoiceVatAmount4", "VAT Amount 4", "ART", false, false, 258);
			AddField(channel, ods, "InvoiceTotalTaxAmount", "Total Tax Amount", "ART", false, false, 260);

			AddField(channel, ods, "InvoiceCurrency", "Currency", "ART", true, true, 270);
			AddField(channel, ods, "InvoiceFreightAmount", "Freight Amount", "ART", false, false, 280);
			AddField(channel, ods, "InvoiceHandlingCharges", "Handling Charges", "ART", false, false, 290);
			AddField(channel, ods, "ESRReferenceNumber", "ISR Number", "ART", false, false, 300);
			AddField(channel, ods, "InvoicePaymentReference", "Payment Reference", "ART", false, false, 305);
			// AddField returns the new field, so its control type can be set in the same
			// statement; here it becomes a check box.
			AddField(channel, ods, "InvoiceCreditMemo", "Credit Memo", "ART", true, false, 310).PresentationProperties.ControlType =
				ControlType.CheckBox;

			// The InvoiceItems group must be added before the AddSubField calls below, because
			// each of them names "InvoiceItems" as its parent.
			AddGroup(channel, ods, "InvoiceItems", "明細項目", "ART", 320);

			AddSubField(channel, ods, "ItemPOLineNumber", "PO Line Number", "ART", "InvoiceItems", false, 10);
			AddSubField(channel, ods, "ItemOrderNumber", "PO Number", "ART", "InvoiceItems", false, 20);
			AddSubField(channel, ods, "ItemDeliveryNote", "Delivery Note Number", "ART", "InvoiceItems", false, 30);
			AddSubField(channel, ods, "ItemUnit", "Order Unit", "ART", "InvoiceItems", false, 40);
			AddSubField(channel, ods, "ItemQuantity", "Quantity", "ART", "InvoiceItems", false, 50);
			AddSubField(channel, ods, "ItemUnitPrice", "Unit Price", "ART", "InvoiceItems", false, 60);
			AddSubField(channel, ods, "ItemVatAmount", "Tax Amount", "ART", "InvoiceItems", false, 70);
			AddSubField(channel, ods, "ItemVatRate", "Tax Rate", "ART", "InvoiceItems", false, 80);
			AddSubField(channel, ods, "ItemAmount", "Amount", "ART", "InvoiceItems", false, 90);
			// Of the visible item columns, only the sign flag passes its own third argument; the
			// others pass "ART".
			var signflag = AddSubField(channel, ods, "ItemSignFlag", "Debit/Credit", "InvoiceItems_ItemSignFlag", "InvoiceItems", false, 100);

			signflag.PresentationProperties.ControlType = ControlType.Address;
			// The item description is the only sub-field added with true in this boolean position.
			AddSubField(channel, ods, "ItemDescription", "Item Description", "ART", "InvoiceItems", true, 110);
			// The condition type, custom and reserve columns are created with the group but hidden
			// by setting Visible to false.
			AddSubField(channel, ods, "ItemConditionType", "ConditionType", "InvoiceItems_ConditionType", "InvoiceItems",
				false, 120).PresentationProperties.Visible = false;
			AddSubField(channel, ods, "ItemCUSTOM1", "Custom1", "InvoiceItems_Custom1", "InvoiceItems", false, 130).PresentationProperties.Visible
				= false;
			AddSubField(channel, ods, "ItemCUSTOM2", "Custom2", "InvoiceItems_Custom2", "InvoiceItems", false, 140).PresentationProperties.Visible
				= false;
			AddSubField(channel, ods, "ItemRESERVE1", "Reserve1", "InvoiceItems_Reserve1", "InvoiceItems", false, 150).PresentationProperties.Visible
				= false;
			AddSubField(channel, ods, "ItemRESERVE2", "Reserve2", "InvoiceItems_Reserve2", "InvoiceItems", false, 160).PresentationProperties.Visible
				= false;

			// ListDN and ListPO are shown as list boxes; only ListPO passes true as the first
			// boolean.
			AddField(channel, ods, "ListDN", "ListDN", "ListDN", false, false, 340).PresentationProperties.ControlType =
				ControlType.ListBox;
			AddField(channel, ods, "ListPO", "ListPO", "ListPO", true, false, 350).PresentationProperties.ControlType =
				ControlType.ListBox;

			AddField(channel, ods, "TaxInvoice", "Tax Invoice", "ART", false, false, 360).PresentationProperties.ControlType =
				ControlType.CheckBox;

			// This is added after everything else, but its number 330 places it between the item
			// group (320) and ListDN (340).
			AddField(channel, ods, "System", "System", "System", false, false, 330);
			// Clearing the flag ends the section that began at the top of the method.
			installpredefinedfields = false;
		}
	}
}
