using System;
using System.Collections.Generic;
using System.Linq;

namespace Alravia.REST
{
    /// <summary>
    /// Implementation of <see cref="INodes"/> interface that provides access to the REST services
    /// to get node information.
    /// </summary>
    /// <remarks>
    /// Typical usage might look something like this:
    /// <code>
    /// var nodes = new Nodes(session);
    /// var nodeInfo = nodes.GetNodeInfo(2000);
    /// </code>
    /// </remarks>
    public class Nodes : RestSessionHolder, INodes
    {
        // Methods

        /// Node data type GUID
        public const int typeId_GUID = -95;
        /// Node data type Date
        public const int typeId_Date = -7;
        /// Node data type string
        public const int typeId_String = -1;
        /// Node type Folder
        public const int typeId_Folder = 0;
        /// Node type Shortcut
        public const int typeId_Shortcut = 1;
        /// Node data type Integer
        public const int typeId_Integer = 2;
        /// Node data type Boolean
        public const int typeId_Boolean = 5;
        /// Subtype Category
        public const int typeId_Category = 131;
        /// Subtype Category Folder
        public const int typeId_CategoryFolder = 132;
        /// Subtype Category Workspace
        public const int typeId_CategoryWorkspace = 133;
        /// Subtype Category Workspace range (Max)
        public const int typeId_CategoryWorkspaceMax = 31399;
        /// Subtype Category Workspace range (Min)
        public const int typeId_CategoryWorkspaceMin = 31350;
        /// Subtype CompoundDocument
        public const int typeId_CompoundDocument = 136;
        /// Subtype Url
        public const int typeId_URL = 140;
        /// Subtype EnterpriseWorkspace
        public const int typeId_EnterpriseWorkspace = 141;
        /// Subtype MyWorkspace
        public const int typeId_MyWorkspace = 142;
        /// Subtype Document
        public const int typeId_Document = 144;
        /// Subtype Project
        public const int typeId_Project = 202;
        /// Subtype TaskList
        public const int typeId_TaskList = 204;
        /// Subtype Channel
        public const int typeId_Channel = 207;
        /// Subtype Binder
        public const int typeId_Binder = 31066;
        /// Subtype Collection
        public const int typeId_Collection = 289;
        /// Subtype CompoundEmail
        public const int typeId_CompoundEmail = 557;
        /// Subtype Email
        public const int typeId_Email = 749;
        /// Subtype EmailFolder
        public const int typeId_EmailFolder = 751;
        /// Subtype ActiveView
        public const int typeId_ActiveView = 30309;
        /// Subtype WorkflowMap
        public const int typeId_WorkflowMap = 128;
        /// Subtype SAPBusinessWorkspace
        public const int typeId_SAPBusinessWorkspace = 848;
        /// SubType Workflow. Only node type "workflowdraft (-95)" is determined by subtype value. The other worklow subtypes - process, workunit, status - are determined by node type.
        public const int subTypeId_Workflow = 3; 

        /// <summary>
        /// Constructs a Nodes object that uses the specified <see cref="IRestSession"/> to perform operations.
        /// </summary>
        /// <param name="session"></param>
        public Nodes(IRestSession session)
            : base(session)
        {
        }

        #region INodes implementation
        /// <summary>
        /// Gets the API information of the given resource.
        /// </summary>
        /// <param name="resource2">Name of the resource.</param>
        /// <returns>The API information as a <see cref="JsonObject"/></returns>
        public JsonObject GetApiInfo(string resource2)
        {
            // The literal path "v1/apiinfo" goes straight to Execute without passing through
            // Resource.Generate.
            string resource = "v1/apiinfo";
            string uri = resource;
            RestParameters parameters = new RestParameters();
            // resource2 names the resource whose API information is requested and travels as the
            // "resource" parameter.
            parameters.Add("resource", resource2);

            RestResult result = Session.Execute(uri, HttpVerbs.GET, parameters);

            return result.Result;
        }

