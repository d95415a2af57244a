/*
 * Defines a Vietnam-specific invoice strategy that, when asked to build the invoice fields of an
 * output channel, registers header fields, a line-item group with its subfields, and a few list
 * and system fields on the channel's editable data source. The constructor fixes the country and a
 * list of culture tags. createInvoiceFields then makes one long sequence of inherited AddField,
 * AddGroup and AddSubField calls, adjusting presentation properties on some of the returned
 * fields. Two inherited helpers, createVendorDbFields and createRecipientDbFields, run right after
 * the vendor and company-code lookup fields are configured, and the inherited
 * installpredefinedfields flag is raised for the whole sequence.
 */
using System;
using System.Collections.Generic;
using System.IO.Compression;
using DrabeTix.Ide;
using DrabeTix.Act;
using DrabeTix.Runtime.ScriptingHost;
using System.Windows.Forms;
using DrabeTix.Diagnostics.Tracing;
using DrabeTix.Modules.FileWriter;
using DrabeTix.Art.Repository;
using System.Security.Cryptography.X509Certificates;
using System.Net.Security;
using DrabeTix.Runtime.HotFolders;
using DalmeVia.Common;
using System.Drawing;
using DrabeTix.Runtime.Design.Common;
using System.Data.SqlClient;
using System.Security.Cryptography;
using System.Security.Policy;


namespace DalmeVia.Common
{
    /// <summary>
    /// Invoice strategy bound to the vi-VN country; it adds no state of its own and relies on the
    /// base class for the field helpers, the table names and the flag it toggles.
    /// </summary>
    [Serializable]
    public class VN_InvoiceStrategy : InvoiceDocumentTypeStrategy
    {
        /// <summary>
        /// Sets the inherited Country and Cultures values; nothing else happens at construction, so
        /// fields are only created when createInvoiceFields is called with a channel.
        /// </summary>
        public VN_InvoiceStrategy() {

            this.Country = Country.GetCountry("vi-VN");
            // Space-separated culture tags with vi-VN first, followed by European, US and Asian
            // cultures; each tag appears once.
            Cultures = "vi-VN de-AT fr-BE de-CH de-DE da-DK es-ES fi-FI fr-FR en-GB it-IT nl-NL nl-BE nb-NO nn-NO sv-SE en-US ja-JP th-TH ko-KR";

        }


