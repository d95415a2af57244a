using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Web;
using System.Windows.Forms;

namespace Alravia.REST
{

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class StringTable
    {
        private static global::System.Resources.ResourceManager resourceMan;
        private static global::System.Globalization.CultureInfo resourceCulture;

        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal StringTable()
        {
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Alravia.REST.StringTable", typeof(StringTable).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture
        {
            get
            {
                return resourceCulture;
            }
            set
            {
                resourceCulture = value;
            }
        }

        internal static string ErrorApiFailedWithJsonParseErrorLong
        {
            get
            {
                return ResourceManager.GetString("ErrorApiFailedWithJsonParseErrorLong", resourceCulture);
            }
        }

        internal static string ErrorApiFailedWithJsonParseErrorShort
        {
            get
            {
                return ResourceManager.GetString("ErrorApiFailedWithJsonParseErrorShort", resourceCulture);
            }
        }

        internal static string ErrorApiOkWithJsonParseErrorLong
        {
            get
            {
                return ResourceManager.GetString("ErrorApiOkWithJsonParseErrorLong", resourceCulture);
            }
        }

        internal static string ErrorApiOkWithJsonParseErrorShort
        {
            get
            {
                return ResourceManager.GetString("ErrorApiOkWithJsonParseErrorShort", resourceCulture);
            }
        }

        internal static string ErrorAuthenticationFailed
        {
            get
            {
                return ResourceManager.GetString("ErrorAuthenticationFailed", resourceCulture);
            }
        }

        internal static string ErrorAuthenticationFailedWithMessage
        {
            get
            {
                return ResourceManager.GetString("ErrorAuthenticationFailedWithMessage", resourceCulture);
            }
        }

        internal static string ErrorParseJsonFailed
        {
            get
            {
                return ResourceManager.GetString("ErrorParseJsonFailed", resourceCulture);
            }
        }

        internal static string ErrorRestApiFailed
        {
            get
            {
                return ResourceManager.GetString("ErrorRestApiFailed", resourceCulture);
            }
        }

        internal static string ErrorRetrieveTicketFailed
        {
            get
            {
                return ResourceManager.GetString("ErrorRetrieveTicketFailed", resourceCulture);
            }
        }

        internal static string LivelinkLogin
        {
            get
            {
                return ResourceManager.GetString("LivelinkLogin", resourceCulture);
            }
        }
        
    }

    /// <summary>
    /// Livelink Rest API Wrapper
    /// </summary>
    public class Utility
    {
        #region "Internal definitions"

        /// <summary>
        /// Livelink Parameter ticket name
        /// </summary>
        internal const string ParamTicket = "otcsticket";
        internal const string DalmemexParamTicket = "DALMEMEXTicket";
        /// <summary>
        /// Parameter File upload name
        /// </summary>
        internal const string ParamFileUploadName = "file";
        /// <summary>
        /// Workflow body name
        /// </summary>
        internal const string ParamWorkflowBody = "body";

        internal static RestParameters UrlEncodeParameters(RestParameters parametersOriginal)
        {
            try
            {
                if (parametersOriginal != null && parametersOriginal.Count > 0 && !parametersOriginal.ParametersUrlEncoded)
                {
                    //generate url encoded parameter list
                    RestParameters urlWebParams = new RestParameters();
                    foreach (KeyValuePair<string, string> kvp in parametersOriginal)
                    {
                        urlWebParams.Add(kvp.Key, HttpUtility.UrlEncode(kvp.Value));
                    }
                    urlWebParams.ParametersUrlEncoded = true;
                    return urlWebParams;
                }
                else
                    return parametersOriginal;
            }
            catch (Exception)
            {
                System.Diagnostics.Trace.WriteLine("Error occured while url encoding REST parameters.", "6.LOGSEV");
                return parametersOriginal;
            }
        }
        #endregion
    }

        /// <summary>
        /// Type of http verbs used in REST API
        /// </summary>
    public enum HttpVerbs
    {
        GET,        
        POST,        
        PUT,        
        DELETE
    }

    /// <summary>
    /// Interface for Barcodes
    /// </summary>
    public interface IBarcodes
    {
        /// <summary>
        /// Get the Barcode Information
        /// This Rest api Call is desinged to get the Barcode information of a Barcode and along with that member information
        /// </summary>
        /// <param name="barcode">Barcode</param>
        /// <returns>JSON Result</returns>
        JsonObject GetBarcodeData(int barcode);
    }

    /// <summary>
    /// Interface for Categories
    /// </summary>
    public interface ICategories
    {
        /// <summary>
        /// Create a category for a Node
        /// </summary>
        /// <param name="id">id of node to which category need to be added</param>
        /// <param name="parameters">category parameters</param>
        /// <param name="fileData">category file data</param>
        /// <returns>Category result</returns>
        JsonObject AddCategory(long id, RestParameters parameters, Stream fileData);

        /// <summary>
        /// Create a category definition
        /// </summary>
        /// <param name="parameters">category definition parameters</param>
        /// <returns>created category definitions result</returns>
        JsonObject CreateCategory(RestParameters parameters);

        /// <summary>
        /// Get All Categories on a Node with in a Container
        /// </summary>
        /// <param name="id">The ID of the item.</param>
        /// <returns>Json object containing node Id</returns>
        JsonObject GetCategories(long id);

        /// <summary>
        /// Get Node Categories
        /// </summary>
        /// <param name="id">Selected node ID</param>
        /// <param name="category_id">Category ID</param>
        /// <returns>JSON result containing detai categories</returns>
        JsonObject GetCategoryInfo(long id, long category_id);

        /// <summary>
        /// Update single category for a node
        /// </summary>
        /// <param name="id">Node ID</param>
        /// <param name="category_id">category definition ID</param>
        /// <param name="parameters">categories parameters</param>
        /// <param name="fileData">update file data</param>
        /// <returns>Updated node information alogn with new attributes json result</returns>
        JsonObject UpdateCategory(long id, long category_id, RestParameters parameters, Stream fileData);
    }

    /// <summary>
    /// Interface for DraftProcesses
    /// </summary>
    public interface IDraftProcesses
    {
        /// <summary>
        /// Create Draft Process
        /// </summary>
        /// <param name="parameters">store informations</param>
        /// <returns>Result</returns>
        JsonObject CreateDraftProcess(RestParameters parameters);

        /// <summary>
        /// Cancel Running automatic workflow
        /// </summary>
        /// <param name="process_id">Id of the running workflow</param>
        /// <returns>Result</returns>
        JsonObject DeleteWorkflow(int process_id);

        /// <summary>
        /// Get the Draft Process Information
        /// </summary>
        /// <param name="parameters">store informations</param>
        /// <returns>Result</returns>
        JsonObject GetDraftProcessInfo(RestParameters parameters);

        /// <summary>
        /// Get Running automatic workflow status
        /// </summary>
        /// <param name="process_id">Id of the running workflow</param>
        /// <returns>Result</returns>
        JsonObject GetWorkflowStatus(int process_id);

        /// <summary>
        /// Load Work Flow Map by Ajax
        /// </summary>
        /// <param name="map_id">id of the Work Flow Map</param>
        /// <returns>Result</returns>
        JsonObject LoadWorkFlowMap(int map_id);

        /// <summary>
        /// Start automatic workflow
        /// </summary>
        /// <param name="filedata">file to attach to workflow</param>
        /// <returns>Result</returns>
        JsonObject StartWorkflow(Stream filedata);

        /// <summary>
        /// Start automatic workflow
        /// </summary>
        /// <param name="draftprocess_id">draft process Id</param>
        /// <param name="filedata">file to attach to workflow</param>
        /// <returns>Result</returns>
        JsonObject StartWorkflow(int draftprocess_id, Stream filedata);

        /// <summary>
        /// Stop Running automatic workflow
        /// </summary>
        /// <param name="process_id">Id of the running workflow</param>
        /// <returns>result</returns>
        JsonObject StopWorkflow(int process_id);

        /// <summary>
        /// Update Draft Process Information
        /// </summary>
        /// <param name="draftprocess_id">draft process Id</param>
        /// <param name="parameters">store informations</param>
        /// <returns>result</returns>
        JsonObject UpdateWorkflowAttributes(int draftprocess_id, RestParameters parameters);
    }

    /// <summary>
    /// Interface for scanning specific node methods
    /// </summary>
    public interface IEScan
    {
        /// <summary>
        /// Get additional node information
        /// </summary>
        /// <param name="nodeId">selected node id</param>
        /// <returns>result in json format</returns>
        JsonObject GetNodeAdditionalInfo(long nodeId);

        /// <summary>
        /// Checks whether a container subtype is not supported
        /// </summary>
        /// <param name="lSubtype">container subtype</param>
        /// <returns>true if the container is not supported</returns>
        bool IsUnSupportedContainer(long lSubtype);
    }

    /// <summary>
    /// Interface for Member Methods
    /// </summary>
    public interface IMembers
    {
        /// <summary>
        /// Search user or groups
        /// </summary>
        /// <param name="where_type">search cretaria for type of users and groups</param>
        /// <param name="query">search query</param>
        /// <returns>json object containing user and groups information</returns>
        JsonObject FindMembers(int where_type, string query);

        /// <summary>
        /// Search user or groups
        /// </summary>
        /// <param name="where_type">search cretaria for type of users and groups</param>
        /// <param name="query">search query</param>
        /// <param name="pageNumber">Page number</param>        
        /// <returns>json object containing user and groups information</returns>
        JsonObject FindMembersByPage(int where_type, string query, int pageNumber);

        /// <summary>
        /// Get member information
        /// </summary>
        /// <param name="id">member id</param>
        /// <returns>json object containing member information</returns>
        JsonObject GetMemberInfo(long id);
    }

    public interface INodes
    {
        /// <summary>
        /// Add a new version to node by uploading a file
        /// </summary>
        /// <param name="nodeId">Node id</param>
        /// <param name="fileData">file stream</param>
        /// <param name="fileName">file name</param>
        /// <param name="description">description of the version</param>
        /// <returns>json response</returns>
        JsonObject AddVersion(long nodeId, Stream fileData, string fileName, string description);

        /// <summary>
        /// Apply Records Management classifications to a node
        /// </summary>
        /// <param name="id">node id</param>
        /// <param name="parameters">store informations</param>
        /// <returns>result</returns>
        JsonObject ApplyRMClassifications(long id, RestParameters parameters);

        /// <summary>
        /// Copy a Node
        /// </summary>
        /// <param name="parameters">store informations</param>
        /// <param name="fileData">file to attach to the copied node</param>
        /// <returns>result</returns>
        JsonObject CopyNode(RestParameters parameters, Stream fileData);

        /// <summary>
        /// Create a new document node in a container
        /// </summary>
        /// <param name="fileData">file data</param>
        /// <param name="fileName">file name</param>
        /// <param name="parameters">parameters</param>
        /// <returns>node attriutes added</returns>
        JsonObject CreateNode(Stream fileData, string fileName, RestParameters parameters);

        /// <summary>
        /// Create a new node
        /// </summary>
        /// <param name="type">Node type</param>
        /// <param name="parentId">parent id</param>
        /// <param name="name">name name</param>
        /// <param name="description">node description</param>
        /// <returns>node information</returns>
        JsonObject CreateNode(int type, long parentId, string name, string description);

        /// <summary>
        /// Create a new document node in a container
        /// </summary>
        /// <param name="type">Node type</param>
        /// <param name="parentId">parent id</param>
        /// <param name="name">name name</param>
        /// <param name="description">node description</param>
        /// <param name="fileData">stream of data from a file to upload into node</param>
        /// <param name="fileName">file name</param>
        /// <returns>node information</returns>
        JsonObject CreateNode(int type, long parentId, string name, string description, Stream fileData, string fileName);

        /// <summary>
        /// Create a new release for a node
        /// </summary>
        /// <param name="nodeId">node id</param>
        /// <param name="name">node name</param>
        /// <returns>Result</returns>
        JsonObject CreateRelease(long nodeId, string name);

        /// <summary>
        /// Delete a node
        /// </summary>
        /// <param name="nodeId">node id</param>
        /// <returns>result</returns>
        JsonObject DeleteNode(long nodeId);

        /// <summary>
        /// Delete a version of document from the document history
        /// </summary>
        /// <param name="nodeId">node id</param>
        /// <param name="version_number">the number of the version</param>
        /// <param name="parameters">store informations</param>
        /// <returns>result</returns>
        JsonObject DeleteVersion(long nodeId, long version_number, RestParameters parameters);

        /// <summary>
        /// Get Rest API information
        /// </summary>
        /// <param name="resource2">Name of the resource</param>
        /// <returns>Rest API info</returns>
        JsonObject GetApiInfo(string resource2);

        /// <summary>
        /// Get attribute categories for multiple nodes
        /// </summary>
        /// <param name="parameters">store informations</param>
        /// <returns>Rest API info</returns>
        JsonObject GetAttributeInfo(RestParameters parameters);

        /// <summary>
        /// Get user information
        /// </summary>
        /// <returns>Auth info</returns>
        JsonObject GetAuthInfo();

        /// <summary>
        /// Get user information
        /// </summary>
        /// <param name="resource2">Name of the resource</param>
        /// <returns>Auth info</returns>
        JsonObject GetAuthInfo(string resource2);

        /// <summary>
        /// Get pick list group name
        /// </summary>
        /// <param name="id">pick list group ID</param>
        /// <returns>result</returns>
        JsonObject GetGroupPickList(long id);

        /// <summary>
        /// Get the latest version of the document node
        /// </summary>
        /// <param name="nodeId">node id</param>
        /// <param name="parameters">store informations</param>
        /// <returns>result</returns>
        JsonObject GetLatestVersion(long nodeId, RestParameters parameters);

        /// <summary>
        /// Get Node actions
        /// </summary>
        /// <param name="nodeId">selected node id</param>
        /// <returns>result in json format</returns>
        JsonObject GetNodeActions(long nodeId);

        /// <summary>
        /// Node information
        /// </summary>
        /// <param name="nodeId">selected node id</param>
        /// <returns>result in json format</returns>
        JsonObject GetNodeAddableNodeTypes(long nodeId);

        /// <summary>
        /// Node information
        /// </summary>
        /// <param name="nodeId">selected node id</param>
        /// <returns>result in json format</returns>
        JsonObject GetNodeAncestors(long nodeId);
        /// <summary>
        /// Node information
        /// </summary>
        /// <param name="nodeId">selected node id</param>
        /// <returns>result in json format</returns>
        JsonObject GetNodeColumns(long nodeId);

        /// <summary>
        /// Node information
        /// </summary>
        /// <param name="nodeId">selected node id</param>
        /// <returns>result in json format</returns>
        JsonObject GetNodeFacets(long nodeId);

        /// <summary>
        /// Get Node Field Value
        /// </summary>
        /// <param name="nodeID">Node ID</param>
        /// <param name="fieldName">field name</param>
        /// <returns>Node Field Value</returns>
        JsonObject GetNodeFieldValue(long nodeID, string fieldName);

        /// <summary>
        /// Node information
        /// </summary>
        /// <param name="nodeId">selected node id</param>
        /// <returns>result in json format</returns>
        JsonObject GetNodeInfo(long nodeId);

        /// <summary>
        /// Get Node Meta Data
        /// </summary>
        /// <param name="nodeID">Node Id</param>
        /// <returns>json object containing metadata information</returns>
        JsonObject GetNodeMetadata(long nodeID);

        /// <summary>
        /// Node information
        /// </summary>
        /// <param name="nodeId">selected node id</param>
        /// <returns>result in json format</returns>
        JsonObject GetNodeProperties(long nodeId);

        /// <summary>
        /// Node Categories
        /// </summary>
        /// <param name="nodeId">selected node id</param>
        /// <returns>JSON result containing node categories</returns>
        JsonObject GetNodeSubnodes(long nodeId);

        /// <summary>
        /// Node Categories
        /// </summary>
        ///  <param name="nodeId">selected node ID</param>
        /// <param name="where_name">filter cretria for the name</param>
        /// <returns>Json object containing node Id</returns>
        JsonObject GetNodeSubnodes(long nodeId, string where_name);

        /// <summary>
        /// Node Categories
        /// </summary>
        /// <param name="nodeId">selected node ID</param>
        /// <param name="pageNumber">Page number</param>        
        /// <returns>JSON result containing node categories</returns>
        JsonObject GetNodeSubnodesByPage(long nodeId, int pageNumber);

        /// <summary>
        /// Node Categories
        /// </summary>
        ///  <param name="nodeId">selected node ID</param>
        /// <param name="pageNumber">Page number</param>
        /// <param name="where_name">filter cretria for the name</param>
        /// <returns>Json object containing node Id</returns>
        JsonObject GetNodeSubnodesByPage(long nodeId, int pageNumber, string where_name);

        /// <summary>
        /// Get all the releases for specific document generation node
        /// </summary>
        /// <param name="nodeId">node id</param>
        /// <returns>result</returns>
        JsonObject GetReleaseRevisions(long nodeId);

        /// <summary>
        /// Get all the releases for specific document generation node
        /// </summary>
        /// <param name="nodeId">node id</param>
        /// <returns>result</returns>
        JsonObject GetReleases(long nodeId);

        /// <summary>
        /// Get the classification items of a node
        /// </summary>
        /// <param name="id">node id</param>
        /// <returns>result</returns>
        JsonObject GetRMClassifications(long id);

        /// <summary>
        /// Get all the TKL based values
        /// </summary>
        /// <param name="parameters">store informations</param>
        /// <returns>TKL values</returns>
        JsonObject GetTKLValues(RestParameters parameters);

        /// <summary>
        /// Get pick list user 
        /// </summary>
        /// <param name="id">pick list user ID</param>
        /// <returns>result</returns>
        JsonObject GetUserPickList(long id);

        /// <summary>
        /// Get Volume Info by type
        /// </summary>
        /// <param name="type">Container type</param>
        /// <returns>result</returns>
        JsonObject GetVolumeInfo(long type);

        /// <summary>
        /// Get Container information
        /// </summary>
        /// <returns>result</returns>
        JsonObject GetVolumes();

        /// <summary>
        /// Get Volume Nodes by Volume Type
        /// </summary>
        /// <param name="type">Container type</param>
        /// <returns>result</returns>
        JsonObject GetVolumesNodes_Type(long type);

        /// <summary>
        /// Get the Volume Nodes with volume type
        /// </summary>
        /// <param name="type">Container Type</param>
        /// <returns>Result</returns>
        JsonObject GetVolumeSubNodes(long type);

        /// <summary>
        /// Get Specified Volume
        /// </summary>
        /// <param name="type">node type</param>
        /// <returns>result</returns>
        JsonObject GetVolumes_Type(long type);

        /// <summary>
        /// List all versions of a document node
        /// </summary>
        /// <param name="nodeId">node Id</param>
        /// <returns>result</returns>
        JsonObject ListVersions(long nodeId);

        /// <summary>
        /// Search for an item by class
        /// </summary>
        /// <param name="nodeId">selected node id</param>
        /// <param name="searchText">search text</param>
        /// <returns>result in json format</returns>
        JsonObject SearchItem(long nodeId, string searchText);

        /// <summary>
        /// Update node information
        /// </summary>
        /// <param name="id">node Id</param>
        /// <param name="name">name</param>
        /// <param name="description">description</param>
        /// <returns>result</returns>
        JsonObject UpdateNode(long id, string name, string description);

        /// <summary>
        /// Update one or more system attribute of node
        /// </summary>
        /// <param name="nodeID">node ID </param>
        /// <param name="parameters">store informations</param>
        /// <returns>result</returns>
        JsonObject UpdateSystemAttributes(long nodeID, RestParameters parameters);
    }
    /// <summary>
    /// Interface for Server Information
    /// </summary>
    public interface IRestServerInfo
    {
        /// <summary>
        /// To get server Information
        /// </summary>
        /// <returns>Server Information result</returns>
        JsonObject GetServerInfo();
    }

    /// <summary>
    /// Interface REST API Session
    /// </summary>
    public interface IRestSession
    {
        /// <summary>
        /// Indicates whether to use https when connecting to the server
        /// </summary>
        bool Https
        {
            get;
            set;
        }
        /// <summary>
        /// User to impersonate.  Do not specify if not impersonating
        /// </summary>
        string ImpersonateUserName
        {
            get;
            set;
        }
        /// <summary>
        /// Ticket of user to impersonate.  Does not need to be set by user of interface.
        /// </summary>
        string ImpersonateUserTicket
        {
            get;            
        }
        /// <summary>
        /// Ticket obtained after login
        /// </summary>
        string Ticket
        {
            get;            
        }        
        
        /// <summary>
        /// Two Factor Authentication
        /// </summary>
        bool TwoFactorAuthentication { get; set; }
        /// <summary>
        /// Use Windows credentials when connecting to the server
        /// </summary>
        bool UseWindowsCredentials { get; set; }
        /// <summary>
        /// Indicated whether to ignore SSL errors encountered when connecting using HTTPS
        /// </summary>
        bool IgnoreSSLCertificateErrors { get; set; }

        /// <summary>
        /// A method to call Livelink Rest API
        /// </summary>
        /// <param name="resource">url of the rest resource</param>
        /// <param name="verb">HTTP verb</param>
        /// <param name="parameters">parameters to send in GET/DELETE/POST</param>
        /// <returns>Rest Result</returns>
        RestResult Execute(string resource, HttpVerbs verb, RestParameters parameters);

        /// <summary>
        /// A method to call Livelink Rest API
        /// </summary>
        /// <param name="resource">url of the rest resource</param>
        /// <param name="verb">HTTP verb</param>
        /// <param name="parameters">parameters to send in GET/DELETE/POST</param>
        /// <param name="fileData">File data to send as Files parameter in POST calls</param>
        /// <param name="fileName">File name of file data to send in POST call</param>
        /// <returns>Rest Result</returns>
        RestResult Execute(string resource, HttpVerbs verb, RestParameters parameters, Stream fileData, string fileName);

        int GetRandomUnusedPort();
        /// <summary>
        /// Sets REST CLient Ticket to avoid login
        /// </summary>
        /// <param name="ticket">Login ticket</param>
        void SetOTCSTicket(string ticket);

        int ConnectionTimeout { get; set; }
    }
    
    /// <summary>
    /// Version of OTCS REST interface
    /// </summary>
    public enum RestVersion
    {
        /// <summary>
        /// Version 1 of OTCS REST interface
        /// </summary>
        V1,
        /// <summary>
        /// Version 2 of OTCS REST interface
        /// </summary>
        V2
    }

}