        /// <summary>
        /// Gets authentication information.
        /// </summary>
        /// <param name="resource2">Not used.</param>
        /// <returns>The authentication information as a <see cref="JsonObject"/></returns>
        public JsonObject GetAuthInfo(string resource2)
        {
            // This uses the same literal-path approach as GetApiInfo. resource2 is never read, so
            // any value, including null, gives the same request.
            string resource = "v1/auth";
            string uri = resource;

            RestResult result = Session.Execute(uri, HttpVerbs.GET, null);

            return result.Result;
        }

        /// <summary>
        /// Gets authentication information.
        /// </summary>
        /// <returns>The APIInformation as a <see cref="JsonObject"/></returns>
        public JsonObject GetAuthInfo()
        {
            const string resource = "auth";
            // The parameterless overload reaches the auth resource through Generate with V1.
            string uri = Resource.Generate(RestVersion.V1, resource);

            RestResult result = Session.Execute(uri, HttpVerbs.GET, null);

            return result.Result;
        }
        

        /// <summary>
        /// Creates a node under the specified parent using the specified name, type, description and fileData.
        /// New node can be a folder, category, document, or shortcut.  
        /// </summary>
        /// <param name="type">Type of node being created.</param>
        /// <param name="parentId">ID of parent location.</param> 
        /// <param name="name">Name of node.</param>
        /// <param name="description">Description of node.</param>
        /// <param name="fileData">File stream representing the document.</param>
        /// <param name="fileName">Name of the file.</param>
        /// <returns>Node information as a <see cref="JsonObject"/></returns>
        public JsonObject CreateNode(int type, long parentId, string name, string description, System.IO.Stream fileData, string fileName)
        {
            // This overload and the stream-less one below build identical parameters. Only this
            // one attaches fileData and fileName.
            const string resource = "nodes";
            string uri = Resource.Generate(RestVersion.V2, resource);

            RestParameters parameters = new RestParameters();

            // type is a numeric subtype such as typeId_Folder (0) or typeId_Document (144). It is
            // sent as its decimal string, for example "144".
            parameters.Add("type", type.ToString());
            parameters.Add("parent_id", parentId.ToString());
            parameters.Add("name", name);

            // Check if description has any text. If yes add to parameter.
            if (!string.IsNullOrEmpty(description))
            {
                // A null or empty description is left out entirely rather than sent as an empty
                // value.
                parameters.Add("description", description);
            }

            RestResult result = Session.Execute(uri, HttpVerbs.POST, parameters, fileData, fileName);

            return result.Result;
        }

        /// <summary>
        /// Creates a new document or folder using the specified form data.
        /// </summary>
        /// <param name="fileData">File stream representing the document.</param>
        /// <param name="fileName">Name of the file.</param>
        /// <param name="parameters">Form data that is encoded as part of HTTP POST or PUT request.
        /// It also contains the application key.</param>
        /// <returns>The nodeId Information as a <see cref="JsonObject"/></returns>
        public JsonObject CreateNode(System.IO.Stream fileData, string fileName, RestParameters parameters)
        {
            const string resource = "nodes";
            // This overload uses V1, while the typed CreateNode overloads use V2. The caller's
            // parameters must carry everything, including type, parent and name.
            string uri = Resource.Generate(RestVersion.V1, resource);
           
            RestResult result = Session.Execute(uri, HttpVerbs.POST, parameters, fileData, fileName);

            return result.Result;
        }

        /// <summary>
        /// Creates a copy of a node under the specified parent.
        /// Uses the form parameters of the nodes resource.
        /// </summary>
        /// <param name="parameters">Form data of the nodes resource.
        /// </param>        
        /// <param name="fileData">File stream representing the document.</param>
        /// <returns>The nodeId Information as a <see cref="JsonObject"/></returns>
        public JsonObject CopyNode( RestParameters parameters, System.IO.Stream fileData)
        {
            const string resource = "nodes";
            // Copying posts to the same V2 nodes collection as creation; only the caller's
            // parameters tell the two apart.
            string uri = Resource.Generate(RestVersion.V2, resource);

            // As elsewhere in this class, the stream goes out with an empty file name.
            RestResult result = Session.Execute(uri, HttpVerbs.POST, parameters, fileData, string.Empty);

            return result.Result;
        }

