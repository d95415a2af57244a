/*
 * Sets up invoice capture for China, with labels that put Chinese text first and then English. The
 * constructor fixes the country to "zh-CN", sets the cultures and turns on the special invoice
 * category flag. createInvoiceFields adds Chinese-specific fields on top of the shared set. These
 * are an invoice category combo box, an invoice code, a serial-number item column and a group of
 * secret-code fields. setCountrySpecifics then adjusts visibility and relabels both the shared
 * fields and the added ones.
 */
using System;
using DrabeTix.Diagnostics;
using DrabeTix.Runtime;
using DrabeTix.Runtime.Configuration;
using System.Collections.Generic;

namespace DalmeVia.Common
{ 
    [Serializable]
    public class CN_InvoiceStrategy : InvoiceDocumentTypeStrategy
    {
   
        /// <summary>
        /// Cultures is one space-separated string of culture codes, with "zh-CN" listed first.
        /// </summary>
        public CN_InvoiceStrategy()
            : base()
        {
            this.Country = DalmeVia.Common.Country.GetCountry("zh-CN");
         
            Cultures = "zh-CN ja-JP de-AT fr-BE de-CH de-DE da-DK es-ES fi-FI fr-FR en-GB it-IT nl-NL nl-BE nb-NO nn-NO sv-SE en-US";

            // useSpecialInvoiceCategory is an inherited flag. This strategy sets it to true when
            // it is constructed, before any fields are created.
            useSpecialInvoiceCategory = true;
        }

        /// <summary>
        /// Adds the China-only fields to the channel. It is public but is called from
        /// createInvoiceFields while installpredefinedfields is true. Calling it a second time on
        /// the same channel would try to add the same field names again.
        /// </summary>
        public void createChineseInvoiceFields(OutputChannel channel)
        {
            // The cast throws InvalidCastException if the channel's data source does not implement
            // IEditableDataSource.
            IEditableDataSource a = (IEditableDataSource)channel.DataSource;
                AddSubField(channel, a, "ItemSerialNumber", "规格型号 Serial Number", "InvoiceItems_ItemSerialNumber", "InvoiceItems", false, (int)35);
            // The OutputField returned by AddField is kept so its presentation can be switched to
            // a combo box and given a fixed list of entries.
            OutputField outputfield = AddField(channel, a, "InvoiceCategory", "发票种类 Invoice Category", "InvoiceCategory", true, false, (int)4);
            outputfield.PresentationProperties.ControlType = ControlType.ComboBox;
           
                // Each entry's value, not its key, becomes the combo box item text. Several values
                // simply repeat their key. Keys must stay distinct, because Dictionary.Add throws
                // ArgumentException on a duplicate key.
                System.Collections.Generic.Dictionary<string, string> coll = new System.Collections.Generic.Dictionary<string, string>();
                coll.Add("Down payment", "预付定金");
                coll.Add("VAT Special", "VAT Special");
                coll.Add("VAT Common", "VAT Common");
                coll.Add("Non VAT", "Non VAT");
                coll.Add("Transport", "Transport");
                coll.Add("Import", "Import");
                coll.Add("Triangulation", "Triangulation");
                coll.Add("Other", "其他");


                // Only coll[key] is passed to ComboBoxItem, so the English keys are used just to
                // walk the dictionary. Eight items are appended to the list.
                foreach( string key in coll.Keys)
                {
                    outputfield.PresentationProperties.ComboBoxSettings.List.Add(new ComboBoxItem(coll[key]));
                }
            // Invoice code sits next to the category; its trailing 6 follows the category's 4.
            AddField(channel, a, "InvoiceCode", "发票代码 Invoice Code", "InvoiceCode", true, false, (int)6);
           
            
            // The parent secret-code field passes false for the first flag. Its four numbered
            // lines, 355 to 358, pass true.
            AddField(channel, a, "InvoiceSecretCode", "密码区 Secret Code", "InvoiceSecretCode", false, false, (int)354);
            AddField(channel, a, "InvoiceSecretCode1", "密码第一行 Secret Code 1", "InvoiceSecretCode1", true , false, (int)355);
            AddField(channel, a, "InvoiceSecretCode2", "密码第二行 Secret Code 2", "InvoiceSecretCode2", true, false, (int)356);
            AddField(channel, a, "InvoiceSecretCode3", "密码第三行 Secret Code 3", "InvoiceSecretCode3", true, false, (int)357);
            AddField(channel, a, "InvoiceSecretCode4", "密码第四行 Secret Code 4", "InvoiceSecretCode4", true, false, (int)358);

        }
        /// <summary>
        /// Order matters here. The shared fields are created first, then installpredefinedfields is
        /// raised only while the Chinese fields are added. Afterwards it is set to false rather
        /// than restored, so it is false on return whatever it held before.
        /// </summary>
        public override void createInvoiceFields(OutputChannel channel)
        {
            base.createInvoiceFields(channel);
            installpredefinedfields = true;
            createChineseInvoiceFields(channel);
            installpredefinedfields = false;
        }
     
    

