/*
 * Builds the complete set of invoice fields for the zh-CHT country on an output channel.
 * createInvoiceFields raises installpredefinedfields and casts the channel's data source to an
 * editable one. It then adds each field, sub-field and presentation setting through AddField,
 * AddGroup and AddSubField, and lowers the flag at the end. The vendor number and company code
 * fields get lookup lists into the vendor and recipient tables, each followed by the matching
 * createVendorDbFields or createRecipientDbFields call. Most labels stay in English, while the
 * category choices and the item group heading are Chinese.
 */
using System;
using System.Collections.Generic;

namespace DalmeVia.Common
{
    [Serializable]
    public class CHT_InvoiceStrategy : InvoiceDocumentTypeStrategy
    {
        public CHT_InvoiceStrategy()
		{
            Country = Common.Country.GetCountry("zh-CHT");
            // The culture list leads with zh-CHT and, unlike the en-AU and nl-BE lists, also
            // includes th-TH.
            Cultures = "zh-CHT de-AT fr-BE de-CH de-DE da-DK es-ES fi-FI fr-FR en-GB it-IT nl-NL nl-BE nb-NO nn-NO sv-SE en-US ja-JP th-TH";
		}

        public override void createInvoiceFields(OutputChannel channel)
        {
            // The flag stays set for every Add call below and is cleared only at the very end. An
            // exception in any call leaves it set, as no finally block resets it.
            installpredefinedfields = true;
            // Throws InvalidCastException if the channel's data source does not implement
            // IEditableDataSource; the same ds is handed to every Add call.
            IEditableDataSource ds = (IEditableDataSource)channel.DataSource;

            // The last integer rises from field to field, and in-between values such as 201,
            // 251–258 and 305 sit between their neighbours' numbers. System, added last, is given
            // 330, between the item group's 320 and ListDN's 340.
            OutputField invoiceCategoryField = AddField(channel, ds, "InvoiceCategory", "InvoiceCategory", "ART", false, false, 4);
            invoiceCategoryField.PresentationProperties.ControlType = ControlType.ComboBox;
            // The English keys serve only to look up each label; the combo box receives the
            // Chinese values, in the dictionary's enumeration order.
            Dictionary<string, string> dict = new Dictionary<string, string>();
            dict.Add("Down payment", "預付定金");
            dict.Add("Other", "其他");
            foreach (String key in dict.Keys)
            {
                invoiceCategoryField.PresentationProperties.ComboBoxSettings.List.Add(new ComboBoxItem(dict[key]));
            }

            // The lookup list ties the vendor number to the VENDORID column of VendorsTableName.
            // DisplayFormat shows the matched row on three lines built from the COMPANY, STREET,
            // ZIP and CITYNAME placeholders.
            OutputField vendorNumberField = AddField(channel, ds, "InvoiceVendorNumber", "Vendor Number", "InvoiceVendorNumber", true, true, 10);
            vendorNumberField.PresentationProperties.ControlType = ControlType.TextBox;
            vendorNumberField.PresentationProperties.LookupListSettings.Table = VendorsTableName;
            vendorNumberField.PresentationProperties.LookupListSettings.Column = "VENDORID";
            vendorNumberField.PresentationProperties.LookupListSettings.DisplayFormat = "<COMPANY>\n<STREET>\n<ZIP> <CITYNAME>";
            // Called right after the vendor number field is configured; createRecipientDbFields
            // follows the company code field in the same way.
            createVendorDbFields(channel);

            // The remit-to address fields take numbers 40–90, between the vendor number (10) and
            // the company code (100).
            AddField(channel, ds, "RemitCountry", "Remit to Country", "ART", false, false, 40);
            AddField(channel, ds, "RemitHouseNumber", "Remit to House No", "ART", false, false, 50);
            AddField(channel, ds, "RemitStreet", "Remit to Street", "ART", false, false, 60);
            AddField(channel, ds, "RemitCity", "Remit to City", "ART", false, false, 70);
            AddField(channel, ds, "RemitRegion", "Remit to Region", "ART", false, false, 80);
            AddField(channel, ds, "RemitZIP", "Remit to Postal Code", "ART", false, false, 90);

            // Same lookup setup as the vendor number, but against RecipientsTableName and its
            // COMPANYCODE column.
            OutputField companyCodeField = AddField(channel, ds, "CompanyCode", "Company Code", "CompanyCode", true, true, 100);
            companyCodeField.PresentationProperties.ControlType = ControlType.TextBox;
            companyCodeField.PresentationProperties.LookupListSettings.Table = RecipientsTableName;
            companyCodeField.PresentationProperties.LookupListSettings.Column = "COMPANYCODE";
            companyCodeField.PresentationProperties.LookupListSettings.DisplayFormat = "<COMPANY>\n<STREET>\n<ZIP> <CITYNAME>";
            createRecipientDbFields(channel);

            AddField(channel, ds, "InvoiceRequesterEmail", "Requester Email", "ART", true, false, 110);
            AddField(channel, ds, "ShipCountry", "Ship to Country", "ART", false, false, 120);
            AddField(channel, ds, "ShipHouseNumber", "Ship to House No", "ART", false, false, 130);
            AddField(channel, ds, "ShipStreet", "Ship to Street", "ART", false, false, 140);
            AddField(channel, ds, "ShipCity", "Ship to City", "ART", false, false, 150);
            AddField(channel, ds, "ShipRegion", "Ship to Region", "ART", false, false, 160);
            AddField(channel, ds, "ShipZIP", "Ship to Postal Code", "ART", false, false, 170);
            AddField(channel, ds, "InvoiceNumber", "Reference Number", "ART", true, true, 180);
            // Date fields pass ArtDate where the other fields pass ART.
            AddField(channel, ds, "InvoiceDate", "Document Date", "ArtDate", true, true, 190);
            AddField(channel, ds, "InvoiceDeliveryDate", "Supply Date", "ArtDate", false, false, 200);
            AddField(channel, ds, "InvoiceBOL", "Bill Of Lading", "ART", false, false, 201);
            AddField(channel, ds, "InvoiceOrderNumber", "PO Number", "ART", false, false, 210);
            AddField(channel, ds, "InvoiceNetAmount", "Net Amount", "ART", true, true, 220);
            AddField(channel, ds, "InvoiceTotalAmount", "Gross Amount", "ART", true, true, 230);
            AddField(channel, ds, "InvoiceVatRate", "VAT Rate", "ART", true, false, 240);
            AddField(channel, ds, "InvoiceVatAmount", "VAT Amount", "ART", true, false, 250);
            AddField(channel, ds, "InvoiceVatRate1", "VAT Rate 1", "ART", false, false, 251);
            AddField(channel, ds, "InvoiceVatAmount1", "VAT Amount 1", "ART", false, false, 252);
            AddField(channel, ds, "InvoiceVatRate2", "VAT Rate 2", "ART", false, false, 253);
            AddField(channel, ds, "InvoiceVatAmount2", "VAT Amount 2", "ART", false, false, 254);
            AddField(channel, ds, "InvoiceVatRate3", "VAT Rate 3", "ART", false, false, 255);
            AddField(channel, ds, "InvoiceVatAmount3", "VAT Amount 3", "ART", false, false, 256);
            AddField(channel, ds, "InvoiceVatRate4", "VAT Rate 4", "ART", false, false, 257);
            AddField(channel, ds, "InvoiceVatAmount4", "VAT Amount 4", "ART", false, false, 258);
            AddField(channel, ds, "InvoiceTotalTaxAmount", "Total Tax Amount", "ART", false, false, 260);
            AddField(channel, ds, "InvoiceCurrency", "Currency", "ART", true, true, 270);
            AddField(channel, ds, "InvoiceFreightAmount", "Freight Amount", "ART", false, false, 280);
            AddField(channel, ds, "InvoiceHandlingCharges", "Handling Charges", "ART", false, false, 290);
            AddField(channel, ds, "ESRReferenceNumber", "ISR Number", "ART", false, false, 300);
            AddField(channel, ds, "InvoicePaymentReference", "Payment Reference", "ART", false, false, 305);
            // AddField returns the OutputField, so its control type can be set in the same
            // statement. The same chaining is used for the item sign flag, the hidden items, the
            // lists and TaxInvoice.
            AddField(channel, ds, "InvoiceCreditMemo", "Credit Memo", "ART", true, false, 310).PresentationProperties.ControlType = ControlType.Checkbox;

            // AddGroup creates the InvoiceItems container with a Chinese heading. Each AddSubField
            // names it as parent, and the sub-field numbers restart at 10 within the group.
            AddGroup(channel, ds, "InvoiceItems", "明細項目", "ART", 320);
            AddSubField(channel, ds, "ItemPOLineNumber", "PO Line Number", "ART", "InvoiceItems", false, 10);
            AddSubField(channel, ds, "ItemOrderNumber", "PO Number", "ART", "InvoiceItems", false, 20);
            AddSubField(channel, ds, "ItemDeliveryNote", "Delivery Note Number", "ART", "InvoiceItems", false, 30);
            AddSubField(channel, ds, "ItemUnit", "Order Unit", "ART", "InvoiceItems", false, 40);
            AddSubField(channel, ds, "ItemQuantity", "Quantity", "ART", "InvoiceItems", false, 50);
            AddSubField(channel, ds, "ItemUnitPrice", "Unit Price", "ART", "InvoiceItems", false, 60);
            AddSubField(channel, ds, "ItemVatAmount", "Tax Amount", "ART", "InvoiceItems", false, 70);
            AddSubField(channel, ds, "ItemVatRate", "Tax Rate", "ART", "InvoiceItems", false, 80);
            AddSubField(channel, ds, "ItemAmount", "Amount", "ART", "InvoiceItems", false, 90);
            // Unlike the ART sub-fields, ItemSignFlag passes its own name
            // InvoiceItems_ItemSignFlag and shows as a combo box.
            AddSubField(channel, ds, "ItemSignFlag", "Debit/Credit", "InvoiceItems_ItemSignFlag", "InvoiceItems", false, 100).PresentationProperties.ControlType = ControlType.ComboBox;
            AddSubField(channel, ds, "ItemDescription", "Item Description", "ART", "InvoiceItems", true, 110);
            // These five sub-fields are created but hidden, each with its own InvoiceItems_ name.
            AddSubField(channel, ds, "ItemConditionType", "ConditionType", "InvoiceItems_ConditionType", "InvoiceItems", false, 120).PresentationProperties.Visible = false;
            AddSubField(channel, ds, "ItemCUSTOM1", "Custom1", "InvoiceItems_Custom1", "InvoiceItems", false, 130).PresentationProperties.Visible = false;
            AddSubField(channel, ds, "ItemCUSTOM2", "Custom2", "InvoiceItems_Custom2", "InvoiceItems", false, 140).PresentationProperties.Visible = false;
            AddSubField(channel, ds, "ItemRESERVE1", "Reserve1", "InvoiceItems_Reserve1", "InvoiceItems", false, 150).PresentationProperties.Visible = false;
            AddSubField(channel, ds, "ItemRESERVE2", "Reserve2", "InvoiceItems_Reserve2", "InvoiceItems", false, 160).PresentationProperties.Visible = false;

            AddField(channel, ds, "ListDN", "ListDN", "ListDN", false, false, 340).PresentationProperties.ControlType = ControlType.ListView;
            AddField(channel, ds, "ListPO", "ListPO", "ListPO", true, false, 350).PresentationProperties.ControlType = ControlType.ListView;
            // TaxInvoice is the field that AU_InvoiceStrategy.setCountrySpecifics makes visible.
            AddField(channel, ds, "TaxInvoice", "Tax Invoice", "ART", false, false, 360).PresentationProperties.ControlType = ControlType.Checkbox;

            // System passes its own name as both label and third argument, as ListDN and ListPO
            // do.
            AddField(channel, ds, "System", "System", "System", false, false, 330);

            installpredefinedfields = false;
        }
    }
}