        /// <summary>
        /// Creates a node under the specified parent using the specified name, type and description.
        /// New node can be a folder, category, document, or shortcut.  
        /// </summary>
        /// <param name="type">Type of node being created.</param>
        /// <param name="parentId">ID of parent location.</param> 
        /// <param name="name">Name of node.</param>
        /// <param name="description">Description of node.</param>
        /// <returns>Node information as a <see cref="JsonObject"/></returns>
        public JsonObject CreateNode(int type, long parentId, string name, string description)
        {
            const string resource = "nodes";
            string uri = Resource.Generate(RestVersion.V2, resource);

            // Create parameters
            RestParameters parameters = new RestParameters();

            // Add required parameters
            parameters.Add("type", type.ToString());
            parameters.Add("parent_id", parentId.ToString());
            parameters.Add("name", name);

            // Check if description has any text. If yes add to parameter.
            if (!string.IsNullOrEmpty(description))
            {
                parameters.Add("description", description);
            }

            // Execute service to create the node
            RestResult result = Session.Execute(uri, HttpVerbs.POST, parameters);

            return result.Result;
        }

        /// <summary>
        /// Deletes a node or document from the volume specified in the current context
        /// </summary>
        /// <param name="nodeId">The node id.</param> 
        /// <returns>Request status, SUCCESS or FAILED as a <see cref="JsonObject"/></returns>
        public JsonObject DeleteNode(long nodeId)
        {
            // DeleteNode, GetNodeInfo and GetNodeFieldValue share the V2 nodes/{id} path; only the
            // verb and the parameters differ.
            string uri = Resource.Generate(RestVersion.V2, "nodes", "{0}");
            
            RestResult result = Session.Execute(string.Format(uri, nodeId), HttpVerbs.DELETE, null);

            return result.Result;
        }

        /// <summary>
        /// Gets the list of actions that can be performed on the node.
        /// </summary>
        /// <param name="nodeId">Id of the node.</param>
        /// <returns>The list of actions on the node as a <see cref="JsonObject"/></returns>
        public JsonObject GetNodeActions(long nodeId)
        {
            // Actions, addable node types, ancestors, columns and facets call the Generate
            // overload that takes no RestVersion, unlike most methods here.
            string uri = Resource.Generate("nodes", "{0}/actions");

            RestResult result = Session.Execute(string.Format(uri, nodeId), HttpVerbs.GET, null);

            return result.Result;
        }

        /// <summary>
        /// Gets the list of node types that are addable to the node.
        /// </summary>
        /// <param name="nodeId">Id of the node.</param>
        /// <returns>The list of node types that are addable to the node as a <see cref="JsonObject"/></returns>
        public JsonObject GetNodeAddableNodeTypes(long nodeId)
        {
            string uri = Resource.Generate("nodes", "{0}/AddableNodeTypes");

            RestResult result = Session.Execute(string.Format(uri, nodeId), HttpVerbs.GET, null);

            return result.Result;
        }
        
        /// <summary>
        /// Gets the list of ancestors for the specified node.
        /// </summary>
        /// <param name="nodeId">Id of the node.</param>
        /// <returns>The list of ancestors as a <see cref="JsonObject"/></returns>
        public JsonObject GetNodeAncestors(long nodeId)
        {
            string uri = Resource.Generate("nodes", "{0}/ancestors");

            RestResult result = Session.Execute(string.Format(uri, nodeId), HttpVerbs.GET, null);

            return result.Result;
        }

        /// <summary>
        /// Gets the list of columns that are available in the node.
        /// </summary>
        /// <param name="nodeId">Id of the node.</param>
        /// <returns>The list of columns as a <see cref="JsonObject"/></returns>
        public JsonObject GetNodeColumns(long nodeId)
        {
            string uri = Resource.Generate("nodes", "{0}/columns");

            RestResult result = Session.Execute(string.Format(uri, nodeId), HttpVerbs.GET, null);

            return result.Result;
        }

