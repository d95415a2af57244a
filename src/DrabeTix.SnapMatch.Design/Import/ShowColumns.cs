/*
 * Shows a column list in a grid bound through a binding source, with Name, ToMatch and PerWord
 * columns. ManageIndex passes in the core parameters' Columns, so grid edits write into that
 * collection.
 */
using DrabeTix.SnapMatch.Core;
using System.ComponentModel;

namespace DrabeTix.SnapMatch.Design.Import
{
    public partial class ShowColumns : System.Windows.Forms.UserControl
    {
        Core.Columns columns;
        bool readOnly = false;

        /// <summary>
        /// Create control
        /// </summary>
        public ShowColumns()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Gets and sets columns
        /// </summary>
        public Core.Columns Columns
        {
            get { return columns; }
            set
            {
                // Rebinding the source makes the grid show the new collection; null leaves the
                // grid empty.
                columns = value;
                bindingSourceColumns.DataSource = columns;
            }
        }

        /// <summary>
        /// Gets and sets readonly
        /// </summary>
        public bool ReadOnly
        {
            get { return readOnly; }
            set
            {
                readOnly = value;
                // Affects only grid column index 1, the ToMatch check box in the designer's column
                // order; Name and PerWord keep their own setting.
                dataGridViewColumns.Columns[1].ReadOnly = readOnly;
            }
        }

        /// <summary>
        /// Clears the columns.
        /// </summary>
        internal void Clear()
        {
            // Empties the bound collection itself, not only the view; a null collection is left
            // alone.
            if (columns != null)
            {
                columns.Clear();
            }
        }
    }
}
