using System;

using Nordaza.Scan.DocumentModel;
using Nordaza.Scan.ScanProcessing;
using System.Runtime.InteropServices;
using System.Collections.Generic;

namespace Nordaza.Scan.Extension.Livelink
{
    /// <summary>
    /// Encapsulate access to the LAPI.
    /// </summary>
    [Guid("D4112E74-F46F-4F93-AD17-D5556B0DB5D3")]
    [ComVisible(true)]
    public interface ILapiSession
    {
        #region Properties

        /// <summary>
        /// Returns the session name.
        /// </summary>
        string Username { get; }

        /// <summary>
        /// Kept as SecureString so the password is not held as a plain string.
        /// </summary>
        System.Security.SecureString Password { get; }

        /// <summary>
        /// Returns the session cookie.
        /// </summary>
        string Cookie { get; }

        /// <summary>
        /// Returns the TPT session cookie.
        /// </summary>
        string TPTCookie { get; }

        /// <summary>
        /// Returns the Livelink server used.
        /// </summary>
        string Server { get; }

        /// <summary>
        /// Returns the Livelink server port.
        /// </summary>
        int Port { get; }

        /// <summary>
        /// Returns the session URL.
        /// </summary>
        string Url { get; }

        /// <summary>
        /// Returns the session domain.
        /// </summary>
        string Domain { get; }

        /// <summary>
        /// Return the character encoding
        /// </summary>
        bool EncodingUTF8 { get; }

        /// <summary>
        /// Return the usage of https
        /// </summary>
        bool Https { get; }

        /// <summary>
        /// Should check if the session is valid. It should automatically
        /// initiate a reconnect if neccessary.
        /// </summary>
        void CheckConnection();

        /// <summary>
        /// Returns the ID of the objects inside the workflow attachment area.
        /// </summary>
        long workId { get; }

        /// <summary>
        /// Returns the ID of the objects inside the workflow attachment area.
        /// </summary>
        long attachmentFolder { get; }

        /// <summary>
        /// True when sign-on goes through DALMEMEX single sign-on.
        /// </summary>
        bool IsDalmemexSSOEnabled { get; }

        #endregion

        #region Methods

        /// <summary>
        /// Creates an object inside the archive.
        /// </summary>
        /// <param name="volumeId">the volume-ID of the folder</param>
        /// <param name="nodeId">the node-Id of the folder</param>
        /// <param name="type">the type of the created object (normally document)</param>
        /// <param name="name">the name of the object</param>
        /// <returns>object information of the created object</returns>
        ILapiObjectInfo CreateObject(long volumeId, long nodeId, EObjectType type, string name, out bool alreadyCreated);

        /// <summary>
        /// Creates an object in the archive using a filename.
        /// </summary>
        /// <param name="volumeId">the volume-ID of the folder</param>
        /// <param name="nodeId">the node-Id of the folder</param>
        /// <param name="type">the type of the created object (normally document)</param>
        /// <param name="name">the name of the object</param>
        /// <param name="filePath">the filename with the content for the new created object</param>
        /// <returns>object information of the created object</returns>
        ILapiObjectInfo CreateObject(long volumeId, long nodeId, EObjectType type, string name, bool isStrictMode, IIndexingValues indexingValues, out bool alreadyCreated, string filePath);


        /// <summary>
        /// Creates an object in the archive using a filename.
        /// </summary>
        /// <param name="volumeId">the volume-ID of the folder</param>
        /// <param name="nodeId">the node-Id of the folder</param>
        /// <param name="type">the type of the created object (normally document)</param>
        /// <param name="name">the name of the object</param>
        /// <param name="filePath">the filename with the content for the new created object</param>
        /// <returns>object information of the created object</returns>
        ILapiObjectInfo CreateObject(long volumeId, long nodeId, EObjectType type, string name, bool isStrictMode, IIndexingValues indexingValues, out bool alreadyCreated, string filePath, IDocument document);

        /// <summary>
        /// Removes a given Object.
        /// </summary>
        /// <param name="volumeId">the volume-ID of the folder</param>
        /// <param name="nodeId">the node-Id of the folder</param>
        void DeleteObject(long volumeId, long nodeId);

