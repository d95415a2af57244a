namespace Alravia.REST
{
    /// <summary>
    /// Defines the methods for member related operations.
    /// </summary>
    public interface IMembers
    {
        /// <summary>
        /// Gets the information of a member with given id (Id can be a user or group).
        /// </summary>
        /// <param name="id">Id of the member.</param>
        /// <returns>member information as a <see cref="JsonObject"/></returns>
        JsonObject GetMemberInfo(long id);

        /// <summary>
        /// Gets the list of all members (Groups and users) that match the given pattern.
        /// </summary>
        /// <param name="where_type">Where to perform the pattern match.</param>
        /// <param name="query">Pattern to match.</param>
        /// <returns>The list of members that matches the given pattern as a <see cref="JsonObject"/></returns>
        JsonObject FindMembers(int where_type, string query);

        /// <summary>
        /// Gets the list of all members (Groups and users) that match the given pattern for the requested results page
        /// </summary>
        /// <param name="where_type">Where to perform the pattern match. Possible values are only "1" for where_name.</param>
        /// <param name="query">Pattern to match.</param>
        /// <param name="pageNumber">Page number of search result to return. Possible values have to be a number earger than "1".</param>
        /// <returns>The list of members that matches the given pattern and for requested page as a <see cref="JsonObject"/></returns>
        JsonObject FindMembersByPage(int where_type, string query, int pageNumber);
    }
}
