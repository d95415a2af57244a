using ContSelfAdapt;
using DrabeTix.Data.Xml;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Bob
{
    /// <summary>
    /// Methods for results of type List of BobStringResult
    /// </summary>
    public partial class BobStringsResult : BobListResult
    {
        /// <summary>
        /// Name for col for use in datapool --> Table
        /// </summary>
        public static readonly string DefaultColName = "SimpleCol1";

        public BobStringsResult()
        {
        }

        public BobStringsResult(string name, BobStringResult[] elements)
            : base(name)
        {
            Elements = elements;
        }

        public BobStringsResult(string name)
            : this(name, new BobStringResult[0])
        { 
        }

        public BobStringsResult(StringsSerializationResult result)
            : base(result)
        {
            for (int i = 0; i < Elements.Length; i++)
            {
                // Elements are renamed by index, so stored names are replaced by "0", "1", ….
                Elements[i] = new BobStringResult(result.Items[i]){Name = i.ToString()};
            }
        }

        /// <summary>
        /// Create from datapool field.
        /// Data needs to be in either a related tree of single fields like in BELVIFEN CustomCR 
        /// or in a table like in BELVIFEN DML with one column.
        /// </summary>
        /// <param name="datapoolField"></param>
        public BobStringsResult(IField datapoolField) : base(datapoolField)
        {
            // Anything that is not a table is read from its alternatives, one string per
            // alternative; the field's own value is not added.
            var table = datapoolField as Table;
            if (table == null)
            {
                if (datapoolField.Alternatives.Count > 0)
                {
                    this.Elements = new BobStringResult[datapoolField.Alternatives.Count];
                    for (int i = 0; i < datapoolField.Alternatives.Count; i++)
                    {
                        this.Elements[i] = new BobStringResult((IField)datapoolField.Alternatives[i]);
                    }
                }
                else
                {
                    this.Elements = new BobStringResult[] { };
                }
            }
            else
            {
                this.Elements = new BobStringResult[table.Rows.Count];
                for (int i = 0; i < this.Elements.Length; i++)
                {
                    // Each row must have a column named by DefaultColName; the indexer's behavior
                    // on a missing column is up to the data pool.
                    var field = table.Rows[i].Fields[DefaultColName];
                    // Raw result is set to the field value, so raw and value start out the same.
                    this.Elements[i] = new BobStringResult(field) { Name = i.ToString(), RawResult = field.Value };
                }
            }
        }

        /// <summary>
        /// Create from CompactTableField array, as have way to serialize this.
        /// Turn Rows into Strings
        /// </summary>
        /// <param name="cflds"></param>
        /// <param name="listName"></param>
        public BobStringsResult(CompactTableField[] cflds, string listName)
            : base(listName)
        {
            // Only cells of the default column count; cells of other columns are discarded.
            cflds = cflds.Where(x => x.Name == DefaultColName).ToArray();
            // The row count is the highest row index plus one, so rows 0 and 2 give 3 rows, and
            // Single then throws for the missing row 1, as it does for a duplicate row.
            var nRows = cflds.Length == 0 ? 0 : cflds.Select(x => x.Row).Max() + 1;
            this.Elements = new BobResult[nRows];
            for (var iRow = 0; iRow < nRows; iRow++)
            {
                var cf = cflds.Where(x => x.Row == iRow).Single();
                this.Elements[iRow] = new BobStringResult(cf);
            }
        }

        /// <summary>
        /// Can be serialized. by storing Row as elements in CompactTableField
        /// </summary>
        public CompactTableField[] ToCompactFields()
        {
            var cfs = new List<CompactTableField>();
            int row = 0;
            foreach (BobStringResult elem in this.Elements)
            {
                // Page number is narrowed to short; the row index restores element order on
                // reading.
                var cf = new CompactTableField(DefaultColName, Name, row, elem.Value, elem.Zone, (short)elem.PageNumber);
                cf.RawValue = elem.RawResult;
                cfs.Add(cf);
                row++;
            };
            return cfs.ToArray();
        }

        /// <summary>
        /// Required to avoid recursive call
        /// </summary>
        public IEnumerable<Field> ToDataPoolBase(Document doc)
        {
            // Gives callers the base conversion, which the override below replaces with a table.
            return base.ToDataPool(doc);
        }
        
        public override IEnumerable<Field> ToDataPool(Document doc)
        {
            var t = new DrabeTix.Data.Xml.Table(doc.OwnerDataPool, Name);
            foreach (BobStringResult result in this.Elements)
            {
                // Only the first field each element produces is used, renamed to the shared column
                // name so the table can be read back by that name.
                var f = result.ToDataPool(doc).First();
                f.Rename(DefaultColName);
                var row = new DrabeTix.Data.Xml.TableRow(doc.OwnerDataPool, "row");
                row.Fields.Add(f);
                t.Fields.Add(row);
            }
            var r = new List<Field>{t};
            return r;
        }

        public override SerializationResult ToSerializationResult()
        {
            return new StringsSerializationResult(this);
        }
    }
}
