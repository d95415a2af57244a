using AlraVia.Cafe.Model;

namespace AlraVia.Customization.Model.Project
{    
    /// <summary>
    /// Interface of the Project folder filter.
    /// </summary>
    public interface IDocuLinkFilter : IModelItem
    {
        /// <summary>
        /// Returns the custom connector property type.
        /// </summary>
        IDocuLinkFolderPropertyType DocuLinkFolderPropertyType { get; set; }
    }
}