        /// <summary>
        /// Creates a new version of a given document.
        /// </summary>
        /// <param name="volumeId">the volume ID</param>
        /// <param name="nodeId">the node ID</param>
        /// <param name="filename">the file name</param>
        /// <param name="mime">the mime type</param>
        void CreateVersion(long volumeId, long nodeId, string filename, string mime);

        /// <summary>
        /// Start a workflow inside an attachment area.
        /// </summary>
        /// <param name="workflowName">the workflow name (sample ;/Workflow)</param>
        /// <param name="attachment">an array of node-IDs to attach the workflow</param>
        void StartWorkflow(string workflowName, long[] attachment, int draftprocessId);

        /// <summary>
        /// Overload that also passes indexing values and the document, for filling workflow
        /// attributes.
        /// </summary>
        void StartWorkflow(string workflowName, long[] attachment, long nodeId, IIndexingValues indexingValues, IDocument document);

        /// <summary>
        /// Returns an ID for the loaded map; FreeLoadedWorkFlowMap releases it.
        /// </summary>
        int LoadWorkFlowMap(long volumeId, long nodeId, int version, string workflowName, IIndexingValues indexingValues, IDocument document);
        
        void FreeLoadedWorkFlowMap();

        /// <summary>
        /// Stops a workflow. No entry in the trash-can/workflow status is created.
        /// </summary>
        /// <param name="workId">the work-ID of the</param>
        void StopWorkflow(long workId);

        /// <summary>
        /// Deletes a workflow. This removes all items and attachments.
        /// An entry in the trash-can/workflow status is created.
        /// </summary>
        /// <param name="workId">the work-ID of the</param>
        void DeleteWorkflow(long workId);


        /// <summary>
        /// Accesses the Workspaces assigned to the connected user.
        /// </summary>
        /// <param name="type">the type of the workspace</param>
        /// <returns>information about the personal workspace</returns>
        ILapiObjectInfo AccessWS(EWorkspaceType type);

        /// <summary>
        /// List all child objects.
        /// </summary>
        /// <param name="volumeId">the volume-ID of the folder</param>
        /// <param name="nodeId">the node-Id of the folder</param>
        /// <returns>array of child objects</returns>
        ILapiObjectInfo[] ListObjects(long volumeId, long nodeId);

        /// <summary>
        /// List all attributes inside the given category.
        /// </summary>
        /// <param name="categoryId">the category Id to use</param>
        /// <returns>attribute informatoin for the given category</returns>
        ILapiAttributeInfo[] ListCategory(long categoryId);

        /// <summary>
        /// List all attributes inside a nodes category.
        /// </summary>
        /// <param name="nodeId">the node id of the node</param>
        /// <param name="categoryId">the category Id to use</param>
        /// <returns>attribute informatoin for the given category</returns>
        ILapiAttributeInfo[] ListObjectCategory(long nodeId, long categoryId);

        /// <summary>
        /// List all attributes inside the given category.
        /// </summary>
        /// <param name="volumeId">the volume-ID of the folder</param>
        /// <param name="nodeId">the node-Id of the folder</param>
        /// <param name="version">the version of the workflow</param>
        /// <returns>array of attribute informations</returns>
        ILapiAttributeInfo[] ListWorkflowAttributes(long volumeId, long nodeId, int version);

        /// <summary>
        /// List all system attributes.
        /// </summary>
        /// <returns>array of attribute informations</returns>
        ILapiAttributeInfo[] ListSystemAttributes();
        
        /// <summary>
        /// Returns all system attributes with the current settings/value for this 
        /// given node.
        /// </summary>
        /// <param name="nodeId">the node id of the current node (document)</param>
        /// <returns>list attribute informations filled with node-values.
        /// </returns>
        ILapiAttributeInfo[] ListSystemAttributesWithDefaultValues( long nodeId );

        /// <summary>
        /// Returns all CategoryIDs for a Node
        /// </summary>
        long[] GetCategoryIds(long nodeId);
        
