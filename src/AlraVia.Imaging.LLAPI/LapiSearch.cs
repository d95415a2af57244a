using System;
using System.Collections.Generic;
using AlraVia.Imaging.LLAPI.Base;

namespace AlraVia.Imaging.LLAPI
{
    /// <summary>
    /// LLAPI Search responder class + all APIs.
    /// </summary>
    public class LapiSearch : LLSessionHolder
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="session">Other LLAPI classes use existing sessions.</param>
        public LapiSearch(LLSession session) : base(session)
        {
        }

        /// <summary>
        /// The ApplyQuery function will perform an Indexed Search.
        /// </summary>
        /// <param name="nodeId">container where Indexed search starts to apply search scope limit</param>
        /// <param name="selectList">a list of fields which system will return result based on this list</param>
        /// <param name="where">SQL-like expression used to perform search</param>
        /// <param name="sortBy">select a field id that defines which field has the search results sorted by, if system receives sortBy = 0, means won't sort</param>
        /// <param name="rankBy">the search result is ranked by specific value which is related to current search broker</param>
        /// <param name="startAt">from which search result start to return</param>
        /// <param name="forHowMany">how many search results are requested</param>
        /// <param name="QueryConversion">if this value is null, customer will get the search result which conform to all search key words, if not, get result on the basis of the setting</param>
        /// <returns>a list of fields which user requests</returns>
        [Obsolete("Data ID types have been retyped - use the long ID based overload instead.")]
        public LLList ApplyQuery(int nodeId, LLList selectList, string where, int sortBy, string rankBy, int startAt, int forHowMany, string QueryConversion)
        {
            // Widening cast of the node ID only; all search options are forwarded untouched.
            return ApplyQuery((long)nodeId, selectList, where, sortBy, rankBy, startAt, forHowMany, QueryConversion);
        }

        /// <summary>
        /// The ApplyQuery function will perform an Indexed Search.
        /// </summary>
        /// <param name="nodeId">container where Indexed search starts to apply search scope limit</param>
        /// <param name="selectList">a list of fields which system will return result based on this list</param>
        /// <param name="where">SQL-like expression used to perform search</param>
        /// <param name="sortBy">select a field id that defines which field has the search results sorted by, if system receives sortBy = 0, means won't sort</param>
        /// <param name="rankBy">the search result is ranked by specific value which is related to current search broker</param>
        /// <param name="startAt">from which search result start to return</param>
        /// <param name="forHowMany">how many search results are requested</param>
        /// <param name="QueryConversion">if this value is null, customer will get the search result which conform to all search key words, if not, get result on the basis of the setting</param>
        /// <returns>a list of fields which user requests</returns>
        public LLList ApplyQuery(long nodeId, LLList selectList, string where, int sortBy, string rankBy, int startAt, int forHowMany, string QueryConversion)
        {
            // Every parameter is always sent, including null strings for where, rankBy or
            // QueryConversion; how null is encoded is up to CreateKeyValuePair. Per the summary,
            // sortBy 0 means unsorted, and startAt with forHowMany pages the results, for example
            // startAt 1 and forHowMany 25 for the first page of 25 if positions start at 1.
            var inputParameters = new List<KeyValuePair<LLValue, LLValue>>
            {
                LLDictionaryBase.CreateKeyValuePair("NodeID", new LLInteger(nodeId)),
                LLDictionaryBase.CreateKeyValuePair("SelectList", selectList),
                LLDictionaryBase.CreateKeyValuePair("Where", where),
                LLDictionaryBase.CreateKeyValuePair("SortBy", sortBy),
                LLDictionaryBase.CreateKeyValuePair("RankBy", rankBy),
                LLDictionaryBase.CreateKeyValuePair("StartAt", startAt),
                LLDictionaryBase.CreateKeyValuePair("ForHowMany", forHowMany),
                LLDictionaryBase.CreateKeyValuePair("QueryConversion", QueryConversion)
            };
            // The reply holds the results under "LISTQUERYRESULTS"; a missing key or another value
            // type fails at the cast rather than giving an empty list.
            LLAssoc outputParameters = Session.Execute("ApplyQuery", inputParameters);
            return (LLList)outputParameters["LISTQUERYRESULTS"];
        }

        /// <summary>
        /// The GetDisplayableFields function will retrieve all fields that can be displayed on the result list.
        /// </summary>
        /// <param name="nodeId">container where Indexed search starts to apply search scope limit</param>
        /// <returns>a list of all fields that can be displayed</returns>
        [Obsolete("Data ID types have been retyped - use the long ID based overload instead.")]
        public LLList GetDisplayableFields(int nodeId)
        {
            return GetDisplayableFields((long)nodeId);
        }

        /// <summary>
        /// The GetDisplayableFields function will retrieve all fields that can be displayed on the result list.
        /// </summary>
        /// <param name="nodeId">container where Indexed search starts to apply search scope limit</param>
        /// <returns>a list of all fields that can be displayed</returns>
        public LLList GetDisplayableFields(long nodeId)
        {
            var inputParameters = new List<KeyValuePair<LLValue, LLValue>> { LLDictionaryBase.CreateKeyValuePair("NodeID", new LLInteger(nodeId)) };
            // Displayable and queryable fields come from separate server calls but share the
            // "LISTFIELDS" reply key, so both casts rely on it.
            LLAssoc outputParameters = Session.Execute("GetDisplayableFields", inputParameters);
            return (LLList)outputParameters["LISTFIELDS"];
        }

        /// <summary>
        /// The GetQueryableFields function will retrieve all fields that be retrieved as the search result.
        /// </summary>
        /// <param name="nodeId">container where Indexed search starts to apply search scope limit</param>
        /// <returns>a list of all fields that can be retrieved</returns>
        [Obsolete("Data ID types have been retyped - use the long ID based overload instead.")]
        public LLList GetQueryableFields(int nodeId)
        {
            return GetQueryableFields((long)nodeId);
        }

        /// <summary>
        /// The GetQueryableFields function will retrieve all fields that be retrieved as the search result.
        /// </summary>
        /// <param name="nodeId">container where Indexed search starts to apply search scope limit</param>
        /// <returns>a list of all fields that can be retrieved</returns>
        public LLList GetQueryableFields(long nodeId)
        {
            var inputParameters = new List<KeyValuePair<LLValue, LLValue>> { LLDictionaryBase.CreateKeyValuePair("NodeID", new LLInteger(nodeId)) };
            // Same request shape and reply key as GetDisplayableFields; only the server call name
            // tells them apart.
            LLAssoc outputParameters = Session.Execute("GetQueryableFields", inputParameters);
            return (LLList)outputParameters["LISTFIELDS"];
        }

        /// <summary>
        /// The GetSearchBrokers function will retrieve all enabled brokers supporting query language.
        /// </summary>
        /// <returns>list of brokers</returns>
        public LLList GetSearchBrokers()
        {
            // No scope node is sent, so the broker list is the same for every container.
            LLAssoc outputParameters = Session.Execute("GetSearchBrokers");
            return (LLList)outputParameters["LISTBROKERS"];
        }
    }
}
