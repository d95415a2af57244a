/*
 * Models an amount block made of a total, a net amount, a document currency and a list of
 * per-category tax blocks, and converts it between several forms. Each public constructor builds
 * it from one source: a serialized result, a single tax block, flat or tabular string sub-results,
 * or a data-pool field. Each one then ends by calling CompleteEmptySubfields, so the amounts and
 * the currency are non-null and at least two tax blocks exist. Output goes out through
 * ToCompactFields, ToDataPool or ToSerializationResult. BobCloudResult takes the serialized forms
 * of many results, sorts them into typed arrays for XML serialization, and finds them again by
 * name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using System.Xml;
using System.Globalization;
using DrabeTix.Data.Xml;
using ContSelfAdapt;

namespace Bob
{
    public class BobAmountBlockResult : BobResult
    {
        public const string TotalAmountName = "Total";
        public const string NetAmountName = "Net";
        public const string VatAmountName = "Vat";

        public BobStringsResult CmpPhrases { get; set; }
        public bool SignToggled { get; set; }
        public enum CreditMemoReason { Unknown, None, Sign, Phrase, Partner };
        public CreditMemoReason CreditMemoDetection { get; set; }

        public BobAmountResult TotalAmount { get; set; }
        public BobAmountResult NetAmount { get; set; }
        public BobStringResult DocumentCurrency { get; set; }

        /// <summary>
        /// Key names used to look up sub-fields in data-pool fields and to build output field
        /// names; unlike the constants above these are mutable statics, so changing one at runtime
        /// changes every lookup and name built from it.
        /// </summary>
        public static string TaxTableName = "Taxes";
        public static string VatRateName = "VatRate";
        public static string VatCategoryName = "VatCategory";
        public static string CurrencyName = "DocumentCurrency";
        public static string CalculatedVatRateName = "CalculatedVatRate";
        public static string CreditMemoPhrasesName = "CreditMemoPhrases";

        /// <summary>
        /// After any public constructor or CompleteEmptySubfields this holds at least two entries,
        /// some of which may be empty padding, so readers must check IsValid rather than rely on
        /// the count.
        /// </summary>
        public BobTaxBlock[] TaxBlocks { get; set; }

        /// <summary>
        /// Leaves TaxBlocks null; it must be assigned before CompleteEmptySubfields or any output
        /// method is called, since those enumerate it.
        /// </summary>
        protected BobAmountBlockResult()
            : base()
        {
            SignToggled = false;
        }
        public BobAmountBlockResult(string name)
            : base(name)
        {
            // TaxBlocks must be non-null before CompleteEmptySubfields, which pads this empty
            // array to two placeholder blocks.
            TaxBlocks = new BobTaxBlock[0];
            CompleteEmptySubfields();
            SignToggled = false;
        }

        public BobAmountBlockResult(AmountBlockSerializationResult result)
            : base(result)
        {
            SignToggled = false;

            if (result.NetAmount != null)
            {
                NetAmount = new BobAmountResult(result.NetAmount);
            }

            if (result.TotalAmount != null)
            {
                TotalAmount = new BobAmountResult(result.TotalAmount);
            }

            // A missing tax block container or array gives zero blocks here, which
            // CompleteEmptySubfields later pads to two.
            TaxBlocks = new BobTaxBlock[result.TaxBlockArr?.TaxBlocks == null ? 0 : result.TaxBlockArr.TaxBlocks.Length];
            for (int i = 0; i < TaxBlocks.Length; i++)
            {
                TaxBlocks[i] = new BobTaxBlock(result.TaxBlockArr.TaxBlocks[i]);
            }

            DocumentCurrency = new BobStringResult(result.document_currency);

            
            // Fills in any amount the serialized form lacked and, when the currency is empty,
            // takes it from the total or net amount.
            CompleteEmptySubfields();
        }

        public BobAmountBlockResult(BobTaxBlock taxBlock, string name)
            : base(name)
        {
            SignToggled = false;
            // The block's total and net come from its only tax block; the second tax block is a
            // padding one added by CompleteEmptySubfields.
            TaxBlocks = new BobTaxBlock[] { taxBlock };
            TotalAmount = taxBlock.TotalAmount;
            NetAmount = taxBlock.NetAmount;
            CompleteEmptySubfields();
        }

        public BobAmountBlockResult(string name, BobStringResult[] subResults)
            : base(name)
        {
            SignToggled = false;
            // Single throws if two sub-results share a name, so duplicate input is rejected rather
            // than one entry being chosen.
            var filtered = subResults.Where(x => x.Name == NetAmountName);
            if (filtered.Any())
                NetAmount = new BobAmountResult(filtered.Single());
            filtered = subResults.Where(x => x.Name == TotalAmountName);
            if (filtered.Any())
                TotalAmount = new BobAmountResult(filtered.Single());
            filtered = subResults.Where(x => x.Name == CurrencyName);
            if (filtered.Any())
                DocumentCurrency = filtered.Single();

            List<BobTaxBlock> tbList = new List<BobTaxBlock>();
            // Pass i takes every non-empty sub-result whose name ends with i, strips the last
            // character and builds one tax block; the first number with no match ends the loop.
            // For example Net1 and VatRate1 become Net and VatRate in block one, Net2 forms block
            // two, and no name ending in 3 stops it.
            for (int i = 1; ; i++)
            {
                var taxResults = subResults.Where(x => x.Name.EndsWith(i.ToString()) && x.Value.Length > 0).ToArray();
                if (!taxResults.Any())
                    break;
                foreach (var taxResult in taxResults)
                {
                    // This renames the caller's objects in place, so the passed array holds the
                    // shortened names afterwards.
                    taxResult.Name = taxResult.Name.Substring(0, taxResult.Name.Length - 1);
                }
                tbList.Add(new BobTaxBlock(taxResults));
            }
            TaxBlocks = tbList.ToArray();

            CompleteEmptySubfields();
        }

        public BobAmountBlockResult(string name, BobStringResult[] subResults, BobTableResult taxBlock)
            : base(name)
        {
            SignToggled = false;
            var filtered = subResults.Where(x => x.Name == NetAmountName);
            if (filtered.Any())
                NetAmount = new BobAmountResult(filtered.Single());
            filtered = subResults.Where(x => x.Name == TotalAmountName);
            if (filtered.Any())
                TotalAmount = new BobAmountResult(filtered.Single());
            filtered = subResults.Where(x => x.Name == CurrencyName);
            if (filtered.Any())
                DocumentCurrency = filtered.Single();

            List<BobTaxBlock> tbList = new List<BobTaxBlock>();
            for(int i = 0; i < taxBlock.Items.Length; i++)
            {
                // Each table row becomes one tax block; Cast throws InvalidCastException if any
                // cell is not a BobStringResult.
                tbList.Add(new BobTaxBlock(taxBlock.Items[i].Cells.Cast<BobStringResult>().ToArray()));
            }
            TaxBlocks = tbList.ToArray();

            CompleteEmptySubfields();
        }

        public BobAmountBlockResult(IField datapoolField)
            : base(datapoolField)
        {
            var subField = datapoolField.Fields[TotalAmountName];
            if (subField != null)
                TotalAmount = new BobAmountResult(subField);
            subField = datapoolField.Fields[NetAmountName];
            if (subField != null)
                NetAmount = new BobAmountResult(subField);
            subField = datapoolField.Fields[CurrencyName];
            if (subField != null)
                DocumentCurrency = new BobStringResult(subField);
            // The entry under the Taxes key is cast straight to Table and each row to TableRow, so
            // the data-pool field must carry that shape.
            Table table = (Table)datapoolField.Fields[TaxTableName];
            TaxBlocks = new BobTaxBlock[table.Rows.Count];
            for (int i = 0; i < TaxBlocks.Length; i++)
            {
                TaxBlocks[i] = new BobTaxBlock((TableRow)table.Rows[i]);
            }

            CompleteEmptySubfields();
        }

        public BobDecimalResult[] GetAllSubResults()
        {
            // Tax blocks' sub-results come first, then the total and the net, in that order.
            return TaxBlocks.SelectMany(t => t.GetAllSubResults()).Concat(new BobDecimalResult[] { TotalAmount, NetAmount }).ToArray();
        }

        /// <summary>
        /// Makes the block usable by every other member: it replaces null amounts and currency with
        /// empty named results, chooses a currency, and pads the tax blocks. It is safe to call
        /// again, as ToDataPool does.
        /// </summary>
        public void CompleteEmptySubfields()
        {
            if (NetAmount == null)
            {
                NetAmount = new BobAmountResult(NetAmountName);
            }
            if (TotalAmount == null)
            {
                TotalAmount = new BobAmountResult(TotalAmountName);
            }
            if (DocumentCurrency == null)
            {
                DocumentCurrency = new BobStringResult(CurrencyName, "");
            }

            // Currency priority: a non-empty document currency wins, then the total's currency,
            // then the net's; e.g. with no document currency, an empty total currency and a net
            // currency of CHF, the block ends with CHF.
            if (DocumentCurrency.Value == "" && TotalAmount.Currency.Value != "")
            {
                DocumentCurrency = TotalAmount.Currency;
            }
            if (DocumentCurrency.Value == "" && NetAmount.Currency.Value != "")
            {
                DocumentCurrency = NetAmount.Currency;
            }
            // Keeps the field keyed as DocumentCurrency whichever source supplied it.
            DocumentCurrency.Name = CurrencyName;

            var taxBlockList = TaxBlocks.ToList();
            // Only pads: zero blocks gain two empty ones, one gains one, and three or more are
            // kept unchanged.
            while (taxBlockList.Count < 2)
            {
                BobTaxBlock newTaxBlock = new BobTaxBlock() { NetAmount = new BobAmountResult(NetAmountName), TotalAmount = new BobAmountResult(TotalAmountName), VatAmount = new BobAmountResult(VatAmountName), VatRate = new BobDecimalResult(VatRateName) };
                taxBlockList.Add(newTaxBlock);
            }
            TaxBlocks = taxBlockList.ToArray();
        }

        public BobTaxBlock[] GetTextBlocks(string vatCategory)
        {
            // An empty category means the default one.
            if (vatCategory == "")
            {
                vatCategory = BobTaxBlock.DefaultCategory;
            }
            // Category match ignores case, and only valid blocks count.
            var usedTaxBlocks = TaxBlocks.Where(x => x.IsValid && (x.VatCategory.ToString().ToLower() == vatCategory.ToLower()));
            if (usedTaxBlocks.Any())
            {
                List<BobTaxBlock> list = usedTaxBlocks.ToList();
                list.Sort(new BobTaxBlockComparer());
                return list.ToArray();
            }
            else
            {
                // With no match, returns one placeholder block carrying only the requested
                // category, so callers always get at least one entry.
                return new BobTaxBlock[] { new BobTaxBlock(null, null, null, null, new BobStringResult(VatCategoryName, vatCategory)) };
            }
        }

        public CompactField[] ToCompactFields(string creatorEngine)
        {
            List<CompactField> retVal = new List<CompactField>();
            CompactField compactField = null;
            // The currency is written only when non-empty and, unlike the amounts, gets no Source.
            if (!String.IsNullOrEmpty(DocumentCurrency.Value))
            {
                compactField = DocumentCurrency.ToCompactField();
                // Every name is prefixed with this block's name, e.g. a block named Doc and a
                // sub-field named Total give DocTotal.
                compactField.Name = this.Name + compactField.Name;
                retVal.Add(compactField);
            }
            if (TotalAmount.IsValid)
            {
                compactField = TotalAmount.ToCompactField();
                compactField.Name = this.Name + compactField.Name;
                compactField.Source = creatorEngine;
                retVal.Add(compactField);
            }
            if (NetAmount.IsValid)
            {
                compactField = NetAmount.ToCompactField();
                compactField.Name = this.Name + compactField.Name;
                compactField.Source = creatorEngine;
                retVal.Add(compactField);
            }

            // The counter advances only for valid blocks, so suffixes stay consecutive: blocks
            // [invalid, valid, valid] get 1 and 2.
            int counter = 1;
            foreach (var taxBlock in this.TaxBlocks)
            {
                if (taxBlock.IsValid)
                {
                    if (taxBlock.TotalAmount.IsValid)
                    {
                        compactField = taxBlock.TotalAmount.ToCompactField();
                        compactField.Name = this.Name + compactField.Name + counter.ToString();
                        compactField.Source = creatorEngine;
                        retVal.Add(compactField);
                    }
                    if (taxBlock.NetAmount.IsValid)
                    {
                        compactField = taxBlock.NetAmount.ToCompactField();
                        compactField.Name = this.Name + compactField.Name + counter.ToString();
                        compactField.Source = creatorEngine;
                        retVal.Add(compactField);
                    }
                    if (taxBlock.VatAmount.IsValid)
                    {
                        compactField = taxBlock.VatAmount.ToCompactField();
                        compactField.Name = this.Name + compactField.Name + counter.ToString();
                        compactField.Source = creatorEngine;
                        retVal.Add(compactField);
                    }
                    if (taxBlock.VatRate.IsValid)
                    {
                        compactField = taxBlock.VatRate.ToCompactField();
                        compactField.Name = this.Name + compactField.Name + counter.ToString();
                        compactField.Source = creatorEngine;
                        retVal.Add(compactField);
                    }
                    // The calculated rate is written for every valid block, and invariant culture
                    // keeps its format independent of the thread culture.
                    compactField = new CompactField(this.Name + CalculatedVatRateName + counter.ToString(), taxBlock.CalculatedVatRate.ToString(System.Globalization.CultureInfo.InvariantCulture)) { Source = creatorEngine };
                    retVal.Add(compactField);

                    counter++;
                }
            }

            return retVal.ToArray();
        }

        public void SortTaxBlocks()
        {
            // Replaces the array with a sorted copy; List.Sort is not stable, so blocks that
            // compare equal may change order.
            var l = TaxBlocks.ToList();
            l.Sort(new BobTaxBlockComparer());
            TaxBlocks = l.ToArray();
        }

        public override IEnumerable<Field> ToDataPool(Document doc)
        {
            // Makes sure the amounts, currency and tax blocks exist before they are dereferenced
            // below.
            this.CompleteEmptySubfields();
            Field field = new Field(doc.OwnerDataPool, this.Name);
            string fieldValue = "";

            Field totalAmount = TotalAmount.ToDataPool(doc).First();
            // The amount's first sub-field is renamed, e.g. to TotalCurrency, and its value
            // follows the amount in the summary after a space.
            totalAmount.Fields[0].Rename(totalAmount.Name + "Currency");
            field.Fields.Add(totalAmount);
            // Summary example: total 100 with first sub-field EUR, net 84 with an empty one, and
            // one row with vat 16 EUR and rate 19 give t=100 EUR;n=84;v1=16 EUR;r1=19;
            fieldValue += string.Format("t={0}{1};", totalAmount.Value, String.IsNullOrEmpty(totalAmount.Fields[0].Value) ? "" : " " + totalAmount.Fields[0].Value);

            Field netAmount = NetAmount.ToDataPool(doc).First();
            netAmount.Fields[0].Rename(netAmount.Name + "Currency");
            field.Fields.Add(netAmount);
            fieldValue += string.Format("n={0}{1};", netAmount.Value, String.IsNullOrEmpty(netAmount.Fields[0].Value) ? "" : " " + netAmount.Fields[0].Value);

            IField currency = DocumentCurrency.ToDataPool(doc).First();
            field.Fields.Add(currency);
            Table taxes = new Table(doc.OwnerDataPool, TaxTableName);
            int counter = 1;
            foreach (BobTaxBlock taxBlock in TaxBlocks)
            {
                // Only blocks with a valid VAT amount or rate become rows, so padding blocks are
                // skipped and the counter numbers the written rows consecutively.
                if (taxBlock.VatAmount.IsValid || taxBlock.VatRate.IsValid)
                {
                    TableRow row = new TableRow(doc.OwnerDataPool);
                    Field category = taxBlock.VatCategory.ToDataPool(doc).First();
                    row.Fields.Add(category);
                    Field totalTaxBlock = taxBlock.TotalAmount.ToDataPool(doc).First();
                    row.Fields.Add(totalTaxBlock);
                    Field netTaxBlock = taxBlock.NetAmount.ToDataPool(doc).First();
                    row.Fields.Add(netTaxBlock);
                    Field vat = taxBlock.VatAmount.ToDataPool(doc).First();
                    row.Fields.Add(vat);
                    // The vat field's first sub-field is read but, unlike the top-level amounts,
                    // not renamed.
                    fieldValue += string.Format("v{0}={1}{2};", counter, vat.Value, String.IsNullOrEmpty(vat.Fields[0].Value) ? "" : " " + vat.Fields[0].Value);
                    Field rate = taxBlock.VatRate.ToDataPool(doc).First();
                    fieldValue += string.Format("r{0}={1};", counter, rate.Value);
                    row.Fields.Add(rate);

                    taxes.Rows.Add(row);
                    counter++;
                }
            }
            field.Fields.Add(taxes);
            field.Value = fieldValue;
            List<Field> fieldList = new List<Field>() { field };

            return fieldList;
        }

        public override SerializationResult ToSerializationResult()
        {
            // BobCloudResult treats a null return from this method as a conversion failure.
            return new AmountBlockSerializationResult(this);
        }
    }

    /// <summary>
    /// XmlInclude registers the derived types that may sit in the SerializationResult-typed Structs
    /// and Lists arrays, which XmlSerializer needs in order to write and read them polymorphically.
    /// </summary>
    [XmlRoot("struct")]
    [XmlInclude(typeof(SwissQRCodeSerializationResult))]
    [XmlInclude(typeof(PortugueseQRCodeSerializationResult))]
    [XmlInclude(typeof(IndiaQRCodeSerializationResult))]
    [XmlInclude(typeof(DependentPartnersSerializationResult))]
    [XmlInclude(typeof(StringsSerializationResult))]
    [XmlInclude(typeof(StringSetsSerializationResult))]
    [XmlInclude(typeof(AmountBlockSerializationResult))]
    [XmlInclude(typeof(AmountSerializationResult))]
    [XmlInclude(typeof(TableSerializationResult))]
    [XmlInclude(typeof(AddressesSerializationResult))]
    public class BobCloudResult : SerializationResult
    {
        public BobCloudResult()
        {
            ShouldSerializeGeometry = false;
        }

        public BobCloudResult(IEnumerable<BobResult> bobResults, string resultName)
            : this()
        {
            BobResult[] results = bobResults.ToArray();
            // Lookup-list results are dropped before conversion and never appear in the output.
            results = results.Where(x => !(x is BobLookupListResult)).ToArray();

            SerializationResult[] sersResults = new SerializationResult[results.Length];

            for (int i = 0; i < sersResults.Length; i++)
            {
                sersResults[i] = results[i].ToSerializationResult();
                // A null conversion aborts the whole build with ArgumentOutOfRangeException naming
                // the result's runtime type.
                if (sersResults[i] == null)
                {
                    throw new ArgumentOutOfRangeException("Cannot convert to Cloud result, type unexpected: " + results[i].GetType().FullName);
                }
            }

            // Each step removes what it takes from sersResults, so order matters: a result
            // matching several predicates lands in the first bucket tried.
            Dates = TakeOutResults(ref sersResults, x => x is DateSerializationResult).Cast<DateSerializationResult>().ToArray();
            Integers = TakeOutResults(ref sersResults, x => x is IntegerSerializationResult).Cast<IntegerSerializationResult>().ToArray();
            Decimals = TakeOutResults(ref sersResults, x => x is DecimalSerializationResult).Cast<DecimalSerializationResult>().ToArray();
            Strings = TakeOutResults(ref sersResults, x => x is StringSerializationResult).Cast<StringSerializationResult>().ToArray();
            Structs = TakeOutResults(ref sersResults, x => (x is AmountSerializationResult || x is AmountBlockSerializationResult || x is DependentPartnersSerializationResult || x is StringSetSerializationResult)).ToArray();
            Lists = TakeOutResults(ref sersResults, x => x is ListSerializationResult || x is TableSerializationResult).ToArray();

            // Anything left matched no bucket; the exception names only the first leftover.
            if (sersResults.Any())
                throw new ArgumentOutOfRangeException("Cannot convert to Serialization result: " + sersResults[0].name);

            this.name = resultName;
        }

        /// <summary>
        /// Splits srs by the filter, keeping order in both parts, and replaces the caller's array
        /// with the unmatched part.
        /// </summary>
        private IEnumerable<SerializationResult> TakeOutResults(ref SerializationResult[] srs, Func<SerializationResult, bool> filter)
        {
            List<SerializationResult> retVal = new List<SerializationResult>();
            List<SerializationResult> remainder = new List<SerializationResult>();

            foreach (var sr in srs)
            {
                if (filter(sr))
                    retVal.Add(sr);
                else
                    remainder.Add(sr);
            }

            srs = remainder.ToArray();

            return retVal;
        }

        public SerializationResult GetResult(string name)
        {
            // Search order is strings, dates, integers, decimals, structs, then lists; the first
            // name match wins and null means none was found.
            return ConcatAllResults(name).FirstOrDefault(x => x.BobName == name);
        }

        private IEnumerable<SerializationResult> ConcatAllResults(string name)
        {
            // A null array counts as empty, and a null name returns every entry unfiltered.
            IEnumerable<SerializationResult> s = (Strings != null ? (name != null ? Strings.Where(x => x.BobName == name) : Strings.AsEnumerable()) : Enumerable.Empty<SerializationResult>());
            IEnumerable<SerializationResult> d = (Dates != null ? (name != null ? Dates.Where(x => x.BobName == name) : Dates.AsEnumerable()) : Enumerable.Empty<SerializationResult>());
            IEnumerable<SerializationResult> i = (Integers != null ? (name != null ? Integers.Where(x => x.BobName == name) : Integers.AsEnumerable()) : Enumerable.Empty<SerializationResult>());
            IEnumerable<SerializationResult> dd = (Decimals != null ? (name != null ? Decimals.Where(x => x.BobName == name) : Decimals.AsEnumerable()) : Enumerable.Empty<SerializationResult>());
            IEnumerable<SerializationResult> ss = (Structs != null ? (name != null ? Structs.Where(x => x.BobName == name) : Structs.AsEnumerable()) : Enumerable.Empty<SerializationResult>());
            IEnumerable<SerializationResult> ll = (Lists != null ? (name != null ? Lists.Where(x => x.BobName == name) : Lists.AsEnumerable()) : Enumerable.Empty<SerializationResult>());
            return s.Concat(d).Concat(i).Concat(dd).Concat(ss).Concat(ll);
        }

        [XmlElement("string")]
        public StringSerializationResult[] Strings { get; set; }

        [XmlElement("date")]
        public DateSerializationResult[] Dates { get; set; }

        [XmlElement("integer")]
        public IntegerSerializationResult[] Integers { get; set; }

        [XmlElement("decimal")]
        public DecimalSerializationResult[] Decimals { get; set; }

        [XmlElement("struct")]
        public SerializationResult[] Structs { get; set; }

        [XmlElement("list")]
        public SerializationResult[] Lists { get; set; }

        [XmlElement("fulltext")]
        public XmlDocument[] Fulltexts { get; set; }
    }
}
