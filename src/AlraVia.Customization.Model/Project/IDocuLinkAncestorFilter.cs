using AlraVia.Cafe.Model;

namespace AlraVia.Customization.Model.Project
{    
    /// <summary>
    /// Interface of the Project folder filter. 
    /// </summary>
    public interface IDocuLinkAncestorFilter : IDocuLinkFilter
    {
        /// <summary>
        /// Returns the ancestor docu link folder.
        /// </summary>
        IDocuLinkFolder AncestorDocuLinkFolder { get; set; }

        /// <summary>
        /// Returns the ancestor docu link folder property type.
        /// </summary>
        IDocuLinkFolderPropertyType AncestorDocuLinkFolderPropertyType { get; set; }
    }
}
