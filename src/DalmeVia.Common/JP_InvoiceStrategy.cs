/*
 * Sets up the Japan invoice document type: the constructor fixes the country and the list of
 * accepted cultures, and createInvoiceFields fills an output channel with every invoice field in a
 * single pass. The pass goes through header fields, vendor and recipient lookups with their helper
 * fields, amount and VAT slots, a line-item group with visible and hidden sub-fields, and finally
 * logic and system fields. Each field is tuned through the object that AddField or AddSubField
 * returns. The inherited installpredefinedfields flag is raised before the first field is added
 * and lowered after the last.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using DrabeTix.Diagnostics;

namespace DalmeVia.Common
{
    /// <summary>
    /// Invoice document type strategy for Japan.
    /// </summary>
    [Serializable()]
    public class JP_InvoiceStrategy : InvoiceDocumentTypeStrategy
    {
        #region Constructors
        /// <summary>
        /// base() runs first, so the Country and Cultures assigned here replace anything the base
        /// constructor set.
        /// </summary>
        public JP_InvoiceStrategy() : base()
        {
            this.Country = Country.GetCountry("ja-JP");
            // This is a single space-separated string of culture names with ja-JP first; adding a
            // culture means adding one more token to the string.
            Cultures = "ja-JP de-AT fr-BE de-CH de-DE da-DK es-ES fi-FI fr-FR en-GB it-IT nl-NL nl-BE nb-NO nn-NO sv-SE en-US";
        }
        
        #endregion
        #region Public Methods

        /// <summary>
        /// Creates the invoice fields of the output channel.
        /// </summary>
        /// <param name="channel">The output channel receiving the fields.</param>
        public override void createInvoiceFields(OutputChannel channel)
        {
            // The flag stays true only while the fields below are being added, and code that reads
            // it after this method returns sees false.
            installpredefinedfields = true;
            // A direct cast rather than as, so a data source that does not implement
            // IEditableDataSource throws InvalidCastException here, before any field is added.
            var dataSource = (IEditableDataSource)channel.DataSource;

            //Row 10: Invoice Category
            var InvoiceCategory = AddField(channel, dataSource, "InvoiceCategory", "InvoiceCategory",
                "ART", false, false, 4);
            // The control type is switched to ComboBox first, and the list entries are added
            // below.
            InvoiceCategory.PresentationProperties.ControlType = ControlType.ComboBox;

            // Keys must be unique because Dictionary.Add throws ArgumentException on a duplicate
            // key.
            var ComboBoxInvoiceCategory = new global::System.Collections.Generic.Dictionary<string, string>();
            ComboBoxInvoiceCategory.Add("Down payment", "前受 / 前払金");
            ComboBoxInvoiceCategory.Add("Other", "他の");

            foreach (var key in ComboBoxInvoiceCategory.Keys)
            {
                // Only the dictionary values (the Japanese texts) become combo box items, and the
                // items follow the dictionary's enumeration order.
                InvoiceCategory.PresentationProperties.ComboBoxSettings.List.Add(new ComboBoxItem(ComboBoxInvoiceCategory[key]));
            }

            //Row 20: Invoice Vendor Number, Remittance Address
            var fieldInvoiceVendorNumber = AddField(channel, dataSource, "InvoiceVendorNumber", "Vendor Number",
                "InvoiceVendorNumber", true, true, 10);
            // The vendor number is picked from the VENDORID column of the inherited vendor table
            // instead of being typed in.
            fieldInvoiceVendorNumber.PresentationProperties.ControlType = ControlType.LookupList;
            fieldInvoiceVendorNumber.PresentationProperties.LookupListSettings.Table = VendorsTableName;
            fieldInvoiceVendorNumber.PresentationProperties.LookupListSettings.Column = "VENDORID";
            // Angle-bracket placeholders split by \n give a three-line entry: company, street,
            // then postal code followed by city.
            fieldInvoiceVendorNumber.PresentationProperties.LookupListSettings.DisplayFormat =
                "<COMPANY>\n<STREET>\n<ZIP> <CITYNAME>";
            createVendorDbFields(channel); // Create vendor default data + virtual fields for custom rules

            // The last argument grows in row order (40, 50, ... 90), which keeps the remit-to
            // fields after the vendor number at 10.
            AddField(channel, dataSource, "RemitCountry", "Remit to Country", "ART", false, false, 40);
            AddField(channel, dataSource, "RemitHouseNumber", "Remit to House No", "ART", false, false, 50);
            AddField(channel, dataSource, "RemitStreet", "Remit to Street", "ART", false, false, 60);
            AddField(channel, dataSource, "RemitCity", "Remit to City", "ART", false, false, 70);
            AddField(channel, dataSource, "RemitRegion", "Remit to Region", "ART", false, false, 80);
            AddField(channel, dataSource, "RemitZIP", "Remit to Postal Code", "ART", false, false, 90);

            //Row 30: Recipient Company Code, Shipping Address
            var fieldCompanyCode = AddField(channel, dataSource, "CompanyCode", "Company Code", "CompanyCode",
                true, true, 100);
            fieldCompanyCode.PresentationProperties.ControlType = ControlType.LookupList;
            fieldCompanyCode.PresentationProperties.LookupListSettings.Table = RecipientsTableName;
            fieldCompanyCode.PresentationProperties.LookupListSettings.Column = "COMPANYCODE";
            fieldCompanyCode.PresentationProperties.LookupListSettings.DisplayFormat =
                "<COMPANY>\n<STREET>\n<ZIP> <CITYNAME>";
            createRecipientDbFields(channel); // Create recipient default data + virtual fields for custom rules

            AddField(channel, dataSource, "InvoiceRequesterEmail", "Requester Email", "ART", true, false, 110);
            AddField(channel, dataSource, "ShipCountry", "Ship to Country", "ART", false, false, 120);
            AddField(channel, dataSource, "ShipHouseNumber", "Ship to House No", "ART", false, false, 130);
            AddField(channel, dataSource, "ShipStreet", "Ship to Street", "ART", false, false, 140);
            AddField(channel, dataSource, "ShipCity", "Ship to City", "ART", false, false, 150);
            AddField(channel, dataSource, "ShipRegion", "Ship to Region", "ART", false, false, 160);
            AddField(channel, dataSource, "ShipZIP", "Ship to Postal Code", "ART", false, false, 170);

            //Row 40: InvoiceNumber, Invoice Date, Delivery Note Number, Order Reference, Total Amount
            AddField(channel, dataSource, "InvoiceNumber", "Reference Number", "ART", true, true, 180);
            // The two date fields pass ArtDate where most of the other fields pass ART.
            AddField(channel, dataSource, "InvoiceDate", "Document Date", "ArtDate", true, true, 190);
            AddField(channel, dataSource, "InvoiceDeliveryDate", "Supply Date", "ArtDate", false, false, 200);
            // 201 fits between the supply date at 200 and the PO number at 210, so the numbering
            // of later fields stays the same.
            AddField(channel, dataSource, "InvoiceBOL", "Bill Of Lading", "ART", false, false, 201);
            AddField(channel, dataSource, "InvoiceOrderNumber", "PO Number", "ART", false, false, 210);
            AddField(channel, dataSource, "InvoiceNetAmount", "Net Amount", "ART", true,
                true, 220); // Allow user editing
            AddField(channel, dataSource, "InvoiceTotalAmount", "Gross Amount", "ART",
                true, true, 230); // Allow user editing
            // One main VAT rate and amount pair is followed by four numbered pairs at 251–258,
            // which sit between the VAT amount (250) and the total tax amount (260).
            AddField(channel, dataSource, "InvoiceVatRate", "VAT Rate", "ART", true, false, 240);
            AddField(channel, dataSource, "InvoiceVatAmount", "VAT Amount", "ART", true, false, 250);
            AddField(channel, dataSource, "InvoiceVatRate1", "VAT Rate 1", "ART", false, false, 251);
            AddField(channel, dataSource, "InvoiceVatAmount1", "VAT Amount 1", "ART", false, false, 252);
            AddField(channel, dataSource, "InvoiceVatRate2", "VAT Rate 2", "ART", false, false, 253);
            AddField(channel, dataSource, "InvoiceVatAmount2", "VAT Amount 2", "ART", false, false, 254);
            AddField(channel, dataSource, "InvoiceVatRate3", "VAT Rate 3", "ART", false, false, 255);
            AddField(channel, dataSource, "InvoiceVatAmount3", "VAT Amount 3", "ART", false, false, 256);
            AddField(channel, dataSource, "InvoiceVatRate4", "VAT Rate 4", "ART", false, false, 257);
            AddField(channel, dataSource, "InvoiceVatAmount4", "VAT Amount 4", "ART", false, false, 258);
            AddField(channel, dataSource, "InvoiceTotalTaxAmount", "Total Tax Amount", "ART", false, false, 260);
            AddField(channel, dataSource, "InvoiceCurrency", "Currency", "ART", true, true, 270);

            AddField(channel, dataSource, "InvoiceFreightAmount", "Freight Amount", "ART", false, false, 280);
            AddField(channel, dataSource, "InvoiceHandlingCharges", "Handling Charges", "ART", false, false, 290);
            AddField(channel, dataSource, "ESRReferenceNumber", "ISR Number", "ART", false, false, 300);
            // 305 fits between the ISR number (300) and the credit memo (310).
            AddField(channel, dataSource, "InvoicePaymentReference", "Payment Reference", "ART", false, false, 305);
            var fieldCreditMemo = AddField(channel, dataSource, "InvoiceCreditMemo", "Credit Memo", "ART", true,
                false, 310);
            // The credit memo appears as a check box, not as a text field.
            fieldCreditMemo.PresentationProperties.ControlType = ControlType.CheckBox;

            //Row 50: The Items
            AddGroup(channel, dataSource, "InvoiceItems", "明細項目", "ART", 320);
            // Each sub-field names "InvoiceItems", the same string given to AddGroup above, as its
            // parent, and the order numbers start again at 10 within the group.
            AddSubField(channel, dataSource, "ItemPOLineNumber", "PO Line Number", "ART", "InvoiceItems", false, 10);
            AddSubField(channel, dataSource, "ItemOrderNumber", "PO Number", "ART", "InvoiceItems", false, 20);
            AddSubField(channel, dataSource, "ItemDeliveryNote", "Delivery Note Number", "ART", "InvoiceItems", false,
                30);
            AddSubField(channel, dataSource, "ItemUnit", "Order Unit", "ART", "InvoiceItems", false, 40);
            AddSubField(channel, dataSource, "ItemQuantity", "Quantity", "ART", "InvoiceItems", false, 50);
            AddSubField(channel, dataSource, "ItemUnitPrice", "Unit Price", "ART", "InvoiceItems", false, 60);
            AddSubField(channel, dataSource, "ItemVatAmount", "Tax Amount", "ART", "InvoiceItems", false, 70);
            AddSubField(channel, dataSource, "ItemVatRate", "Tax Rate", "ART", "InvoiceItems", false, 80);
            AddSubField(channel, dataSource, "ItemAmount", "Amount", "ART", "InvoiceItems", false, 90);
            // Unlike the ART item fields, this one passes a group-prefixed value as its third
            // argument, which is the same pattern the hidden item fields below use.
            var fieldItemSignFlag = AddSubField(channel, dataSource, "ItemSignFlag", "Debit/Credit",
                "InvoiceItems_ItemSignFlag", "InvoiceItems", false, 100);
            fieldItemSignFlag.PresentationProperties.ControlType = ControlType.Dropdown;
            AddSubField(channel, dataSource, "ItemDescription", "Item Description", "ART", "InvoiceItems", true, 110);

            //Row 61-62 - No visible fields stored from the item object mapping
            AddSubField(channel, dataSource, "ItemConditionType", "ConditionType", "InvoiceItems_ConditionType",
                    "InvoiceItems", false, 120).PresentationProperties.Visible = false;
            // These item fields are still added to the channel but hidden, with Visible cleared
            // directly on the field object that is returned.
            AddSubField(channel, dataSource, "ItemCUSTOM1", "Custom1", "InvoiceItems_Custom1", "InvoiceItems", false, 130)
                .PresentationProperties.Visible = false;
            AddSubField(channel, dataSource, "ItemCUSTOM2", "Custom2", "InvoiceItems_Custom2", "InvoiceItems", false, 140)
                .PresentationProperties.Visible = false;
            AddSubField(channel, dataSource, "ItemRESERVE1", "Reserve1", "InvoiceItems_Reserve1", "InvoiceItems", false, 150)
                .PresentationProperties.Visible = false;
            AddSubField(channel, dataSource, "ItemRESERVE2", "Reserve2", "InvoiceItems_Reserve2", "InvoiceItems", false, 160)
                .PresentationProperties.Visible = false;
            //Logic
            AddField(channel, dataSource, "ListDN", "ListDN", "ListDN", false, false, 340)
                .PresentationProperties.ControlType = ControlType.MultiValue;
            // ListPO differs from ListDN only in its first flag (true rather than false), and both
            // are MultiValue controls.
            AddField(channel, dataSource, "ListPO", "ListPO", "ListPO", true, false, 350)
                .PresentationProperties.ControlType = ControlType.MultiValue;
            AddField(channel, dataSource, "TaxInvoice", "Tax Invoice", "ART", false, false, 360)
                .PresentationProperties.ControlType = ControlType.CheckBox;
            //System
            AddField(channel, dataSource, "System", "System", "System", false, false, 330);

            // Resetting the flag at the end closes the section that began at the top of the
            // method; System was added last but has order 330, so it sits between the item group
            // (320) and ListDN (340).
            installpredefinedfields = false;
        } // createInvoiceFields
        #endregion
    } // class JP_InvoiceStrategy
}
