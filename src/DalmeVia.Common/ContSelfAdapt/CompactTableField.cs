/*
 * Extends CompactField with a table name and row index for one cell, where Name holds the column
 * name.
 */
using DrabeTix.Data.Xml;

namespace ContSelfAdapt
{
    public class CompactTableField: CompactField
    {
        public CompactTableField() : base()
        { }

        /// <summary>
        /// The value sets both the raw and the normalized text through the base chain.
        /// </summary>
        public CompactTableField(string name, string tableName, int row, string value, System.Drawing.Rectangle rect, short page): base(name, value, rect, page)
        {
            TableName = tableName;
            Row = row;
        }

        public CompactTableField(IField field, string tableName, int row): base(field)
        {
            TableName = tableName;
            Row = row;
        }

        public string TableName { get; set; }

        public int Row { get; set; }

        /// <summary>
        /// Rebuilds the key that AsTableField parses, so table "Items", row 2, column "Qty" gives
        /// "Items[2].Qty".
        /// </summary>
        public string NameCSV
        {
            get
            {
                return TableName + "[" + Row.ToString() + "]." + Name;
            }
        }
    }
}
