/*
 * Reads a tax block by handing its three parts, the VAT amount, net amount and VAT rate, to child
 * functions, then joins their results with a fixed VAT category into one BobTaxBlock. The children
 * are named from this function's name: the VAT amount uses the name itself, the net amount and
 * rate add the Net and Rate suffixes. The four-argument constructor creates and registers the
 * children, and RegisterEngines, InitDocument, WorkDocument, Learn and NormalizeVatRate all rely
 * on them; with the parameterless constructor the child fields stay null. NormalizeVatRate runs a
 * single rate through the rate child's normalizer.
 */
using System.Globalization;
using System;

using System.Xml.Serialization;


using System.Xml;
using ProjectBaseIEE;
using DalmeVia;
using DalmeVia.Common;

namespace Bob
{
    [Serializable]
    public class TaxBlockFunction : BobFunction
    {
        /// <summary>
        /// Child functions for the three parts of the block; each is also registered as a dependent
        /// instance in the constructor.
        /// </summary>
        private AmountFunction vatAmountFunction;
        private AmountFunction netAmountFunction;
        private DecimalFunction vatRateFunction;
        /// <summary>
        /// Suffixes added to this function's name to name the rate and net children, e.g. a name of
        /// "Tax1" gives "Tax1Rate" and "Tax1Net".
        /// </summary>
        private const string rateNameSuffix = "Rate";
        private const string netNameSuffix = "Net";

        /// <summary>
        /// XmlIgnore leaves this out of XML serialization; only the four-argument constructor sets
        /// it.
        /// </summary>
        [XmlIgnore]
        public string InstanceName { get; private set; }

        private string _vatCategory;
    
        public string VatCategory
        {
            get
            {
                return _vatCategory;
            }
            set
            { 
                // Only the exact spelling "Vat" is folded to "VAT"; any other value is stored as
                // given.
                if (value == "Vat") _vatCategory = "VAT";
                else _vatCategory = value; 
            }
        }

        public TaxBlockFunction()
        {
        }

        /// <summary>
        /// The function's name is baseName followed by instanceName, e.g. "Vat" and "2" give
        /// "Vat2", and the VAT amount child uses that same name.
        /// </summary>
        public TaxBlockFunction(DalmeVia.Common.NormFieldManager nfm, string baseName, string instanceName, string vatCategory)
            : base(baseName + instanceName, new BobParams())
        {
            this.vatAmountFunction = new AmountFunction(nfm, base.Name);
            base.RegisterDependentZENRATORInstances(this.vatAmountFunction);
            this.netAmountFunction = new AmountFunction(nfm, base.Name + netNameSuffix);
            base.RegisterDependentZENRATORInstances(this.netAmountFunction);
            this.vatRateFunction = new DecimalFunction(nfm, base.Name + rateNameSuffix);
            base.RegisterDependentZENRATORInstances(this.vatRateFunction);
            this.InstanceName = instanceName;
            // Assigning through the property means a category of "Vat" is stored as "VAT".
            this.VatCategory = vatCategory;
        }

        /// <summary>
        /// Only the result type is set here; the four-argument constructor hands a plain BobParams
        /// to the base.
        /// </summary>
        protected override void DefineTypes()
        {
            this.ResultType = typeof(BobTaxBlock);
        }

        public override void RegisterEngines(ApplicationData applicationData)
        {
            this.vatAmountFunction.RegisterEngines(applicationData);
            this.netAmountFunction.RegisterEngines(applicationData);
            this.vatRateFunction.RegisterEngines(applicationData);
        }

