/*
 * Holds several BobAddressResult elements as a named list result. It can be built empty, from an
 * array, from a serialization result or from a datapool field. For a datapool field, the field
 * itself and each of its Alternatives become one address, but only when they have sub-fields.
 */
using System.Collections.Generic;

using DrabeTix.Data.Xml;

namespace Bob
{
    public partial class BobAddressesResult : BobListResult
    {
        #region Constructors


        public BobAddressesResult()
        {
        }

        public BobAddressesResult(string name, BobAddressResult[] elements)
            : base(name)
        {
            Elements = elements;
        }

        public BobAddressesResult(string name)
            : this(name, new BobAddressResult[] { })
        {
        }

        public BobAddressesResult(AddressesSerializationResult result)
            : base(result)
        {
            // The base constructor sizes Elements; each slot is replaced by an address built from
            // result.Items at the same index and named by that index, e.g. "0".
            for (int i = 0; i < Elements.Length; ++i)
            {
                Elements[i] = new BobAddressResult(result.Items[i]) { Name = i.ToString() };
            }
        }

        public BobAddressesResult(
            IField datapoolField)
        {
            this.Name = datapoolField.Name;
            var addressResults = new List<BobAddressResult>();
            if (datapoolField.Fields.Count > 0)
            {
                addressResults.Add(new BobAddressResult(datapoolField));
            }
            foreach (IField table in datapoolField.Alternatives)
            {
                if (table.Fields.Count > 0)
                {
                    addressResults.Add(new BobAddressResult(table));
                }
            }

            this.Elements = addressResults.ToArray();
        }

        #endregion Constructors

        #region Overridden Methods

        public override SerializationResult ToSerializationResult()
        {
            return new AddressesSerializationResult(this);
        }

        #endregion
    }
}
