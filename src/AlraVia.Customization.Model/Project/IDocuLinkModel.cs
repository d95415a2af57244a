using System.Collections.Generic;
using AlraVia.Cafe.Model;

namespace AlraVia.Customization.Model.Project
{
	/// <summary>
	/// Represents a Project custom connector model.
	/// </summary>
	public interface IDocuLinkModel : IModel
	{
        
		/// <summary>
		/// Gets the connection manager.
		/// </summary>
        IDocuLinkConnectionManager ConnectionManager { get; }

		/// <summary>
		/// Gets the collection of custom connector views.
		/// </summary>
        IModelItemCollection<IDocuLinkView> DocuLinkViews { get; }

        /// <summary>
        /// Finds the view that contains the given item.
        /// </summary>
        IDocuLinkView GetParentDocuLinkView(IModelItem modelItem);

        /// <summary>
        /// Searches all folders of the model by identifier.
        /// </summary>
        IDocuLinkFolder GetFolderByIdentifier(string identifier);

        /// <summary>
        /// The flag selects depth-first or breadth-first traversal order.
        /// </summary>
        IEnumerable<IDocuLinkFolder> GetDocuLinkFoldersRecursive(bool depthFirst);

        /// <summary>
        /// Creates a new custom connector Project view with a default identifier and adds it to the custom connector model.
        /// </summary>
        IDocuLinkView CreateDocuLinkView(string identifier);

        /// <summary>
        /// Creates a new custom connector model folder and adds it the to the model.
        /// </summary>
        IDocuLinkFolder CreateDocuLinkFolder(string id, string nodeClass, IModelItem parentItem);
    }
}