        /// <summary>
        /// Turns on the recipient VAT ID and the vendor bank name and account. It hides the first
        /// extra vendor VAT ID, the requester e-mail, the credit-memo field and the item sign-flag
        /// column. The requester e-mail is hidden by two identical calls, and the second changes
        /// nothing.
        /// </summary>
        public override void setCountrySpecifics(OutputChannel channel)
        {
            channel.setOutputFieldVisible("InvoiceRecipientVatID", true);
            channel.setOutputFieldVisible("InvoiceVatID1", false);
           
            channel.setOutputFieldVisible("InvoiceRequesterEmail", false);
            channel.setOutputFieldVisible("InvoiceCreditMemo", false);
            
            channel.setOutputFieldVisible("InvoiceRequesterEmail", false);
            // ItemSignFlag is a column of "InvoiceItems", so it is hidden with
            // setOutputColumnVisible, not the field-level call.
            channel.setOutputColumnVisible("InvoiceItems", "ItemSignFlag", false);

            channel.setOutputFieldVisible("InvoiceVendorBankName", true);
            channel.setOutputFieldVisible("InvoiceVendorBankAccount", true);

            // Calls with an empty second name label a field, or the item table itself. Calls
            // naming a column inside "InvoiceItems" label only that column.
            setDisplayName(channel, "InvoiceItems", "", "明细表 Invoice Items");
            setDisplayName(channel, "CompanyCode", "", "购货单位编号 Company Code");
            setDisplayName(channel, "InvoiceDate", "", "开票日期 Invoice Date");
            setDisplayName(channel, "InvoiceNumber", "", "发票号码 Invoice Number");
            setDisplayName(channel, "InvoiceOrderNumber", "", "货物订单号 PO Number"); 
            setDisplayName(channel, "InvoiceNetAmount", "", "未税总金额 Total Net Amount"); 
            setDisplayName(channel, "InvoiceTotalAmount", "", "价税合计 Total Amount"); 
            setDisplayName(channel, "InvoiceVatAmount", "", "总税额 VAT Amount");
            setDisplayName(channel, "InvoiceVatAmount1", "", "总税额 1 VAT Amount 1");
            setDisplayName(channel, "InvoiceVatAmount2", "", "总税额 2 VAT Amount 2");
            setDisplayName(channel, "InvoiceVatAmount3", "", "总税额 3 VAT Amount 3");
            setDisplayName(channel, "InvoiceVatAmount4", "", "总税额 4 VAT Amount 4");
            setDisplayName(channel, "InvoiceVatID", "", "销货单位纳税人识别号 Vendor VAT ID");

            setDisplayName(channel, "InvoiceVatRate", "", "税率 VAT Rate");
            setDisplayName(channel, "InvoiceVatRate1", "", "税率 1 VAT Rate 1");
            setDisplayName(channel, "InvoiceVatRate2", "", "税率 2 VAT Rate 2");
            setDisplayName(channel, "InvoiceVatRate3", "", "税率 3 VAT Rate 3");
            setDisplayName(channel, "InvoiceVatRate4", "", "税率 4 VAT Rate 4");
            setDisplayName(channel, "InvoiceVendorNumber", "", "销货单位编号 Vendor Number"); 
            setDisplayName(channel, "InvoiceItems", "ItemAmount", "金额 Amount");
            setDisplayName(channel, "InvoiceItems", "ItemDescription", "货物或应税劳务名称 Description");
            setDisplayName(channel, "InvoiceItems", "ItemQuantity", "数量 Quantity");
            setDisplayName(channel, "InvoiceItems", "ItemUnit", "单位 Unit");
            setDisplayName(channel, "InvoiceItems", "ItemUnitPrice", "单价 Unit Price");
            setDisplayName(channel, "InvoiceItems", "ItemVatAmount", "税额 VAT Amount");
            setDisplayName(channel, "InvoiceItems", "ItemVatRate", "税率 VAT Rate");
            // Labels the serial-number column that createChineseInvoiceFields added.
            setDisplayName(channel, "InvoiceItems", "ItemSerialNumber", "规格型号 Serial Number"); 
            setDisplayName(channel, "ListPO", "", "货物订单号 PO Number List");
            setDisplayName(channel, "InvoiceCurrency", "", "币别 Currency"); 
            setDisplayName(channel, "ListDN", "", "发货明细单 Delivery Note No. List");
            setDisplayName(channel, "InvoiceItems", "ItemDeliveryNote", "发货单号 Deliv. Note No");
            setDisplayName(channel, "InvoiceItems", "ItemPOLineNumber", "订单流水号 PO Line No");
            setDisplayName(channel, "InvoiceItems", "ItemOrderNumber", "订单号码 PO No");
            setDisplayName(channel, "InvoiceRecipientVatID", "", "购货单位纳税人识别号 Recipient VAT Registration"); 
            // Calls without a sub-field argument use the other setDisplayName overload, passing
            // only field name and label.
            setDisplayName(channel, "InvoiceRecipientName", "发票接收人 Recipient Name");
            setDisplayName(channel, "InvoiceRecipientName2", "发票接收人 2 Recipient Name 2"); 
            setDisplayName(channel, "InvoiceVatID1", "", "销货单位纳税人识别号 1 Vendor VAT ID 1"); 
            setDisplayName(channel, "InvoiceVatID2", "", "销货单位纳税人识别号 1 Vendor VAT ID 2"); 
            setDisplayName(channel, "InvoiceVatID3", "", "销货单位纳税人识别号 1 Vendor VAT ID 3"); 
            setDisplayName(channel, "InvoiceVatID4", "", "销货单位纳税人识别号 1 Vendor VAT ID 4");
            setDisplayName(channel, "InvoiceVatID5", "", "销货单位纳税人识别号 1 Vendor VAT ID 5"); 

            
            setDisplayName(channel, "InvoiceVendorBankName", "供应商银行帐户名称 Vendor Bank Name"); 
            setDisplayName(channel, "InvoiceVendorBankNumber", "供应商银行名称 Vendor Bank Number");
            setDisplayName(channel, "InvoiceVendorBankAccount", "供应商银行帐户号码 Vendor Bank Account"); 
            setDisplayName(channel, "InvoiceVendorCity", "供应商所在城市 Vendor City"); 
            setDisplayName(channel, "InvoiceVendorIBAN", "供应商国际银行帐号 Vendor IBAN"); 
            setDisplayName(channel, "InvoiceVendorName", "供应商邮编 Vendor Name");
            setDisplayName(channel, "InvoiceVendorName2", "供应商名称 2 Vendor Name 2");
            setDisplayName(channel, "InvoiceVendorPOBOX", "供应商邮政信箱 Vendor Po Box");
            setDisplayName(channel, "InvoiceVendorPOBOXZIP", "供应商邮政信箱邮编 Vendor Po Box ZIP");
            setDisplayName(channel, "InvoiceVendorState", "供应商所在国家 Vendor State"); 
            setDisplayName(channel, "InvoiceVendorStreet", "供应商所在街道 Vendor Street");
            setDisplayName(channel, "InvoiceVendorSWIFT", "供应商 SWIFT 号码 Vendor SWIFT");
            setDisplayName(channel, "InvoiceVendorZIP", "供应商邮编 Vendor ZIP");

            setDisplayName(channel, "InvoiceCreditMemo", "贷项凭单 Credit Memo");
            setDisplayName(channel, "InvoiceDeliveryDate", "供应日期 Supply Date");
            setDisplayName(channel, "InvoiceFreightAmount", "运费额 Freight Amount");
            setDisplayName(channel, "InvoiceHandlingCharges", "装卸费 Handling Charges");
            setDisplayName(channel, "InvoiceRequesterEmail", "请求者电子邮件 Requester Email"); 
            setDisplayName(channel, "InvoiceTotalTaxAmount", "总税额 Total Tax Amount");

            
            // Relabels the field named "System" with the same two-language pattern.
            setDisplayName(channel, "System", "系统 System");
        }
    }
}