        /// <summary>
        /// Builds every field in a fixed order on the given channel. Each AddField call passes a
        /// name, a label, a third string (mostly "ART", "ArtDate" on the date fields, the field's
        /// own name on lookup and list fields), two flags and a number; the numbers rise in steps
        /// of ten, with in-between values such as 201, 251 to 258 and 305.
        /// </summary>
        public override void createInvoiceFields(OutputChannel channel)
        {

            // Raised before any field is added and cleared at the end, so every field created in
            // between is made while the inherited flag is true.
            installpredefinedfields = true;
            // Direct cast: a channel whose DataSource does not implement IEditableDataSource
            // raises InvalidCastException here, before any field is created.
            IEditableDataSource editableDataSource = (IEditableDataSource)channel.DataSource;
            

            OutputField field;

            field = AddField(channel, editableDataSource, "InvoiceCategory", "InvoiceCategory", "ART", false, false, 4);

            // The category field is turned into a combo box after creation, so its choices are
            // filled in below rather than through AddField.
            field.PresentationProperties.ControlType = ControlType.ComboBox;
            
            // Keys are English names and values the Vietnamese captions; only the values become
            // combo box items, so the English keys never reach the list.
            Dictionary<string, string> InvoiceCategoryItems = new Dictionary<string, string>();
            InvoiceCategoryItems.Add("Down payment", "Tiền đặt cọc");
            InvoiceCategoryItems.Add("Other", "Khác");
            foreach (string key in InvoiceCategoryItems.Keys)
            {
                field.PresentationProperties.ComboBoxSettings.List.Add(new ComboBoxItem(InvoiceCategoryItems[key]));
            }


            // Vendor number is set up as a lookup into the vendor table keyed by the VENDORID
            // column, all before createVendorDbFields runs.
            OutputField vFieldVendorNumber = AddField(channel, editableDataSource, "InvoiceVendorNumber", "Vendor Number", "InvoiceVendorNumber", true, true, 10);

            vFieldVendorNumber.PresentationProperties.ControlType = ControlType.LookupList;

            vFieldVendorNumber.PresentationProperties.LookupListSettings.Table = VendorsTableName;

            
            vFieldVendorNumber.PresentationProperties.LookupListSettings.Column = "VENDORID";

            // Each lookup entry shows as three lines: company, street, then postal code and city
            // name separated by a space, filled from the angle-bracket placeholders.
            vFieldVendorNumber.PresentationProperties.LookupListSettings.DisplayFormat = "<COMPANY>\n<STREET>\n<ZIP> <CITYNAME>";
            

            // Runs only after the vendor lookup is fully configured; the remit-to address fields
            // that follow use numbers 40 to 90.
            createVendorDbFields(channel);


            AddField(channel, editableDataSource, "RemitCountry", "Remit to Country", "ART", false, false, 40);
            AddField(channel, editableDataSource, "RemitHouseNumber", "Remit to House No", "ART", false, false, 50);
            AddField(channel, editableDataSource, "RemitStreet", "Remit to Street", "ART", false, false, 60);
            AddField(channel, editableDataSource, "RemitCity", "Remit to City", "ART", false, false, 70);
            AddField(channel, editableDataSource, "RemitRegion", "Remit to Region", "ART", false, false, 80);
            AddField(channel, editableDataSource, "RemitZIP", "Remit to Postal Code", "ART", false, false, 90);



            // Company code mirrors the vendor setup but looks up the recipients table by the
            // COMPANYCODE column, and createRecipientDbFields follows it.
            OutputField fieldCompanyCode = AddField(channel, editableDataSource, "CompanyCode", "Company Code", "CompanyCode", true, true, 100);

            fieldCompanyCode.PresentationProperties.ControlType = ControlType.LookupList;

            fieldCompanyCode.PresentationProperties.LookupListSettings.Table = RecipientsTableName;


            fieldCompanyCode.PresentationProperties.LookupListSettings.Column = "COMPANYCODE";

            fieldCompanyCode.PresentationProperties.LookupListSettings.DisplayFormat = "<COMPANY>\n<STREET>\n<ZIP> <CITYNAME>";


            createRecipientDbFields(channel);

            // Requester email and the ship-to address fields continue the numbering from 110 to
            // 170 after the recipient fields.
            AddField(channel, editableDataSource, "InvoiceRequesterEmail", "Requester Email", "ART", true, false, 110);
            AddField(channel, editableDataSource, "ShipCountry", "Ship to Country", "ART", false, false, 120);
            AddField(channel, editableDataSource, "ShipHouseNumber", "Ship to House No", "ART", false, false, 130);
            AddField(channel, editableDataSource, "ShipStreet", "Ship to Street", "ART", false, false, 140);
            AddField(channel, editableDataSource, "ShipCity", "Ship to City", "ART", false, false, 150);
            AddField(channel, editableDataSource, "ShipRegion", "Ship to Region", "ART", false, false, 160);
            AddField(channel, editableDataSource, "ShipZIP", "Ship to Postal Code", "ART", false, false, 170);
            AddField(channel, editableDataSource, "InvoiceNumber", "Reference Number", "ART", true, true, 180);
            // The two date fields use "ArtDate" instead of "ART" as their third argument; Supply
            // Date follows at 200.
            AddField(channel, editableDataSource, "InvoiceDate", "Document Date", "ArtDate", true, true, 190);

            AddField(channel, editableDataSource, "InvoiceDeliveryDate", "Supply Date", "ArtDate", false, false, 200);


            // A14 : Invoice Bill Of Lading

            AddField(channel, editableDataSource, "InvoiceBOL", "Bill Of Lading", "ART", false, false, 201);

            AddField(channel, editableDataSource, "InvoiceOrderNumber", "PO Number", "ART", false, false, 210);
            AddField(channel, editableDataSource, "InvoiceNetAmount", "Net Amount", "ART", true, true, 220);
            AddField(channel, editableDataSource, "InvoiceTotalAmount", "Gross Amount", "ART", true, true, 230);
            // The single VAT rate and amount at 240 and 250 are followed by four numbered
            // rate/amount pairs at 251 to 258, giving five VAT pairs alongside the total tax
            // amount at 260.
            AddField(channel, editableDataSource, "InvoiceVatRate", "VAT Rate", "ART", true, false, 240);
            AddField(channel, editableDataSource, "InvoiceVatAmount", "VAT Amount", "ART", true, false, 250);

            AddField(channel, editableDataSource, "InvoiceVatRate1", "VAT Rate 1", "ART", false, false, 251);
            AddField(channel, editableDataSource, "InvoiceVatAmount1", "VAT Amount 1", "ART", false, false, 252);
            AddField(channel, editableDataSource, "InvoiceVatRate2", "VAT Rate 2", "ART", false, false, 253);
            AddField(channel, editableDataSource, "InvoiceVatAmount2", "VAT Amount 2", "ART", false, false, 254);
            AddField(channel, editableDataSource, "InvoiceVatRate3", "VAT Rate 3", "ART", false, false, 255);
            AddField(channel, editableDataSource, "InvoiceVatAmount3", "VAT Amount 3", "ART", false, false, 256);
            AddField(channel, editableDataSource, "InvoiceVatRate4", "VAT Rate 4", "ART", false, false, 257);
            AddField(channel, editableDataSource, "InvoiceVatAmount4", "VAT Amount 4", "ART", false, false, 258);

            // B19: Added tax field
            AddField(channel, editableDataSource, "InvoiceTotalTaxAmount", "Total Tax Amount", "ART", false, false, 260);
            AddField(channel, editableDataSource, "InvoiceCurrency", "Currency", "ART", true, true, 270);
            AddField(channel, editableDataSource, "InvoiceFreightAmount", "Freight Amount", "ART", false, false, 280);
            AddField(channel, editableDataSource, "InvoiceHandlingCharges", "Handling Charges", "ART", false, false, 290);

            // A14 : new Invoice fields ISR & PaymentReference

            AddField(channel, editableDataSource, "ESRReferenceNumber", "ISR Number", "ART", false, false, 300);
            AddField(channel, editableDataSource, "InvoicePaymentReference", "Payment Reference", "ART", false, false, 305);

            // The credit memo field is shown as a checkbox rather than a text entry.
            OutputField vOutputFieldCreditMemoCat = AddField(channel, editableDataSource, "InvoiceCreditMemo", "Credit Memo", "ART", true, false, 310);

            vOutputFieldCreditMemoCat.PresentationProperties.ControlType = ControlType.Checkbox;

            // Opens the InvoiceItems group at 320; each AddSubField below names "InvoiceItems" as
            // its parent, and their numbers restart at 10 inside the group.
            AddGroup(channel, editableDataSource, "InvoiceItems", "明細項目", "ART", 320);
            AddSubField(channel, editableDataSource, "ItemPOLineNumber", "PO Line Number", "ART", "InvoiceItems", false, 10);
            AddSubField(channel, editableDataSource, "ItemOrderNumber", "PO Number", "ART", "InvoiceItems", false, 20);
            AddSubField(channel, editableDataSource, "ItemDeliveryNote", "Delivery Note Number", "ART", "InvoiceItems", false, 30);
            AddSubField(channel, editableDataSource, "ItemUnit", "Order Unit", "ART", "InvoiceItems", false, 40);
            AddSubField(channel, editableDataSource, "ItemQuantity", "Quantity", "ART", "InvoiceItems", false, 50);
            AddSubField(channel, editableDataSource, "ItemUnitPrice", "Unit Price", "ART", "InvoiceItems", false, 60);
            AddSubField(channel, editableDataSource, "ItemVatAmount", "Tax Amount", "ART", "InvoiceItems", false, 70);
            AddSubField(channel, editableDataSource, "ItemVatRate", "Tax Rate", "ART", "InvoiceItems", false, 80);
            AddSubField(channel, editableDataSource, "ItemAmount", "Amount", "ART", "InvoiceItems", false, 90);

            // The sign flag gets its own control type and an InvoiceItems_-prefixed third
            // argument, as do the hidden subfields below.
            OutputField vFieldItemSignFlag = AddSubField(channel, editableDataSource, "ItemSignFlag", "Debit/Credit", "InvoiceItems_ItemSignFlag", "InvoiceItems", false, 100);
            vFieldItemSignFlag.PresentationProperties.ControlType = ControlType.ItemSignFlag;

            OutputField outputField;
            OutputField vFieldInvoiceItemDescription = AddSubField(channel, editableDataSource, "ItemDescription", "Item Description", "ART", "InvoiceItems", true, 110);
            // Condition type and the two custom and two reserve subfields are created but set
            // invisible, so they exist in the data source without being shown.
            OutputField vFieldInvoiceItemConditionType = AddSubField(channel, editableDataSource, "ItemConditionType", "ConditionType", "InvoiceItems_ConditionType", "InvoiceItems", false, 120);
            vFieldInvoiceItemConditionType.PresentationProperties.Visible = false;

            outputField = AddSubField(channel, editableDataSource, "ItemCUSTOM1", "Custom1", "InvoiceItems_Custom1", "InvoiceItems", false, 130);
            outputField.PresentationProperties.Visible = false;

            outputField = AddSubField(channel, editableDataSource, "ItemCUSTOM2", "Custom2", "InvoiceItems_Custom2", "InvoiceItems", false, 140);
            outputField.PresentationProperties.Visible = false;

            outputField = AddSubField(channel, editableDataSource, "ItemRESERVE1", "Reserve1", "InvoiceItems_Reserve1", "InvoiceItems", false, 150);
            outputField.PresentationProperties.Visible = false;

            outputField = AddSubField(channel, editableDataSource, "ItemRESERVE2", "Reserve2", "InvoiceItems_Reserve2", "InvoiceItems", false, 160);
            outputField.PresentationProperties.Visible = false;

            // ListDN and ListPO are top-level MultiValue fields numbered 340 and 350, after the
            // item group; only ListPO has its first flag set.
            OutputField vFieldListDN = AddField(channel, editableDataSource, "ListDN", "ListDN", "ListDN", false, false, 340);
            vFieldListDN.PresentationProperties.ControlType = ControlType.MultiValue;
          
            OutputField vFieldListPO = AddField(channel, editableDataSource, "ListPO", "ListPO", "ListPO", true, false, 350);
            vFieldListPO.PresentationProperties.ControlType = ControlType.MultiValue;

            // Tax Invoice is another checkbox field, numbered 360.
            OutputField vfield = AddField(channel, editableDataSource, "TaxInvoice", "Tax Invoice", "ART", false, false, 360);
            vfield.PresentationProperties.ControlType = ControlType.Checkbox;

            // Added last although its number, 330, lies between the item group at 320 and ListDN
            // at 340.
            AddField(channel, editableDataSource, "System", "System", "System", false, false, 330);

            // Lowered once the last field is added, leaving the flag false whatever it held before
            // the call.
            installpredefinedfields = false;

        }
    }
}
