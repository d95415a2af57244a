/*
 * Adds a Currency string component to a decimal amount result. The amount can come from text such
 * as "12.50 EUR", from a serialized amount, from a datapool field or from an XML node. Every
 * constructor finishes with Currency set, as an empty string when nothing is found. SetCurrency
 * gives a non-empty currency the amount's zone and page when it has no zone of its own. On
 * datapool export, the currency becomes a sub-field named after the amount plus "Currency".
 * BobAmountComparer orders and equates amounts by decimal value alone.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Xml;

using DrabeTix.Data.Xml;

namespace Bob
{
    public class BobAmountResult : BobDecimalResult
    {
        public BobStringResult Currency { get; set; }

        protected BobAmountResult()
            : base()
        {
            SetCurrency("");
        }

        public BobAmountResult(string name)
            : base(name)
        {
            SetCurrency("");
        }

        public BobAmountResult(
            BobResult baseRes,
            BobDecimalResult decRes,
            string currency)
            : base(baseRes, decRes.DecimalValue)
        {
            SetCurrency(currency);
        }

        public BobAmountResult(
            BobStringResult stringRes)
            : base(stringRes)
        {
            SetCurrency("");

            // Splits on single spaces and parses the first part with Deserialize; a second part,
            // if any, becomes the currency, e.g. "12.50 EUR" gives amount from "12.50" and
            // currency "EUR"; further parts are ignored.
            var stringValues = stringRes.Value.Split(new[] { ' ' });
            if (stringValues.Length > 0)
            {
                ParseAmount(stringValues[0]);
                if (stringValues.Length > 1)
                {
                    SetCurrency(stringValues[1]);
                };
            };
        }

        public BobAmountResult(
            AmountSerializationResult result)
            : base(new BobResult(result), result.amount?.value)
        {
            // A missing amount leaves RawResult as "" rather than null, after the check below.
            RawResult = result.amount?.raw_value;
            if (result.currency == null)
            {
                SetCurrency("");
            }
            else
            {
                Currency = new BobStringResult(result.currency);
            }

            if (RawResult == null)
            {
                RawResult = "";
            };
            // Geometry from the serialized amount is used only when the base left the zone empty;
            // its page is lowered by one, e.g. 3 becomes 2, or is -1 when geometry is not
            // serialized.
            if (this.Zone.IsEmpty && result.amount != null)
            {
                this.Zone = new Rectangle(result.amount.pos_x, result.amount.pos_y, result.amount.width, result.amount.height);
                PageNumber = result.amount.ShouldSerializeGeometry ? result.amount.page_number - 1 : -1;
            }
        }

        public BobAmountResult(
            IField field)
            : base(field)
        {
            SetCurrency("");
        }

        public BobAmountResult(
            XmlNode root,
            int pageNo)
            : base(root, pageNo)
        {
            var currencyNode = root.SelectSingleNode("currency/text()");
            if (currencyNode != null)
            {
                SetCurrency(currencyNode.Value);
            }

            // Without a currency tag, a "$" anywhere in rawamount sets the currency to "$";
            // otherwise it stays empty.
            if ((Currency == null) || string.Empty.Equals(Currency.Value))
            {
                var rawAmountNode = root.SelectSingleNode("rawamount/text()");
                if ((rawAmountNode != null) && rawAmountNode.Value.Contains('$'))
                {
                    SetCurrency("$");
                    return;
                }
                SetCurrency("");
            }
        }

        private void ParseAmount(string str)
        {
            DecimalValue = Deserialize(str);
        }

        /// <summary>
        /// Copies this amount's current Zone and PageNumber, so it must run after the amount's
        /// position is set for the currency to get one; an empty currency gets no position.
        /// </summary>
        public void SetCurrency(string currency)
        {
            Currency = new BobStringResult("Currency", currency ?? "");
            if (Currency.Value.Length > 0)
            {
                if (Currency.Zone.IsEmpty)
                {
                    Currency.Zone = this.Zone;
                    Currency.PageNumber = PageNumber;
                }
            }
        }

        /// <summary>
        /// The given zone and page are used as they are, even for an empty currency.
        /// </summary>
        public void SetCurrency(string currency, Rectangle zone, int pageNumber)
        {
            Currency = new BobStringResult("Currency", currency ?? "") { Zone = zone, PageNumber = pageNumber };
        }

        /// <summary>
        /// The currency field is renamed, e.g. "TotalAmount" gives "TotalAmountCurrency", and added
        /// under the first field from the base; an empty base result makes First throw.
        /// </summary>
        public override IEnumerable<Field> ToDataPool(Document doc)
        {
            var result = base.ToDataPool(doc);

            var currencyField = Currency.ToDataPool(doc).First();
            currencyField.Rename(Name + "Currency");
            result.First().Fields.Add(currencyField);

            return result;
        }

        public override SerializationResult ToSerializationResult()
        {
            return new AmountSerializationResult(this);
        }
    }

    /// <summary>
    /// Uses DecimalValue only, so 10 EUR and 10 USD compare as equal; arguments must not be null.
    /// </summary>
    public class BobAmountComparer : IComparer<BobAmountResult>, IEqualityComparer<BobAmountResult>
    {
        #region IComparer<BobAmountResult> Members

        public int Compare(BobAmountResult a, BobAmountResult b)
        {
            return a.DecimalValue.CompareTo(b.DecimalValue);
        }

        #endregion

        #region IEqualityComparer<BobAmountResult> Members

        public bool Equals(BobAmountResult a, BobAmountResult b)
        {
            return a.DecimalValue == b.DecimalValue;
        }

        public int GetHashCode(BobAmountResult a)
        {
            return a.DecimalValue.GetHashCode();
        }

        #endregion
    }
}
