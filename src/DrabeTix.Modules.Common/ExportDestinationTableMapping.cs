using System;
using System.Collections.Generic;

using DrabeTix.Data.Xml;

namespace DrabeTix.Modules.Common
{
    /// <summary>
    /// Mappings between internal table and external table name/id along with corresponding column name/id.
    /// </summary>
    public class ExportDestinationTableMapping : ExportDestinationFieldMapping
    {
        #region Public Properties

        /// <summary>
        /// List of the table column mappings.
        /// </summary>
        public List<ExportDestinationFieldMapping> FieldMappings
        {
            // Column mappings of this table; lookups search them in list order and take the first
            // match.
            get { return fieldMappings; }
            set { fieldMappings = value; }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Finds and returns the mapping given an internal table column name.
        /// </summary>
        /// <param name="internalTableColumnName">The name of the internal table column to search for.</param>
        /// <returns>
        /// The corresponding mapping or <c>null</c> if the name could not be found.
        /// </returns>
        public ExportDestinationFieldMapping GetFieldMapping(string internalTableColumnName)
        {
            // Ordinal, case-sensitive comparison; the first column mapping with a matching
            // internal name wins over any later duplicate.
            foreach(ExportDestinationFieldMapping fieldMapping in fieldMappings)
            {
                if (internalTableColumnName == fieldMapping.InternalName)
                    return fieldMapping;
            }
            return null;
        }

        /// <summary>
        /// Finds and returns the mapping given an internal table column object.
        /// </summary>
        /// <param name="column">The internal table column object to search for.</param>
        /// <returns>
        /// The corresponding mapping or <c>null</c> if the column object could not be found.
        /// </returns>
        public ExportDestinationFieldMapping GetFieldMapping(IField column)
        {
            // Throws NullReferenceException when column is null.
            return GetFieldMapping(column.Name);
        }

        /// <summary>
        /// Gets the cell of the table row corresponding to the external column name.
        /// </summary>
        /// <param name="row">Table row from a documents XML structure.</param>
        /// <param name="externalColumnName">The external column name to find a cell for.</param>
        /// <returns>
        /// The cell with the corresponding value or <c>null</c> if the external column name could not be found.
        /// </returns>
        public Field GetCell(TableRow row, string externalColumnName)
        {
            // Matches by external name, then looks the cell up by the mapping's internal name; two
            // mappings sharing an external name resolve to the first only.
            foreach(ExportDestinationFieldMapping tableColumnMapping in fieldMappings)
            {
                if (tableColumnMapping.ExternalName == externalColumnName)
                {
                    return GetCell(row, tableColumnMapping);
                }
            }
            return null;
        }

        /// <summary>
        /// Gets the cell of the table row corresponding to the external column ID.
        /// </summary>
        /// <param name="row">Table row from a documents XML structure.</param>
        /// <param name="externalColumnId">The external column ID to find a cell for.</param>
        /// <returns>
        /// The cell with the corresponding value or <c>null</c> if the external column ID could not be found.
        /// </returns>
        public Field GetCellById(TableRow row, string externalColumnId)
        {
            foreach (ExportDestinationFieldMapping tableColumnMapping in fieldMappings)
            {
                if (tableColumnMapping.ExternalId == externalColumnId)
                {
                    return GetCell(row, tableColumnMapping);
                }
            }
            return null;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// A column mapping must be a plain field mapping; lookup-list and nested table mappings
        /// are rejected with an exception, not a null result.
        /// </summary>
        private Field GetCell(TableRow row, ExportDestinationFieldMapping tableColumnExportMapping)
        {
            if (tableColumnExportMapping is ExportDestinationLookupListMapping || tableColumnExportMapping is ExportDestinationTableMapping)
            {
                throw new Exception("Invalid parameter type '" + tableColumnExportMapping.GetType().ToString() + "'.");
            }

            // Cells are found by internal name; returns null when the row has no cell of that name
            // even though a mapping exists.
            foreach(Field cell in row.Fields)
            {
                if (cell.Name == tableColumnExportMapping.InternalName)
                {
                    return cell;
                }
            }
            return null;
        }

        #endregion

        #region Private Fields

        private List<ExportDestinationFieldMapping> fieldMappings = new List<ExportDestinationFieldMapping>();

        #endregion
    }
}
