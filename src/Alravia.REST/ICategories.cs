using System;

namespace Alravia.REST
{
    /// <summary>
    /// Defines the methods for categories related operations.
    /// </summary>
    public interface ICategories
    {
        /// <summary>
        /// Gets the list of categories for a node.
        /// </summary>
        /// <param name="id">Id of the node.</param>
        /// <returns>The category list Information as a <see cref="JsonObject"/></returns>
        JsonObject GetCategories(long id);

        /// <summary>
        /// Gets the category information.
        /// </summary>
        /// <param name="id">Id of the node.</param>
        /// <param name="category_id">Id of the category attribute.</param>
        /// <returns>The category Information as a <see cref="JsonObject"/></returns>
        JsonObject GetCategoryInfo(long id, long category_id);

        /// <summary>
        /// Gets the form data to be sent to the server while creating a category to a Node or Folder.
        /// </summary>
        /// <param name="parameters">Node Paramters</param>
        /// <returns>Attribute Groups as a <see cref="JsonObject"/></returns>
        JsonObject CreateCategory(RestParameters parameters);

        /// <summary>
        /// Adds a category to the node.
        /// </summary>
        /// <param name="id">Id of the node.</param>
        /// <param name="parameters">category data that is encoded as part of HTTP POST request.
        /// In addition to the category attributes data, you must specify the application key.</param>
        /// <param name="fileData">file data that is encoded as part of HTTP POST or PUT request.
        /// It represents the binary document.</param>        
        /// <returns>The category Information as a <see cref="JsonObject"/></returns>
        JsonObject AddCategory(long id, RestParameters parameters, System.IO.Stream fileData);

        /// <summary>
        /// Updates a category on the specified Node or Folder.
        /// </summary>
        /// <param name="id">ID of the Node or Folder to add the category to.</param>
        /// <param name="category_id">ID of the category</param>
        /// <param name="parameters">category data that is encoded as part of HTTP PUT request.
        /// In addition to the category attributes data, you must specify the application key.</param>
        /// <param name="fileData">file data that is encoded as part of HTTP POST or PUT request.
        /// It represents the binary document.</param>        
        /// <returns>The category Information as a <see cref="JsonObject"/></returns>
        JsonObject UpdateCategory(long id, long category_id, RestParameters parameters, System.IO.Stream fileData);

    }
}