        /// <summary>
        /// Gets the list of facets that are available in the node.
        /// </summary>
        /// <param name="nodeId">Id of the node.</param>
        /// <returns>The list of facets as a <see cref="JsonObject"/></returns>
        public JsonObject GetNodeFacets(long nodeId)
        {
            string uri = Resource.Generate("nodes", "{0}/facets");

            RestResult result = Session.Execute(string.Format(uri, nodeId), HttpVerbs.GET, null);

            return result.Result;
        }

        /// <summary>
        /// Gets the node information.
        /// </summary>
        /// <param name="nodeId">Id of the node.</param>
        /// <returns>The node information as a <see cref="JsonObject"/></returns>
        public JsonObject GetNodeInfo(long nodeId)
        {
            string uri = Resource.Generate(RestVersion.V2, "nodes", "{0}");

            RestResult result = Session.Execute(string.Format(uri, nodeId), HttpVerbs.GET, null);

            return result.Result;
        }

        /// <summary>
        /// Gets the node properties.
        /// </summary>
        /// <param name="nodeId">Id of the node.</param>
        /// <returns>The node properties as a <see cref="JsonObject"/></returns>
        public JsonObject GetNodeProperties(long nodeId)
        {
            string uri = Resource.Generate(RestVersion.V2, "nodes", "{0}/properties");

            RestResult result = Session.Execute(string.Format(uri, nodeId), HttpVerbs.GET, null);

            return result.Result;
        }

        /// <summary>
        /// Gets the node starter metadata details.
        /// </summary>
        /// <param name="nodeID">Id of the node</param>
        /// <returns>The node metadata information as a <see cref="JsonObject"/></returns>
        public JsonObject GetNodeMetadata(long nodeID)
        {
            // The "?metadata" flag is part of the path template, so it reaches the server inside
            // the URI rather than through RestParameters.
            string uri = Resource.Generate(RestVersion.V2, "nodes", "{0}?metadata");

            RestResult result = Session.Execute(string.Format(uri, nodeID), HttpVerbs.GET, null);

            return result.Result;
        }

        /// <summary>
        /// Gets the first 100 subnodes in a page of response from a given node that is of type folder, workspace or container
        /// </summary>
        /// <param name="nodeId">the nodeId for which we want to view subnodes.</param>
        /// <returns>The list of subodes given nodeId</returns>
        public JsonObject GetNodeSubnodes(long nodeId)
        {
            // show_hidden=true is fixed in the path, so hidden subnodes are listed too. The paged
            // overloads below do not add it.
            string uri = Resource.Generate(RestVersion.V2, "nodes", "{0}/nodes?show_hidden=true");

            RestResult result = Session.Execute(string.Format(uri, nodeId), HttpVerbs.GET, null);

            return result.Result;
        }

        /// <summary>
        /// Gets the first 100 subnodes in a page of response from a given node that is of type folder, workspace or container
        /// </summary>
        /// <param name="nodeId">the nodeId for which we want to view subnodes.</param>
        /// <param name="pageNumber">Page number of search result to return. Possible values have to be a number earger than "1".</param>
        /// <returns>The list of subodes given nodeId and requested page</returns>
        public JsonObject GetNodeSubnodesByPage(long nodeId, int pageNumber)
        {
            string uri = Resource.Generate(RestVersion.V2, "nodes", "{0}/nodes");
            RestParameters parameters = new RestParameters();

            // Add Parameters to List
            parameters.Add("page", pageNumber.ToString());

            RestResult result = Session.Execute(string.Format(uri, nodeId), HttpVerbs.GET, parameters);

            return result.Result;
        }

