using System;
using System.Collections.Generic;
using System.Linq;

using DrabeTix.Data.Xml;

namespace DrabeTix.Modules.Common
{
    /// <summary>
    /// Export settings serialized with System.Xml; UsesMappings switches the mapping lookups on,
    /// and DocumentMappings holds one entry per internal document class.
    /// </summary>
    [Serializable()]
    public class BaseExportModuleSettings
    {
        /// <summary>
        /// Indicates whether the export will use the mappings supplied by the DocumentMappings property.
        /// </summary>
        public bool UsesMappings
        {
            get { return usesMappings; }
            set { usesMappings = value; }
        }

        private bool usesMappings = false;

        /// <summary>
        /// A list of mappings from internal to external element names.
        /// </summary>
        public ExportDestinationDocumentClassMappings DocumentMappings
        {
            get { return documentMappings; }
            set { documentMappings = value; }
        }

        /// <summary>
        /// Starts as an empty list, so a new or deserialized instance never has a null
        /// DocumentMappings unless a caller assigns null.
        /// </summary>
        private ExportDestinationDocumentClassMappings documentMappings = new ExportDestinationDocumentClassMappings();
    }

    [Serializable()]
    public class ExportDestinationDocumentClassMappings : List<ExportDestinationDocumentClassMapping>
    {
        /// <summary>
        /// Finds and returns the mapping for the given internal document name.
        /// </summary>
        /// <param name="internalDocumentName">The name of the internal document.</param>
        /// <returns>
        /// The mapping for the given internal name or <c>null</c> if the name could not be found.
        /// </returns>
        public ExportDestinationDocumentClassMapping GetDocumentMapping(string internalDocumentName)
        {
            // Linear scan with ordinal, case-sensitive string equality; with duplicate internal
            // names the first entry in list order wins.
            foreach(ExportDestinationDocumentClassMapping docClassMapping in this)
            {
                if (internalDocumentName == docClassMapping.InternalName)
                    return docClassMapping;
            }
            // Also reached for an empty list or a null name that no mapping holds; callers must
            // check for null.
            return null;
        }
    }
}
