/*
 * Defines the XmlSerializer shapes for recognition results: a shared base writes name, namespace,
 * page, geometry, confidence and raw text as attributes, and subclasses add dates, integers,
 * decimals, amounts, tax blocks, amount blocks, partner pairs and lists. Each subclass copies
 * values from a Bob result in its constructor. Child elements are renamed in their property
 * getters through InitSerializationResult or GetItems, so names and a cleared namespace are fixed
 * when the serializer reads them. Container types compute value_found from their content and
 * discard it when reading, and the ShouldSerialize methods drop geometry for container types and
 * for pages below one.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Xml.Serialization;

namespace Bob
{
    /// <summary>
    /// The parameterless constructor marks confidence as unknown with -1 and turns geometry output
    /// on.
    /// </summary>
    public abstract class SerializationResult
    {
        private string _raw_value;

        public SerializationResult()
        {
            ocr_confidence = -1;
            ShouldSerializeGeometry = true;
        }

        /// <summary>
        /// Maps the result's name to name and namespace. "Custom_Total" becomes name "Total" in
        /// namespace "custom", any other non-null name stays as is in namespace "scenario", and a
        /// null name leaves both null.
        /// </summary>
        public SerializationResult(BobResult bobResult) : this()
        {
            // Check for custom fields
            if (bobResult.Name == null)
                name = bobResult.Name;
            else if (bobResult.Name.StartsWith("Custom_"))
            {
                name = bobResult.Name.Substring("Custom_".Length);
                @namespace = "custom";
            }
            else
            {
                name = bobResult.Name;
                @namespace = "scenario";
            }

            Zone = bobResult.Zone;

            ocr_confidence = bobResult.OcrQuality;

            // Pages are written one-based. A PageNumber of -1 gives 0, which suppresses all
            // position, size and page attributes.
            page_number = bobResult.PageNumber + 1;
            if (page_number <= 0)
                ShouldSerializeGeometry = false;
            raw_value = bobResult.RawResult;
        }

        [XmlAttribute]
        public int id { get; set; }

        [XmlAttribute]
        public string raw_value
        {
            get { return _raw_value;}
            // Carriage returns are removed, so "a\r\nb" is stored as "a\nb".
            set { _raw_value = value == null ? null : value.Replace("\r", ""); }
        }

        [XmlAttribute]
        public int page_number { get; set; }

        [XmlAttribute]
        public int height { get; set; }

        [XmlAttribute]
        public int width { get; set; }

        [XmlAttribute]
        public int pos_y { get; set; }

        [XmlAttribute]
        public int pos_x { get; set; }

        [XmlAttribute]
        public string @namespace { get; set; }
        
        [XmlAttribute]
        public string name { get; set; }

        [XmlAttribute]
        public int ocr_confidence { get; set; }

        [XmlAttribute]
        public virtual string value_found { get; set; }

        /// <summary>
        /// Reverses the constructor's mapping: name "Total" in namespace "custom" gives
        /// "Custom_Total", and any other namespace gives the plain name.
        /// </summary>
        public string BobName 
        { 
            get 
            {
                string prefix = "";
                if (@namespace == "custom")
                    prefix = "Custom_";
                return prefix + name;
            } 
        }

        /// <summary>
        /// Read by the XmlSerializer ShouldSerialize{member} methods below; when false, page and
        /// geometry attributes are left out of the XML.
        /// </summary>
        [XmlIgnore]
        public bool ShouldSerializeGeometry { get; set; }

        public bool ShouldSerializepos_x()
        {
            return ShouldSerializeGeometry;
        }

        /// <summary>
        /// Confidence is written only for a found value with geometry on, and only when it differs
        /// from the -1 default.
        /// </summary>
        public bool ShouldSerializeocr_confidence()
        {
            return ValueFound && ShouldSerializeGeometry && (ocr_confidence != -1);
        }

        public bool ShouldSerializepos_y()
        {
            return ShouldSerializeGeometry;
        }

        public bool ShouldSerializeheight()
        {
            return ShouldSerializeGeometry;
        }

        public bool ShouldSerializewidth()
        {
            return ShouldSerializeGeometry;
        }

        public bool ShouldSerializepage_number()
        {
            return ShouldSerializeGeometry;
        }

        /// <summary>
        /// Combines the four position attributes into a rectangle; setting it clamps negative
        /// coordinates and sizes to zero.
        /// </summary>
        [XmlIgnore]
        public Rectangle Zone
        {
            get { return new Rectangle(pos_x, pos_y, width, height); }
            set
            {
                pos_x = Math.Max(0, value.X);
                pos_y = Math.Max(0, value.Y);
                width = Math.Max(0, value.Width);
                height = Math.Max(0, value.Height);
            }
        }

        /// <summary>
        /// True only when value_found holds exactly the lower-case text "true", the form each
        /// override here produces.
        /// </summary>
        [XmlIgnore]
        public bool ValueFound
        {
            get { return value_found == true.ToString().ToLower(); }
        }

        /// <summary>
        /// Names a child element and clears its namespace. It is called from property getters, so
        /// the rename happens each time the serializer reads the child. A null child is returned
        /// unchanged.
        /// </summary>
        protected static SerializationResult InitSerializationResult(SerializationResult ssr, string name)
        {
            if (ssr != null)
            {
                ssr.name = name;
                ssr.@namespace = null;
            }
            return ssr;
        }
    }

    [XmlType("date")]
    public class DateSerializationResult : StringSerializationResult
    {
        public DateSerializationResult() : base() { }

        public DateSerializationResult(BobResult bobResult) : base(bobResult) { }

        /// <summary>
        /// Stores the date in its serialized text form together with the result's date endian.
        /// </summary>
        public DateSerializationResult(BobDateResult bobResult) : base((BobResult)bobResult)
        {
            value = BobDateResult.Serialize(bobResult.DateTime);
            dateendian = bobResult.DateEndian;
        }

        [XmlAttribute]
        string dateendian { get; set; }
    }

    [XmlType("integer")]
    public class IntegerSerializationResult : StringSerializationResult
    {
        public IntegerSerializationResult() : base() { }

        public IntegerSerializationResult(BobIntegerResult bobResult) : base(bobResult)
        {
            this.value = "";
            // Int32.MinValue marks a missing integer and is written as an empty value; other
            // values use invariant digits.
            if (bobResult.IntValue != Int32.MinValue)
                this.value =  bobResult.IntValue.ToString(CultureInfo.InvariantCulture);
        }
    }

    [XmlType("decimal")]
    public class DecimalSerializationResult : StringSerializationResult
    {
        public DecimalSerializationResult() : base() { }

        public DecimalSerializationResult(BobDecimalResult bobResult) : base(bobResult)
        {
            value = BobDecimalResult.Serialize(bobResult.DecimalValue);
        }
    }

    /// <summary>
    /// An amount is written as a nested decimal element named "Amount" and a string element named
    /// "Currency".
    /// </summary>
    [XmlType("amount")]
    public class AmountSerializationResult : SerializationResult
    {
        const string amountName = "Amount";
        const string currencyName = "Currency";

        public AmountSerializationResult() : base() { }

        /// <summary>
        /// Raw text is blanked on the amount element itself and on its currency child.
        /// </summary>
        public AmountSerializationResult(BobAmountResult bobResult) : base(bobResult)
        {
            _amount = new DecimalSerializationResult(bobResult);
            _currency = new StringSerializationResult(bobResult.Currency) {raw_value = ""};
            raw_value = "";
        }

        /// <summary>
        /// Taken from the nested decimal; the setter discards the attribute when reading XML.
        /// </summary>
        [XmlAttribute]
        public override string value_found
        {
            get { return _amount.value_found; }
            set { }
        }

        DecimalSerializationResult _amount;
        StringSerializationResult _currency;
        
        [XmlElement("decimal")]
        public DecimalSerializationResult amount
        {
            get
            {
                // Renaming inside the getter fixes the child's name whenever it is read for
                // output.
                _amount = (DecimalSerializationResult)InitSerializationResult(_amount, amountName);
                return _amount;
            }
            set { _amount = value; }
        }

        [XmlElement("string")]
        public StringSerializationResult currency
        {
            get
            {
                _currency = (StringSerializationResult)InitSerializationResult(_currency, currencyName);
                return _currency;
            }
            set { _currency = value; }
        
        }
    }

    [XmlType("taxblock")]
    public class TaxBlockSerializationResult : SerializationResult
    {
        /// <summary>
        /// Seeds a default category, so XML without a category element reads back with "VAT".
        /// </summary>
        public TaxBlockSerializationResult()
            : base()
        {
            ShouldSerializeGeometry = false;
            _vatCategory = new StringSerializationResult() { name = BobAmountBlockResult.VatCategoryName, value = BobTaxBlock.DefaultCategory };
        }

        private AmountSerializationResult _net;
        private AmountSerializationResult _vat;
        private AmountSerializationResult _total;
        private DecimalSerializationResult _vatRate;
        private StringSerializationResult _vatCategory;

        /// <summary>
        /// The block's calculated rate is copied unchanged, so a BobTaxBlock rebuilt from this
        /// keeps it instead of deriving it again.
        /// </summary>
        public TaxBlockSerializationResult(BobTaxBlock bobResult)
            : base(bobResult)
        {
            calculated_vat_rate = bobResult.CalculatedVatRate;
            _vatRate = new DecimalSerializationResult(bobResult.VatRate);
            _net = new AmountSerializationResult(bobResult.NetAmount);
            _vat = new AmountSerializationResult(bobResult.VatAmount);
            _total = new AmountSerializationResult(bobResult.TotalAmount);
            _vatCategory = new StringSerializationResult(bobResult.VatCategory);
            ShouldSerializeGeometry = false;
        }

        [XmlAttribute]
        public decimal calculated_vat_rate { get; set; }

        /// <summary>
        /// A tax block always reports a found value.
        /// </summary>
        [XmlAttribute]
        public override string value_found
        {
            get { return true.ToString().ToLower(); }
            set { }
        }

        [XmlElement("decimal")]
        public DecimalSerializationResult vatRate
        {
            get
            {
                if (_vatRate != null) _vatRate.@namespace = null;
                return _vatRate;
            }
            set { _vatRate = value; }
        }

        [XmlElement("string")]
        public StringSerializationResult vatCategory
        {
            get
            {
                if (_vatCategory != null) _vatCategory.@namespace = null;
                return _vatCategory;
            }
            set { _vatCategory = value; }
        }

        /// <summary>
        /// The getter returns net, VAT and total in that order, each renamed on read, and entries
        /// may be null. The setter finds them by name, so XML order does not matter, but a repeated
        /// name throws.
        /// </summary>
        [XmlElement("struct")]
        public AmountSerializationResult[] Amounts
        {
            get
            {
                _net = (AmountSerializationResult)InitSerializationResult(_net, "Net");
                _vat = (AmountSerializationResult)InitSerializationResult(_vat, "Vat");
                _total = (AmountSerializationResult)InitSerializationResult(_total, "Total");
                return new AmountSerializationResult[] { _net, _vat, _total };
            }
            set
            {
                _net = value.SingleOrDefault(x => x.name == "Net");
                _vat = value.SingleOrDefault(x => x.name == "Vat");
                _total = value.SingleOrDefault(x => x.name == "Total");
            }
        }
    }

    [XmlType("amountblock")]
    public class AmountBlockSerializationResult : SerializationResult
    {
        /// <summary>
        /// Writes tax blocks as a list element whose entries are named by index.
        /// </summary>
        public class TaxBlockArray : SerializationResult
        {
            public TaxBlockArray() : base()
            {
                ShouldSerializeGeometry = false;
            }

            /// <summary>
            /// Blocks are named "0", "1", and so on in the order given, and their namespaces are
            /// cleared.
            /// </summary>
            public TaxBlockArray(IEnumerable<TaxBlockSerializationResult> taxBlocks) : this()
            {
                TaxBlocks = taxBlocks.ToArray();
                name = "TaxBlocks";
                int c = 0;
                foreach (var i in TaxBlocks)
                {
                    i.name = c++.ToString();
                    i.@namespace = null;
                }
            }

            [XmlElement("struct")]
            public TaxBlockSerializationResult[] TaxBlocks { get; set; }

            [XmlAttribute]
            public override string value_found
            {
                get { return TaxBlocks != null ? TaxBlocks.Any().ToString().ToLower() : false.ToString().ToLower(); }
                set { }
            }
        }

        private AmountSerializationResult _net;
        private AmountSerializationResult _total;
        private StringSerializationResult _currency;

        /// <summary>
        /// Currency of the whole document, stored with the amount block; its namespace is cleared
        /// on read.
        /// </summary>
        [XmlElement("string")]
        public StringSerializationResult document_currency // Not a field of the sub, but we storage it
        { 
            get
            {
                if (_currency != null) _currency.@namespace = null;
                return _currency;
            }
            set
            {
                _currency = value;
            }
        }

        /// <summary>
        /// Starts with an empty currency element, so reading XML without one still leaves a
        /// non-null currency.
        /// </summary>
        public AmountBlockSerializationResult()
            : base()
        {
            _currency = new StringSerializationResult();
            ShouldSerializeGeometry = false;
        }

        /// <summary>
        /// Only blocks whose IsValid is true are kept, so a block with no recognized value is
        /// absent from the XML.
        /// </summary>
        public AmountBlockSerializationResult(BobAmountBlockResult bobResult)
            : base(bobResult)
        {
            _net = new AmountSerializationResult(bobResult.NetAmount);
            _total = new AmountSerializationResult(bobResult.TotalAmount);
            var taxBlocks = new List<TaxBlockSerializationResult>();
            foreach (BobTaxBlock taxBlock in bobResult.TaxBlocks)
            {
                if (taxBlock.IsValid)
                {
                    var blockSerializationResult = new TaxBlockSerializationResult(taxBlock);
                    taxBlocks.Add(blockSerializationResult);
                }
            }
            TaxBlockArr = new TaxBlockArray(taxBlocks);
            _currency = new StringSerializationResult(bobResult.DocumentCurrency);
            ShouldSerializeGeometry = false;
        }

        /// <summary>
        /// Builds a block from the given amounts only, with no tax blocks and no currency, and
        /// geometry output stays on.
        /// </summary>
        public AmountBlockSerializationResult(string name, AmountSerializationResult total, AmountSerializationResult net)
            : base()
        {
            this.name = name;
            _net = net;
            _total = total;
        }

        /// <summary>
        /// Positional, unlike the tax block: the getter returns net then total, and the setter
        /// reads index 0 as net and index 1 as total.
        /// </summary>
        [XmlElement("struct")]
        public AmountSerializationResult[] Amounts
        {
            get
            {
                _net = (AmountSerializationResult) InitSerializationResult(_net, "Net");
                _total = (AmountSerializationResult) InitSerializationResult(_total, "Total");
                return new[] {_net, _total};
            }
            set
            {
                _net = value.Length > 0 ? value[0] : null;
                _total = value.Length > 1 ? value[1] : null;
            }
        }

        [XmlElement("list")]
        public TaxBlockArray TaxBlockArr { get; set; }

        [XmlAttribute]
        public override string value_found
        {
            // True when net or total is present, whether or not it holds a value.
            get { return ((_net != null || _total != null).ToString().ToLower()); }
            set { }
        }

        [XmlIgnore]
        public AmountSerializationResult NetAmount
        {
            get { return _net; }
            set { _net = value; }
        }

        [XmlIgnore]
        public AmountSerializationResult TotalAmount
        {
            get { return _total; }
            set { _total = value; }
        }
    }

    [XmlType("partners")]
    public class DependentPartnersSerializationResult : SerializationResult
    {
        private const string strCompanyCode = "CompanyCode";
        private const string strVendor = "Supplier";
        public DependentPartnersSerializationResult() : base() {}

        /// <summary>
        /// CompanyCode carries the primary partner and VendorNumber the secondary one, under the
        /// names "CompanyCode" and "Supplier".
        /// </summary>
        public DependentPartnersSerializationResult(BobDependentPartnersResult bobResult) : base(bobResult)
        {
            CompanyCode = new StringSerializationResult(new BobStringResult(strCompanyCode, bobResult.PrimaryPartner));
            VendorNumber = new StringSerializationResult(new BobStringResult(strVendor, bobResult.SecondaryPartner));
        }

        /// <summary>
        /// Positional: a null or short array leaves the missing partner null.
        /// </summary>
        [XmlElement("string")]
        public StringSerializationResult[] partners
        {
            get
            {
                CompanyCode = (StringSerializationResult)InitSerializationResult(CompanyCode, strCompanyCode);
                VendorNumber = (StringSerializationResult)InitSerializationResult(VendorNumber, strVendor);
                return new StringSerializationResult[] { CompanyCode, VendorNumber };
            }
            set
            {
                CompanyCode = (value != null && value.Length > 0) ? value[0] : null;
                VendorNumber = (value != null && value.Length > 1) ? value[1] : null;
            }    
        }

        /// <summary>
        /// Found only when both partners are present with non-empty values.
        /// </summary>
        [XmlAttribute]
        public override string value_found
        {
            get {
                return (CompanyCode != null
                    && VendorNumber != null
                    && !String.IsNullOrEmpty(CompanyCode.value)
                    && !String.IsNullOrEmpty(VendorNumber.value)
                        ).ToString().ToLower();
            }
            set {}
        }

        [XmlIgnore]
        public StringSerializationResult CompanyCode { get; set; }

        [XmlIgnore]
        public StringSerializationResult VendorNumber { get; set; }
    }

    /// <summary>
    /// Stores items untyped; each subclass exposes them as a typed array.
    /// </summary>
    public abstract class ListSerializationResult : SerializationResult
    {
        protected SerializationResult[] _items;

        public ListSerializationResult() : base()
        {
           ShouldSerializeGeometry = false;
        }

        public ListSerializationResult(BobResult result)
            : base(result)
        {
            ShouldSerializeGeometry = false;
        }

        /// <summary>
        /// Renames each item to its index, "0", "1", and so on, and clears its namespace on every
        /// read. A null list gives an empty array.
        /// </summary>
        protected SerializationResult[] GetItems()
        {
            if (_items == null)
                return new SerializationResult[]{};
            for (int i = 0; i < _items.Length; i++)
            {
                _items[i].name = i.ToString(CultureInfo.InvariantCulture);
                _items[i].@namespace = null;
            }
            return _items;
        }

        public int Len
        {
            get
            {
                if (_items != null)
                    return _items.Length;
                else
                    return 0;
            }
        }

        /// <summary>
        /// Found when the list holds at least one item.
        /// </summary>
        [XmlAttribute]
        public override string value_found
        {
            get { return (_items != null ? _items.Any().ToString().ToLower() : false.ToString().ToLower()); }
            set { }
        }
    }

    [XmlType("list_address")]
    public class AddressesSerializationResult : ListSerializationResult
    {
        public AddressesSerializationResult() { }

        /// <summary>
        /// Each element is cast to BobAddressResult, and an element of another type throws
        /// InvalidCastException.
        /// </summary>
        public AddressesSerializationResult(BobAddressesResult bobResult) : base(bobResult)
        {
            _items = new AddressSerializationResult[bobResult.Elements.Length];
            for (int i = 0; i < _items.Length; i++)
            {
                _items[i] = new AddressSerializationResult((BobAddressResult)bobResult.Elements[i]);
            }
        }

        /// <summary>
        /// The setter stores the typed array as the base array; the getter casts the renamed items
        /// back to the address type.
        /// </summary>
        [XmlElement("struct")]
        public AddressSerializationResult[] Items {
            get{ return GetItems().Cast<AddressSerializationResult>().ToArray(); } 
            set { _items = value; }
        }
    }

    [XmlType("list_stringset")]
    public class StringSetsSerializationResult : ListSerializationResult
    {
        public StringSetsSerializationResult() { }

        /// <summary>
        /// Each element is cast to BobStringSetResult and wrapped in a string set serializer,
        /// keeping the source order.
        /// </summary>
        public StringSetsSerializationResult(BobStringSetsResult bobResult) : base(bobResult)
        {
            _items = new StringSetSerializationResult[bobResult.Elements.Length];
            for (int i = 0; i < _items.Length; i++)
            {
                _items[i] = new StringSetSerializationResult((BobStringSetResult)bobResult.Elements[i]);
            }
        }

        [XmlElement("struct")]
        public StringSetSerializationResult[] Items {
            get{ return GetItems().Cast<StringSetSerializationResult>().ToArray(); } 
            set { _items = value; }
        }
    }
}