        /// <summary>
        /// Gets the node subnodes for the given specified name
        /// </summary>
        /// <param name="nodeId">node Id</param>
        /// <param name="where_name">name for the node</param>
        /// <returns>The list of subodes given nodeId</returns>
        public JsonObject GetNodeSubnodes(long nodeId, string where_name)
        {
            const string resource = "validation/nodes";
            string uri = Resource.Generate(RestVersion.V1, resource);

            RestParameters parameters = new RestParameters();
            // The JSON body is sent as a single "body" parameter on a POST to V1 validation/nodes,
            // and it names one child under the parent. For example, nodeId 2000 and where_name
            // "Reports" give {"parent_id":2000,"names":["Reports"]}.
            parameters.Add("body", "{\"parent_id\":" + nodeId + ",\"names\":[\"" + where_name + "\"]}");

            RestResult result = Session.Execute(uri, HttpVerbs.POST, parameters);

            return result.Result;
        }

        /// <summary>
        /// Gets the node subnodes for the given specified name and requested page
        /// </summary>
        /// <param name="nodeId">node Id</param>
        /// <param name="pageNumber">Page number of search result to return. Possible values have to be a number earger than "1".</param>
        /// <param name="where_name">name for the node</param>
        /// <returns>The list of subodes given nodeId and the requested page</returns>
        public JsonObject GetNodeSubnodesByPage(long nodeId, int pageNumber, string where_name)
        {
            string uri = Resource.Generate(RestVersion.V2, "nodes", "{0}/nodes");
            
            RestParameters parameters = new RestParameters();

            // Add Parameters to List
            parameters.Add("page", pageNumber.ToString());
            // Unlike the two-argument GetNodeSubnodes overload, this uses the V2 listing with
            // where_name as a query parameter instead of the V1 validation POST.
            parameters.Add("where_name", where_name);

            RestResult result = Session.Execute(string.Format(uri, nodeId), HttpVerbs.GET, parameters);

            return result.Result;
        }

        /// <summary>
        /// Updates node(name and description etc).
        /// </summary>
        /// <param name="id">The node id.</param>
        /// <param name="name">Name for node, required if being changed.</param>
        /// <param name="description">New description for node.</param>
        /// <returns>The nodeId Information as a <see cref="JsonObject"/></returns>
        public JsonObject UpdateNode(long id, string name, string description)
        {
            const string resource = "nodes";
            // The PUT targets the nodes collection, and the node id travels in the parameters, not
            // in the path.
            string uri = Resource.Generate(RestVersion.V2, resource);

            // Create parameters
            RestParameters parameters = new RestParameters();

            // Add required parameters
            parameters.Add("id", id.ToString());
            // name is always sent, even when null or unchanged.
            parameters.Add("name", name);

            // Check if description has any text. If yes add to parameter.
            if (!string.IsNullOrEmpty(description))
            {
                parameters.Add("description", description);
            }

            // Execute service to get the nodeId
            RestResult result = Session.Execute(uri, HttpVerbs.PUT, parameters);

            return result.Result;
        }

        /// <summary>
        /// Creates a new version of a document.
        /// </summary>
        /// <param name="nodeId">The node id.</param>
        /// <param name="fileData">File data associated with the version, required.</param>
        /// <param name="fileName">Name of the file.</param>        
        /// <param name="description">A description of the document version, optional.</param>      
        /// <returns>The updated node with version Information as a <see cref="JsonObject"/></returns>
        public JsonObject AddVersion(long nodeId, System.IO.Stream fileData, string fileName, string description)
        {
            string uri = Resource.Generate(RestVersion.V1, "nodes", "{0}/versions");

            RestResult result;
            RestParameters parameters = new RestParameters();

            // Unlike CreateNode, description is always added here, even when it is null or empty.
            parameters.Add("description", description);

            // The version is posted with the caller's file name, not with an empty one as in the
            // category and copy calls.
            result = Session.Execute(string.Format(uri, nodeId), HttpVerbs.POST, parameters, fileData, fileName);

            return result.Result;
        }

        /// <summary>
        /// Deletes a version of a document.
        /// </summary>
        /// <param name="nodeId">The node id.</param>
        /// <param name="version_number">The number of the version to delete.</param> 
        /// <param name="parameters">Request parameters.</param>
        /// <returns>Request status, SUCCESS or FAILED as a <see cref="JsonObject"/></returns>
        public JsonObject DeleteVersion(long nodeId, long version_number, RestParameters parameters)
        {
            string uri = Resource.Generate(RestVersion.V1, "nodes", "{0}/versions/{1}");
                       
            // version_number fills {1}, and the caller's parameters go along with the DELETE.
            RestResult result = Session.Execute(string.Format(uri, nodeId, version_number), HttpVerbs.DELETE, parameters);

            return result.Result;
        }

