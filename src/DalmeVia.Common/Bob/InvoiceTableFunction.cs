/*
 * Defines the invoice line-item table on top of TableFunction. InitDocument sets the user field
 * name, runs the base setup, then reads optional VatRates values from the XML parameters into the
 * params and hands them to the DSE engine. DSE results are cleaned before the base filtering:
 * internal rows are removed, ItemType cells become ItemQualifier cells, and other names starting
 * with Item lose that prefix. GetColumns hides the ItemType and ItemState columns.
 */
using DrabeTix.Data.Xml;
using ProjectBaseIEE;
using DalmeVia.Common;
using System;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Xml;

namespace Bob
{
    public class InvoiceTableFunction : TableFunction
    {
        public InvoiceTableFunction() {
        }

        public InvoiceTableFunction(NormFieldManager nfm, string name, InvoiceTableParams parameters, TableItemParams[] columnParams) : base(nfm, name, parameters, columnParams) {
            // Any control type other than autofillable_table or InvoiceItemTable is replaced by
            // InvoiceItemTable.
            if (this.PresentationProperties.ControlType != DalmeVia.Common.ControlType.autofillable_table &&
               this.PresentationProperties.ControlType != DalmeVia.Common.ControlType.InvoiceItemTable) {
                this.PresentationProperties.ControlType = DalmeVia.Common.ControlType.InvoiceItemTable;
            }
        }

        public InvoiceTableFunction(NormFieldManager nfm, DataSourceField dataSourceField, AutomationProperties ap, CommonProperties cp, PresentationProperties pp, BobParams[] columnParams) : base(nfm, dataSourceField, ap, cp, pp, columnParams) {
            // If deserialization produced some other params type, it is replaced here so the
            // InvoiceTableParams cast in InitDocument does not fail.
            if (!(this.BobFunctionParams is InvoiceTableParams)) {
                this.BobFunctionParams = new InvoiceTableParams();
            }
            if (this.PresentationProperties.ControlType != DalmeVia.Common.ControlType.autofillable_table &&
               this.PresentationProperties.ControlType != DalmeVia.Common.ControlType.InvoiceItemTable) {
                this.PresentationProperties.ControlType = DalmeVia.Common.ControlType.InvoiceItemTable;
            }
        }
        protected override void DefineTypes() {
            this.Parameters = typeof(InvoiceTableParams);
            this.ResultType = typeof(BobTableResult);
        }

        protected override void DefineUI() {
            base.DefineUI();
            this.DisplayName = "Invoice Table";
        }

        public override void InitDocument(ApplicationData applicationData, BobRuntimeDocument doc, XmlNode xmlParameters) {
            InvoiceTableParams par = (InvoiceTableParams)this.BobFunctionParams;
            // Assigned before the base call, so the name is already "InvoiceItems" while that call
            // runs. The VatRates tag built below uses the same name.
            par.UserFieldName = "InvoiceItems";
            base.InitDocument(applicationData, doc, xmlParameters);

            if (xmlParameters != null) {
                // Looks for a child element whose name attribute is VatRates. The default rates
                // are replaced only when that element exists and has children.
                XmlNode faremixxmlnode = xmlParameters?.SelectSingleNode("*[@name='VatRates']");
                if (faremixxmlnode != null) {
                    if (faremixxmlnode.HasChildNodes) {
                        par.VatRates = evaluateVatRates(applicationData, faremixxmlnode, par.UserFieldName);
                    }
                }
            }
        }

