using System.Collections.Generic;
using AlraVia.Cafe.Model;

namespace AlraVia.Customization.Model.Project
{
	/// <summary>
	/// Represents an item of the Project custom connector model which can have window representation.
	/// </summary>
    public interface IDocuLinkNode : IModelItem
    {
        /// <summary>
        /// Gets the view of the X Social node. 
        /// </summary>
        IDocuLinkView DocuLinkView { get; }
        
        /// <summary>
        /// Gets and sets the short display name of the X Social node.
        /// </summary>
        string ShortDisplayName { get; set; }

        /// <summary>
        /// Gets the collection of custom connector folders.
        /// </summary>
        IModelItemCollection<IDocuLinkFolder> DocuLinkFolders { get; }

        /// <summary>
        /// The flag selects depth-first or breadth-first traversal order.
        /// </summary>
        IEnumerable<IDocuLinkFolder> GetDocuLinkFoldersRecursive(bool depthFirst);

        /// <summary>
        /// Gets the collection of custom connector display names.
        /// </summary>
        IModelItemCollection<IDocuLinkLocalizedString> DisplayNames { get; }

        /// <summary>
        /// Gets all queryable and indexable property types of a docu link node.
        /// </summary>
        IModelItemCollection<IDocuLinkFolderPropertyType> AllPropertyTypes { get;}

        /// <summary>
        /// Checks whether the docu link node is a parent of a other docu link node or not
        /// </summary>
        bool IsParentOf( IDocuLinkNode docuLinkNode);

        /// <summary>
        /// The model this node belongs to.
        /// </summary>
        IDocuLinkModel Model { get; }
    }
}
