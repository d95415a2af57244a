/*
 * Serializes a list of strings as a <list_string> element with one <string> child per item,
 * keeping the items in the inherited _items array.
 */
using System.Linq;
using System.Xml.Serialization;

namespace Bob
{
    [XmlType("list_string")]
    public class StringsSerializationResult : ListSerializationResult
    {
        // <list_string>
        //   <string value_found="true">Hello</string>
        //   <string value_found="true">Worlds</string>
        // </list_string>

        public StringsSerializationResult()
        {
        }

        public StringsSerializationResult(BobStringsResult bobResult) : base(bobResult)
        {
            this._items = new StringSerializationResult[bobResult.Elements.Length];
            for (int j = 0; j < this._items.Length; j++)
            {
                // Each element is cast to BobStringResult, so an element of any other type throws
                // InvalidCastException here.
                this._items[j] = new StringSerializationResult((BobStringResult)bobResult.Elements[j]);
            }
        }


        [XmlElement("string")]
        public StringSerializationResult[] Items
        {
            get
            {
                if (this._items != null)
                {
                    // Returns null when no items are stored. Otherwise every item from GetItems
                    // must be a StringSerializationResult, or Cast throws when ToArray runs.
                    return this.GetItems().Cast<StringSerializationResult>().ToArray();
                }
                return null;
            }
            set { this._items = value; }
        }
    }
}
