using System.Collections.Generic;
using AlraVia.Cafe.Model;
using AlraVia.Customization.Model.UserManagement;
using AlraVia.Customization.Model;
using AlraVia.Customization.Model.Project;
using AlraVia.Customization.Model.DataDict;

namespace AlraVia.Customization.Services
{
    /// <summary>
    /// This interface provides methods for the scripting engine to work with
    /// customization configuration files.
    /// </summary>
    public interface ICustomizationConfiguratorInternal
    {
        /// <summary>
        /// This property will be true if we know that the system type library is 
        /// up to date.
        /// </summary>
        bool SystemTypesUpToDate { get; }

        /// <summary>
        /// Checks the customization configuration file for changes since the 
        /// last upload.
        /// </summary>
        /// <returns>A message describing the potential changes.</returns>
        string CheckConfiguration(IDictionary<string, IPrincipal> principalsMap);
        
        /// <summary>
        /// Imports a customization configuration file into the current change cycle.
        /// </summary>
        /// <returns>True denotes a successful command.</returns>
        bool ImportConfiguration(IDictionary<string, IPrincipal> principalsMap);
    }
}
