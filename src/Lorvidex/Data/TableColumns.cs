namespace Lorvidex.Data
{
    using System.Collections.ObjectModel;
    using DrabeTix.Data.Xml;
    using Microsoft.Practices.Unity;

    /// <summary>
    /// Model representation for a collection of fields in a DalmeVia table.
    /// </summary>
    public class TableColumns : ObservableCollection<SchemaItem>
    {
        /// <summary>
        /// RowType is the schema item that represents the row that contains the columns.
        /// </summary>
        private SchemaItem RowType { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="TableColumns"/> class.
        /// </summary>
        /// <param name="rowType">The schema item that represents the row that contains the columns.</param>
        public TableColumns(SchemaItem rowType)
        {
            RowType = rowType;
            // Each field type of the row schema becomes one column, in schema order; a row type
            // without field types gives an empty collection.
            foreach (var item in rowType.FieldTypes)
            {
                Add(item);
            }
        }

        /// <summary>
        /// Completes the data.
        /// </summary>
        /// <param name="row">The row.</param>
        public void CompleteData(TableRow row)
        {
            // Passes the default DataState, so callers without a state get the same completion as
            // an explicit default.
            CompleteData(row, default(DataState));
        }

        /// <summary>
        /// Completes the data.
        /// </summary>
        /// <param name="row">The row.</param>
        /// <param name="state">The state.</param>
        public void CompleteData(TableRow row, DataState state)
        {
            // Completion is keyed by the name of the row's base type, so rows of derived row types
            // get the fields of their base type.
            RowType.DataSchema.CompleteData(row, RowType.InnerSchemaItem.GetBaseType().Name, state);
        }
    }
}
