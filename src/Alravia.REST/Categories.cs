using System;
using System.Linq;

namespace Alravia.REST
{
    /// <summary>
    /// Implementation of <see cref="ICategories"/> interface that provides access to the REST services
    /// to get, create and update categories.
    /// </summary>
    /// <remarks>
    /// Typical usage might look something like this:
    /// <code>
    /// var categories = new Categories(session);
    /// var categoryInfo = categories.GetCategoryInfo(nodeId, categoryId);
    /// </code>
    /// </remarks>
    public class Categories : RestSessionHolder, ICategories
    {
        /// Attribute type Boolean
        public const int ATTR_TYPE_BOOL = 5;      
        /// Attribute type Date
        public const int ATTR_TYPE_DATE = -7;       
        /// Attribute type Date list
        public const int ATTR_TYPE_DATEPOPUP = 13; 
        /// Attribute type Integer
        public const int ATTR_TYPE_INT = 2;        
        /// Attribute type Integer list
        public const int ATTR_TYPE_INTPOPUP = 12;  
        /// Attribute type Set (array)
        public const int ATTR_TYPE_SET = -18;     
        /// Attribute type String (variable length)
        public const int ATTR_TYPE_STRFIELD = -1;  
        /// Attribute type Multi-line string
        public const int ATTR_TYPE_STRMULTI = 11;  
        /// Attribute type String list
        public const int ATTR_TYPE_STRPOPUP = 10;  
        /// Attribute User or Group
        public const int ATTR_TYPE_USER = 14;
        /// Attribute Real
        public const int ATTR_TYPE_REAL = -4;
        /// Attribute RealPopups
        public const int ATTR_TYPE_REALPOPUP = 20;
        /// Attribute type Unknown
        public const int ATTR_TYPE_UNKNOWN = 99999;
        /// Attribute type ADN
        public const int ATTR_TYPE_ADNID = 10131;
        /// Attribute type ADN strings [for picklists and lookups]
        public const int ATTR_TYPE_ADNTEXTLOOKUP = 10130;
        /// Attribute type ADN int [for picklists and lookups]
        public const int ATTR_TYPE_ADNINTEGERLOOKUP = 10135;  
        /// Table Key Lookup
        public const int ATTR_TYPE_TABLEKEYLOOKUP = 10013; 
        /// Calender Date Control
        public const int ATTR_TYPE_CALENDAR = 10058;

        /// <summary>
        /// Constructs an instance of the "Categories" class by using the specified <see cref="IRestSession"/>
        /// </summary>
        /// <param name="session"></param>
        public Categories(IRestSession session)
            : base(session)
        {
        }

        #region ICategories implementation

        /// <summary>
        /// Gets the list of categories of the specified Node or Folder.
        /// </summary>
        /// <param name="id">Id of the Node or Folder</param>
        /// <returns>The category list information as a <see cref="JsonObject"/></returns>
        public JsonObject GetCategories(long id)
        { 
            // GetCategories and AddCategory share the V1 path nodes/{id}/categories; only the verb
            // differs, GET here and POST there.
            string uri = Resource.Generate(RestVersion.V1, "nodes", "{0}/categories");

            RestResult result = Session.Execute(string.Format(uri, id), HttpVerbs.GET, null);

            return result.Result;
        }

        /// <summary>
        /// Gets the information of given category in the specified Node or Folder. Category are a set of related 
        /// metadata attributes that can be attached to documents and folders.
        /// </summary>
        /// <param name="id">Id of the Node or Folder</param>
        /// <param name="category_id">Id of the category</param>
        /// <returns>The category Information as a <see cref="JsonObject"/></returns>
        /// <remarks>
        /// The returned <see cref="JsonObject"/> has the following structure:
        /// { 
        ///  "metadata":[ AttributeGroup1, AttributeGroup2, ..., AttributeGroupN]
        /// }
        ///  where... AttributeGroupK has following structure:
        /// AttributeGroupK is
            /// {
            ///  "categoryAttribute1": {Attribute},
            ///     .......,
            ///  "categoryAttribute1": {Attribute},
            /// }
            /// 
        /// Attribute structure can be of following types:
        /// Attribute Type can be: 
        ///     Text Field (varlength string) e.g. "name", [in  the structure of a "string": value] e.g. "name": "D&D Characters",
        ///                                        [in the structure of a "metadata_element"]   e.g. { "key": "name","name":"Prolog"}
        ///     String (Pick list) e.g "Status", [[in the structure of a "strings": value] e.g. "Status": [ "Lost", "Ruined", "Destroyed", "Unknown" ] ],
        ///     Integer (Pick list) e.g. "coverage" [array of subelements "int": value] e.g. "coverage": [100,70,60],
        ///     Null/Empty Attribute [is not returned from the server]
        /// </remarks>
        public JsonObject GetCategoryInfo(long id, long category_id)
        {        
            // The node id fills {0} and the category id fills {1}, so the order of the format
            // arguments must match the order of the placeholders.
            string uri = Resource.Generate(RestVersion.V1, "nodes", "{0}/categories/{1}");

            RestResult result = Session.Execute(string.Format(uri, id, category_id), HttpVerbs.GET, null);
            
            return result.Result;
        }

        /// <summary>
        /// Adds a category to the specified Node or Folder.
        /// </summary>
        /// <param name="id">ID of the Node or Folder to add the category to.</param>
        /// <param name="parameters">category data that is encoded as part of HTTP POST request.
        /// In addition to the category attributes data, you must specify the application key.</param>
        /// <param name="fileData">file data that is encoded as part of HTTP POST or PUT request.
        /// It represents the binary document.</param>        
        /// <returns>The category Information as a <see cref="JsonObject"/></returns>
        public JsonObject AddCategory(long id, RestParameters parameters, System.IO.Stream fileData)
        {   
            string uri = Resource.Generate(RestVersion.V1, "nodes", "{0}/categories");

            // string.Empty is always passed as the file name, so any stream given here goes out
            // without a client file name.
            RestResult result = Session.Execute(string.Format(uri, id), HttpVerbs.POST, parameters, fileData, string.Empty);
            
            return result.Result;
        }

        /// <summary>
        /// Gets the form data to be sent to the server while creating a category to a Node or Folder.
        /// </summary>
        /// <param name="parameters">Node Paramters</param>
        /// <returns>Attribute Groups as a <see cref="JsonObject"/></returns>
        public JsonObject CreateCategory(RestParameters parameters)
        {
            // Despite its name this only fetches the category-creation form with GET; nothing is
            // created on the server. The result describes the attribute groups of the form, not a
            // new category.
            string uri = Resource.Generate(RestVersion.V1, "forms", "nodes/categories/create");

            // No node id is put in the path, so anything the form needs about the node has to
            // travel in the caller's parameters.
            RestResult result = Session.Execute(uri, HttpVerbs.GET, parameters);

            return result.Result;
        }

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
        public JsonObject UpdateCategory(long id, long category_id, RestParameters parameters, System.IO.Stream fileData)
        {
            // This is the same path as GetCategoryInfo; PUT takes the place of GET.
            string uri = Resource.Generate(RestVersion.V1, "nodes", "{0}/categories/{1}");

            // As in AddCategory, the stream goes out with an empty file name.
            RestResult result = Session.Execute(string.Format(uri, id, category_id), HttpVerbs.PUT, parameters, fileData, string.Empty);

            return result.Result;
        }

        #endregion ICategories implementation
    }
}
