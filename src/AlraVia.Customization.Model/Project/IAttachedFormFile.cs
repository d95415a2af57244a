using AlraVia.Cafe.Model;

namespace AlraVia.Customization.Model.Project
{
    /// <summary>
    /// Describes a GUI config file which can be attached to an entity type. 
    /// As well as information about which form type 
    /// </summary>
    public interface IAttachedFormFile : IAttachedConfigurationFile
    {
        /// <summary>
        /// Together with TabIdentifier, this locates the tab that GetTab resolves.
        /// </summary>
        string UIProfileIdentifier { get; set; }

        string TabIdentifier { get; set; }

        /// <summary>
        /// Resolves TabIdentifier within the given UI profile.
        /// </summary>
        ITab GetTab(IUIProfile uiProfile);
        
        string FormTypeName { get; set; }

        /// <summary>
        /// Derived from FormTypeName; names that are not recognized give UnknownForm.
        /// </summary>
        FormType FormType { get; }
    }
}
