/*
 * Builds the complete field layout of an invoice output channel for India and then adjusts labels
 * and visibility. createInvoiceFields casts the channel's data source to IEditableDataSource and
 * adds the following: header fields, two lookup-list fields each followed by their database
 * fields, an InvoiceItems group with sub-fields, multi-value list fields, an optional invoice
 * category and three read-only QR-code fields. All of this happens while the
 * installpredefinedfields flag is set. The generic numbered VAT slots 1 to 4 are reused for CGST,
 * IGST, SGST and TCS. setCountrySpecifics then relabels tax ID fields, shows extra tax ID fields
 * and hides the QR-code fields.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;


using DrabeTix.Diagnostics.Tracing;
using DrabeTix.Runtime.Base;
using DrabeTix.Runtime.ScriptingHost;


using DrabeTix.Ide.WizardControl;
using DrabeTix.Runtime.Link;

namespace DalmeVia.Common
{
    /// <summary>
    /// Unlike the European strategies, this class overrides field creation as well as the country
    /// specifics.
    /// </summary>
    [Serializable]
    public class IN_InvoiceStrategy: InvoiceDocumentTypeStrategy
    {
        public IN_InvoiceStrategy()
        {
            // The country is resolved from "en-IN". The Cultures list below does not begin with
            // that code.
            Country = Country.GetCountry("en-IN");

            // alapban minden nyelven menjen
            Cultures = "en-GB de-AT fr-BE de-CH de-DE da-DK es-ES fi-FI fr-FR it-IT nl-NL nl-BE nb-NO nn-NO sv-SE en-US ja-JP";
        }


        /// <summary>
        /// The explicit cast to IEditableDataSource throws InvalidCastException if the channel's
        /// data source does not implement that interface, before any field is added.
        /// </summary>
        public override void createInvoiceFields(OutputChannel channel)
        {
            // Cfg ==
            installpredefinedfields = true;
            
            // ---------------------
            // DB fieldnames must match for the System Mapping (Set INVOICE CHK)
            // ---------------------
            IEditableDataSource ds = (IEditableDataSource) channel.DataSource;
            //Neue Felder
            //Field with Lookup List
            OutputField field = AddField(channel, ds, "InvoiceVendorNumber", "Vendor Number", "InvoiceVendorNumber", true, true, 10);
            // Turns the vendor number into a lookup list. The value chosen is read from the
            // VENDORID column of the table named by VendorsTableName.
            field.PresentationProperties.ControlType = ControlType.LookupList;
            field.PresentationProperties.LookupListSettings.Table = VendorsTableName;
            field.PresentationProperties.LookupListSettings.Column = "VENDORID";
            // The display format lays each entry out on three lines: company, street, and postal
            // code followed by city name.
            field.PresentationProperties.LookupListSettings.DisplayFormat = "<COMPANY>\n<STREET>\n<ZIP> <CITYNAME>"; 

            //Vendor DB fields
            createVendorDbFields(channel);

            // AddField takes the internal name, the label, a source or mapping name (often the
            // field name itself, otherwise "ART" or "KeyIn"), two flags and a number.
            AddField(channel, ds, "RemitCountry", "Remit to Country", "RemitCountry", false, false, 40);
            AddField(channel, ds, "RemitHouseNumber", "Remit to House No", "RemitHouseNumber", false, false, 50 );
            AddField(channel, ds, "RemitStreet", "Remit to Street", "RemitStreet", false, false, 60);
            AddField(channel, ds, "RemitCity", "Remit to City", "RemitCity", false,false,70);
            AddField(channel, ds, "RemitRegion", "Remit to Region", "RemitRegion", false, false, 80);
            AddField(channel, ds, "RemitZIP", "Remit to Postal Code", "RemitZIP", false,false,90);
            //Field with Lookup List
            field = AddField(channel, ds, "CompanyCode", "Company Code", "CompanyCode", true, true, 100);
            field.PresentationProperties.ControlType = ControlType.LookupList;
            // Same lookup pattern as the vendor field, but it reads COMPANYCODE from the table
            // named by RecipientsTableName.
            field.PresentationProperties.LookupListSettings.Table = RecipientsTableName;
            field.PresentationProperties.LookupListSettings.Column = "COMPANYCODE";
            field.PresentationProperties.LookupListSettings.DisplayFormat = "<COMPANY>\n<STREET>\n<ZIP> <CITYNAME>"; 
            // Recipients DB fields

            createRecipientDbFields(channel);

            AddField(channel, ds, "InvoiceRequesterEmail", "Requester Email", "InvoiceRequesterEmail", true, false, 110);
            AddField(channel, ds, "ShipCountry", "Ship to Country", "ShipCountry", false, false, 120);
            AddField(channel, ds, "ShipHouseNumber", "Ship to House No", "ShipHouseNumber", false, false, 130);
            AddField(channel, ds, "ShipStreet", "Ship to Street", "ShipStreet", false, false, 140);
            AddField(channel, ds, "ShipCity", "Ship to City", "ShipCity", false ,false,150);
            AddField(channel, ds, "ShipRegion", "Ship to Region", "ShipRegion", false, false, 160);
            AddField(channel, ds, "ShipZIP", "Ship to Postal Code", "ShipZIP", false, false, 170);
            AddField(channel, ds, "InvoiceNumber", "Reference Number", "InvoiceNumber", true, true, 180);
            AddField(channel, ds, "InvoiceDate", "Document Date", "InvoiceDate", true, true, 190);
            // The delivery date, bill of lading, freight and handling fields pass "ART" instead of
            // their own name as the third argument.
            AddField(channel, ds, "InvoiceDeliveryDate", "Supply Date", "ART", false, false, 200);
            AddField(channel, ds, "InvoiceOrderNumber", "PO Number", "InvoiceOrderNumber", false, false, 210);
            AddField(channel, ds, "InvoiceDeliveryNote", "Delivery Note", "InvoiceDeliveryNote", false, false, 215);
            AddField(channel, ds, "InvoiceBOL", "Bill Of Lading", "ART", false, false, 216);
            AddField(channel, ds, "InvoiceNetAmount", "Net Amount", "InvoiceNetAmount", true, true, 220);
            AddField(channel, ds, "InvoiceTotalAmount", "Gross Amount", "InvoiceTotalAmount", true, true, 230);
            AddField(channel, ds, "InvoiceVatRate", "VAT Rate", "InvoiceVatRate", false, false, 240);
            AddField(channel, ds, "InvoiceVatAmount", "VAT Amount", "InvoiceVatAmount", false, false, 250);
            // Slots 1 to 4 of the generic VAT rate and amount fields are relabelled here as CGST,
            // IGST, SGST and TCS. The unnumbered VatRate/VatAmount pair is kept as well.
            AddField(channel, ds, "InvoiceVatRate1", "CGST Rate", "InvoiceVatRate1", true, false, 251);
            AddField(channel, ds, "InvoiceVatAmount1", "CGST Amount", "InvoiceVatAmount1", true, false, 252);
            AddField(channel, ds, "InvoiceVatRate2", "IGST Rate", "InvoiceVatRate2", true, false, 253);
            AddField(channel, ds, "InvoiceVatAmount2", "IGST Amount", "InvoiceVatAmount2", true, false, 254);
            AddField(channel, ds, "InvoiceVatRate3", "SGST Rate", "InvoiceVatRate3", true, false, 255);
            AddField(channel, ds, "InvoiceVatAmount3", "SGST Amount", "InvoiceVatAmount3", true, false, 256);
            AddField(channel, ds, "InvoiceVatRate4", "TCS Rate", "InvoiceVatRate4", true, false, 257);
            AddField(channel, ds, "InvoiceVatAmount4", "TCS Amount", "InvoiceVatAmount4", true, false, 258);
            AddField(channel, ds, "InvoiceTotalTaxAmount", "Total Tax Amount", "InvoiceTotalTaxAmount", false, false, 260);
            // The number argument does not follow call order. InvoiceCurrency is added after
            // InvoiceTotalTaxAmount (260) but receives 219, which lies between InvoiceBOL's 216
            // and InvoiceNetAmount's 220.
            AddField(channel, ds, "InvoiceCurrency", "Currency", "InvoiceCurrency", true, true, 219);
            AddField(channel, ds, "InvoiceFreightAmount", "Freight Amount", "ART", false, false, 280);
            AddField(channel, ds, "InvoiceHandlingCharges", "Handling Charges", "ART", false, false, 290);
            AddField(channel, ds, "ESRReferenceNumber", "ISR Number", "ESRReferenceNumber", false, false, 300);
            AddField(channel, ds, "InvoicePaymentReference", "KID", "InvoicePaymentReference", false, false, 305);
            // AddField returns the OutputField, so its control type can be set in the same
            // statement. Here it becomes a CheckBox.
            AddField(channel, ds, "InvoiceCreditMemo", "Credit Memo", "InvoiceCreditMemo", true, false, 310).PresentationProperties.ControlType = ControlType.CheckBox;

            // Creates the item group. Every AddSubField below passes "InvoiceItems" as its parent,
            // plus a flag and a number of its own.
            AddGroup(channel, ds, "InvoiceItems", "Invoice Items", "ART", 320);
            AddSubField(channel, ds, "ItemPOLineNumber", "PO Line No", "ART", "InvoiceItems", false, 10);
            AddSubField(channel, ds, "ItemOrderNumber", "PO No", "ART", "InvoiceItems", false, 20);
            AddSubField(channel, ds, "ItemDeliveryNote", "Deliv. Note No", "ART", "InvoiceItems", false, 30);
            AddSubField(channel, ds, "ItemUnit", "Order Unit", "ART", "InvoiceItems", false, 40);
            AddSubField(channel, ds, "ItemQuantity", "Quantity", "ART", "InvoiceItems", false, 50);
            // Two PO line number sub-fields are added but hidden from presentation.
            AddSubField(channel, ds, "ItemNumber", "Insecure PO Line Number", "ART", "InvoiceItems",false,8).PresentationProperties.Visible= false;
            AddSubField(channel, ds, "ItemSecurePOLineNumber", "Secure PO Line Number", "ART", "InvoiceItems",false,6).PresentationProperties.Visible= false;

            AddSubField(channel, ds, "ItemUnitPrice", "Unit Price", "ART", "InvoiceItems", false, 60);

            // The qualifier sub-field uses its own source name and a ComboBox control, but it is
            // hidden.
            field= AddSubField(channel, ds, "ItemQualifier", "Qualifier", "InvoiceItems_ItemQualifier", "InvoiceItems", false, 105);
            field.PresentationProperties.ControlType = ControlType.ComboBox;
            field.PresentationProperties.Visible = false;

            // The per-item tax columns mirror the header tax kinds, with an amount and a rate for
            // each of CGST, IGST, SGST and TCS.
            AddSubField(channel, ds, "ItemCGSTAmount", "CGST Amount", "ART", "InvoiceItems", false, 70);
            AddSubField(channel, ds, "ItemCGSTRate", "CGST Rate", "ART", "InvoiceItems", false, 71);
            AddSubField(channel, ds, "ItemIGSTAmount", "IGST Amount", "ART", "InvoiceItems", false, 72);
            AddSubField(channel, ds, "ItemIGSTRate", "IGST Rate", "ART", "InvoiceItems", false, 73);
            AddSubField(channel, ds, "ItemSGSTAmount", "SGST Amount", "ART", "InvoiceItems", false, 74);
            AddSubField(channel, ds, "ItemSGSTRate", "SGST Rate", "ART", "InvoiceItems", false, 75);
            AddSubField(channel, ds, "ItemTCSAmount", "TCS Amount", "ART", "InvoiceItems", false, 74);

            AddSubField(channel, ds, "ItemTCSRate", "TCS Rate", "ART", "InvoiceItems", false, 75);

            AddSubField(channel, ds, "ItemAmount", "Amount", "ART", "InvoiceItems", false, 90);
            // ItemSignFlag uses a dedicated control type and its own source name.
            AddSubField(channel, ds, "ItemSignFlag", "Debit/Credit", "InvoiceItems_ItemSignFlag", "InvoiceItems", false, 100).PresentationProperties.ControlType = ControlType.ItemSignFlag;
            AddSubField(channel, ds, "ItemDescription", "Item Descr.", "ART", "InvoiceItems", true, 110);
            AddSubField(channel, ds, "ItemConditionType", "ConditionType", "InvoiceItems_ConditionType", "InvoiceItems",false, 120).PresentationProperties.Visible= false;
            AddSubField(channel, ds, "ItemCUSTOM1", "Custom1", "ART", "InvoiceItems", false, 130).PresentationProperties.Visible = false;
            AddSubField(channel, ds, "ItemCUSTOM2", "Custom2", "ART", "InvoiceItems", false, 140).PresentationProperties.Visible = false;
            AddSubField(channel, ds, "ItemRESERVE1", "Reserve1", "ART", "InvoiceItems", false, 150).PresentationProperties.Visible = false;
            AddSubField(channel, ds, "ItemRESERVE2", "Reserve2", "ART", "InvoiceItems", false, 160).PresentationProperties.Visible = false;

            // Both list fields use the MultiValue control. They differ only in the first flag and
            // in the number.
            AddField(channel, ds, "ListDN", "Delivery Note No. List", "ListDN", false, false, 340).PresentationProperties.ControlType = ControlType.MultiValue;
            AddField(channel, ds, "ListPO", "PO Number List", "ListPO", true, false, 350).PresentationProperties.ControlType = ControlType.MultiValue;

            AddField(channel, ds, "TaxInvoice", "Tax Invoice", "TaxInvoice", true, false, 360).PresentationProperties.ControlType = ControlType.CheckBox;

            AddField(channel, ds, "System", "System", "System", false, false, 330);

            // InvoiceCategory is created only when useSpecialInvoiceCategory is false. Otherwise
            // no field of that name is added here.
            if (!useSpecialInvoiceCategory)
            {
                OutputField invoiceCategoryField=AddField(channel, ds, "InvoiceCategory", "InvoiceCategory", "InvoiceCategory", false, false, 400);
                invoiceCategoryField.PresentationProperties.ControlType = ControlType.LookupList;

                // The two list entries are the results of translateInvoiceCategory for "Down
                // payment" and "Other" in the base culture of the en-IN country set by the
                // constructor.
                invoiceCategoryField.PresentationProperties.ComboBoxSettings.List.Add(new ComboBoxItem(translateInvoiceCategory("Down payment", Country.BaseCulture)));
                invoiceCategoryField.PresentationProperties.ComboBoxSettings.List.Add(new ComboBoxItem(translateInvoiceCategory("Other", Country.BaseCulture)));
            }

            // The HSN/SAC sub-field is added after the group's other sub-fields but gets 5, the
            // smallest number in the group.
            AddSubField(channel, ds, "ItemHsnSacCode", "HSN/SAC Code", "ART", "InvoiceItems", false, 5);

            AddField(channel, ds, "InvoicePlaceOfSupply", "Place Of Supply", "ART", true, false, 105);
            // The GST partner field is the only field here whose third argument is "KeyIn".
            AddField(channel, ds, "InvoiceGstPartnerNumber", "GST Partner", "KeyIn", true, false, 105);

            // The three QR-code fields are read-only in presentation, and setCountrySpecifics
            // later hides them.
            AddField(channel, ds, "IndiaQRCode", "India QR code", "IndiaQRCode", false, false, 401).PresentationProperties.ReadOnly=true;
            AddField(channel, ds, "IndiaQRCodeIrnNumber", "India QR Code Irn Number", "IndiaQRCodeIrnNumber", false, false, 402).PresentationProperties.ReadOnly=true;
            AddField(channel, ds, "IndiaQRCodeSignatureVerified", "India QR Code Signature Verified", "IndiaQRCodeSignatureVerified", false, false, 403).PresentationProperties.ReadOnly=true;

            // Cfg ==
            installpredefinedfields = false;
        }

        /// <summary>
        /// Works purely by field name. For example, the QR-code fields it hides and relabels are
        /// the ones created read-only at the end of createInvoiceFields.
        /// </summary>
        public override void setCountrySpecifics(OutputChannel channel)
        {
            // Only three tax ID fields are relabelled here. InvoiceVatID2, 4 and 5 keep their
            // existing labels but are made visible below.
            setDisplayName(channel, "InvoiceVatID", "", "PAN Number");
            setDisplayName(channel, "InvoiceVatID1", "", "STC Number");
            setDisplayName(channel, "InvoiceVatID3", "", "LST/GST Number");
            channel.setOutputFieldVisible("InvoiceVatID2",true);
            channel.setOutputFieldVisible("InvoiceVatID3",true);
            channel.setOutputFieldVisible("InvoiceVatID4",true);
            channel.setOutputFieldVisible("InvoiceVatID5",true);
            // The QR-code fields are hidden, yet they still receive display names in the following
            // calls.
            channel.setOutputFieldVisible("IndiaQRCode",false);
            channel.setOutputFieldVisible("IndiaQRCodeIrnNumber",false);
            channel.setOutputFieldVisible("IndiaQRCodeSignatureVerified",false);
            setDisplayName(channel, "IndiaQRCode", "", "QR-Code");
            setDisplayName(channel, "IndiaQRCodeIrnNumber", "", "QR-Code Irn Number");
            setDisplayName(channel, "IndiaQRCodeSignatureVerified", "", "QR-Code Signature Verified");
       }
    }
}