        /// <summary>
        /// Passes each part of the two blocks, together with the shared reader, layout and
        /// normalizer, to the child that reads that part.
        /// </summary>
        public void Learn(BobTaxBlock zenrator, BobTaxBlock val, ContSelfAdapt.ZENRATOR_TempReaderExt tempReader, string layout, DalmeVia.Common.BobFieldRuleTransform fieldNormalizer)
        {
            // A missing side is replaced by an empty block so each child can still learn from the
            // present side.
            if (zenrator == null && val == null) return;
            // Both being null has already returned, so only one side is filled in, using this
            // function's VAT category.
            if (zenrator == null) zenrator = new BobTaxBlock(this.VatCategory);
            else if (val == null) val = new BobTaxBlock(this.VatCategory);

            // Names are reset to the child function names so learning hits the right fields.
            zenrator.VatAmount.Name = this.Name;
            val.VatAmount.Name = this.Name;

            zenrator.NetAmount.Name = this.Name + netNameSuffix;
            val.NetAmount.Name = this.Name + netNameSuffix;

            zenrator.VatRate.Name = this.Name + rateNameSuffix;
            val.VatRate.Name = this.Name + rateNameSuffix;
            // Each part only learns when at least one side holds a valid value.
            if (zenrator.VatAmount.IsValid || val.VatAmount.IsValid)
            {
                // The part takes the block's TempResultsCF before learning, so the child works
                // with the block's temporary results; the same is done for the other two parts.
                zenrator.VatAmount.TempResultsCF = zenrator.TempResultsCF;
                this.vatAmountFunction.Learn(zenrator.VatAmount, tempReader, val.VatAmount, layout, fieldNormalizer);
            }
            if (zenrator.NetAmount.IsValid || val.NetAmount.IsValid)
            {
                zenrator.NetAmount.TempResultsCF = zenrator.TempResultsCF;
                this.netAmountFunction.Learn(zenrator.NetAmount, tempReader, val.NetAmount, layout, fieldNormalizer);
            }
            if (zenrator.VatRate.IsValid || val.VatRate.IsValid)
            {
                zenrator.VatRate.TempResultsCF = zenrator.TempResultsCF;
                this.vatRateFunction.Learn(zenrator.VatRate, tempReader, val.VatRate, layout, fieldNormalizer);
            }
        }

        public override void InitDocument(ApplicationData applicationData, BobRuntimeDocument doc, XmlNode xmlParameters)
        {
            // The base class is not called; only the children take part in registration, init and
            // work.
            this.vatAmountFunction.InitDocument(applicationData, doc, xmlParameters);
            this.netAmountFunction.InitDocument(applicationData, doc, xmlParameters);
            this.vatRateFunction.InitDocument(applicationData, doc, xmlParameters);
        }

        public override BobResult WorkDocument(ApplicationData applicationData, UsedPages usedPages, string[] cultures, string parentname)
        {
            // parentname is not passed on to the children.
            var vatAmountResult = (BobAmountResult)this.vatAmountFunction.WorkDocument(applicationData, usedPages, cultures, null);
            var netAmountResult = (BobAmountResult)this.netAmountFunction.WorkDocument(applicationData, usedPages, cultures, null);
            var vatRateResult = (BobDecimalResult)this.vatRateFunction.WorkDocument(applicationData, usedPages, cultures, null);
            //Note: the bruto amount is not defined (null) 
            var vatCategoryResult = new BobStringResult(BobAmountBlockResult.VatCategoryName, this.VatCategory);
            BobTaxBlock result = new BobTaxBlock(null, netAmountResult, vatAmountResult, vatRateResult, vatCategoryResult);
            // The block takes this function's name, the same name the VAT amount child uses.
            result.Name = this.Name;
            return result;
        }

        /// <summary>
        /// Turns the decimal into a string result named as the rate child, pads it, normalizes it
        /// with the rate child, and wraps the outcome back into a decimal result.
        /// </summary>
        public BobDecimalResult NormalizeVatRate(BobDecimalResult bobRes, ApplicationData appData)
        {
            var vatRateString = new BobStringResult(bobRes);
            vatRateString.Name = this.vatRateFunction.Name;
            // Four characters from the end being a dot means three decimals; a 0 is appended, e.g.
            // "19.000" becomes "19.0000", before normalizing.
            if (vatRateString.Value.Length > 4 && vatRateString.Value[vatRateString.Value.Length - 4] == '.') vatRateString.Value += '0';
            // The culture chosen by the normalizer is received here but not used afterwards.
            System.Globalization.CultureInfo culture;
            vatRateString = (BobStringResult)this.vatRateFunction.NormalizeResult(vatRateString, appData.FieldNormalizer, null, out culture);
            // The normalized string is used both as the source and as the value of the new decimal
            // result.
            var normVatRate = new BobDecimalResult(vatRateString, vatRateString.Value);
            // The result is renamed from the child's field name to the block's rate name so it
            // fills the rate slot of an amount block.
            normVatRate.Name = BobAmountBlockResult.VatRateName;
            return normVatRate; 
        }
    }
}
