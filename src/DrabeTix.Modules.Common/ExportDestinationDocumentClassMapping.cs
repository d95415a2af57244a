using System.Collections.Generic;
using DrabeTix.Data.Xml;

namespace DrabeTix.Modules.Common
{
    /// <summary>
    /// Mappings between internal document name and external id element.
    /// </summary>
    [System.Xml.Serialization.XmlInclude(typeof(ExportDestinationLookupListMapping))]
    [System.Xml.Serialization.XmlInclude(typeof(ExportDestinationTableMapping))]
    public class ExportDestinationDocumentClassMapping
    {
        #region Public Properties

        /// <summary>
        /// The name of the internal document.
        /// </summary>
        public string InternalName
        {
            get { return internalName; }
            set { internalName = value; }
        }

        /// <summary>
        /// A list of mappings from internal to external names/id's for fields.
        /// </summary>
        public List<ExportDestinationFieldMapping> FieldMappings
        {
            get { return fieldMappings; }
            set { fieldMappings = value; }
        }

        /// <summary>
        /// A list of mappings from internal to external names/id's for tables.
        /// </summary>
        public List<ExportDestinationTableMapping> TableMappings
        {
            get { return tableMappings; }
            set { tableMappings = value; }
        }


        /// <summary>
        /// A list of mappings from internal to external names/id's for lookup lists.
        /// </summary>
        public List<ExportDestinationLookupListMapping> LookupListMappings
        {
            get { return lookupListMappings; }
            set { lookupListMappings = value; }
        }
 
        #endregion

        #region Public Methods

        /// <summary>
        /// Gets the field mapping for a field with an internal field name.
        /// </summary>
        /// <param name="internalFieldName">An internal field name to look for.</param>
        /// <returns>
        /// The field mapping if the field name was found within the field mappings, or <c>null</c> if not.
        /// </returns>
        public ExportDestinationFieldMapping GetFieldMapping(string internalFieldName)
        {
            // The first mapping with a matching internal name wins; lookup-list sub-fields are
            // kept in LookupListMappings and are not searched here.
            foreach (ExportDestinationFieldMapping fieldMapping in fieldMappings)
            {
                if (internalFieldName == fieldMapping.InternalName)
                    return fieldMapping;
            }
            return null;
        }

        /// <summary>
        /// Gets the field mapping for a lookup list sub field with an internal lookup list field name.
        /// </summary>
        /// <param name="internalLookupListName">An internal lookup list name to look for.</param>
        /// <param name="internalLookupListFieldName">An internal lookup list field name to look for.</param>
        /// <returns>
        /// The field mapping if the field name was found within the lookup list field mappings, or <c>null</c> if not.
        /// </returns>
        public ExportDestinationLookupListMapping GetLookupListFieldMapping(string internalLookupListName, string internalLookupListFieldName)
        {
            // Both the list name and the sub-field name must match, since the same sub-field name
            // can occur in several lookup lists.
            foreach (ExportDestinationLookupListMapping lookupListFieldMapping in lookupListMappings)
            {
                if (internalLookupListName == lookupListFieldMapping.InternalLookupListName && internalLookupListFieldName == lookupListFieldMapping.InternalName)
                    return lookupListFieldMapping;
            }
            return null;
        }

        /// <summary>
        /// Gets the field mapping for a field.
        /// </summary>
        /// <param name="field">A field contained in the document mapped to by this class instance.</param>
        /// <returns>
        /// The corresponding field mapping if it exists, otherwise <c>null</c>.
        /// </returns>
        public ExportDestinationFieldMapping GetFieldMapping(IField field)
        {
            // A sub-field is recognized by its parent being a LookupList and is then looked up by
            // parent and own name; any other field is looked up by its name alone.
            if (field.ParentNode is LookupList)
                return GetLookupListFieldMapping(field.ParentNode.Name, field.Name);
            else
                return GetFieldMapping(field.Name);
        }

        /// <summary>
        /// Gets the field mapping for a lookup list sub field.
        /// </summary>
        /// <param name="lookupList">A lookup list field contained in the document mapped to by this class instance.</param>
        /// <param name="lookupListSubField">A lookup list sub field contained in the specified lookup list of the document mapped to by this class instance.</param>
        /// <returns>
        /// The corresponding field mapping if it exists, otherwise <c>null</c>.
        /// </returns>
        public ExportDestinationLookupListMapping GetLookupListFieldMapping(LookupList lookupList, IField lookupListSubField)
        {
            return GetLookupListFieldMapping(lookupList.Name, lookupListSubField.Name);
        }

