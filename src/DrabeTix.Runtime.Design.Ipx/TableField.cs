using System.Collections;
using System.Xml;

namespace DrabeTix.Runtime.Design.Ipx
{
    /// <summary>
    /// Summary description for TableField.
    /// </summary>
    public class TableField : Field
    {
        /// <summary>
        /// subfields assigned to this column
        /// </summary>
        internal Fields m_columns;

        /// <summary>
        /// Default constructor
        /// </summary>
        public TableField() : base()
        {
            // A new table always starts with an empty column collection.
            m_columns = new Fields();
        }

        /// <summary>
        /// Constructor that ables easy creation of TableFields
        /// </summary>
        /// <param name="type"></param>
        public TableField(FieldType type) : this()
        {
            m_type = type;
        }

        /// <summary>
        /// Gets the columns.
        /// </summary>
        /// <value>The columns.</value>
        public Fields Columns
        {
            get
            {
                return m_columns;
            }
        }

        /// <summary>
        /// Reads each columns/column child of the node; a column that cannot be read adds a message
        /// to errorMessages and is skipped, so the rest still load.
        /// </summary>
        internal void AddColumns(XmlNode fieldNode, ref ArrayList errorMessages)
        {
            XmlNodeList columns_local = fieldNode.SelectNodes("columns/column");
            foreach (XmlNode column in columns_local)
            {
                // Prefers a child element that itself has a name child, and otherwise falls back
                // to the column element.
                XmlNode node = column.SelectSingleNode("*[name]");
                if (node == null)
                {
                    node = column;
                }

                // A cast failure throws here if DetermineContents returns a Field that is not an
                // IndexField.
                IndexField column_local = (IndexField)Field.DetermineContents(node, null);
                if (column_local != null)
                {
                    // The name always comes from the column element, even when the contents came
                    // from a child; if name is missing the column is skipped with a message.
                    XmlNode name_local = column.SelectSingleNode("name");
                    if (name_local == null)
                    {
                        errorMessages.Add("TableField: column name missing at " + node.Name);
                        continue;
                    }
                    column_local.m_name = name_local.InnerText;
                    column_local.SetSubfields();

                    m_columns.Add(column_local);
                }
                else
                {
                    errorMessages.Add("TableField: column missing at " + node.Name);
                }
            }
        }
    }
}
