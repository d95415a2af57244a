using System.Collections.Generic;
using Cafe = AlraVia.Cafe.Model;

namespace AlraVia.Customization.Model.DataDict.WSExternal
{
    /// <summary>
    /// The mode of import used in the Data Dictionary Import Activity
    /// </summary>
    public enum ExternalDataDictionaryImportMode
    {
        /// <summary>
        /// The mode can not be set from the project XML, it will be defaulted to Unknown
        /// </summary>
        Unknown = 0,

        /// <summary>
        /// Indicates that the type should be imported but copies should not be made
        /// </summary>
        ImportAsUpdate = 1,

        /// <summary>
        /// The type should be imported normally, no copies will be made
        /// </summary>
        ImportNormally = 2
        
       ,/// <summary>
        /// Indicates that the type should be imported and a copy of the type should be
        /// made if the type already exists.  The copy of the type should have the same
        /// renditions and renditions with a disposition as the original without copying
        /// or moving the blob for the rendition.
        /// </summary>
        ImportAsCopy = 3
    }

} // end-of-namespace
