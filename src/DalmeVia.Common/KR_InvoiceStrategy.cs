/*
 * Defines, for the "ko-KR" country, the set of invoice fields that an output channel carries. The
 * constructor fixes the country and a space-separated list of culture codes. createInvoiceFields
 * then adds every header field, the InvoiceItems group with its sub-fields, and the list fields to
 * the channel's data source through the base class helpers. While it runs, installpredefinedfields
 * is set to true. Each field gets a name, a label, a third string key, two flags and a rising
 * integer, and some fields also get a control type or lookup settings.
 */
using System;
using System.Collections.Generic;
using DalmeVia.Common;


namespace DalmeVia.Common
{
    /// <summary>
    /// Marked serializable, so a configured strategy can go through runtime serialization along
    /// with whatever holds it.
    /// </summary>
    [Serializable]
    public class KR_InvoiceStrategy : InvoiceDocumentTypeStrategy
    {

        public KR_InvoiceStrategy()
            : base()
        {
            // GetCountry receives the culture code "ko-KR" rather than a country name, and this
            // sets the inherited Country property.
            this.Country = DalmeVia.Common.Country.GetCountry("ko-KR");
            // The value is a single space-separated string, so any culture added here needs a
            // space before it and no other separator.
            Cultures = "ko-KR de-AT fr-BE de-CH de-DE da-DK es-ES fi-FI fr-FR en-GB it-IT nl-NL nl-BE nb-NO nn-NO sv-SE en-US ja-JP th-TH";
        }
        public override void createInvoiceFields(DalmeVia.Common.OutputChannel channel)
        {
            // This flag is set before the first AddField call and cleared after the last, so it is
            // true only while this method adds its fields.
            installpredefinedfields = true;
            // The explicit cast throws InvalidCastException if the channel's data source does not
            // implement IEditableDataSource. Every AddField and AddSubField call below writes
            // through this es reference.
            IEditableDataSource es = (IEditableDataSource)channel.DataSource;
            DalmeVia.Common.OutputField channelf;

            channelf = AddField(channel, es, "InvoiceCategory", "InvoiceCategory", "ART", false, false, 4);
            channelf.PresentationProperties.ControlType = DalmeVia.Common.ControlType.ComboBox;
            // Only the dictionary values become combo items, so the list shows the two Korean
            // texts and the English keys are never displayed. Calling Add again with an existing
            // key throws ArgumentException.
            Dictionary<string, string> InvoiceCategoryDic = new Dictionary<string, string>();
            InvoiceCategoryDic.Add("Down payment", "계약금");
            InvoiceCategoryDic.Add("Other", "다른");
            foreach (string key in InvoiceCategoryDic.Keys)
            {
                channelf.PresentationProperties.ComboBoxSettings.List.Add(new DalmeVia.Common.ComboBoxItem(InvoiceCategoryDic[key]));
            }

            // Passing true for both flags here, as for CompanyCode, InvoiceNumber, InvoiceDate,
            // the amounts and the currency, sets this pair apart from fields such as RemitCity,
            // which pass false for both.
            channelf = AddField(channel, es, "InvoiceVendorNumber", "Vendor Number", "InvoiceVendorNumber", true, true, 10);
            channelf.PresentationProperties.ControlType = DalmeVia.Common.ControlType.LookupList;
            channelf.PresentationProperties.LookupListSettings.Table = VendorsTableName;
            channelf.PresentationProperties.LookupListSettings.Column = "VENDORID";
            // Each angle-bracket token names a column of the lookup row, and the "\n" breaks show
            // one entry on three lines: company, street, then postal code and city.
            channelf.PresentationProperties.LookupListSettings.DisplayFormat = "<COMPANY>\n<STREET>\n<ZIP> <CITYNAME>";

            // Called right after the vendor lookup field and before the remit-to fields, so the
            // fields it adds to the channel fall between them in call order.
            createVendorDbFields(channel);

            AddField(channel, es, "RemitCountry", "Remit to Country", "ART", false, false, 40);
            AddField(channel, es, "RemitHouseNumber", "Remit to House No", "ART", false, false, 50);
            AddField(channel, es, "RemitStreet", "Remit to Street", "ART", false, false, 60);
            AddField(channel, es, "RemitCity", "Remit to City", "ART", false, false, 70);
            AddField(channel, es, "RemitRegion", "Remit to Region", "ART", false, false, 80);
            AddField(channel, es, "RemitZIP", "Remit to Postal Code", "ART", false, false, 90);

            // Built the same way as the vendor lookup, but it looks up COMPANYCODE in
            // RecipientsTableName. The createRecipientDbFields call follows it in the same
            // position.
            channelf = AddField(channel, es, "CompanyCode", "Company Code", "CompanyCode", true, true, 100);
            channelf.PresentationProperties.ControlType = DalmeVia.Common.ControlType.LookupList;
            channelf.PresentationProperties.LookupListSettings.Table = RecipientsTableName;
            channelf.PresentationProperties.LookupListSettings.Column = "COMPANYCODE";
            channelf.PresentationProperties.LookupListSettings.DisplayFormat = "<COMPANY>\n<STREET>\n<ZIP> <CITYNAME>";

            createRecipientDbFields(channel);

            AddField(channel, es, "InvoiceRequesterEmail", "Requester Email", "ART", true, false, 110);
            AddField(channel, es, "ShipCountry", "Ship to Country", "ART", false, false, 120);
            AddField(channel, es, "ShipHouseNumber", "Ship to House No", "ART", false, false, 130);
            AddField(channel, es, "ShipStreet", "Ship to Street", "ART", false, false, 140);
            AddField(channel, es, "ShipCity", "Ship to City", "ART", false, false, 150);
            AddField(channel, es, "ShipRegion", "Ship to Region", "ART", false, false, 160);
            AddField(channel, es, "ShipZIP", "Ship to Postal Code", "ART", false, false, 170);
            AddField(channel, es, "InvoiceNumber", "Reference Number", "ART", true, true, 180);
            // InvoiceDate and InvoiceDeliveryDate use the "ArtDate" key, while the other plain
            // header fields use "ART".
            AddField(channel, es, "InvoiceDate", "Document Date", "ArtDate", true, true, 190);
            AddField(channel, es, "InvoiceDeliveryDate", "Supply Date", "ArtDate", false, false, 200);
            AddField(channel, es, "InvoiceBOL", "Bill Of Lading", "ART", false, false, 201);
            AddField(channel, es, "InvoiceOrderNumber", "PO Number", "ART", false, false, 210);

            AddField(channel, es, "InvoiceNetAmount", "Net Amount", "ART", true, true, 220);
            AddField(channel, es, "InvoiceTotalAmount", "Gross Amount", "ART", true, true, 230);
            AddField(channel, es, "InvoiceVatRate", "VAT Rate", "ART", true, false, 240);
            AddField(channel, es, "InvoiceVatAmount", "VAT Amount", "ART", true, false, 250);
            // The numbered VAT pairs take 251 to 258 so that they sit between the main VAT amount
            // (250) and the total tax amount (260) without renumbering. InvoiceBOL (201) and
            // InvoicePaymentReference (305) use the same gap-filling.
            AddField(channel, es, "InvoiceVatRate1", "VAT Rate 1", "ART", false, false, 251);
            AddField(channel, es, "InvoiceVatAmount1", "VAT Amount 1", "ART", false, false, 252);
            AddField(channel, es, "InvoiceVatRate2", "VAT Rate 2", "ART", false, false, 253);
            AddField(channel, es, "InvoiceVatAmount2", "VAT Amount 2", "ART", false, false, 254);
            AddField(channel, es, "InvoiceVatRate3", "VAT Rate 3", "ART", false, false, 255);
            AddField(channel, es, "InvoiceVatAmount3", "VAT Amount 3", "ART", false, false, 256);
            AddField(channel, es, "InvoiceVatRate4", "VAT Rate 4", "ART", false, false, 257);
            AddField(channel, es, "InvoiceVatAmount4", "VAT Amount 4", "ART", false, false, 258);
            AddField(channel, es, "InvoiceTotalTaxAmount", "Total Tax Amount", "ART", false, false, 260);
            AddField(channel, es, "InvoiceCurrency", "Currency", "ART", true, true, 270);
            AddField(channel, es, "InvoiceFreightAmount", "Freight Amount", "ART", false, false, 280);
            AddField(channel, es, "InvoiceHandlingCharges", "Handling Charges", "ART", false, false, 290);
            AddField(channel, es, "ESRReferenceNumber", "ISR Number", "ART", false, false, 300);
            
            AddField(channel, es, "InvoicePaymentReference", "Payment Reference", "ART", false, false, 305);

            // Some fields pass true first and false second, such as this one, the VAT rate and
            // amount, and ListPO. Only the first flag is set for them.
            channelf = AddField(channel, es, "InvoiceCreditMemo", "Credit Memo", "ART", true, false, 310);
            channelf.PresentationProperties.ControlType = DalmeVia.Common.ControlType.Checkbox;

            // The group name "InvoiceItems" is the string that each AddSubField call below passes
            // as its parent. Sub-field numbers restart at 10 inside the group, while the group
            // itself takes 320 among the header fields.
            AddGroup(channel, es, "InvoiceItems", "明細項目", "ART", 320);
            AddSubField(channel, es, "ItemPOLineNumber", "PO Line Number", "ART", "InvoiceItems", false, 10);
            AddSubField(channel, es, "ItemOrderNumber", "PO Number", "ART", "InvoiceItems", false, 20);
            AddSubField(channel, es, "ItemDeliveryNote", "Delivery Note Number", "ART", "InvoiceItems", false, 30);
            AddSubField(channel, es, "ItemUnit", "Order Unit", "ART", "InvoiceItems", false, 40);
            AddSubField(channel, es, "ItemQuantity", "Quantity", "ART", "InvoiceItems", false, 50);
            AddSubField(channel, es, "ItemUnitPrice", "Unit Price", "ART", "InvoiceItems", false, 60);
            AddSubField(channel, es, "ItemVatAmount", "Tax Amount", "ART", "InvoiceItems", false, 70);
            AddSubField(channel, es, "ItemVatRate", "Tax Rate", "ART", "InvoiceItems", false, 80);
            AddSubField(channel, es, "ItemAmount", "Amount", "ART", "InvoiceItems", false, 90);

            // Unlike the plain item fields, this sub-field uses its own key,
            // "InvoiceItems_ItemSignFlag", as do the hidden sub-fields below.
            channelf = AddSubField(channel, es, "ItemSignFlag", "Debit/Credit", "InvoiceItems_ItemSignFlag", "InvoiceItems", false, 100);
            channelf.PresentationProperties.ControlType = DalmeVia.Common.ControlType.Dropdown;

            AddSubField(channel, es, "ItemDescription", "Item Description", "ART", "InvoiceItems", true, 110);
            // Visible is set directly on the returned field, so these five sub-fields exist in the
            // group but are not shown.
            AddSubField(channel, es, "ItemConditionType", "ConditionType", "InvoiceItems_ConditionType", "InvoiceItems", false, 120).PresentationProperties.Visible = false;
            AddSubField(channel, es, "ItemCUSTOM1", "Custom1", "InvoiceItems_Custom1", "InvoiceItems", false, 130).PresentationProperties.Visible = false;
            AddSubField(channel, es, "ItemCUSTOM2", "Custom2", "InvoiceItems_Custom2", "InvoiceItems", false, 140).PresentationProperties.Visible = false;
            AddSubField(channel, es, "ItemRESERVE1", "Reserve1", "InvoiceItems_Reserve1", "InvoiceItems", false, 150).PresentationProperties.Visible = false;
            AddSubField(channel, es, "ItemRESERVE2", "Reserve2", "InvoiceItems_Reserve2", "InvoiceItems", false, 160).PresentationProperties.Visible = false;
            
            // ListDN and ListPO both use the List control, and their keys are the same as their
            // names.
            channelf = AddField(channel, es, "ListDN", "ListDN", "ListDN", false, false, 340);
            channelf.PresentationProperties.ControlType = DalmeVia.Common.ControlType.List;

            channelf = AddField(channel, es, "ListPO", "ListPO", "ListPO", true, false, 350);
            channelf.PresentationProperties.ControlType = DalmeVia.Common.ControlType.List;
            
            // TaxInvoice is a second checkbox alongside InvoiceCreditMemo and has the highest
            // number, 360.
            channelf = AddField(channel, es, "TaxInvoice", "Tax Invoice", "ART", false, false, 360);
            channelf.PresentationProperties.ControlType = DalmeVia.Common.ControlType.Checkbox;
            
            // Added last in call order but numbered 330, which falls between the InvoiceItems
            // group (320) and ListDN (340).
            AddField(channel, es, "System", "System", "System", false, false, 330);
            // Clearing the flag here ends the span begun at the top of the method.
            installpredefinedfields = false;
        }
    }
}
