namespace Alravia.REST
{
    /// <summary>
    /// Offers  methods to get Additional Node Info from server like type of node that is to be archived.
    /// </summary>
    public interface IEScan
    {
        /// <summary>
        /// Checks whether to allow archiving of the document based on its subtype.
        /// </summary>
        /// <param name="lSubtype">Gets the subtype  for a document or container to check whether the document 
        /// can be archived.
        /// </param>
        /// <returns>True if the sub type is of unsupported type; otherwise, False.</returns>
        bool IsUnSupportedContainer(long lSubtype);

        /// <summary>
        /// Gets the node information.
        /// </summary>
        /// <param name="nodeId">Id of the node.</param>
        /// <returns>The node information as a <see cref="JsonObject"/></returns>
        JsonObject GetNodeAdditionalInfo(long nodeId);
    }
}