        /// <summary>
        /// Gets the table mapping for a table with an internal table name.
        /// </summary>
        /// <param name="internalTableName">An internal table name to look for.</param>
        /// <returns>
        /// The table mapping if the table name was found within the table mappings, or <c>null</c> if not.
        /// </returns>
        public ExportDestinationTableMapping GetTableMapping(string internalTableName)
        {
            // Ordinal match on the internal table name; with duplicates the first table mapping
            // wins.
            foreach (ExportDestinationTableMapping tableMapping in tableMappings)
            {
                if (internalTableName == tableMapping.InternalName)
                    return tableMapping;
            }
            return null;
        }

        /// <summary>
        /// Gets the table mapping for a table.
        /// </summary>
        /// <param name="table">A table contained in the document mapped to by this class instance.</param>
        /// <returns>
        /// The corresponding table mapping if it exists, otherwise <c>null</c>.
        /// </returns>
        public ExportDestinationTableMapping GetTableMapping(Table table)
        {
            return GetTableMapping(table.Name);
        }

        /// <summary>
        /// Gets the table column mapping for a table column given its table name and column name.
        /// </summary>
        /// <param name="internalTableName">An internal table name.</param>
        /// <param name="internalTableColumnName">An internal table column name.</param>
        /// <returns>
        /// The corresponding table column mapping if it exists, otherwise <c>null</c>.
        /// </returns>
        public ExportDestinationFieldMapping GetTableColumnMapping(string internalTableName, string internalTableColumnName)
        {
            // A missing table mapping yields null, so the column lookup only runs on a table that
            // is mapped.
            ExportDestinationTableMapping tableMapping = GetTableMapping(internalTableName);
            if (tableMapping == null)
                return null;

            return tableMapping.GetFieldMapping(internalTableColumnName);
        }

        /// <summary>
        /// Gets the table column mapping for a table column.
        /// </summary>
        /// <param name="table">A table contained in the document mapped to by this class instance.</param>
        /// <param name="column">A column contained within the table specified.</param>
        /// <returns>
        /// The corresponding table column mapping if it exists, otherwise <c>null</c>.
        /// </returns>
        public ExportDestinationFieldMapping GetTableColumnMapping(Table table, Field column)
        {
            return GetTableColumnMapping(table.Name, column.Name);
        }

        /// <summary>
        /// Gets the lookup list mappings for a lookup list with an internal lookup list name.
        /// </summary>
        /// <param name="internalLookupListName">An internal lookup list name to look for.</param>
        /// <returns>
        /// The lookup list mappings if the lookup list name was found within the lookup list mappings, or an empty list if not.
        /// </returns>
        public List<ExportDestinationLookupListMapping> GetLookupListMappings(string internalLookupListName)
        {
            // Collects every sub-field mapping of the named list; returns an empty list, never
            // null, when nothing matches.
            List<ExportDestinationLookupListMapping> lookupListMappingsForName = new List<ExportDestinationLookupListMapping>();

            foreach (ExportDestinationLookupListMapping lookupListMapping in lookupListMappings)
            {
                if (internalLookupListName == lookupListMapping.InternalLookupListName)
                    lookupListMappingsForName.Add(lookupListMapping);
            }
            return lookupListMappingsForName;
        }

