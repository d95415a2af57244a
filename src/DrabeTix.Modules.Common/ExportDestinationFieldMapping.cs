using System;

namespace DrabeTix.Modules.Common
{
    /// <summary>
    /// Mapping between internal and external name/id for document fields and table columns.
    /// </summary>
    public class ExportDestinationFieldMapping
    {
        /// <summary>
        /// Name of the field or column inside the captured document; all internal lookups compare
        /// against it ordinally.
        /// </summary>
        public string InternalName
        {
            get { return internalName; }
            set { internalName = value; }
        }

        /// <summary>
        /// Name in the external system; lookups by external name take the first mapping that
        /// matches.
        /// </summary>
        public string ExternalName
        {
            get { return externalName; }
            set { externalName = value; }
        }

        /// <summary>
        /// The id of the external field that corresponds to the internal field.
        /// </summary>
        public string ExternalId
        {
            get { return externalId; }
            set { externalId = value; }
        }

        public string OriginName
        {
            get { return originName; }
            set { originName = value; }
        }

        public string OriginType
        {
            get { return originType; }
            set { originType = value; }
        }

        public string Type
        {
            get { return type; }
            set { type = value; }
        }


        /// <summary>
        /// Every string starts empty, not null, so comparisons against a null argument never match
        /// a default mapping.
        /// </summary>
        private string internalName = string.Empty;
        private string externalName = string.Empty;
        private string externalId = string.Empty;
        private string originName = string.Empty;
        private string originType = string.Empty;
        private string type = string.Empty;

    }
}