        /// <summary>
        /// Lists the version of a document.
        /// </summary>
        /// <param name="nodeId">The node id.</param>
        /// <returns>The list of versions as a <see cref="JsonObject"/></returns>
        public JsonObject ListVersions(long nodeId)
        {
            // Listing versions uses V2, while adding, deleting and reading the latest version use
            // V1.
            string uri = Resource.Generate(RestVersion.V2, "nodes", "{0}/versions");
            
            RestResult result = Session.Execute(string.Format(uri, nodeId), HttpVerbs.GET, null);

            return result.Result;
        }

        /// <summary>
        /// Gets the latest version of a document.
        /// </summary>
        /// <param name="nodeId">The node id.</param>
        /// <param name="parameters">Fields to return with the latest version of the document.</param>
        /// <returns>The latest version as a <see cref="JsonObject"/></returns>
        public JsonObject GetLatestVersion(long nodeId, RestParameters parameters)
        {
            string uri = Resource.Generate(RestVersion.V1, "nodes", "{0}/versions/latest");
                       
            // The caller's parameters choose which fields come back with the latest version.
            RestResult result = Session.Execute(string.Format(uri, nodeId), HttpVerbs.GET, parameters);

            return result.Result;
        }

        /// <summary>
        /// Gets the releases of a virtual folder .
        /// </summary>
        /// <param name="nodeId">The node id.</param>
        /// <returns>Request status, SUCCESS or FAILED as a <see cref="JsonObject"/></returns>
        public JsonObject GetReleases(long nodeId)
        {
            string uri = Resource.Generate(RestVersion.V2, "nodes", "{0}/releases");

            RestResult result = Session.Execute(string.Format(uri, nodeId), HttpVerbs.GET, null);

            return result.Result;
        }

        /// <summary>
        /// Gets the revisions of a virtual folder.
        /// </summary>
        /// <param name="nodeId">The node id.</param>
        /// <returns>Request status, SUCCESS or FAILED as a <see cref="JsonObject"/></returns>
        public JsonObject GetReleaseRevisions(long nodeId)
        {
            // This is the same V2 nodes/{id}/nodes listing as GetNodeSubnodesByPage, but sent
            // without page or show_hidden.
            string uri = Resource.Generate(RestVersion.V2, "nodes", "{0}/nodes");

            RestResult result = Session.Execute(string.Format(uri, nodeId), HttpVerbs.GET, null);

            return result.Result;
        }

        /// <summary>
        /// Creates a release for a virtual folder.
        /// </summary>
        /// <param name="nodeId">The node id.</param>
        /// <param name="name">Name of the release.</param>
        /// <returns>Request status, SUCCESS or FAILED as a <see cref="JsonObject"/></returns>
        public JsonObject CreateRelease(long nodeId, string name)
        {
            string uri = Resource.Generate(RestVersion.V2, "nodes", "{0}/releases");
            
            RestParameters parameters = new RestParameters();

            // Only the release name is sent; the node id is in the path.
            parameters.Add("name", name);

            RestResult result = Session.Execute(string.Format(uri, nodeId), HttpVerbs.POST, parameters);

            return result.Result;
        }
        /// <summary>
        /// Gets the list of volumes.
        /// </summary>
        /// <returns>The volumes as a <see cref="JsonObject"/></returns>
        public JsonObject GetVolumes()
        {
            const string resource = "volumes";
            string uri = Resource.Generate(RestVersion.V1, resource);


            RestResult result = Session.Execute(uri,HttpVerbs.GET,null);

            return result.Result;
        }