        /// <summary>
        /// Gets the lookup list mappings for a lookup list contained in the document mapped to by this class instance.
        /// </summary>
        /// <param name="lookupList">A lookup list contained in the document mapped to by this class instance.</param>
        /// <returns>
        /// The lookup list mappings if the lookup list was found within the lookup list mappings, or an empty list if not.
        /// </returns>
        public List<ExportDestinationLookupListMapping> GetLookupListMappings(LookupList lookupList)
        {
            return GetLookupListMappings(lookupList.Name);
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Gets the corresponding field for a given external field name.
        /// </summary>
        /// <param name="doc">Document instance used to find the field.</param>
        /// <param name="externalFieldName">External field name used to map the internal field name to.</param>
        /// <returns>
        /// The corresponding field or <c>null</c> if the external field name could not be found.
        /// </returns>
        public IField GetField(Document doc, string externalFieldName)
        {
            // Plain field mappings are searched before lookup-list mappings, so if both share an
            // external name the plain field is returned.
            foreach (ExportDestinationFieldMapping fieldMapping in FieldMappings)
            {
                if (fieldMapping.ExternalName == externalFieldName)
                {
                    return GetField(doc, fieldMapping);
                }
            }
            // Reached only when no plain field mapping has this external name; the hit resolves to
            // a lookup-list sub-field.
            foreach (ExportDestinationLookupListMapping fieldMapping in LookupListMappings)
            {
                if (fieldMapping.ExternalName == externalFieldName)
                {
                    return GetField(doc, fieldMapping);
                }
            }
            return null;
        }

        /// <summary>
        /// Gets the corresponding field for a given external field id.
        /// </summary>
        /// <param name="doc">Document instance used to find the field.</param>
        /// <param name="externalFieldId">External field id used to map the internal field id to.</param>
        /// <returns>
        /// The corresponding field or <c>null</c> if the external field id could not be found.
        /// </returns>
        public IField GetFieldById(Document doc, string externalFieldId)
        {
            // Same order as the name lookup: plain fields first, then lookup-list sub-fields,
            // matching on ExternalId.
            foreach (ExportDestinationFieldMapping fieldMapping in FieldMappings)
            {
                if (fieldMapping.ExternalId == externalFieldId)
                {
                    return GetField(doc, fieldMapping);
                }
            }
            foreach (ExportDestinationLookupListMapping fieldMapping in LookupListMappings)
            {
                if (fieldMapping.ExternalId == externalFieldId)
                {
                    return GetField(doc, fieldMapping);
                }
            }
            return null;
        }

        /// <summary>
        /// Gets the corresponding table for a given external table name.
        /// </summary>
        /// <param name="doc">Document instance used to find the table.</param>
        /// <param name="externalTableName">External table name used to map the internal table name to.</param>
        /// <returns>
        /// The corresponding table or <c>null</c> if the external table name could not be found.
        /// </returns>
        public Table GetTable(Document doc, string externalTableName)
        {
            // Matches the external table name, then finds the table in the document by the
            // mapping's internal name.
            foreach (ExportDestinationTableMapping tableMapping in tableMappings)
            {
                if (tableMapping.ExternalName == externalTableName)
                {
                    return GetTable(doc, tableMapping);
                }
            }
            return null;
        }

        /// <summary>
        /// Gets the corresponding table for a given external table id.
        /// </summary>
        /// <param name="doc">Document instance used to find the table.</param>
        /// <param name="externalTableId">External table id used to map the internal table id to.</param>
        /// <returns>
        /// The corresponding table or <c>null</c> if the external table id could not be found.
        /// </returns>
        public Table GetTableById(Document doc, string externalTableId)
        {
            foreach (ExportDestinationTableMapping tableMapping in tableMappings)
            {
                if (tableMapping.ExternalId == externalTableId)
                {
                    return GetTable(doc, tableMapping);
                }
            }
            return null;
        }

        #endregion

        #region Private Methods

        private IField GetField(Document document, ExportDestinationFieldMapping fieldExportMapping)
        {
            // A lookup-list mapping searches for the list by InternalLookupListName and then for
            // the sub-field by InternalName; any other mapping searches only by InternalName.
            ExportDestinationLookupListMapping llMapping = fieldExportMapping as ExportDestinationLookupListMapping;
            string searchedForFieldName = fieldExportMapping.InternalName;
            string searchedForSubFieldName = null;

            if (llMapping != null)
            {
                searchedForFieldName = llMapping.InternalLookupListName;
                searchedForSubFieldName = llMapping.InternalName;
            }

            IField foundField = null;

            // Only the top-level document fields are scanned, and the first field of that name is
            // taken.
            foreach (IField field in document.Fields)
            {
                if (field.Name == searchedForFieldName)
                {
                    foundField = field;
                    break;
                }
            }

            if (foundField == null)
            {
                return null;
            }

            LookupList foundLL = foundField as LookupList;
            // Mapping kind and field kind must agree: a lookup-list mapping needs a LookupList
            // field, and a plain mapping must not hit a LookupList, or the result is null.
            if (foundLL == null && llMapping != null)
                return null;

            if (foundLL != null && llMapping == null)
                return null;

            if (foundLL == null)
                return foundField;

            // Returns the matching sub-field of the list, or null when the list has none of that
            // name.
            foreach (IField subField in foundLL.Fields)
            {
                if (subField.Name == searchedForSubFieldName)
                    return subField;
            }

            return null;
        }

        private Table GetTable(Document document, ExportDestinationTableMapping tableExportMapping)
        {
            foreach (IField field in document.Fields)
            {
                // Requires the field to be a Table as well as have the name, so a plain field
                // sharing the table's name is skipped.
                if (field is Table && field.Name == tableExportMapping.InternalName)
                    return field as Table;
            }
            return null;
        }

        #endregion

        #region Private Fields

        private string internalName = string.Empty;
        /// <summary>
        /// Lists start empty rather than null, so the lookups can enumerate them on a freshly
        /// created or deserialized instance.
        /// </summary>
        private List<ExportDestinationFieldMapping> fieldMappings = new List<ExportDestinationFieldMapping>();
        private List<ExportDestinationTableMapping> tableMappings = new List<ExportDestinationTableMapping>();
        private List<ExportDestinationLookupListMapping> lookupListMappings = new List<ExportDestinationLookupListMapping>();


        #endregion
    }
}