        /// <summary>
        /// Creates a reference as link to the given node/volume inside a given folder.
        /// </summary>
        /// <param name="volumeId">the source volume ID</param>
        /// <param name="nodeId">the source node ID</param>
        /// <param name="parenVolumeId">the parent volume ID (volume of the folder to place the reference into</param>
        /// <param name="parentNodeId">the parent node ID (of the folder to place the reference into)</param>
        /// <param name="name">the name of the link (reference) to be displayed</param>
        /// <param name="type">the type of the reference</param>
        /// <returns></returns>
        ILapiObjectInfo CreateReference(long volumeId, long nodeId, long parenVolumeId, long parentNodeId, string name, EReferenceType type);

        /// <summary>
        /// Updates the attributes of a given node.
        /// </summary>
        /// <param name="volumeId">the volume ID of the object to update</param>
        /// <param name="nodeId">the node ID of the object to update</param>
        /// <param name="indexingValues">the indexing values to use</param>
        /// <param name="document">the documnet to use</param>
        void UpdateObjectAttributes(long volumeId, long nodeId, IIndexingValues indexingValues, IDocument document);

        /// <summary>
        /// Create a new release for a given node.
        /// </summary>
        /// <param name="volumeId">the volume id of the node</param>
        /// <param name="nodeId">the node id of the node</param>
        /// <param name="name">The release name.</param>
        void CreateRelease(long volumeId, long nodeId, string name);

        /// <summary>
        /// Searches users on the given column for the pattern.
        /// </summary>
        ILapiUserInfo[] FindUsers(ESearchColumn column, string pattern);

        ILapiGroupInfo[] FindGroups(ESearchColumn column, string pattern);

        /// <summary>
        /// Gets the ID of the user identified by it's name.
        /// </summary>
        long GetUserIDByLoginName(string loginName);

        /// <summary>
        /// Deletes a version of an existing document.
        /// </summary>
        void DeleteVersion(long volumeId, long nodeId, int versionId);

        /// <summary>
        /// Lists children that match the query.
        /// </summary>
        ILapiObjectInfo[] ListObjectsWithQuery(long volumeId, long nodeId, string query);

        /// <summary>
        /// Returns node, volume, name and path linked to a barcode.
        /// </summary>
        void GetBarcodelinkedData(int _barcodevalue, out long _nodeid, out long _volid, out string _docname, out string _path);
        
        /// <summary>
        /// Allowed values for an attribute, given the values already entered.
        /// </summary>
        string[] AttrAllowableValues(long categoryID, string attrName, string[] attrExistingNames, string[] attrExistingValues, string[] attrKeySetNames, int index, string fieldName, string wfMapInfo);

        /// <summary>
        /// Field names used as keys by lookup attributes.
        /// </summary>
        string[] GetAttrExtKeyFields(long categoryID, string attrName, string attrSetName, string wfMapInfo);

        IList<RMAttributes> GetRMAttributes();
        IList<RMClassInfo> GetRMClassificationRootItems();
        IList<RMClassInfo> GetRMClassificationPickList(int type);
        IList<RMClassInfo> GetRMClassificationFavorites();
        /// <summary>
        /// Tells whether a container subtype is unsupported as an archive target.
        /// </summary>
        bool IsUnSupportedContainer(long _lSubtype);
        EObjectType GetArbitraryNodeType( long _nodeid);
        System.Collections.ArrayList GetRMClassifications(long id);


        #region User and node helpers

        /// <summary>
        /// Gets the name of the user
        /// </summary>
        string GetUserName(long nodeId);
        /// <summary>
        /// Authentication ticket of this session.
        /// </summary>
        string Ticket { get; }
        // Check if the target node with the same name and similar properties exists
        bool CheckNodeExists(long nodeId, string name, out ILapiObjectInfo objectInfo);

        #endregion
    



        #endregion

        /// <summary>
        /// Get the latest version number for a specified volumeId-nodeID
        /// </summary>
        /// <returns>The version number(int)</returns>
        int GetLatestVersion(long nodeId);

        /// <summary>
        /// Performs a search for a specified text and types due to values "format" and "format2" in the Id field of STypePairfor the category VSQuery
        /// </summary>
        /// <returns>Returns a Dictionary with nodeId as key and name as value</returns>
        Dictionary<long, string> SearchItem(long nodeId, string searchText, STypePair[] TypePairsForFolderBrowsing);

        /// <summary>
        /// Clears the cache allowable attribute values.
        /// </summary>
        void ClearAttrAllowableCache();
    }
}
