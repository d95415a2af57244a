using DrabeTix.Data.Xml;

namespace DrabeTix.Modules.Common
{
    /// <summary>
    /// Mappings between internal and external lookup list name/id, internal and external sub-field name/id.
    /// </summary>
    public class ExportDestinationLookupListMapping : ExportDestinationFieldMapping
    {

        /// <summary>
        /// Name of the lookup list that owns the sub-field; InternalName inherited from the base
        /// then holds the sub-field name, so a mapping is keyed by both.
        /// </summary>
        public string InternalLookupListName
        {
            get { return internalLookupListName; }
            set { internalLookupListName = value; }
        }

        /// <summary>
        /// The internal name of the  lookup list.
        /// </summary>
        private string internalLookupListName = string.Empty;
    }
}