        /// <summary>
        /// Each child's InnerText is parsed with invariant culture, so non-numeric text makes
        /// decimal.Parse throw. vatRates[0] is safe to read because the caller only comes here when
        /// HasChildNodes is true. Example: children "19" and "7" give {19, 7}, and the engine
        /// receives "&lt;Classes.Unknown.IndexFields.InvoiceItems.VatRates&gt;19
        /// 7&lt;/Classes.Unknown.IndexFields.InvoiceItems.VatRates&gt;".
        /// </summary>
        private decimal[] evaluateVatRates(ApplicationData applicationData, XmlNode xmlParameter, string dseFieldName) {
            XmlNodeList xmlnodelist = xmlParameter.ChildNodes;
            decimal[] vatRates = new decimal[xmlnodelist.Count];
            string VatRatesWaf;

            for (int i = 0; i < xmlnodelist.Count; i++) {
                vatRates[i] = decimal.Parse(xmlnodelist[i].InnerText, CultureInfo.InvariantCulture);
            }

            VatRatesWaf = string.Format("<Classes.Unknown.IndexFields.{0}.VatRates>", dseFieldName);
            VatRatesWaf += string.Format("{0}", vatRates[0].ToString(CultureInfo.InvariantCulture));
            for (int i = 1; i < vatRates.Length; i++) {
                VatRatesWaf += string.Format(" {0}", vatRates[i].ToString(CultureInfo.InvariantCulture));
            }
            VatRatesWaf += string.Format("</Classes.Unknown.IndexFields.{0}.VatRates>", dseFieldName);
            applicationData.DSEEngine.ExpandWaf(VatRatesWaf);
            return vatRates;
        }

        protected override BobTableResult FilterDSEResult(BobTableResult resultDSE) {
            // Internal rows are dropped first, so the renaming below only sees rows that are kept.
            resultDSE.Items = resultDSE.Items.Where(x => !IsInternalDSEItem(x)).ToArray();
            foreach(BobTableResult.BobTableRow row in resultDSE.Items) {
                foreach(var cell in row.Cells) {
                    // An ItemType cell holding "discount" becomes ItemQualifier "Discount". One
                    // holding "simple" gets no translation and keeps the name ItemType, because
                    // the prefix-stripping branch is skipped. A cell named ItemPrice becomes
                    // Price.
                    if(((BobResult)cell).Name == "ItemType") {
                        string newQualifierValue = TranslateCDEQualifierToIEEQualifier(cell.ToString());
                        if (newQualifierValue != "") {
                            ((BobResult)cell).Name = "ItemQualifier";
                            ((BobStringResult)(cell)).Value = newQualifierValue;
                            ((BobResult)cell).RawResult = newQualifierValue;
                        }
                    } else if (((BobResult)cell).Name.StartsWith("Item")) {
                        ((BobResult)cell).Name = ((BobResult)cell).Name.Substring(4);
                    }
                }
            }
            return base.FilterDSEResult(resultDSE);
        }

        /// <summary>
        /// A row counts as internal only if DSEModelAnnotation created it and one of its ItemType
        /// cells holds a value other than simple, expenses or discount. Each cell is cast to
        /// BobStringResult.
        /// </summary>
        private static bool IsInternalDSEItem(BobTableResult.BobTableRow row) {
            if (row.CreatorModel == DSEModelAnnotation) {
                foreach (BobStringResult cell in row.Cells) {
                    if (((BobResult)cell).Name == "ItemType" && cell.Value != "simple" && cell.Value != "expenses" && cell.Value != "discount") {
                        return true;
                    }
                }
            }
            return false;
        }

        protected override ColumnInfo[] GetColumns() {
            ColumnInfo[] lsInfCol = base.GetColumns();
            string[] dseInternalColumns = new string[] { "ItemType", "ItemState" };
            return lsInfCol.Where(x => !dseInternalColumns.Contains(x.Name)).ToArray();
        }

        private string TranslateCDEQualifierToIEEQualifier(string value) {
            switch(value) {
                case "discount": return "Discount";
                case "expenses": return "AdditionalCosts";
                default: return "";
            }
        }
        /// <summary>
        /// Upper-case external qualifier names map to their internal spelling. Any other name
        /// passes through unchanged.
        /// </summary>
        protected override string ItemQualifierTranslationExternalToInternal(string name) {
            switch(name) {

                case "STANDARD":
                    return "Standard";
                case "DISCOUNT":
                    return "Discount";
                case "ADDITIONALCOSTS":
                    return "AdditionalCosts";
                default:
                    return name;
            }
        }
    }
}