        /// <summary>
        /// Gets the volume of the given type.
        /// </summary>
        /// <param name="type">The volume type.</param>
        /// <returns>The volume information as a <see cref="JsonObject"/></returns>
        public JsonObject GetVolumes_Type(long type)
        {
            // The object[] overload of Generate gets no RestVersion. GetVolumeInfo and
            // GetVolumeSubNodes build the same segments with V1.
            string uri = Resource.Generate(new object[] { "volumes", "{0}" });

            RestResult result = Session.Execute(string.Format(uri, type), HttpVerbs.GET, null);

            return result.Result;
        }

        /// <summary>
        /// Gets the subnodes of the volume of the given type.
        /// </summary>
        /// <param name="type">The volume type.</param>
        /// <returns>The volume subnodes as a <see cref="JsonObject"/></returns>
        public JsonObject GetVolumesNodes_Type(long type)
        {
            // These segments match GetVolumeSubNodes, which passes V1 explicitly.
            string uri = Resource.Generate(new object[] { "volumes", "{0}/nodes" });

            RestResult result = Session.Execute(string.Format(uri, type), HttpVerbs.GET, null);

            return result.Result;
        }

        /// <summary>
        /// Gets the volume subnodes.
        /// </summary>
        /// <param name="type">The volume type.</param>
        /// <returns>Request status, SUCCESS or FAILED as a <see cref="JsonObject"/></returns>
        public JsonObject GetVolumeSubNodes(long type)
        {
            string uri = Resource.Generate(RestVersion.V1, "volumes", "{0}/nodes");

            RestResult result = Session.Execute(string.Format(uri, type), HttpVerbs.GET, null);

            return result.Result;
        }

        /// <summary>
        /// Gets the volume information.
        /// </summary>
        /// <param name="type">The volume type.</param>
        /// <returns>Request status, SUCCESS or FAILED as a <see cref="JsonObject"/></returns>
        public JsonObject GetVolumeInfo(long type)
        {
            string uri = Resource.Generate(RestVersion.V1, "volumes", "{0}");
           
            RestResult result = Session.Execute(string.Format(uri, type), HttpVerbs.GET, null);

            return result.Result;
        }

        /// <summary>
        /// Gets the RM Classifications.
        /// </summary>
        /// <param name="id">Node Id</param>
        /// <returns>Request status, SUCCESS or FAILED as a <see cref="JsonObject"/></returns>
        public JsonObject GetRMClassifications(long id)
        {
            string uri = Resource.Generate(RestVersion.V1, "nodes", "{0}/rmclassifications");
            
            RestResult result = Session.Execute(string.Format(uri,id), HttpVerbs.GET, null);

            return result.Result;
        }

        /// <summary>
        /// Gets Users in Pick List
        /// </summary>
        /// <param name="id">node Id </param>
        /// <returns>Request status, SUCCESS or FAILED as a <see cref="JsonObject"/></returns>
        public JsonObject GetUserPickList(long id)
        {
            // Both pick lists are read under members/{id}, although id is documented as a node id.
            string uri = Resource.Generate(RestVersion.V1, "members", "{0}/userpicklist");

            RestResult result = Session.Execute(string.Format(uri, id), HttpVerbs.GET, null);

            return result.Result;
        }

        /// <summary>
        /// Gets Groups in Pick List
        /// </summary>
        /// <param name="id">node Id</param>
        /// <returns>Request status, SUCCESS or FAILED as a <see cref="JsonObject"/></returns>
        public JsonObject GetGroupPickList(long id)
        {
            string uri = Resource.Generate(RestVersion.V1, "members", "{0}/grouppicklist");

            RestResult result = Session.Execute(string.Format(uri, id), HttpVerbs.GET, null);

            return result.Result;
        }

        /// <summary>
        /// Apply RM Classification
        /// </summary>
        /// <param name="id">Node Id</param>
        /// <param name="parameters">Request Parameters</param>
        /// <returns>Request status, SUCCESS or FAILED as a <see cref="JsonObject"/></returns>
        public JsonObject ApplyRMClassifications(long id, RestParameters parameters)
        {
            // GET and POST share nodes/{id}/rmclassifications. This POST sends the classification
            // carried in the caller's parameters.
            string uri = Resource.Generate(RestVersion.V1, "nodes", "{0}/rmclassifications");
            
            RestResult result = Session.Execute(string.Format(uri, id), HttpVerbs.POST, parameters);

            return result.Result;
        }

