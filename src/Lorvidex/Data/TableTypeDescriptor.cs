namespace Lorvidex.Data
{
    using DrabeTix.Data.Xml.Schema;
    using Microsoft.Practices.Unity;

    /// <summary>
    /// Model representation of a DalmeVia type descriptor for a table.
    /// </summary>
    public class TableTypeDescriptor : FieldTypeDescriptor
    {
        /// <summary>
        /// The table columns.
        /// </summary>
        private TableColumns columns = null;

        /// <summary>
        /// Initializes a new instance of the <see cref="TableTypeDescriptor"/> class.
        /// </summary>
        /// <param name="services">The unity container.</param>
        /// <param name="schemaItem">The schema item.</param>
        /// <param name="parent">The type descriptor's parent.</param>
        public TableTypeDescriptor(IUnityContainer services, DrabeTix.Data.Xml.Schema.SchemaItem schemaItem, SchemaItem parent)
            : base(services, schemaItem, parent)
        {
        }

        /// <summary>
        /// Gets the columns.
        /// </summary>
        /// <value>The columns.</value>
        public TableColumns Columns
        {
            get
            {
                // Without a data schema or inner schema item there is nothing to build columns
                // from, so null is returned and nothing is cached.
                if (DataSchema == null || InnerSchemaItem == null)
                {
                    return null;
                }

                if (columns != null)
                {
                    return columns;
                }

                // The first field type of the table is taken as the row type; further field types
                // are not used for columns.
                SchemaItem tableRowRoot = FieldTypes.Count > 0 ? FieldTypes[0] : null;
                if (tableRowRoot != null)
                {
                    // Built once and cached; if the table has no field types, columns stays null
                    // and the lookup is repeated on the next read.
                    columns = new TableColumns(tableRowRoot);
                }

                return columns;
            }
        }
    }
}
