/*
 * Serializes a table as a <table> element with one <struct> per row, each row holding its cells as
 * <string> elements. The converting constructor turns every source row into a TableRow named by
 * its index, and each row converts its cells to strings, so dates become text without hyphens.
 * Reading Items reassigns row names and clears namespaces, so rows supplied through the setter or
 * by deserialization are renumbered the same way.
 */
using System.Linq;
using System.Xml.Serialization;

namespace Bob
{
    [XmlType("table")]
    public class TableSerializationResult : SerializationResult
    {
        // <table value_found="true">
        //   <struct>
        //     <string></string>
        //     <string></string>
        //   </struct>
        // </table>

        public class TableRow : SerializationResult
        {
            public TableRow()
            {
                ShouldSerializeGeometry = false;
            }
            public TableRow(BobTableResult.BobTableRow bobResult, string name) : base(bobResult)
            {
                this.name = name;
                this.Cells = new StringSerializationResult[bobResult.Cells.Length];
                for (int i = 0; i < this.Cells.Length; i++)
                {
                    BobResult cell = bobResult.Cells[i];
                    BobStringResult bobStringResult;
                    if (cell is BobDateResult)
                    {
                        var date = (cell as BobDateResult).DateTime;
                        // Date cells are rewritten as strings: every hyphen is removed from the
                        // serialized date, and the new text is passed along with the original
                        // cell.
                        bobStringResult = new BobStringResult(cell, BobDateResult.Serialize(date).Replace("-", ""));
                    }
                    else if (cell is BobStringResult)
                    {
                        bobStringResult = cell as BobStringResult;
                    }
                    else
                    {
                        // Only date and string cells are supported; any other cell type aborts the
                        // conversion of the whole table.
                        throw new System.ArgumentOutOfRangeException("Unknown table cell type: " + cell.GetType().Name);
                    }
                    Cells[i] = new StringSerializationResult(bobStringResult);
                }
                ShouldSerializeGeometry = false;
            }
            
            [XmlElement("string")]
            public StringSerializationResult[] Cells { get; set; }
        }

        private TableRow[] _items;

        public TableSerializationResult()
        {
            ShouldSerializeGeometry = false;
        }

        public TableSerializationResult(BobTableResult bobResult) : base(bobResult)
        {
            this._items = new TableRow[bobResult.Items.Length];
            for (int i = 0; i < bobResult.Items.Length; i++)
            {
                this._items[i] = new TableRow(bobResult.Items[i], i.ToString());
            }
            ShouldSerializeGeometry = false;
        }

        [XmlElement("struct")]
        public TableRow[] Items
        {
            get
            {
                if (this._items != null)
                {
                    // Names follow array position, so three rows become "0", "1" and "2", whatever
                    // names they carried before.
                    for (int i = 0; i < this._items.Length; i++)
                    {
                        this._items[i].name = i.ToString();
                        this._items[i].@namespace = null;
                    }
                }
                return this._items;
            }
            set
            {
                this._items = value;
            }
        }

        [XmlAttribute]
        override public string value_found
        {
            get
            {
                // Gives "true" when at least one row exists, even if its cells are empty, and
                // "false" for null or no rows. The setter ignores its input.
                if(_items != null) return _items.Any().ToString().ToLower();
                return "false";
            }
            set { }
        }

        
    }
}