        /// <summary>
        /// Gets list of assigned categories to get the TKL data.
        /// </summary>
        /// <param name="parameters">For return TKL values 3 inputs required as of now.</param>
        /// <returns>The list of assigned categories as a <see cref="JsonObject"/></returns>
        public JsonObject GetTKLValues(RestParameters parameters)
        {
            // The valid values are fetched with POST to tklattribute/validvalues, and every input
            // travels in the caller's parameters.
            string uri = Resource.Generate(RestVersion.V1, "tklattribute", "validvalues");

            RestResult result = Session.Execute(uri, HttpVerbs.POST, parameters);

            return result.Result;
        }

        /// <summary>
        /// Gets list of Attribute Information.
        /// </summary>
        /// <param name="parameters">For return TKL values 3 inputs required as of now.</param>
        /// <returns>The list of assigned categories as a <see cref="JsonObject"/></returns>
        public JsonObject GetAttributeInfo(RestParameters parameters)
        {
            // This is the same form resource as Categories.CreateCategory, passed here as one
            // resource string.
            const string resource = "forms/nodes/categories/create";
            string uri = Resource.Generate(RestVersion.V1, resource);
            // The id parameter is always 2000, whatever the caller intends. It is added to the
            // caller's own collection, so that object still holds this entry after the call.
            parameters.Add("id", "2000");
            RestResult result = Session.Execute(uri, HttpVerbs.GET, parameters);

            return result.Result;
        }

        /// <summary>
        /// Gets the node field value from the REST server
        /// </summary>
        /// <param name="nodeID">The node id whose field value has to be retrieved</param>
        /// <param name="fieldName">Field Value to be retrieved.</param>
        /// <returns>The Field Value as <see cref="JsonObject"/></returns>
        public JsonObject GetNodeFieldValue(long nodeID, string fieldName)
        {
            // The collection initializer calls Add once, so fieldName travels as the "fields"
            // parameter on the same V2 nodes/{id} path as GetNodeInfo.
            RestParameters parameters = new RestParameters() { { "fields", fieldName } };
            string uri = Resource.Generate(RestVersion.V2, "nodes", "{0}");

            RestResult result = Session.Execute(string.Format(uri, nodeID), HttpVerbs.GET, parameters);

            return result.Result;
        }

        /// <summary>
        /// Updates system attributes.
        /// </summary>
        /// <param name="nodeID">Node Id</param>
        /// <param name="parameters">The system attribute values.</param>
        /// <returns>The JsonObject Object</returns>
        public JsonObject UpdateSystemAttributes(long nodeID, RestParameters parameters)
        {
            // Four segments are passed, and the {0} in the third is filled with nodeID only after
            // Generate returns.
            string uri = Resource.Generate(RestVersion.V2, "nodes", "{0}", "systemattributes");
            
            RestResult result = Session.Execute(string.Format(uri, nodeID), HttpVerbs.PUT, parameters);

            return result.Result;
        }

        /// <summary>
        /// Searches IText Items.
        /// </summary>
        /// <param name="nodeId">Node Id</param>
        /// <param name="searchText">Search Text</param>
        /// <returns>The JsonObject Object</returns>
        public JsonObject SearchItem(long nodeId, string searchText)
        {
            // Both placeholders sit in the resource string and are filled after Generate, {0} with
            // the location id and {1} with the where text. The limit of 20 results is fixed. For
            // example, nodeId 2000 and searchText "invoice" give
            // location_id1=2000&where=invoice&limit=20.
            const string resource = "search?actions=browse&location_id1={0}&where={1}&limit=20";
            string uri = Resource.Generate(RestVersion.V2, resource);

            RestResult result = Session.Execute(string.Format(uri, nodeId, Uri.EscapeDataString(searchText ?? string.Empty)), HttpVerbs.GET, null);

            return result.Result;
        }


        #endregion INodes implementation
    }
}
