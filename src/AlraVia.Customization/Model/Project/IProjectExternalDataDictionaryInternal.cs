using System;
using AlraVia.Customization.Model.DataDict;
using AlraVia.Cafe.Model;

namespace AlraVia.Customization.Model.Project
{
    /// <summary>
    /// Represents a ProjectExternalDataDictionary.
    /// </summary>
    public interface IProjectExternalDataDictionaryInternal : IEntityProjectItemInternal
    {
        /// <summary>
        /// gets and sets the identifier
        /// </summary>
        String Identifier { get; set; }

        /// <summary>
        /// gets and sets the name
        /// </summary>
        String DisplayName { get; set; }
    }
}
