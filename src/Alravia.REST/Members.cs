using System;
using System.Collections.Generic;

namespace Alravia.REST
{
    /// <summary>
    /// Implementation of <see cref="IMembers"/> interface that provides access to the REST services
    /// to get member information.
    /// </summary>
    /// <remarks>
    /// Typical usage might look something like this:
    /// <code>
    /// var members = new Members(session);
    /// var memberInfo = members.GetMemberInfo(1000);
    /// </code>
    /// </remarks>
    public class Members : RestSessionHolder, IMembers
    {
        // Methods

        /// <summary>
        /// Constructs a Members object that uses the specified <see cref="IRestSession"/> to perform operations.
        /// </summary>
        /// <param name="session"></param>
        public Members(IRestSession session)
            : base(session)
        {
        }

        #region IMembers implementation
        /// <summary>
        /// Gets the information of a member with given id (Id can be a user or group).
        /// </summary>
        /// <param name="id">Id of the member.</param>
        /// <remarks>
        /// <para>
        /// Server applies ACLs and metadata view rules to this request and only returns emailAddress if the user has view permission to
        /// this property.
        /// Additionally, for a user - peopleTypeID, userTypeID and photoURI are also returned in response.
        /// </para>
        /// </remarks>
        /// <returns>The returned <see cref="JsonObject"/> has the structure:
        /// { 
        ///  "GroupingID":"1000", "DataID":"23622", "Name":"Admin", "FullName":"Administrator", "EmailAddress":"", "PeopleTypeID":0, "UserTypeID":0, "PhotoURI":""
        /// }
        /// attributes are those of member and the server applies ACLs and metadata view rules to this request 
        /// and only returns emailAddress if the user has view permission to this property.
        /// Additionally, for a user - peopleTypeID, userTypeID and photoURI are also returned in response.
        /// </returns>
        public JsonObject GetMemberInfo(long id)
        {
            // Users and groups are both read from the same V1 members/{id} path.
            string uri = Resource.Generate(RestVersion.V1, "members", "{0}");

            RestResult result = Session.Execute(string.Format(uri, id), HttpVerbs.GET, null);

            return result.Result;
        }

        /// <summary>
        /// Gets the list of all members (Groups and users) that match the given pattern.
        /// </summary>
        /// <param name="where_type">Where to perform the pattern match.</param>
        /// <param name="query">Pattern to match.</param>
        /// <returns>The returned <see cref="JsonObject"/> has the structure:
        /// { "members": [ {MemberJson_1},...{MemberJson_N} ] }
        ///     where MemberJson has the following structure:
        /// { "GroupingID":"1000", "DataID":"23622", "Name":"Admin", "FullName":"Administrator", "EmailAddress":"", "PeopleTypeID":0, "UserTypeID":0, "PhotoURI":""}
        /// attributes are those of member and the server applies ACLs and metadata view rules to this request 
        /// and only returns emailAddress if the user has view permission to this property.
        /// Additionally, for a user - peopleTypeID, userTypeID and photoURI are also returned in response.
        /// </returns>
        public JsonObject FindMembers(int where_type, string query)
        {
            const string resource = "members";
            // The search uses V2, while GetMemberInfo reads a single member through V1.
            string uri = Resource.Generate(RestVersion.V2, resource);

            RestParameters parameters = new RestParameters();

            // Add Parameters to List
            parameters.Add("where_type", Convert.ToString(where_type));
            // query is passed on unchanged, and no wildcard is added here.
            parameters.Add("query", query);

            // The search terms travel as request parameters on a GET, not in a request body.
            RestResult result = Session.Execute(uri, HttpVerbs.GET, parameters);

            return result.Result;
        }

        /// <summary>
        /// Gets the list of all members (Groups and users) that match the given pattern for the requested results page
        /// </summary>
        /// <param name="where_type">Where to perform the pattern match. Possible values are only "1" for where_name.</param>
        /// <param name="query">Pattern to match.</param>
        /// <param name="pageNumber">Page number of search result to return. Possible values have to be a number earger than "1".</param>
        /// <returns>The returned <see cref="JsonObject"/> has the structure:
        /// <para> { "page":1, "page_total":5, "collection":{"members":[member1, member2, ..., member10]} } </para>
        /// <para>Where membe1 is a unit by definition consists of: { "GroupingID":"1000", "DataID":"23622", "Name":"Admin", "FullName":"Administrator", "EmailAddress":"", "PeopleTypeID":0, "UserTypeID":0, "PhotoURI":""}</para>
        /// attributes are those of member and the server applies ACLs and metadata view rules to this request 
        /// and only returns emailAddress if the user has view permission to this property.
        /// Additionally, for a user - peopleTypeID, userTypeID and photoURI are also returned in response.
        /// </returns>
        public JsonObject FindMembersByPage(int where_type, string query, int pageNumber)
        {
            const string resource = "members";
            // The resource and parameters are the same as in FindMembers, with page added, so a
            // parameter added to one search belongs in the other as well.
            string uri = Resource.Generate(RestVersion.V2, resource);

            RestParameters parameters = new RestParameters();

            // Add Parameters to List
            parameters.Add("where_type", Convert.ToString(where_type));
            parameters.Add("query", query);
            // No range check is made here, so whatever page number the caller passes reaches the
            // server.
            parameters.Add("page", pageNumber.ToString());

            RestResult result = Session.Execute(uri, HttpVerbs.GET, parameters);

            return result.Result;
        }

        #endregion IMembers implementation
    }
}
