/*
 * Models one tax block of a document (net, VAT and total amounts, a stated VAT rate, a VAT
 * category and a derived rate) and builds it from a serialized result, from named sub-results,
 * from a table row or from an XML node with a page number. Most constructors first run the
 * parameterless one, which sets the derived rate to a sentinel and the default category. They then
 * pass the parts to Init, which renames them, fills gaps and derives the rate. Every constructor
 * runs CompleteEmptySubfields, so the four sub-results and the category are non-null afterwards,
 * which IsPlausible, Contains and the comparer rely on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using DrabeTix.Data.Xml;
using DrabeTix.Diagnostics.Tracing;

namespace Bob
{
    public class BobTaxBlock : BobResult
    {
        /// <summary>
        /// Percentage used for sorting. It holds the sentinel until a valid stated rate, a
        /// VAT-to-net ratio, an explicit parsed value or a percent attribute replaces it.
        /// </summary>
        public decimal CalculatedVatRate { get; set; }
        public BobAmountResult NetAmount { get; set; }
        public BobDecimalResult VatRate { get; set; }
        public BobAmountResult VatAmount { get; set; }
        public BobAmountResult TotalAmount { get; set; }
        public BobStringResult VatCategory { get; set; }
        public decimal CalculatedTotalAmount { get; set; }
        /// <summary>
        /// Category text used when none is given or the given one is empty; the enum name converts
        /// to the text "VAT".
        /// </summary>
        public static string DefaultCategory = VatCategoryName.VAT.ToString();

        /// <summary>
        /// These names are stored as text in VatCategory through ToString. The XML constructor
        /// picks the CA_ and IN_ entries from the prefix of the node's name attribute.
        /// </summary>
        public enum VatCategoryName
        {
            VAT,
            CA_GST,
            CA_PST,
            CA_HST,
            IN_CGST,
            IN_IGST,
            IN_SGST,
            IN_TCS
        }

        /// <summary>
        /// Chaining constructors start here, so each of them begins with the sentinel rate and a
        /// "VAT" category.
        /// </summary>
        public BobTaxBlock() : this(DefaultCategory) { }

        public BobTaxBlock(string vatCategory)
        {
            // decimal(lo, mid, hi, negative, scale) with every bit set and the sign negative is
            // decimal.MinValue. Init treats exactly this value as "no rate known yet" and only
            // then derives one from VAT and net.
            CalculatedVatRate = new decimal(-1, -1, -1, true, 0);
            VatCategory = new BobStringResult(BobAmountBlockResult.VatCategoryName, vatCategory);

            CompleteEmptySubfields();
        }

        /// <summary>
        /// Rebuilds a block from its serialized form. The derived rate is copied as is rather than
        /// recomputed, and amounts are assigned by name, so their order in the array does not
        /// matter.
        /// </summary>
        public BobTaxBlock(TaxBlockSerializationResult result) : base(result)
        {
            CalculatedVatRate = result.calculated_vat_rate;

            if (result.vatRate != null)
                VatRate = new BobDecimalResult(result.vatRate);
            if (result.vatCategory != null)
                VatCategory = new BobStringResult(result.vatCategory);

            foreach (AmountSerializationResult amount in result.Amounts)
            {
                // The Amounts getter of the serialization result can contain nulls for parts never
                // set; they are skipped here and replaced by empty placeholders below.
                if (amount == null)
                    continue;

                switch (amount.name)
                {
                    case "Net":
                        NetAmount = new BobAmountResult(amount);
                        break;

                    case "Vat":
                        VatAmount = new BobAmountResult(amount);
                        break;

                    case "Total":
                        TotalAmount = new BobAmountResult(amount);
                        break;
                    // Unknown names are only traced; the block is still built from the recognized
                    // parts.
                    default:
                        trace.WriteWarning("Feedback contains unknown tax block element: '" + amount.name);
                        break;
                }
            }

            CompleteEmptySubfields();
        }

        /// <summary>
        /// The parameterless constructor runs first so that Init sees the sentinel rate and can
        /// derive it from vat and net.
        /// </summary>
        public BobTaxBlock(BobAmountResult total, BobAmountResult net, BobAmountResult vat, BobDecimalResult vatRate,
            BobStringResult vatCategory)
            : this()
        {
            Init(total, net, vat, vatRate, vatCategory);
        }

        /// <summary>
        /// Each part is looked up by exact name. SingleOrDefault throws if a name occurs more than
        /// once, and a missing name turns into an empty placeholder in Init.
        /// </summary>
        public BobTaxBlock(BobStringResult[] subResults) : this()
        {
            var totalResult = subResults.SingleOrDefault(x => x.Name == "Total");
            BobAmountResult total = totalResult == null ? null : new BobAmountResult(totalResult);
            var netResult = subResults.SingleOrDefault(x => x.Name == "Net");
            BobAmountResult net = netResult == null ? null : new BobAmountResult(netResult);
            var vatResult = subResults.SingleOrDefault(x => x.Name == "Vat");
            BobAmountResult vat = vatResult == null ? null : new BobAmountResult(vatResult);
            var vatRateResult = subResults.SingleOrDefault(x => x.Name == BobAmountBlockResult.VatRateName);
            BobDecimalResult vatRate = vatRateResult == null ? null : new BobDecimalResult(vatRateResult, vatRateResult.Value);
            // No category is passed, so the "VAT" default from the parameterless constructor
            // stays.
            Init(total, net, vat, vatRate, null);

            // An explicit calculated rate overrides whatever Init derived. decimal.Parse uses the
            // current culture and throws on text it cannot read.
            var calcVatRate = subResults.SingleOrDefault(x => x.Name == BobAmountBlockResult.CalculatedVatRateName);
            if (calcVatRate != null)
                CalculatedVatRate = decimal.Parse(calcVatRate.Value);
        }

        /// <summary>
        /// Reads the parts from named sub-fields of the row. The rate is built as an amount result
        /// and passed where a decimal result is expected.
        /// </summary>
        public BobTaxBlock(TableRow row) : this()
        {
            { 
                IField field = ((Field)row).Fields["Total"];
                BobAmountResult total = field == null ? null : new BobAmountResult(field);
                field = ((Field)row).Fields["Net"];
                BobAmountResult net = field == null ? null : new BobAmountResult(field);
                field = ((Field)row).Fields["Vat"];
                BobAmountResult vat = field == null ? null : new BobAmountResult(field);
                field = ((Field)row).Fields[BobAmountBlockResult.VatRateName];
                BobAmountResult vatRate = field == null ? null : new BobAmountResult(field);
                field = ((Field)row).Fields[BobAmountBlockResult.VatCategoryName];
                BobStringResult vatCategory = field == null ? null : new BobStringResult(field);
                Init(total, net, vat, vatRate, vatCategory);
            }
        }

        /// <summary>
        /// Copies by serializing and rebuilding, so the clone gets new sub-result objects and keeps
        /// CalculatedVatRate unchanged.
        /// </summary>
        public BobTaxBlock Clone()
        {
            return new BobTaxBlock(new TaxBlockSerializationResult(this));
        }

        /// <summary>
        /// Stores each part under its fixed name by renaming the passed object itself, or creates
        /// an empty named placeholder when the part is null. A null category leaves the current one
        /// in place.
        /// </summary>
        private void Init(BobAmountResult total, BobAmountResult net, BobAmountResult vat, BobDecimalResult vatRate, BobStringResult vatCategory)
        {
            if (total == null)
                TotalAmount = new BobAmountResult("Total");
            else
            {
                TotalAmount = total;
                TotalAmount.Name = "Total";
            }

            if (net == null)
                NetAmount = new BobAmountResult("Net");
            else
            {
                NetAmount = net;
                NetAmount.Name = "Net";
            }
            if (vat == null)
                VatAmount = new BobAmountResult("Vat");
            else
            {
                VatAmount = vat;
                VatAmount.Name = "Vat";
            }
            if (vatRate == null)
                VatRate = new BobDecimalResult(BobAmountBlockResult.VatRateName);
            else
            {
                VatRate = vatRate;
                VatRate.Name = BobAmountBlockResult.VatRateName;
                // A valid stated rate replaces the sentinel, which also skips the derivation
                // below.
                if (VatRate.IsValid)
                    CalculatedVatRate = VatRate.DecimalValue;
            }

            // The rate is derived only while it is still the sentinel. With vat 19 and net 100 it
            // becomes 100.0 * 19 / 100 = 19.0. A net of zero is skipped, so no division by zero
            // occurs.
            if (CalculatedVatRate == new decimal(-1, -1, -1, true, 0) && vat != null && net != null)
            {
                if (vat.IsValid && net.IsValid && net.DecimalValue != new decimal(0,0,0,false,1))
                {
                    CalculatedVatRate = new decimal(1000, 0, 0, false, 1)*vat.DecimalValue/net.DecimalValue;
                }
            }

            if (vatCategory != null)
            {
                VatCategory = vatCategory;
                VatCategory.Name = BobAmountBlockResult.VatCategoryName;
            }
            CompleteEmptySubfields();
        }

        /// <summary>
        /// Reads amounts and rate from child elements by name and the category from the text before
        /// the first underscore of the name attribute. An optional percent attribute, applied last,
        /// overrides the derived rate.
        /// </summary>
        public BobTaxBlock(XmlNode root, int pageNo) : this()
        {
            BobAmountResult total = new BobAmountResult(root.SelectSingleNode("amount[name='TotalAmount']"), pageNo);
            BobAmountResult net = new BobAmountResult(root.SelectSingleNode("amount[name='NetAmount']"), pageNo);
            BobAmountResult vat = new BobAmountResult(root.SelectSingleNode("amount[name='VatAmount']"), pageNo);
            BobDecimalResult vatRate = new BobDecimalResult(root.SelectSingleNode("fieldresult[name='VatRate']"), pageNo);  
            string vatCategory = DefaultCategory;
            if (root.Attributes["name"] != null && !string.IsNullOrEmpty(root.Attributes["name"].InnerText))
            {
                // For a name of "GST_1" the prefix is "GST" and the category becomes CA_GST; a
                // prefix not listed keeps the default category.
                var categories = root.Attributes["name"].InnerText.Split(new[] { '_' })[0];
                switch (categories)
                {
                    case "GST":
                        vatCategory = VatCategoryName.CA_GST.ToString();
                        if (VatRate.IsValid)
                            CalculatedVatRate = VatRate.DecimalValue;
                        break;
                    case "PST":
                        vatCategory = VatCategoryName.CA_PST.ToString();
                        if (VatRate.IsValid)
                            CalculatedVatRate = VatRate.DecimalValue;
                        break;
                    case "HST":
                        vatCategory = VatCategoryName.CA_HST.ToString();
                        if (VatRate.IsValid)
                            CalculatedVatRate = VatRate.DecimalValue;
                        break;
                    case "CGST":
                        vatCategory = VatCategoryName.IN_CGST.ToString();
                        if (VatRate.IsValid)
                            CalculatedVatRate = VatRate.DecimalValue;
                        break;
                    case "SGST":
                        vatCategory = VatCategoryName.IN_SGST.ToString();
                        if (VatRate.IsValid)
                            CalculatedVatRate = VatRate.DecimalValue;
                        break;
                    case "IGST":
                        vatCategory = VatCategoryName.IN_IGST.ToString();
                        if (VatRate.IsValid)
                            CalculatedVatRate = VatRate.DecimalValue;
                        break;
                    case "TCS":
                        vatCategory = VatCategoryName.IN_TCS.ToString();
                        if (VatRate.IsValid)
                            CalculatedVatRate = VatRate.DecimalValue;
                        break;
                }
            }
            BobStringResult vatCat = new BobStringResult(BobAmountBlockResult.VatCategoryName, vatCategory);
            Init(total, net, vat, vatRate, vatCat);

            decimal percent;
            // The percent sign is stripped and the rest parsed with the invariant culture, so
            // "7.5%" gives 7.5. A missing or unreadable attribute keeps the rate from Init.
            if (root.Attributes["percent"] != null
                && decimal.TryParse(root.Attributes["percent"].InnerText.Replace("%", ""), System.Globalization.NumberStyles.Currency, System.Globalization.CultureInfo.InvariantCulture, out percent))
            {
                CalculatedVatRate = percent;
            }
        }

        /// <summary>
        /// Guarantees the four sub-results and the category are non-null, so the members below read
        /// them without null checks.
        /// </summary>
        private void CompleteEmptySubfields()
        {
            if (NetAmount == null)
                NetAmount = new BobAmountResult("Net");
            if (VatAmount == null)
                VatAmount = new BobAmountResult("Vat");
            if (TotalAmount == null)
                TotalAmount = new BobAmountResult("Total");
            if (VatRate == null)
                VatRate = new BobDecimalResult(BobAmountBlockResult.VatRateName);

            SetDefaultCategory();
        }

        /// <summary>
        /// A null category gets a new default result. An existing one with null or empty text keeps
        /// its object but gets the default text.
        /// </summary>
        private void SetDefaultCategory()
        {
            if (VatCategory == null)
            {
                VatCategory = new BobStringResult(BobAmountBlockResult.VatCategoryName, DefaultCategory);
            }
            else if (string.IsNullOrEmpty(VatCategory.Value))
            {
                VatCategory.Value = DefaultCategory;
            }
        }

        /// <summary>
        /// Rejects a total below net, a total above twice net, VAT above half of net, or a non-zero
        /// stated rate outside 1 to 50. For net 100 and total 250 the total exceeds 200, so the
        /// block is rejected. A check whose inputs are not valid is skipped.
        /// </summary>
        public bool IsPlausible
        {
            get
            {
                if (TotalAmount.IsValid && NetAmount.IsValid)
                {
                    if (Math.Abs(TotalAmount.DecimalValue) < Math.Abs(NetAmount.DecimalValue))
                        return false;
                    if (Math.Abs(TotalAmount.DecimalValue) > (new decimal(20, 0, 0, false, 1)*Math.Abs(NetAmount.DecimalValue)))
                        return false;
                }
                if (NetAmount.IsValid && VatAmount.IsValid
                    && (Math.Abs(NetAmount.DecimalValue) < new decimal(20, 0, 0, false, 1) * Math.Abs(VatAmount.DecimalValue)))
                    return false;

                decimal minVat = new decimal(10, 0, 0, false, 1); // assume at least 1% vat
                // IN_TCS lowers the minimum to zero, so positive rates below 1 pass for that
                // category.
                if (VatCategory.Value == VatCategoryName.IN_TCS.ToString())
                {
                    minVat = new decimal(0, 0, 0, false, 1);     
                }
                // A stated rate of exactly zero is never rejected here.
                if (VatRate.IsValid && VatRate.DecimalValue != new decimal(0, 0, 0, false, 1) &&
                    (VatRate.DecimalValue < minVat || VatRate.DecimalValue > new decimal(500, 0, 0, false, 1)))
                {
                    return false;
                }
                return true;
            }
        }

        /// <summary>
        /// True when any one of the four values was recognized; the amount block serializer drops
        /// blocks for which this is false.
        /// </summary>
        public bool IsValid
        {
            get { return TotalAmount.IsValid || NetAmount.IsValid || VatAmount.IsValid || VatRate.IsValid; }
        }

        /// <summary>
        /// Returns amounts and rate together in the fixed order total, net, VAT, rate.
        /// </summary>
        public BobDecimalResult[] GetAllSubResults()
        {
            return (new BobDecimalResult[] { TotalAmount, NetAmount, VatAmount, VatRate });
        }

        /// <summary>
        /// True when the categories match and each valid value of comp equals the same value here.
        /// Values comp lacks are ignored, so a block holding only a rate is contained in every
        /// same-category block with that rate.
        /// </summary>
        public bool Contains(BobTaxBlock comp)
        {
            if (VatCategory.Value != comp.VatCategory.Value) return false;
            if (comp.VatRate.IsValid && VatRate.DecimalValue != comp.VatRate.DecimalValue)
                return false;
            if (comp.VatAmount.IsValid && VatAmount.DecimalValue != comp.VatAmount.DecimalValue)
                return false;
            if (comp.TotalAmount.IsValid && TotalAmount.DecimalValue != comp.TotalAmount.DecimalValue)
                return false;
            if (comp.NetAmount.IsValid && NetAmount.DecimalValue != comp.NetAmount.DecimalValue)
                return false;
            return true;
        }
    }

    /// <summary>
    /// Sorts by descending stated rate, then descending CalculatedVatRate, VAT amount and net
    /// amount, and finally by category text ascending. For example, a 19% block comes before a 7%
    /// block.
    /// </summary>
    public class BobTaxBlockComparer : IComparer<BobTaxBlock>
    {
        public int Compare(BobTaxBlock a, BobTaxBlock b)
        {
            int res = b.VatRate.DecimalValue.CompareTo(a.VatRate.DecimalValue);
            if (res == 0)
            {
                res = b.CalculatedVatRate.CompareTo(a.CalculatedVatRate);
                if (res == 0)
                {
                    res = b.VatAmount.DecimalValue.CompareTo(a.VatAmount.DecimalValue);
                    if (res == 0)
                    {
                        res = b.NetAmount.DecimalValue.CompareTo(a.NetAmount.DecimalValue);
                        if (res == 0)
                        {
                            res = a.VatCategory.Value.CompareTo(b.VatCategory.Value);
                        }
                    }
                }
            }
            return res;
        }
    }
}
