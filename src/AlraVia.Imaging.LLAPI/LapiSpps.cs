using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;

using AlraVia.Imaging.LLAPI.Base;

namespace AlraVia.Imaging.LLAPI
{
    /// <summary>
    /// Wrappers to access Livelink API functions of SPPS server API
    /// </summary>
    public class LapiSpps : LLSessionHolder
    {

        public LapiSpps(LLSession session) : base(session)
        {
        }

        #region Legacy methods

        /// <summary>
        /// Name of the SPS function that returns the server information.
        /// </summary>
        public const string SPSGetServerInfoFunctionName = "SPSGetServerInfo";


        ///<summary>
        ///Reserves cache ID for an object and returns it
        ///</summary>
        [Obsolete("Data ID types have been retyped - use ReserveAttrCacheObjectLong instead.")]
        public int ReserveAttrCacheObject(int parentId)
        {
            return (int)ReserveAttrCacheObjectLong(parentId);
        }

        ///<summary>
        ///Reserves cache ID for an object and returns it
        ///</summary>
        public long ReserveAttrCacheObjectLong(long parentId)
        {
            // The server returns the reserved ID under CACHEID. SafeLongValue gives it as a long.
            var result = Session.Execute("ReserveAttrCacheObject", LLDictionaryBase.CreateKeyValuePair("NodeID", new LLInteger(parentId)));
            var cacheid = (LLInteger)result["CACHEID"];
            return cacheid.SafeLongValue;
        }

        /// <summary>
        /// Create  new object in Livelink using the Virtual Server
        /// 
        /// SPSCreateObjectEx(1)
        /// This SPS function extends the SPSCreateObject function with an extra argument that allows additional information to be specified when the object is created.
        /// </summary>
        /// <param name="parentVolumeId">**Required** Livelink Volume ID of the parent object</param>
        /// <param name="parentId">**Required** ID of the parent object</param>
        /// <param name="objectType">**Required** Livelink object type of the Livelink object to be created</param>
        /// <param name="name">**Required** The name of the new Livelink object</param>
        /// <param name="createInfo">***Additional information needed by certain data types for creating a new object</param>
        /// <returns>Returns object info of newly created object. The missing sections of object info will be filled using the information obtained from the original GetSPSObjectInfo function.</returns>
        [Obsolete("Data ID types have been retyped - use the long ID based overload instead.")]
        public LLAssoc SPSCreateObjectEx(
            int parentVolumeId,
            int parentId,
            int objectType,
            int objectSubType,
            string name,
            LLAssoc createInfo)
        {
            return SPSCreateObjectEx((long)parentVolumeId, (long)parentId, objectType, objectSubType, name, createInfo);
        }

        /// <summary>
        /// Create  new object in Livelink using the Virtual Server
        /// </summary>
        public LLAssoc SPSCreateObjectEx(long parentVolumeId, long parentId, int objectType, int objectSubType, string name, LLAssoc createInfo)
        {
            // A null createInfo is replaced with an empty assoc, so the key is always sent.
            if (createInfo == null) createInfo = new LLAssoc();

            var result =
                Session.Execute("SPSCreateObjectEx",
                    LLDictionaryBase.CreateKeyValuePair("ParentVolumeID", new LLInteger(parentVolumeId)),
                    LLDictionaryBase.CreateKeyValuePair("ParentID", new LLInteger(parentId)),
                    LLDictionaryBase.CreateKeyValuePair("ObjType", objectType),
                    LLDictionaryBase.CreateKeyValuePair("ObjSubType", objectSubType),
                    LLDictionaryBase.CreateKeyValuePair("Name", name),
                    LLDictionaryBase.CreateKeyValuePair("createInfo", createInfo)
                );

            var objInfo = (LLAssoc)result["OBJINFO"];
            return objInfo;
        }

        ///<summary>
        ///SPSSetObjectRight is an SPS function that can be used to set the Enterprise Rights an SPS user or group has with respect to a particular Livelink object.
        ///<para></para>
        ///<para>In LL 9.2 and 9.5 permissions for enterprise rights are stored as a 32-bit integer. </para>
        ///<para>Nominally, the bottom 7 bits of the integer are set from the 7 basic enterprise rights.   In LL9.7 we added four more bits,</para>
        ///<para>viewing for version (DOWNLOADVERSION)</para>
        ///<para>reserve for version (RESERVEVERSION)</para>
        ///<para>security clearance (SECURITYCLEARANCE) </para>
        ///<para>edit security for version (EDITVERSIONPERMS).   </para>
        ///</summary>
        [Obsolete("Data ID types have been retyped - use the long ID based overload instead.")]
        public void SPSSetObjectRight(
            int volumeId,
            int nodeId,
            int memberId,
            int permissions,
            bool subNodes)
        {
            SPSSetObjectRight((long)volumeId, (long)nodeId, (long)memberId, permissions, subNodes);
        }

        /// <summary>
        /// SPSSetObjectRight is an SPS function that can be used to set the Enterprise Rights an SPS user or group has with respect to a particular Livelink object.
        ///<para/>
        ///In LL 9.2 and 9.5 permissions for enterprise rights are stored as a 32-bit integer. 
        ///<para/>
        ///Nominally, the bottom 7 bits of the integer are set from the 7 basic enterprise rights.   In LL9.7 we added four more bits,
        ///<para/>
        ///viewing for version (DOWNLOADVERSION)
        ///<para/>
        ///reserve for version (RESERVEVERSION)
        ///<para/>
        ///security clearance (SECURITYCLEARANCE) 
        ///<para/>
        ///edit security for version (EDITVERSIONPERMS).   
        /// </summary>
        public void SPSSetObjectRight(long volumeId, long nodeId, long memberId, int permissions, bool subNodes)
        {
            Session.Execute(
                "SPSSetObjectRight",
                LLDictionaryBase.CreateKeyValuePair("VolumeID", new LLInteger(volumeId)),
                LLDictionaryBase.CreateKeyValuePair("NodeID", new LLInteger(nodeId)),
                LLDictionaryBase.CreateKeyValuePair("MemberID", new LLInteger(memberId)),
                LLDictionaryBase.CreateKeyValuePair("Permissions", permissions),
                LLDictionaryBase.CreateKeyValuePair("SubNodes", subNodes)
                );
        }

        /// <summary>
        /// SPSGetCookieInfo is an SPS function that parses multiple cookies that are stored in an environment variable.
        /// </summary>
        /// <param name="inputArgs">Arguments list. If null, defaults will be used. Possible list items: COOKIENAME( string, defaults to LAPILOGIN), ENVVAR(string, default is "HTTP_COOKIE")</param>
        /// <returns>Mapping of cookie names to cookies</returns>
        public LLList SPSGetCookieInfo(LLAssoc inputArgs)
        {
            var result = Session.Execute("SPSGetCookieInfo",
                LLDictionaryBase.CreateKeyValuePair("InputArgs", inputArgs));
            var cookieInfo = (LLList)result["COOKIEINFO"];
            return cookieInfo;
        }
        /// <summary>
        /// SPSGetNotifications is an SPS function that can be used to check for any changes to specified Livelink objects
        /// </summary>
        /// <param name="nodeIds">Livelink Node IDs</param>
        /// <param name="interests">Notification Server interest set used to compute labels</param>
        /// <param name="labels">Notification labels</param>
        public void SPSGetNotifications(LLList nodeIds, out LLAssoc interests, out LLAssoc labels)
        {
            var result = Session.Execute("SPSGetNotifications",
                LLDictionaryBase.CreateKeyValuePair("NodeIDs", nodeIds));
            // Both out values are plain casts. If the server omits a key, the value is null rather
            // than an error.
            interests = (LLAssoc)result["INTERESTS"];
            labels = (LLAssoc)result["LABELS"];
        }

        /// <summary>
        /// Registers interest in changes to certain objects, labels or notification types.
        /// </summary>
        /// <param name="interests">Notification interest</param>
        public void SPSSetNotifications(LLAssoc interests)
        {
            Session.Execute("SPSSetNotifications",
                LLDictionaryBase.CreateKeyValuePair("Interests", interests));
        }

        /// <summary>
        /// Returns the IDs of all objects for which interests have been registered
        /// with the Notification Server.
        /// </summary>
        /// <returns>Object IDs</returns>
        public LLList SPSGetNotificationInterests()
        {
            var result = Session.Execute("SPSGetNotificationInterests");
            return (LLList)result["NODEIDS"];
        }

        /// <summary>
        /// Creates activity log entries in Enterprise Server Activity Log.
        /// SPSAddAuditEvents is an SPS function that adds a specified Livelink Activity Log event. If successful, this function returns a 0, otherwise it returns an error.
        /// </summary>
        /// <param name="events">*Required* LLList of AuditEventInfo (Assoc)s</param>
        public void SPSAddAuditEvents(LLList events)
        {
            Session.Execute("SPSAddAuditEvents",
                LLDictionaryBase.CreateKeyValuePair("InputParams", events));
        }

        /// <summary>
        /// SPSMoveObject is an SPS function that can be used to move an object from one location in a Livelink volume to another. If the volume is not the Livelink Vitality volume and if the application that has registered itself as the server for a specified volume has implemented the MIDLMethodSPSMoveObject method, SPSMoveObject calls this function and returns. This makes it possible for a Livelink server like Livelink Archive to optimize the move. However, if that server does not implement MIDLMethodSPSMoveObject, moving the node is up to SPSMoveObject.
        /// </summary>
        [Obsolete("Data ID types have been retyped - use the long ID based overload instead.")]
        public void SPSMoveObject(int volumeId, int nodeId, int dstVolumeId, int dstNodeId, string newName)
        {
            SPSMoveObject((long)volumeId, (long)nodeId, (long)dstVolumeId, (long)dstNodeId, newName);
        }

        /// <summary>
        /// SPSMoveObject is an SPS function that can be used to move an object from one location in a Livelink volume to another. If the volume is not the Livelink Vitality volume and if the application that has registered itself as the server for a specified volume has implemented the MIDLMethodSPSMoveObject method, SPSMoveObject calls this function and returns. This makes it possible for a Livelink server like Livelink Archive to optimize the move. However, if that server does not implement MIDLMethodSPSMoveObject, moving the node is up to SPSMoveObject.
        /// </summary>
        public void SPSMoveObject(long volumeId, long nodeId, long dstVolumeId, long dstNodeId, string newName)
        {

            Session.Execute("SPSMoveObject",
                LLDictionaryBase.CreateKeyValuePair("VolumeID", new LLInteger(volumeId)),
                LLDictionaryBase.CreateKeyValuePair("NodeID", new LLInteger(nodeId)),
                LLDictionaryBase.CreateKeyValuePair("DstVolumeID", new LLInteger(dstVolumeId)),
                LLDictionaryBase.CreateKeyValuePair("DstNodeID", new LLInteger(dstNodeId)),
                LLDictionaryBase.CreateKeyValuePair("NewName", newName)
                );

        }

        /// <summary>
        /// SetSPSExtendedData is an SPS function that can be used to set Extended data for a node ID (with category data as per AddCategory).
        /// </summary>
        [Obsolete("Data ID types have been retyped - use the long ID based overload instead.")]
        public void SetSPSExtendedData(int nodeId, LLAssoc extendedDataValue)
        {
            SetSPSExtendedData((long)nodeId, extendedDataValue);
        }

        /// <summary>
        /// SetSPSExtendedData is an SPS function that can be used to set Extended data for a node ID (with category data as per AddCategory).
        /// </summary>
        public void SetSPSExtendedData(long nodeId, LLAssoc extendedDataValue)
        {
            Session.Execute(
                "SetSPSExtendedData",
                LLDictionaryBase.CreateKeyValuePair("NodeID", new LLInteger(nodeId)),
                LLDictionaryBase.CreateKeyValuePair("Data", extendedDataValue)
                );
        }
        /// <summary>
        /// SPSUpdateProperties is an SPS function that handles updating properties in an object.
        /// 
        /// Inputs:
        /// objID A valid objID that specifies the Livelink object whose properties are to be updated.
        /// categories A list of category information for categories to update. The current version of this list can be obtained easily using a call to GetCategoryVersions which returns values in exactly the format expected by this function.
        /// info (NEW! 2005-12-13) For general object updates, such as renaming, modifying custom attributes, etc. These would include fields like AssetName, ObjName, Dept, etc.
        ///
        /// Notes:
        /// The SPSUpdateProperties function is called whenever an object's properties page is processed. It should handle
        /// updates. When a system has no change permissions, this function is not executed. We have not been dealing with
        /// this case very much because we don't want to give users read-only access to our servers. It is also not
        /// guaranteed for future versions that this API will be called in this case.
        /// </summary>
        public void SPSUpdateProperties(LLAssoc objId, LLList catVersions, LLAssoc info)
        {
            Session.Execute("SPSUpdateProperties",
                LLDictionaryBase.CreateKeyValuePair("objID", objId),
                LLDictionaryBase.CreateKeyValuePair("categories", catVersions),
                LLDictionaryBase.CreateKeyValuePair("info", info)
                );
        }

        /// <summary>
        /// The SPSGetModuleInfo is obsolete and has been replaced with SPSGetInstalledModules
        /// </summary>
        [Obsolete("Use SPSGetInstalledModules instead.")]
        public LLAssoc SPSGetModuleInfo()
        {
            var result = Session.Execute("SPSGetModuleInfo");
            var installedModules = result.GetValue<LLAssoc>("INSTALLEDMODULES");
            return installedModules;
        }

        /// <summary>
        /// SPSGetInstalledModules is an SPS function that returns information about the installed LAPI Server Modules.  Information about which modules are loaded is retrieved.
        /// </summary>
        /// <returns>Array of module records(name,desc)</returns>
        public LLRecArray SPSGetInstalledModules()
        {
            // This calls the same server function as the obsolete method, but reads MODULES
            // instead of INSTALLEDMODULES.
            var result = Session.Execute("SPSGetModuleInfo");
            LLRecArray installedModules = result.GetValue<LLRecArray>("MODULES");
            return installedModules;
        }

        /// <summary>
        /// SPSGetConfiguredCaseTypes is an SPS function that returns information about which case types that are exposed
        /// </summary>
        /// <returns>Case types (SubtypeID(int), Name(string), Desc(string))</returns>
        public LLRecArray SPSGetConfiguredCaseTypes()
        {
            var response = Session.Execute("SPSGetConfiguredCaseTypes");
            return (LLRecArray)response["CASETYPES"];
        }

        /// <summary>
        /// SPSGetMemberInfo is an SPS function that returns the Livelink Member Information for the specified user or group.  The 'Name' field is returned in unicode format.
        /// </summary>
        /// <param name="name">The name of the user or group.</param>
        /// <returns>ATTRIBUTES (Assoc): Member information for the user or group.</returns>
        public LLRecord SPSGetMemberInfo(string name)
        {
            var response = Session.Execute("SPSGetMemberInfo",
                LLDictionaryBase.CreateKeyValuePair("Name", name)
                );
            return (LLRecord)response["ATTRIBUTES"];
        }

        /// <summary>
        /// SPSXfmlExport is an SPS function that provides an export of Enterprise Connect web scripts. Web scripts are
        /// specified by their names and optional arguments.
        /// </summary>
        /// <param name="urlQuery">The URI query to execute. Needs to be in the same format as the URI query component used for calling EC Web Scripts (i.e. http://host/livelink/livelink?func=xmlexport.xml&vol=123&nodeid=456). The path part (/livelink/livelink?) is optional and not evaluated.</param>
        /// <returns>Stream with XFML-encoded data</returns>
        public Stream SPSXfmlExport(string urlQuery)
        {
            Stream stream;
            var response = Session.Execute("SPSXfmlExport", out stream,
                LLDictionaryBase.CreateKeyValuePair("UrlQuery", urlQuery)
                );
            // From here on, the stream must be closed on any failure. On success, the wrapper
            // returned by CreateReadContentStream carries it to the caller.
            try
            {
                return LapiDocuments.CreateReadContentStream(response, stream);
            }
            catch
            {
                // Errors from Close are swallowed, so that the exception rethrown below is the
                // original one.
                try
                {
                    stream.Close();
                }
                catch // Intentional
                {
                }
                throw;
            }
        }

        #endregion

        #region New Wrappers

        #region SPSBrowseFolder (SPSBrowseFolder, SPSBrowseFolderEx)

        /// <summary>
        /// Handling SPS SPSBrowseFolder Input Parameters
        /// </summary>
        public class SPSPropertyInput
        {
            /// <summary>
            /// Indicates whether normalized version of object properties should be included in the result.
            /// This applies to properties such as volume ID, create date, modify date and other strings or dates that occur within aggregated property structures.
            /// </summary>
            public bool NormalizeProperties;
        }

        /// <summary>
        /// Handling SPS SPSGetObjectInfos Input Parameters
        /// </summary>
        public class SPSObjectPropertyInput : SPSPropertyInput
        {
            /// <summary>
            /// Indicates whether all available properties should be returned.
            /// </summary>
            public bool FullInformation;

            /// <summary>
            /// Optionally specifies strings to be added to the session cookie.
            /// 
            /// If this element is not present, the cookie is returned unchanged.
            /// 
            /// The given assoc shall map object property names or the values DISPLAYURL and DOWNLOADURL to a list
            /// of strings. The module shall return an opaque Base64-encoded form of the session cookie
            /// in the SPSGetObjectInfo response in a new root element of type CHARPTR and with the name SESSIONCOOKIE.
            /// </summary>
            public LLAssoc SessionCookieOptions;
        }

        /// <summary>
        /// Handling SPS SPSGetObjectInfos Return Values
        /// </summary>
        public class SPSObjectPropertyOutput
        {
            /// <summary>
            /// The current user's Livelink user ID
            /// </summary>
            public long CurrentUserId;

            /// <summary>
            /// Returned if requested by the input.
            /// </summary>
            public Cookie SessionCookie;
        }

        /// <summary>
        /// Handling SPS SPSBrowseFolder Input Parameters
        /// </summary>
        public class SPSBrowseFolderInput : SPSObjectPropertyInput
        {
            /// <summary>
            /// Zero-based index of the page to return when applying automatic pagination (optional).
            /// </summary>
            public int PageIndex;

            /// <summary>
            /// Maximum number of nodes to return for a single page when applying automatic pagination (optional, 0 means all items.)
            /// </summary>
            public int PageSize;

            /// <summary>
            ///  Node name filter (optional).
            /// </summary>
            public string NameFilter;

            /// <summary>
            /// Show only subtypes from the provided list.  (optional)
            /// </summary>
            public LLList SubTypeFilter;

            /// <summary>
            /// Restrict listing to a single subtype if restricted to contains only
            /// </summary>
            public int RestrictToSubType = -1;

            /// <summary>
            /// Restrict listing to containers only (optional)
            /// </summary>
	        public bool ContainersOnly;

            /// <summary>
            /// Node right permission filter. Show only nodes with any of the given permissions.(optional)
            /// </summary>
            public int PermissionMask;

            /// <summary>
            /// Name of property to use for sorting the result (optional).
            /// SPS can sort by any column, value combination that is described in the object’s Column Descriptor set and also by any key in the object’s property group structure.
            /// When using a string as part of a column,value combination, the value should be separated from the column ID by a single dot.
            /// Valid examples for SortBy are ProcessStatusPSF.Status (to sort tasks by status in Process Server Foundations app) or P1073741825.NAME (to sort by name).
            /// To reverse the sort order, precede the sort string with a minus sign (e.g. -DateTime).
            /// 
            /// To sort by a column value (like after having explicitly requested a column as described in 7.5) 
            /// specify the column name as a string followed by a dot, followed by the ID of the value to sort by.
            /// As an example, an object could have a column ID P123 with a single value R456 . You can then specify a sorting
            /// key P123.R456 to sort the entire listing by the values of R456.
            /// </summary>
            public string SortBy;

            /// <summary>
            /// Set this to 1 to also show hidden objects. (optional)
            /// </summary>
            public bool ShowHidden;

            /// <summary>
            /// Set this to 1 to return the folder properties in the top-level PARENT array. (optional)
            /// </summary>
            public bool ReturnParent;

            /// <summary>
            /// Set this to 1 to return the parent path. (optional)
            /// </summary>
            public bool ReturnParentPath;

            /// <summary>
            /// Optional list of node IDs. A path to the parent will only returned when the requested node is a child of one of these
            /// ancestor nodes.
            /// </summary>
            public LLList ParentPathRootNodeIds;

            /// <summary>
            ///  Set this to 1 to return the types of children of the requested containers in the CHILDRENTYPES array. (optional)
            /// </summary>
            public bool ReturnChildrenTypes;

            /// <summary>
            /// Set this to 1 to return the object creation options in the top-level CREATABLEOBJECTS recarray. (optional)
            /// </summary>
            public bool ReturnCreatableObjects;

            /// <summary>
            /// Set this to 1 to return available facets in the top-level AVAILABLEFACETS recarray. (optional)
            /// </summary>
            public bool ReturnFacets;

            /// <summary>
            /// Set this to 1 to return full information about available and applied facets in the top-level AVAILABLEFACETS and APPLIEDFACETS recarrays, determined by the SelectedFacets input.
            /// </summary>
            public bool ReturnFacetInfos;

            /// <summary>
            /// Set this to 1 to return the list of objects (for all volumes) that are related to the nodes in the root listing and to result items, and information about these associations.
            /// Optional, default value is 0.
            /// </summary>
            public bool ReturnRelatedNodeInformation;

            /// <summary>
            /// If true, the response will list the most recent results from an incoming federated node instead of the actual folder contents whenever it encounters a staging folder (define as
            /// containers that have no suitable children to display, but have saved results that are usable instead.) The overview information for such staging folders will indicate that this has happened.
            /// </summary>
            public bool CheckStagingFolder;

            /// <summary>
            /// By default, containers that were originally part of an incoming node but are not accessible by the current user will make their parent container show up as a staging folder.  
            /// Setting ReturnOriginalFolder to true will make UnifiedBrowse show the saved listing instead.  The default is false.
            /// None of this affects the use of the regular SPSBrowseFolder command, it is up to UnifiedBrowse to specify this option or not.
            /// </summary>
            public bool ReturnOriginalFolderPathForStagingFolders;

            /// <summary>
            /// Modifies the contents that are returned when encountering an associated volume, and determines what kind of objects should be returned.
            /// The options are:
            /// 
            /// 0 - List Default Contents: The default. If the object is a container that is associated to a volume, its listing is
            /// relayed to that volume for retrieval. Listing a “mega-volume” thus involves a virtually endless, potentially 
            /// recursive cascade until all underlying physical volumes have been queried.Note that containers whose own objects
            /// have restricted permissions for the current user, for example a volume that is configured to be always empty, shows
            /// up as a staging folder that returns alternate results.
            /// 
            /// 1 - List Container Own Contents: Lists the parent container’s own contents even if a volume is
            ///  associated with it.
            /// 
            /// 2 - List Associated Volume Contents: Lists the associated volume’s volume root object’s contents. Useful for volume
            ///  switching and the ConfigurableFolders service. Also useful for listing incoming nodes.
            ///  
            /// Optional, default is 0.
            /// </summary>
	        public SPSAssociatedVolumeListing AssociatedVolumeListing;

            /// <summary>
            /// When applying pagination and using a StringQuery filter, this will cause the module to continue subsequent requests to the
            /// underlying volume until either the desired number of results has been read or all results of the underlying volume have been iterated over.
            /// The response will always contain the requested number of items unless the total available volume of items is smaller.
            /// </summary>
            public bool EnsureRequestedPageSize;

            /// <summary>
            /// Set this to 1 to include subobjects for containers that cannot have any children. (optional)
            /// </summary>
            public bool XmlExportUnbrowsableContainers;

            /// <summary>
            /// Set this to 1 to export parent attribut-(e)s to xml (works only if ReturnParent is set to 1). (optional)
            /// </summary>
            public bool ExportParent;

            /// <summary>
            /// Optional. Enterprise Connect xml export query formatted as HTTP URI query component (i.e. func=xmlexport.xml&vol=123&nodeid=456).In this case the function result will
            /// include the result from ECWebScripts .
            /// </summary>
            public string XfmlUrlQuery;

            /// <summary>
            /// Based on xmlExportOptions if "returnNodes" is== true.(optional): defines which columns and categories the execution result should contain.
            /// </summary>
            public LLAssoc XmlExportOptions;

            /// <summary>
            /// Specifies selected facets identified by their IDs, values, and related information when browsing views of facets (optional, faceted browsing only).
            /// 
            /// The input assoc maps the facet ID to an inner assoc. 
            ///  The inner assoc can specify either a LABEL element, or a MIN and a MAX element. UnifiedBrowse will
            ///  send a LABEL if facet ID was originally reported as a LIST facet, or if MINVALUE and MAXVALUE in the initial AVAILABLEFACETS were strings.
            ///  It will send MIN and MAX elements when the facet ID was reported as RANGE originally and MINVALUE and MAXVALUE were both numbers.
            /// </summary>
            public LLAssoc SelectedFacets;

            /// <summary>
            /// If VirtualFolderListing is active, this setting determines whether the parent of the current folder is considered the virtual folder's parent, or the physical folder's parent.
            /// 
            /// Optional, default is false.
            /// </summary>
            public bool ReturnVirtualFolderAsParent;

            /// <summary>
            /// If set to true, a new argument named VIRTUALFOLDERINFO is added in the function result, which contains detailed information about the virtual folders in this
            /// browse request result. This option only affects browse requests that were activated as a virtual folder.
            /// 
            /// Optional, default is false.
            /// </summary>
	        public bool ReturnVirtualFolderInfo;

            /// <summary>
            /// Selects columns to return in the response’s COLUMNS result. The list of available options is also reported by SPSGetServerInfo.
            /// The actual result also includes the virtual folder columns, which is one or more named TABLES per output row.
            /// 
            /// Optional, default is none.
            /// </summary>
            public SPSColumnType ReturnColumns;

            /// <summary>
            /// Controls whether and in which way to render categories that the current user has access to.
            /// Optional, default is determined by server settings.
            /// </summary>
	        public SPSDataTypeRendering DataTypesRendering;

            /// <summary>
            /// Select one or more of a list of categories to return.
            /// Use SPSGetServerInfo to query for available column groups.These appear in the result as the KEYLIST element.
            /// Selected categories will always be returned, making a list of columns that are already selected by this list inactive.
            /// </summary>
            public IEnumerable<string> RenderColumns;

            /// <summary>
            /// List of data type IDs. If specified, SPSBrowseFolder will only return data for categories of these types.
            /// If both RenderColumns and RenderDataTypes are present, RenderDataTypes will be ignored.
            /// Use SPSGetServerInfo to query for available data types.
            /// </summary>
            public IEnumerable<int> RenderDataTypes;

            /// <summary>
            /// List of one or more data type IDs. By default, SPSBrowseFolder will render categories
            /// </summary>
            public IEnumerable<int> KnownDataTypes;

            /// <summary>
            /// Controls whether the module should return properties that are associated to children objects, such as:
            /// - The most recent file attribute or the download URL for a document object
            /// - Version information for the most recent and specific versions of a document object
            /// Optional, default is 0.
            /// </summary>
            public bool ReturnChildExtendedData;

            /// <summary>
            /// Controls whether the module should return path information for the child objects.
            /// Optional, default is 0.
            /// </summary>
            public bool ReturnChildPaths;
        }

        /// <summary>
        /// second result of SPSBrowseFolder
        /// Handling SPS SPSBrowseFolder Output Parameters
        /// </summary>
        public class SPSBrowseFolderOutput : SPSObjectPropertyOutput
        {
            /// <summary>
            /// The total number of page for the browsed objects.
            /// Will remain at -1 if response did not include the PAGES element
            /// which defaults to -1 for
            /// * Unfiltered news nodes
            /// * Queries against mega volumes which unexpectedly exceed the page limit.
            /// </summary>
            public int PageCount = -1;

            /// <summary>
            /// The total number of objects for the browsed objects.
            /// Will remain at -1 if response did not include TOTALCOUNT.
            /// </summary>
            public int TotalItemCount = -1;

            /// <summary>
            /// Described the object listed.Containers such as folders and volumes are represented fully with all likely values such as name, owner and category data.
            /// This is the object being read when ReturnParent is set on input.
            /// </summary>
            public LLAssoc Parent;

            /// <summary>
            /// Returned when USERID is requested in ServerInfo. The archive owner of the current user as string.
            /// </summary>
            public LLAssoc ParentCounterpart;

            /// <summary>
            /// Returned RecArray of the content of the browsed object
            /// </summary>
            public LLRecArray Children;

            /// <summary>
            /// Returned list of parent path as on input value ReturnParentPath.
            /// </summary>
            public LLList ParentPath;

            /// <summary>
            /// Types of child objects for given container requested. (optional)
            /// </summary>
            public LLList ChildrenTypes;

            /// <summary>
            /// If true, the returned result node represents a container that can have children; sometimes the result will represent any object if no children are displayed.
            /// Determines whether the node can be browsed, i.e. should be displayed as a container.
            /// Optional, defaults to false if not returned.
            /// </summary>
            public bool IsParentPageable;

            /// <summary>
            /// If facet arguments were applied to the request, one or more APPLIEDFACET entries are returned here. If ReturnFacetInfos is true, the contents of the APPLIEDFACET columns are much more detailed.
            /// </summary>
            public LLRecArray AppliedFacets;

            /// <summary>
            /// If ReturnFacets was set to true, this column is added after EXPANDSTATUS to show available facets (which in turn have at least one value to choose from). Use SelectedFacets in a subsequent request to apply them.
            /// 
            /// If LAPIDataTypes is activated, this column is local to volumes and does not confer facet information on associated volumes or their children.If ReturnFacetInfos is true, the contents of the AVAILABLEFACETS column are much more detailed. An avid user of ReturnFacetInfos may receive Timeout errors from SPSBrowseFolder.
            /// </summary>
            public LLRecArray AvailableFacets;

            /// <summary>
            /// The total number of facets that will be considered when SelectedFacets is specified. This setting is also used to limit the number of items returned from content facets specified by GetFacetContents.
            /// </summary>
            public int SelectedFacetsLimit;

            /// <summary>
            /// If ReturnFacetInfos is true, an array of available facet information (identical to the contents of the AVAILABLEFACETS column in SPSBrowseFolderEx) is returned.
            /// </summary>
            [Obsolete("Use VirtualFolderSettings")]
            public LLAssoc SavedFacets;
            
            /// <summary>
            /// If ReturnFacetInfos is true, an array of available facet information for the matching virtual folder dataset is returned.
            /// </summary>
            public LLAssoc VirtualFolderSettings;
            
            /// <summary>
            /// Virtual folder location information. This information is never returned in SPSBrowseFolderEx.
            /// </summary>
            public LLAssoc VirtualFolder;
            
            /// <summary>
            /// If ReturnVirtualFolderInfo is true, additional information is returned for virtual folder requests.
            /// </summary>
	        public LLAssoc VirtualFolderLocation;

            /// <summary>
            /// Columns that were additionally requested using only names from ServerInfo such as NODESUBTYPE or EVENTINTERESTS, plus virtual folder columns. This argument is also returned if no column argument was passed on input. The precise format, naturally, depends on the results associated with the requested columns.
            /// </summary>
            public LLRecArray Columns;

            /// <summary>
            /// If CheckStagingFolder is set to true, the incoming realevent information related to the parent object is returned in
            /// this element as a LiveReportData AssocData element.
            /// </summary>
            public LLAssoc StagingFolder;

            /// <summary>
            /// List of recarrays that contain object information about creatable objects in the current browse folder.
            /// For each creatable type, there will be one row record created in the response array, containing the columns OBJTYPEVALUE and OBJTYPENAME.
            /// The object creation data must then be further retrieved from the output and passed to the object creation operation as described at SPSCreateObject.
            /// </summary>
            public LLRecArray CreatableObjects;
        }

        /// <summary>
        /// Handling SPS SPSBrowseFolder Input Parameters
        /// Indicator which listing should be created on an associated Volume.
        /// </summary>
        public enum SPSAssociatedVolumeListing
        {
            /// <summary>
            /// ListDefaultContents: The default. If the object is a container that is associated to a volume, its listing is relayed to that volume for retrieval. Listing a “mega-volume” thus involves a virtually endless, potentially recursive cascade until all underlying physical volumes have been queried. Note that containers whose own objects have restricted permissions for the current user, for example a volume that is configured to be always empty, shows up as a staging folder that returns alternate results.
            /// </summary>
            ListDefaultContents = 0,

            /// <summary>
            /// ListContainerOwnContents: Lists the parent container’s own contents even if a volume is associated with it.
            /// </summary>
            ListContainerOwnContents = 1,

            /// <summary>
            /// ListAssociatedVolumeContents: Lists the associated volume’s volume root object’s contents. Useful for volume switching and the ConfigurableFolders service. Also useful for listing incoming nodes.
            /// </summary>
            ListAssociatedVolumeContents = 2,
        }

        /// <summary>
        /// Handling SPS SPSBrowseFolder Input Parameters for fancy column returns.
        /// 
        /// You can mix different option segments using a binary or operator. Combinations yield union of requested options.
        /// </summary>
        [Flags]
        public enum SPSColumnType
        {
            /// <summary>
            /// No column: Only the properties that are displayed by default will appear in the response. No subsequent columns are returned.
            /// </summary>
	        None = 0,

            /// <summary>
            /// By requesting a specific column chosen from a list provided by ServerInfo, you can retrieve essentially all system properties available except for the ones that are shown always. Selected columns will always come after anything that appears by default.
            /// </summary>
            System = 1,

            /// <summary>
            /// The server will check all known data types for the objects and if custom data is available for the current user, the usual SPSBrowseFolder output will contain another ListSet wrapped within a TABLE element, named using the category’s input name. The ListSet will include the object’s generic info.
            /// </summary>
            Custom = 2,
        }

        /// <summary>
        /// Handling SPS SPSGetServerInfo Input Parameters for custom data of the folder browse request
        /// </summary>
        [Flags]
        public enum SPSDataTypeRendering
        {
            /// <summary>
            /// Completely suppressed rendering of custom attributes.
            /// </summary>
            None = 0,

            /// <summary>
            /// Custom DATA is added to the output; values that were requested through enumeration columns were not made available to the module because its includes server schema would not provide the user with the respecrive information.
            /// When requesting category data, specify RenderColumns as an array of category names, or call with ColumnSets set to any value, otherwise you’ll see only generic object properties.
            /// </summary>
            Unknown = 1,

            /// <summary>
            /// This option is experimental, and will usually degrade performance, since the module must perform a lookup for the respective volume ID that would be needed for exposing that data correctly.
            /// </summary>
            Known = 2
        }

        /// <summary>
        /// Handling SPS SPSXmlExportList Input Parameters
        /// </summary>
        public class SPSXmlExportListInput : SPSPropertyInput
        {
            /// <summary>
            /// Based on xmlExportOptions if "returnNodes" is== true.(optional): defines which columns and categories the execution result should contain.
            /// </summary>
            public LLAssoc XmlExportOptions;
            /// <summary>
            /// If set to true, the node data will be returned in the result. (optional)
            /// </summary>
            public bool ReturnNodes;
        }

        /// <summary>
        /// Handling SPS SPSXmlExportList Output Parameters
        /// </summary>
        public class SPSXmlExportListOutput
        {
            /// <summary>
            /// Requested nodes information
            /// </summary>
            public LLRecArray Nodes;
        }

        /// <summary>
        /// Handling SPS SPSXmlExportChildren Input Parameters
        /// </summary>
        public class SPSXmlExportChildrenInput : SPSXmlExportListInput
        {
            /// <summary>
            /// ID of the parent object that contains these children. (optional)
            /// </summary>
            public long ParentId;

            /// <summary>
            /// Optional. Dynamic node type of the parent container object. Only object types that implement a dynamic node type are supported.
            /// The dynamic node type registration must include a mapping of the DynamicNodeType to a static ObjType and SubType value.
            /// Any given input values for ObjType and SubType will then be ignored in favor of the Dynamic Node Type ID.
            /// </summary>
            public string SymbolicParentNodeName;

            /// <summary>
            /// Set this to 1 to include parent object in execution result. (optional)
            /// </summary>
            public bool ReturnParent;

            /// <summary>
            /// Set this to 1 to export parent attribut-(e)s to xml (works only if returnVNode is set to 1). (optional)
            /// </summary>
            public bool ExportParent;
        }

        /// <summary>
        /// Handling SPS SPSXmlExportChildren Output Parameters
        /// </summary>
        public class SPSXmlExportChildrenOutput : SPSXmlExportListOutput
        {
            /// <summary>
            /// The current user's Livelink user ID
            /// </summary>
            public long CurrentUserId;
            /// <summary>
            /// Described the object listed.
            /// </summary>
            public LLAssoc Parent;
        }
        /// <summary>
        /// Handling SPS SPSGetObjectInfos Input Parameters
        /// </summary>
        public class SPSGetObjectInfosInput : SPSObjectPropertyInput
        {
            /// <summary>
            /// If set, this skips nodes for which retrieval fails, i.e. due to permissions. 
            /// The node ID (and any additional error information, when applicable) will be listed in a NodeIDError structure.
            /// </summary>
            public bool SkipFailingNodes;
        }

        /// <summary>
        /// Handling SPS SPSGetObjectInfos Result Parameters
        /// </summary>
        public class SPSGetObjectInfosOutput : SPSObjectPropertyOutput
        {
            /// <summary>
            /// The list of returned node information as ObjectInfo assocs.
            /// </summary>
            public LLList Nodes;

            /// <summary>
            /// If the SkipFailingNodes is true this list contains a list with the description of the failed node.
            /// </summary>
            public LLList Errors;
        }

        /// <summary>
        /// Handling SPS SPSCreateFolderEx Input Parameters
        /// </summary>
        public class SPSCreateFolderExInput
        {
            /// <summary>
            /// SQL column name of the parent object. Required or when ParentSymbolicName is set.
            /// </summary>
            /// <remarks>
            /// Changed to long in LL10.4
            /// </remarks>
            public long ParentVolumeId;

            /// <summary>
            /// Required or when ParentSymbolicName is set.
            /// </summary>
            /// <remarks>
            /// Changed to long in LL10.4
            /// </remarks>
            public long ParentNodeId;

            /// <summary>
            /// Required or when ParentVolumeId and ParentNodeId are set.
            /// </summary>
            public string ParentSymbolicName;

            /// <summary>
            /// Livelink object type of the Livelink object to be created. Required.
            /// </summary>
            public int ObjectType;

            /// <summary>
            /// Further specification of object type (optional).
            /// </summary>
            public int SubType;

            /// <summary>
            /// The name of the new Livelink object. Required.
            /// </summary>
            public string Name;

            /// <summary>
            /// Whether the new node shall inherit the parent node’s owner.
            /// </summary>
            public bool InheritOwner;

            /// <summary>
            /// Creation information needed by certain object types when creating a new child object.
            /// </summary>
            public LLAssoc CreationInfo;
        }

        /// <summary>
        /// Handling SPS SPSCreateFolderEx Return Values
        /// </summary>
        public class SPSCreateFolderExOutput
        {
            /// <summary>
            /// A recarray with one record per object that was created. 
            /// </summary>
            public LLRecArray PathInfos;

            /// <summary>
            /// An LLList of node IDs of the new objects in proper order.
            /// </summary>
            public LLList CreatedObjects;
        }

        /// <summary>
        /// Handling SPSGetFacetContents Input Parameters
        /// </summary>
        public class SPSGetFacetContentsInput
        {
            /// <summary>
            /// ID of the facet whose contents to retrieve.
            /// </summary>
            public long FacetId;

            /// <summary>
            /// The same facet identifiers that also appear as TABLE keys in GetBrowseFolder Results, which do not directly map to data column IDs.
            /// </summary>
            public LLAssoc SelectedFacets;

            /// <summary>
            /// Restricts the facet contents to containing this substring.
            /// </summary>
            public string ContentsFilter;

            /// <summary>
            /// Requests additional information about the facet as specified by FacetID when including label and value information about the facet contents.
            /// </summary>
            public bool ReturnFacetInfo;

            /// <summary>
            /// Show only subtypes from the provided list.  (optional)
            /// </summary>
            public LLList SubTypeFilter;

            /// <summary>
            /// Specifies how many items should be returned. Values are used up to the SelectedFacetsLimit returned by SPSBrowseFolderEx.
            /// The value –1, which is also internally used when this argument is absent, enables the maximum number of 
            /// item return according to the SelectedFacetsLimit.
            /// </summary>
            public int MaxReturnedItems = -1;
        }

        /// <summary>
        /// Handling SPSGetFacetContents Return Values
        /// </summary>
        public class SPSGetFacetContentsOutput
        {
            /// <summary>
            /// RecArray of facet contents.
            /// </summary>
            public LLRecArray FacetContents;

            /// <summary>
            /// Assoc with facet information.
            /// </summary>
            public LLAssoc FacetInfo;
        }

        /// <summary>
        /// Invokes the SPS BrowseFolderEx service call and returns information about browsed folder.
        /// The actual responses differ slightly depending on the application’s object implementation.
        /// </summary>
        /// <param name="volumeId">SQL column name of the search volume.</param>
        /// <param name="nodeId">ID of the search node. This node will appear as the parent, unless ReturnParent is suppressed and an external dynamic node type is specified.</param>
        /// <param name="input">Object containing all optional settings</param>
        /// <param name="output">SPS BrowseFolder Results</param>
        /// <returns>Requested contents of browse folder</returns>
        [Obsolete("Data ID types have been retyped - use the long ID based overload instead.")]
        public Stream SPSBrowseFolder(
            int volumeId,
            int nodeId,
            SPSBrowseFolderInput input,
            out SPSBrowseFolderOutput output)
        {
            return SPSBrowseFolder((long)volumeId, (long)nodeId, input, out output);
        }

        /// <summary>
        /// Invokes the SPS BrowseFolderEx service call and returns information about browsed folder.
        /// The actual responses differ slightly depending on the application’s object implementation.
        /// </summary>
        /// <param name="volumeId">SQL column name of the search volume.</param>
        /// <param name="nodeId">ID of the search node. This node will appear as the parent, unless ReturnParent is suppressed and an external dynamic node type is specified.</param>
        /// <param name="input">Object containing all optional settings</param>
        /// <param name="output">SPS BrowseFolder Results</param>
        /// <returns>Requested contents of browse folder</returns>
        /// <remarks>
        /// Changed to long in LLAPI 10.4
        /// </remarks>
        public Stream SPSBrowseFolder(long volumeId, long nodeId, SPSBrowseFolderInput input, out SPSBrowseFolderOutput output)
        {
            // Input is required, because every flag is read from it. The node is located by volume
            // and node ID.
            if (input == null) throw new ArgumentNullException("input");
            var parameters = new List<KeyValuePair<LLValue, LLValue>>
            {
                LLDictionaryBase.CreateKeyValuePair("VolumeID", new LLInteger(volumeId)),
                LLDictionaryBase.CreateKeyValuePair("NodeID", new LLInteger(nodeId))
            };

            return DoSPSBrowseFolder(parameters, input, out output);
        }

        /// <summary>
        /// Invokes the SPS BrowseFolderEx service call and returns information about browsed folder.
        /// The actual responses differ slightly depending on the application’s object implementation.
        /// </summary>
        /// <param name="symbolicNodeName">A registered dynamic node type.</param>
        /// <param name="input">Object containing all optional settings</param>
        /// <param name="output">SPS BrowseFolder Results</param>
        /// <returns>Requested contents of browse folder</returns>
        public Stream SPSBrowseFolder(string symbolicNodeName, SPSBrowseFolderInput input, out SPSBrowseFolderOutput output)
        {
            // This overload locates the node by DynamicNodeType instead of by IDs.
            if (symbolicNodeName == null) throw new ArgumentNullException("symbolicNodeName");
            if (input == null) throw new ArgumentNullException("input");
            var parameters = new List<KeyValuePair<LLValue, LLValue>>
            {
                LLDictionaryBase.CreateKeyValuePair("DynamicNodeType", symbolicNodeName)
            };

            return DoSPSBrowseFolder(parameters, input, out output);
        }

        /// <summary>
        /// Shared by the ID-based and the symbolic-name overloads, which seed the list with the
        /// node-locating keys. This method appends the options to that list, so it must be a list
        /// the caller no longer needs.
        /// </summary>
        private Stream DoSPSBrowseFolder(IList<KeyValuePair<LLValue, LLValue>> parameters, SPSBrowseFolderInput input, out SPSBrowseFolderOutput output)
        {

            #region Add optional flags
            // Zero values are left out so that the server's own defaults apply. PageSize 0 means
            // all items, and index 0 is the first page.
            if (input.PageIndex != 0) parameters.Add(LLDictionaryBase.CreateKeyValuePair("PageIndex", input.PageIndex));
            if (input.PageSize != 0) parameters.Add(LLDictionaryBase.CreateKeyValuePair("PageSize", input.PageSize));
            if (!string.IsNullOrEmpty(input.NameFilter)) parameters.Add(LLDictionaryBase.CreateKeyValuePair("NameFilter", input.NameFilter));

            if (input.SubTypeFilter != null && input.SubTypeFilter.Count > 0) parameters.Add(LLDictionaryBase.CreateKeyValuePair("SubTypeFilter", input.SubTypeFilter));
            // RestrictToSubType defaults to -1 in the input class, so only a subtype of zero or
            // more is sent. Setting it to 0 does send a restriction.
            if (input.RestrictToSubType >= 0) parameters.Add(LLDictionaryBase.CreateKeyValuePair("RestrictToSubType", input.RestrictToSubType));

            // Boolean flags are always sent, including false. A false here overrides whatever
            // default the server would use.
            parameters.Add(LLDictionaryBase.CreateKeyValuePair("ContainersOnly", input.ContainersOnly));

            if (input.PermissionMask != 0) parameters.Add(LLDictionaryBase.CreateKeyValuePair("PermissionMask", input.PermissionMask));

            if (!string.IsNullOrEmpty(input.SortBy)) parameters.Add(LLDictionaryBase.CreateKeyValuePair("SortBy", input.SortBy));

            parameters.Add(LLDictionaryBase.CreateKeyValuePair("ShowHidden", input.ShowHidden));
            parameters.Add(LLDictionaryBase.CreateKeyValuePair("FullInformation", input.FullInformation));
            parameters.Add(LLDictionaryBase.CreateKeyValuePair("NormalizeProperties", input.NormalizeProperties));

            parameters.Add(LLDictionaryBase.CreateKeyValuePair("ReturnParent", input.ReturnParent));
            parameters.Add(LLDictionaryBase.CreateKeyValuePair("ReturnParentPath", input.ReturnParentPath));
            // An empty list is still sent. Only null leaves the key out.
            if (input.ParentPathRootNodeIds != null) parameters.Add(LLDictionaryBase.CreateKeyValuePair("ParentPathRootNodeIDs", input.ParentPathRootNodeIds));
            parameters.Add(LLDictionaryBase.CreateKeyValuePair("ReturnRelatedNodeInformation", input.ReturnRelatedNodeInformation));
            parameters.Add(LLDictionaryBase.CreateKeyValuePair("ReturnOriginalFolderPathForStagingFolders", input.ReturnOriginalFolderPathForStagingFolders));
            parameters.Add(LLDictionaryBase.CreateKeyValuePair("ReturnChildrenTypes", input.ReturnChildrenTypes));
            parameters.Add(LLDictionaryBase.CreateKeyValuePair("ReturnCreatableObjects", input.ReturnCreatableObjects));
            parameters.Add(LLDictionaryBase.CreateKeyValuePair("ReturnFacets", input.ReturnFacets));
            parameters.Add(LLDictionaryBase.CreateKeyValuePair("ReturnFacetInfos", input.ReturnFacetInfos));

            parameters.Add(LLDictionaryBase.CreateKeyValuePair("CheckStagingFolder", input.CheckStagingFolder));
            // Enums go over the wire as their integer values. Renumbering
            // SPSAssociatedVolumeListing, SPSColumnType or SPSDataTypeRendering changes what the
            // server receives.
            parameters.Add(LLDictionaryBase.CreateKeyValuePair("AssociatedVolumeListing", (int)input.AssociatedVolumeListing));
            parameters.Add(LLDictionaryBase.CreateKeyValuePair("EnsureRequestedPageSize", input.EnsureRequestedPageSize));
            parameters.Add(LLDictionaryBase.CreateKeyValuePair("XmlExportUnbrowsableContainers", input.XmlExportUnbrowsableContainers));
            parameters.Add(LLDictionaryBase.CreateKeyValuePair("ExportParent", input.ExportParent));

            parameters.Add(LLDictionaryBase.CreateKeyValuePair("ReturnVirtualFolderAsParent",input.ReturnVirtualFolderAsParent));
            parameters.Add(LLDictionaryBase.CreateKeyValuePair("ReturnVirtualFolderInfo",input.ReturnVirtualFolderInfo));
            parameters.Add(LLDictionaryBase.CreateKeyValuePair("ReturnColumns", (int)input.ReturnColumns));

            parameters.Add(LLDictionaryBase.CreateKeyValuePair("ReturnChildExtendedData", input.ReturnChildExtendedData));
            parameters.Add(LLDictionaryBase.CreateKeyValuePair("ReturnChildPaths", input.ReturnChildPaths));

            // The enumerables are copied into new LLLists here, so changes made to the caller's
            // collection after this call are not sent.
            if (input.RenderColumns != null) parameters.Add(LLDictionaryBase.CreateKeyValuePair("RenderColumns", new LLList((IEnumerable)input.RenderColumns, true)));
            if (input.RenderDataTypes != null) parameters.Add(LLDictionaryBase.CreateKeyValuePair("RenderDataTypes", new LLList((IEnumerable)input.RenderDataTypes, true)));
            parameters.Add(LLDictionaryBase.CreateKeyValuePair("DataTypesRendering", (int)input.DataTypesRendering));
            if (input.KnownDataTypes != null) parameters.Add(LLDictionaryBase.CreateKeyValuePair("KnownDataTypes", new LLList((IEnumerable)input.KnownDataTypes, true)));
            if (!string.IsNullOrEmpty(input.XfmlUrlQuery)) parameters.Add(LLDictionaryBase.CreateKeyValuePair("XFMLUrlQuery", input.XfmlUrlQuery));
            if (input.XmlExportOptions != null) parameters.Add(LLDictionaryBase.CreateKeyValuePair("XMLExportOptions", input.XmlExportOptions));
            if (input.SelectedFacets != null) parameters.Add(LLDictionaryBase.CreateKeyValuePair("SelectedFacets", input.SelectedFacets));

            if (input.SessionCookieOptions != null) parameters.Add(LLDictionaryBase.CreateKeyValuePair("SessionCookieOptions", input.SessionCookieOptions));

            #endregion

            Stream stream;
            // The request is sent once, with all collected parameters. Stream may come back null,
            // which is why the later Close calls check for it.
            var response = Session.Execute("SPSBrowseFolder", out stream, parameters.ToArray());
            try
            {
                // PAGES, TOTALCOUNT and ISPARENTPAGEABLE may be absent. They are read as nullable
                // first so that absent values map to -1, -1 and false.
                var pageCount = response.GetValue<LLInteger>("PAGES");
                var totalItemCount = response.GetValue<LLInteger>("TOTALCOUNT");
                var isParentPageable = response.GetValue<LLBoolean>("ISPARENTPAGEABLE");
                output = new SPSBrowseFolderOutput()
                {
                    PageCount = pageCount != null ? (int)pageCount : -1,
                    TotalItemCount = totalItemCount != null ? (int)totalItemCount : -1,

                    Parent = response.GetValue<LLAssoc>("PARENT"),
                    ParentCounterpart = response.GetValue<LLAssoc>("PARENTCOUNTERPART"),
                    StagingFolder = response.GetValue<LLAssoc>("STAGINGFOLDER"),
                    Children = response.GetValue<LLRecArray>("CHILDREN"),
                    ParentPath = response.GetValue<LLList>("PARENTPATH"),
                    ChildrenTypes = response.GetValue<LLList>("CHILDRENTYPES"),
                    IsParentPageable = isParentPageable != null ? (bool)isParentPageable : false,
                    AppliedFacets = response.GetValue<LLRecArray>("APPLIEDFACETS"),
                    AvailableFacets = response.GetValue<LLRecArray>("AVAILABLEFACETS"),
                    SelectedFacetsLimit = (int)response.GetValue<LLInteger>("SELECTEDFACETSLIMIT"),
                    SavedFacets = response.GetValue<LLAssoc>("SAVEDFACETS"),
                    VirtualFolderSettings = response.GetValue<LLAssoc>("VIRTUALFOLDERSETTINGS"),
                    VirtualFolder = response.GetValue<LLAssoc>("VIRTUALFOLDER"),
                    VirtualFolderLocation = response.GetValue<LLAssoc>("VIRTUALFOLDERLOCATION"),
                    Columns = response.GetValue<LLRecArray>("COLUMNS"),
                    CurrentUserId = ((LLInteger) response["CURRENTUSERID"]).SafeLongValue,
                    CreatableObjects = response.GetValue<LLRecArray>("CREATABLEOBJECTS"),
                    SessionCookie = response.ContainsKey("SESSIONCOOKIE") ? Session.GetCookieFromAssoc((LLAssoc) response["SESSIONCOOKIE"]) : null
                };

                // The content stream is handed back only when the response describes file data.
                // When it does not, the stream is closed here and null is returned, so a null
                // result is normal.
                if (response.ContainsKey("FILEATTRIBUTES")) return LapiDocuments.CreateReadContentStream(response, stream);
                if (stream != null) stream.Close();
                return null;
            }
            catch
            {
                // Any failure after Execute closes the stream before rethrowing, so the connection
                // data is not left open. A failure from Close itself is swallowed so that the
                // original exception is the one that surfaces.
                try
                {
                    if (stream != null) stream.Close();
                }
                catch // Intentional, "error inside error"-protection
                {
                }
                throw;
            }
        }

        #endregion

        #region SPSXmlExportList

        /// <summary>
        /// This SPS function is a primtive tool that generates a native Livelink XmlEx for a given node. Used for creating a single-node
        /// Xml export document from an arbitrary web node without the trouble of adding it to a configurable contents region or using the EC_XMLExport script.
        /// </summary>
        /// <param name="nodeIds">List of requested node IDs. The XmlEx data includes one object element per node ID.</param>
        /// <param name="input">Input parameters</param>
        /// <param name="output">Object with properties node list</param>
        /// <returns>Stream with the requested result</returns>
        public Stream SPSXmlExportList(LLList nodeIds, SPSXmlExportListInput input, out SPSXmlExportListOutput output)
        {
            // Both arguments are checked before Execute, so nothing is sent for invalid input.
            if (nodeIds == null) throw new ArgumentNullException("nodeIds");
            if (input == null) throw new ArgumentNullException("input");

            Stream stream;
            var response = Session.Execute("SPSXMLExportList", out stream,
                LLDictionaryBase.CreateKeyValuePair("NodeIDs", nodeIds),
                LLDictionaryBase.CreateKeyValuePair("Options", input.XmlExportOptions),
                LLDictionaryBase.CreateKeyValuePair("NormalizeProperties", input.NormalizeProperties),
                LLDictionaryBase.CreateKeyValuePair("ReturnNodes", input.ReturnNodes)
                );
            try
            {
                // Output is assigned before the stream is wrapped. If wrapping throws, the out
                // value is set but the stream is closed.
                output = new SPSXmlExportListOutput {Nodes = response.GetValue<LLRecArray>("NODES")};
                return LapiDocuments.CreateReadContentStream(response, stream);
            }
            catch
            {
                try
                {
                    stream.Close();
                }
                catch // Intentional, "Error inside error" exception
                {
                }
                throw;
            }
        }

        #endregion

        #region SPSXmlExportChildren

        /// <summary>
        /// This SPS function is a primtive tool that generates a native Livelink XmlEx for any node's childs.
        /// Used for exporting a folder as XmlEx format without the trouble of adding this as a configurable contents region or using the EC_XMLExport script.
        /// 
        /// Note that this is resource-intesitive for folders with many children, and that it does not allow for page-by-page iteration.
        /// </summary>
        /// <param name="childrenIds">LLList of children IDs. The XmlEx data includes one object element per given ID.</param>
        /// <param name="input">Input parameters. May contain returnVNodes to include parent object in the response and exportParentAttributes to see them.</param>
        /// <param name="output">Object with properties node list </param>
        /// <returns>Stream with the XmlEx arguments.</returns>
        public Stream SPSXmlExportChildren(LLList childrenIds, SPSXmlExportChildrenInput input, out SPSXmlExportChildrenOutput output)
        {
            if (childrenIds == null) throw new ArgumentNullException("childrenIds");
            if (input == null) throw new ArgumentNullException("input");

            // Every option is sent, including null XmlExportOptions and false flags. Only the
            // symbolic parent name is optional.
            var parameters = new LLAssoc
            {
                LLDictionaryBase.CreateKeyValuePair("ParentID", new LLInteger(input.ParentId)),
                LLDictionaryBase.CreateKeyValuePair("ChildrenIDs", childrenIds),
                LLDictionaryBase.CreateKeyValuePair("Options", input.XmlExportOptions),
                LLDictionaryBase.CreateKeyValuePair("NormalizeProperties", input.NormalizeProperties),
                LLDictionaryBase.CreateKeyValuePair("ReturnParent", input.ReturnParent),
                LLDictionaryBase.CreateKeyValuePair("ExportParent", input.ExportParent),
                LLDictionaryBase.CreateKeyValuePair("ReturnChildren", input.ReturnNodes)
            };

            if (input.SymbolicParentNodeName != null) parameters.Add(LLDictionaryBase.CreateKeyValuePair("ParentDynamicNodeType", input.SymbolicParentNodeName));

            Stream stream;
            var response = Session.Execute("SPSXMLExportChildren", out stream, parameters.ToArray());
            try
            {
                output = new SPSXmlExportChildrenOutput()
                {
                    CurrentUserId = ((LLInteger) response["CURRENTUSERID"]).Value,
                    Nodes = response.GetValue<LLRecArray>("CHILDREN"),
                    Parent = response.GetValue<LLAssoc>("PARENT")
                };
                return LapiDocuments.CreateReadContentStream(response, stream);
            }
            catch
            {
                try
                {
                    stream.Close();
                }
                catch // Intentional, "Error inside error" exception
                {
                }
                throw;
            }
        }
        #endregion

        #region SPSGetObjectInfos

        /// <summary>
        /// This SPS function returns a list of object information structures.For the object information, 
        /// the module will perform the same node name and type determination and return the same response values as in the non-
        /// plural SPSGetObjectInfo call, except that no EventInfo or CanAddVersion information will be returned in this response.
        /// </summary>
        /// <param name="nodeIds">The nodes to return information for.</param>
        /// <param name="input">Optional inputs</param>
        /// <returns>Output with Nodes, CurrentUserId and optionally Errors (failing node info) and SessionCookie</returns>
        public SPSGetObjectInfosOutput SPSGetObjectInfos(LLList nodeIds, SPSGetObjectInfosInput input)
        {
            // Both arguments are checked up front, because the input flags are read
            // unconditionally below.
            if (nodeIds == null) throw new ArgumentNullException("nodeIds");
            if (input == null) throw new ArgumentNullException("input");

            var parameters = new List<KeyValuePair<LLValue, LLValue>>
            {
                LLDictionaryBase.CreateKeyValuePair("NodeIDs", nodeIds),
                LLDictionaryBase.CreateKeyValuePair("SkipFailingNodes", input.SkipFailingNodes),
                LLDictionaryBase.CreateKeyValuePair("NormalizeProperties", input.NormalizeProperties),
                LLDictionaryBase.CreateKeyValuePair("FullInformation", input.FullInformation),

            };
            // Cookie options are sent only when present. SESSIONCOOKIE is then parsed only if the
            // server included it.
            if (input.SessionCookieOptions != null) parameters.Add(LLDictionaryBase.CreateKeyValuePair("SessionCookieOptions", input.SessionCookieOptions));

            var result = Session.Execute("SPSGetObjectInfos", parameters.ToArray());
            return new SPSGetObjectInfosOutput()
            {
                Nodes = result.GetValue<LLList>("NODES"),
                Errors = result.GetValue<LLList>("ERRORS"),
                CurrentUserId = ((LLInteger) result["CURRENTUSERID"]).Value,
                SessionCookie = result.ContainsKey("SESSIONCOOKIE") ? Session.GetCookieFromAssoc((LLAssoc) result["SESSIONCOOKIE"]) : null
            };
        }

        #endregion

        #region SPSGetObjectByNickname
        /// <summary>
        /// This SPS function returns ObjInfo for a Livelink object that has been registered with UserNickname and UserDomain.
        /// </summary>
        /// <param name="nickName">UGUserNickname of object</param>
        /// <param name="userDomain">User Domain of object</param>
        /// <returns>Returns the objInfo of the Livelink object that has been registered</returns>
        public LLAssoc SPSGetObjectByNickname(string nickName, string userDomain)
        {
            var response = Session.Execute("SPSGetObjectByNickname", LLDictionaryBase.CreateKeyValuePair("Nickname", nickName), LLDictionaryBase.CreateKeyValuePair("UserDomain", userDomain));
            var objInfo = (LLAssoc)response["OBJINFO"];
            return objInfo;
        }
        #endregion

        #region SPSGetObjectByPath

        /// <summary>
        /// This SPS function searches through a Livelink structure according to a specified path and returns ObjInfo for the Livelink object found at that path.
        /// If a Livelink parent volume ID and node ID are supplied, the first node specified in ChildNodeNames is assumed to the child of that node, which is assumed to be the path's root.
        /// </summary>
        /// <param name="parentVolumeId">**Required** Livelink Volume ID</param>
        /// <param name="parentNodeId">Livelink Parent Node ID</param>
        /// <param name="nodeNames">**Required** The names of the Livelink containers and last node</param>
        /// <returns>Returns the objInfo; and if failed, returns SPSErrors.</returns>
        [Obsolete("Data ID types have been retyped - use the long ID based overload instead.")]
        public LLAssoc SPSGetObjectByPath(int parentVolumeId, int parentNodeId, LLList nodeNames)
        {
            return SPSGetObjectByPath((long)parentVolumeId, (long)parentNodeId, nodeNames);
        }

        /// <summary>
        /// This SPS function searches through a Livelink structure according to a specified path and returns ObjInfo for the Livelink object found at that path.
        /// If a Livelink parent volume ID and node ID are supplied, the first node specified in ChildNodeNames is assumed to the child of that node, which is assumed to be the path's root.
        /// </summary>
        public LLAssoc SPSGetObjectByPath(long parentVolumeId, long parentNodeId, LLList nodeNames)
        {
            var response =
                Session.Execute("SPSGetObjectByPath",
                    LLDictionaryBase.CreateKeyValuePair("ParentVolumeID", new LLInteger(parentVolumeId)),
                    LLDictionaryBase.CreateKeyValuePair("ParentNodeID",new LLInteger(parentNodeId)),
                    LLDictionaryBase.CreateKeyValuePair("ChildNodeNames", nodeNames)
                );
            var objInfo = (LLAssoc)response["OBJINFO"];
            return objInfo;
        }

        /// <summary>
        /// This SPS function searches through a Livelink structure according to a specified path and returns ObjInfo for the Livelink object found at that path.
        /// If a Livelink parent volume ID and node ID are supplied, the first node specified in ChildNodeNames is assumed to the child of that node, which is assumed to be the path's root.
        /// </summary>
        /// <param name="symbolicParentNodeName">**Required** Symbolic Node Identification</param>
        /// <param name="childNodeNames">**Required** The names of the Livelink containers and last node</param>
        /// <returns>Returns the objInfo; and if failed, returns SPSErrors.</returns>
        public LLAssoc SPSGetObjectByPath(string symbolicParentNodeName, LLList childNodeNames)
        {
            var response =
                Session.Execute("SPSGetObjectByPath",
                    LLDictionaryBase.CreateKeyValuePair("ParentDynamicNodeType", symbolicParentNodeName),
                    LLDictionaryBase.CreateKeyValuePair("ChildNodeNames", childNodeNames)
                );
            var objInfo = (LLAssoc)response["OBJINFO"];
            return objInfo;
        }
        #endregion

        #region SPSRunReport

        /// <summary>
        /// This function retrieves the results of a LiveReport from a LAPI server. LiveReports provide a data access language that is able to
        /// retrieve data from Livelink, e.g. to build tabular reports of Livelink objects, retrieve categories and attributes, or run search
        /// queries and return the results.
        /// 
        /// For programming with Livereports using, please refer to LiveReports'User's Guide.
        /// 
        /// This function returns the generic name/value pair result of the LiveReport.
        /// 
        /// Please note that SPSRunReport returns the column headers in the first row of its output. Other SPS functions do not,
        /// they structure column headers in a special assoc in the response.
        /// </summary>
        /// <param name="volumeId">**Required** The volume ID of the LiveReport to run.</param>
        /// <param name="nodeId">**Required** The nodeId of the LiveReport to run.</param>
        /// <param name="inputs">optional inputs given to the LiveReport</param>
        /// <returns>Returns an recursive list of different objects like:
        /// REPORTDATA (RecArray) containing LiveReport report results (if the report was made that way).
        /// CATDATARECURSION The information for a category.
        /// ATTRDATARECURSION The information for an attribute making up the object info.
        ///  </returns>
        [Obsolete("Data ID types are being retyped - Use the long ID based overload method overload instead.")]
        public LLRecArray SPSRunReport(int volumeId, int nodeId, LLList inputs)
        {
            return SPSRunReport((long)volumeId, (long)nodeId, inputs);
        }

        /// <summary>
        /// This function retrieves the results of a LiveReport from a LAPI server. LiveReports provide a data access language that is able to
        /// retrieve data from Livelink, e.g. to build tabular reports of Livelink objects, retrieve categories and attributes, or run search
        /// queries and return the results.
        /// 
        /// For programming with Livereports using, please refer to LiveReports'User's Guide.
        /// 
        /// This function returns the generic name/value pair result of the LiveReport.
        /// 
        /// Please note that SPSRunReport returns the column headers in the first row of its output. Other SPS functions do not,
        /// they structure column headers in a special assoc in the response.
        /// </summary>
        public LLRecArray SPSRunReport(long volumeId, long nodeId, LLList inputs)
        {
            var response =
                Session.Execute("SPSRunReport",
                    LLDictionaryBase.CreateKeyValuePair("volumeID", new LLInteger(volumeId)),
                    LLDictionaryBase.CreateKeyValuePair("nodeID", new LLInteger(nodeId)),
                    LLDictionaryBase.CreateKeyValuePair("inputs", inputs)
                );
            var documentData = (LLRecArray)response["REPORTDATA"];
            return documentData;
        }
        
        #endregion

        #region SPSCreateFolderEx
        /// <summary>
        /// Use SPSCreateFolderEx(SPSCreateFolderExInput input) instead.
        /// </summary>
        [Obsolete("Use SPSCreateFolderEx(SPSCreateFolderExInput input) instead.")]
        public LLAssoc SPSCreateFolderEx(
            int parentVolumeId,
            int parentId,
            int objType,
            int objSubType,
            string name,
            LLAssoc createInfo,
            bool inheritOwner)
        {
            return SPSCreateFolderEx((long)parentVolumeId, (long)parentId, objType, objSubType, name, createInfo, inheritOwner);
        }

        /// <summary>
        /// Use SPSCreateFolderEx(SPSCreateFolderExInput input) instead.
        /// </summary>
        [Obsolete("Use SPSCreateFolderEx(SPSCreateFolderExInput input) instead.")]
        public LLAssoc SPSCreateFolderEx(
            long parentVolumeId,
            long parentId,
            int objType,
            int objSubType,
            string name,
            LLAssoc createInfo,
            bool inheritOwner)
        {
            // As in the object variant, a null createInfo becomes an empty assoc.
            if (createInfo == null) createInfo = new LLAssoc();
            var result =
                Session.Execute("SPSCreateFolderEx",
                    LLDictionaryBase.CreateKeyValuePair("ParentVolumeID", new LLInteger(parentVolumeId)),
                    LLDictionaryBase.CreateKeyValuePair("ParentID", new LLInteger(parentId)),
                    LLDictionaryBase.CreateKeyValuePair("ObjType", objType),
                    LLDictionaryBase.CreateKeyValuePair("ObjSubType", objSubType),
                    LLDictionaryBase.CreateKeyValuePair("Name", name),
                    LLDictionaryBase.CreateKeyValuePair("createInfo", createInfo),
                    LLDictionaryBase.CreateKeyValuePair("inheritOwner", inheritOwner)
                );
            var objInfo = (LLAssoc)result["OBJINFO"];
            return objInfo;
        }
        #endregion

        #region SPSCreateVersion

        /// <summary>
        /// This SPS function creates a new version, given a node ID, an objinfo structure for the new version and a set of option flags.
        /// The function returns VERSIONINFO, an updated version of the passed-in objinfo.For backward-compatability,
        /// fileName, createdDate, and modifiedDate are left optional, but should contain the corresponding values from FileAttributes.
        /// </summary>
        /// <param name="volumeId">**Required** SQL column name of the parent object.</param>
        /// <param name="nodeId">**Required** ID of the parent object on which to create the new version.</param>
        /// <param name="createInfo">Features documented at SPSCreateObjectEx. Options as of 9.6.</param>
        /// <param name="filePath">Path to download the version</param>
        /// <returns>Returns an ObjInfo object containing information about the newly created version.</returns>
        [Obsolete("Data ID types have been retyped - use the long ID based overload instead.")]
        public LLAssoc SPSCreateVersion(int volumeId, int nodeId, LLAssoc createInfo, string filePath)
        {
            return SPSCreateVersion((long)volumeId, (long)nodeId, createInfo, filePath);
        }

        /// <summary>
        /// This SPS function creates a new version, given a node ID, an objinfo structure for the new version and a set of option flags.
        /// The function returns VERSIONINFO, an updated version of the passed-in objinfo.For backward-compatability,
        /// fileName, createdDate, and modifiedDate are left optional, but should contain the corresponding values from FileAttributes.
        /// </summary>
        /// <param name="volumeId">**Required** SQL column name of the parent object.</param>
        /// <param name="nodeId">**Required** ID of the parent object on which to create the new version.</param>
        /// <param name="createInfo">Features documented at SPSCreateObjectEx. Options as of 9.6.</param>
        /// <param name="filePath">Path to download the version</param>
        /// <returns>Returns an ObjInfo object containing information about the newly created version.</returns>
        public LLAssoc SPSCreateVersion(long volumeId, long nodeId, LLAssoc createInfo, string filePath)
        {
            // The file stays open only for the duration of the upload. Its name and its local
            // creation and last-write times are sent with the content.
            using (var fileSteam = File.OpenRead(filePath))
            {
                return SPSCreateVersion(volumeId, nodeId, createInfo, fileSteam, Path.GetFileName(filePath), File.GetCreationTime(filePath), File.GetLastWriteTime(filePath));
            }
        }

        /// <summary>
        /// This SPS function creates a new version, given a node ID, an objinfo structure for the new version and a set of option flags.
        /// The function returns VERSIONINFO, an updated version of the passed-in objinfo.For backward-compatability,
        /// fileName, createdDate, and modifiedDate are left optional, but should contain the corresponding values from FileAttributes.
        /// </summary>
        /// <param name="volumeId">**Required** SQL column name of the parent object.</param>
        /// <param name="nodeId">**Required** ID of the parent object on which to create the new version.</param>
        /// <param name="createInfo">Features documented at SPSCreateObjectEx. Options as of 9.6.</param>
        /// <param name="dataStream">fileReference of the file data source</param>
        /// <param name="fileName">Name of the File</param>
        /// <param name="createdDate">Date when the file was created on client</param>
        /// <param name="modifiedDate">Date when the file was last modified on client</param>
        /// <returns>Returns an ObjInfo object containing information about the newly created version.</returns>
        [Obsolete("Data ID types have been retyped - use the long ID based overload instead.")]
        public LLAssoc SPSCreateVersion(int volumeId, int nodeId, LLAssoc createInfo, Stream dataStream, string fileName, DateTime createdDate, DateTime modifiedDate)
        {
            return SPSCreateVersion((long)volumeId, (long)nodeId, createInfo, dataStream, fileName, createdDate, modifiedDate);
        }

        /// <summary>
        /// This SPS function creates a new version, given a node ID, an objinfo structure for the new version and a set of option flags. 
        /// The function returns VERSIONINFO, an updated version of the passed-in objinfo.For backward-compatability, 
        /// fileName, createdDate, and modifiedDate are left optional, but should contain the corresponding values from FileAttributes.
        /// </summary>
        /// <param name="volumeId">**Required** SQL column name of the parent object.</param>
        /// <param name="nodeId">**Required** ID of the parent object on which to create the new version.</param>
        /// <param name="createInfo">Features documented at SPSCreateObjectEx. Options as of 9.6.</param>
        /// <param name="dataStream">fileReference of the file data source</param>
        /// <param name="fileName">Name of the File</param>
        /// <param name="createdDate">Date when the file was created on client</param>
        /// <param name="modifiedDate">Date when the file was last modified on client</param>
        /// <returns>Returns an ObjInfo object containing information about the newly created version.</returns>
        public LLAssoc SPSCreateVersion(long volumeId, long nodeId, LLAssoc createInfo, Stream dataStream, string fileName, DateTime createdDate, DateTime modifiedDate)
        {
            // The content stream is passed through and not disposed here. The stream overload
            // leaves closing it to the caller.
            var result =
                Session.Execute("SPSCreateVersion", dataStream, fileName, createdDate, modifiedDate,
                    LLDictionaryBase.CreateKeyValuePair("volumeID", new LLInteger(volumeId)),
                    LLDictionaryBase.CreateKeyValuePair("nodeID", new LLInteger(nodeId)),
                    LLDictionaryBase.CreateKeyValuePair("createInfo", createInfo)
                );
            var versionInfo = (LLAssoc)result["VERSIONINFO"];
            return versionInfo;
        }
        #endregion

        #region SPSCreateFolderEx

        /// <summary>
        /// Recursively creates a desired target folder. Hereby the creation of any missing 
        /// folders in the desired application and folder hierarchy is ensured.
        /// </summary>
        /// <param name="input">parameter object containing all possible inputs</param>
        public SPSCreateFolderExOutput SPSCreateFolderEx(SPSCreateFolderExInput input)
        {
            // ParentVolumeId and ParentNodeId are always sent, so with a symbolic parent they go
            // out as 0 unless set. A null CreationInfo becomes an empty assoc.
            var parameters = new List<KeyValuePair<LLValue, LLValue>>
            {
                    LLDictionaryBase.CreateKeyValuePair("ParentVolumeID", new LLInteger(input.ParentVolumeId)),
                    LLDictionaryBase.CreateKeyValuePair("ParentID", new LLInteger(input.ParentNodeId)), 
                    LLDictionaryBase.CreateKeyValuePair("ObjType", input.ObjectType),
                    LLDictionaryBase.CreateKeyValuePair("ObjSubType", input.SubType),
                    LLDictionaryBase.CreateKeyValuePair("Name", input.Name),
                    LLDictionaryBase.CreateKeyValuePair("createInfo", input.CreationInfo ?? new LLAssoc()),
                    LLDictionaryBase.CreateKeyValuePair("inheritOwner", input.InheritOwner)
            };

            if (input.ParentSymbolicName != null) parameters.Add(LLDictionaryBase.CreateKeyValuePair("ParentSymbolicName", input.ParentSymbolicName));

            var response = Session.Execute("SPSCreateFolderEx", parameters.ToArray());

            // The result keys are matched in mixed case here ("PathInfos", "CreatedObjs"). This
            // differs from the upper-case keys used elsewhere.
            return new SPSCreateFolderExOutput()
            {
                PathInfos = (LLRecArray)response["PathInfos"],
                CreatedObjects = (LLList)response["CreatedObjs"]
            };
        }
        #endregion

        #region SPSDoQuerySearch
        /// <summary>
        /// With the help of this SPS function you can perform custom queries and refine searches.
        /// </summary>
        /// <param name="queryParms">Input values(dictionary) for the running query.</param>
        /// <param name="queryUrl">The value of the query only for LAPI and not for JAPI.</param>
        /// <param name="APIName">Name of the API that will run the query.</param>
        /// <returns>Report Result as Stream.</returns>
        public Stream SPSDoQuerySearch(Dictionary<string, object> queryParms, String queryUrl, String APIName)
        {
            LLAssoc spsSearchObject= new LLAssoc();
            Stream stream;
            // Each value is converted to its Livelink type. A value the converter cannot map will
            // throw before any request is sent.
            foreach (var asKey in queryParms.Keys)
            {
                spsSearchObject.Add(asKey, LLValue.CreateLivelinkObject(queryParms[asKey], false));
            }
            // APIName is the server function name that actually gets executed. The query
            // parameters go under SearchParms.
            var response = Session.Execute(APIName, out stream,
               LLDictionaryBase.CreateKeyValuePair("SearchParms", spsSearchObject),
               LLDictionaryBase.CreateKeyValuePair("QueryUrl",queryUrl)
            );
            try
            {
                return LapiDocuments.CreateReadContentStream(response, stream);
            }
            catch
            {
                try
                {
                    stream.Close();
                }
                catch // Intentional
                {
                }
                throw;
            }
        }

        #endregion

        #region SPSGetFacetContents

        /// <summary>
        /// This SPS function retrieves the contents of a facet, given the volume ID and node ID of the virtual folder and the facet ID.
        /// </summary>
        /// <param name="rootVolumeId">SQL volume ID of the virtual folder search volume.</param>
        /// <param name="rootNodeId">ID of the virtual folder search node.</param>
        /// <param name="input">Object containing all optional settings.</param>
        /// <returns>Output of the call</returns>
        [Obsolete("Data ID types have been retyped - use the long ID based overload instead.")]
        public SPSGetFacetContentsOutput SPSGetFacetContents(
            int rootVolumeId,
            int rootNodeId,
            SPSGetFacetContentsInput input)
        {
            return SPSGetFacetContents((long)rootVolumeId, (long)rootNodeId, input);
        }

        /// <summary>
        /// This SPS function retrieves the contents of a facet, given the volume ID and node ID of the virtual folder and the facet ID.
        /// </summary>
        /// <param name="rootVolumeId">SQL volume ID of the virtual folder search volume.</param>
        /// <param name="rootNodeId">ID of the virtual folder search node.</param>
        /// <param name="input">Object containing all optional settings.</param>
        /// <returns>Output of the call</returns>
        public SPSGetFacetContentsOutput SPSGetFacetContents(long rootVolumeId, long rootNodeId, SPSGetFacetContentsInput input)
        {
            if (input == null) throw new ArgumentNullException("input");

            var parameters = new List<KeyValuePair<LLValue, LLValue>>
            {
                LLDictionaryBase.CreateKeyValuePair("VolumeID", new LLInteger(rootVolumeId)),
                LLDictionaryBase.CreateKeyValuePair("NodeID", new LLInteger(rootNodeId)),
                LLDictionaryBase.CreateKeyValuePair("FacetID", new LLInteger(input.FacetId)),
                LLDictionaryBase.CreateKeyValuePair("ReturnFacetInfo", input.ReturnFacetInfo)
            };

            if (input.SelectedFacets != null) parameters.Add(LLDictionaryBase.CreateKeyValuePair("SelectedFacets", input.SelectedFacets));
            // An empty filter is treated like no filter and is not sent.
            if (!string.IsNullOrEmpty(input.ContentsFilter)) parameters.Add(LLDictionaryBase.CreateKeyValuePair("Filter", input.ContentsFilter));
            // MaxReturnedItems defaults to -1, which leaves ItemsToShow out so the server applies
            // its own maximum. 0 is sent as a limit.
            if (input.MaxReturnedItems >= 0) parameters.Add(LLDictionaryBase.CreateKeyValuePair("ItemsToShow", input.MaxReturnedItems));
            if (input.SubTypeFilter != null && input.SubTypeFilter.Count > 0) parameters.Add(LLDictionaryBase.CreateKeyValuePair("SubTypeFilter", input.SubTypeFilter));

            var result = Session.Execute("SPSGetFacetContents", parameters.ToArray());

            return new SPSGetFacetContentsOutput()
            {
                FacetContents = result.GetValue<LLRecArray>("CONTENTS"),
                FacetInfo = result.GetValue<LLAssoc>("FACETINFO")
            };
        }

        #endregion

        #region SPSAttachListSummary (SPSAttachListSummary, SPSDetachListSummary)

        /// <summary>
        /// The SPS function assigns a LiveReport as a summary to be calculated and added underneath a listing presented by a Content Server SPS Folder Browse Service application.
        /// </summary>
        [Obsolete("Data ID types have been retyped - use the long ID based overload instead.")]
        public void SPSAttachListSummary(int volumeId, int nodeId, int summaryId)
        {
            SPSAttachListSummary((long)volumeId, (long)nodeId, (long)summaryId);
        }

        /// <summary>
        /// The SPS function assigns a LiveReport as a summary to be calculated and added underneath a listing presented by a Content Server SPS Folder Browse Service application.
        /// </summary>
        public void SPSAttachListSummary(long volumeId, long nodeId, long summaryId)
        {
            Session.Execute(
                "SPSAttachListSummary",
                LLDictionaryBase.CreateKeyValuePair("VolumeID", new LLInteger(volumeId)),
                LLDictionaryBase.CreateKeyValuePair("NodeID", new LLInteger(nodeId)),
                LLDictionaryBase.CreateKeyValuePair("SummaryID", new LLInteger(summaryId))
            );
        }

        /// <summary>
        /// This SPS function removes a summary from a folder that was previously attached using the SPS function SPSAttachListSummary.
        /// </summary>
        [Obsolete("Data ID types have been retyped - use the long ID based overload instead.")]
        public void SPSDetachListSummary(int volumeId, int nodeId)
        {
            SPSDetachListSummary((long)volumeId, (long)nodeId);
        }

        /// <summary>
        /// This SPS function removes a summary from a folder that was previously attached using the SPS function SPSAttachListSummary.
        /// </summary>
        public void SPSDetachListSummary(long volumeId, long nodeId)
        {
            Session.Execute(
                "SPSDetachListSummary",
                LLDictionaryBase.CreateKeyValuePair("VolumeID", new LLInteger(volumeId)),
                LLDictionaryBase.CreateKeyValuePair("NodeID", new LLInteger(nodeId))
            );
        }

        #endregion

        #region SPSGetServerInfo

        /// <summary>
        /// This SPS function retrieves summary information about the current LAPI server and SPS application as well as the set of object properties as they are available to auxiliary web pages e.g. in Content Server.
        /// 
        /// Note that the root ObjectInfo URL is also used for metadata records. In this case, root type and synonym type will be not different and MIMETYPE, VERSIONNUMBER, ModifyDate will always be returned.
        /// </summary>
        /// <returns>Returns server information.</returns>
        public LLAssoc SPSGetServerInfo()
        {
            // The function name is held in a public constant so other code can refer to the same
            // call.
            var result = Session.Execute(SPSGetServerInfoFunctionName);
            var serverInfo = (LLAssoc)result["SERVERINFO"];
            return serverInfo;
        }

        #endregion

        #region SPSSetBulkPermissions

        /// <summary>
        /// Convenience function for setting the same permissions for multiple nodes of the same type and volume.
        /// </summary>
        /// <param name="nodes">node id for which the rights should be modified</param>
        /// <param name="permissions">a list of permissions as ObjectPermissions (MemberID and Permissions)</param>
        /// <param name="propagateToChildren">true if the children should inherit the permission</param>
        /// <returns>Returns a record array of Node IDs and error codes. If SetBulkRights was successful, that error code is zero.</returns>
        public LLRecArray SPSSetBulkPermissions(LLList nodes, LLRecArray permissions, bool propagateToChildren)
        {
            var result = Session.Execute("SPSSetBulkRights",
                LLDictionaryBase.CreateKeyValuePair("Nodes", nodes),
                LLDictionaryBase.CreateKeyValuePair("SubNodes", (bool)new LLBoolean(propagateToChildren)),
                LLDictionaryBase.CreateKeyValuePair("Permissions", permissions));

            // The result key "results" is lower-case. Rows with a non-zero error code mark nodes
            // that failed, and the call itself does not throw for them.
            return (LLRecArray)result["results"];
        }

        #endregion

        #region SPSHasAssociatedVolume

        /// <summary>
        /// Checks whether a node has an associated volume. The check is very fast and only uses metadata that should already be
        /// in Livelink’s database cache. If no volumes are associated, the return value is always false.
        /// </summary>
        /// <param name="nodeId">ID of the node to check.</param>
        [Obsolete("Data ID types have been retyped - use the long ID based overload instead.")]
        public bool SPSHasAssociatedVolume(int nodeId)
        {
            return SPSHasAssociatedVolume((long)nodeId);
        }

        /// <summary>
        /// Checks whether a node has an associated volume. The check is very fast and only uses metadata that should already be
        /// in Livelink’s database cache. If no volumes are associated, the return value is always false.
        /// </summary>
        /// <param name="nodeId">ID of the node to check.</param>
        public bool SPSHasAssociatedVolume(long nodeId)
        {
            var result = Session.Execute("SPSHasAssociatedVolume",
                LLDictionaryBase.CreateKeyValuePair("NodeID", new LLInteger(nodeId)));
            // RESULT is cast without a presence check. A response without it throws instead of
            // returning false.
            return (bool)(LLBoolean)result["RESULT"];
        }

        #endregion

        #region SPSZipDownload

        /// <summary>
        /// Abort a pending Zip Download operation
        /// </summary>
        /// <param name="cacheId">The Cache ID of the Zip Download operation</param>
        [Obsolete("Data ID types have been retyped - use the long ID based overload instead.")]
        public void SPSZipDownloadAbort(int cacheId)
        {
            SPSZipDownloadAbort((long)cacheId);
        }
        /// <summary>
        /// Abort a pending Zip Download operation
        /// </summary>
        /// <param name="cacheId">The Cache ID of the Zip Download operation</param>
        public void SPSZipDownloadAbort(long cacheId)
        {
            Session.Execute("SPSZipDownloadAbort", LLDictionaryBase.CreateKeyValuePair("CacheID", new LLInteger(cacheId)));
        }


        /// <summary>
        /// Get the Zip Download File. File is only available after Zip Download process is complete - should occur after Zip Download Get Status
        /// indicates completion.  Should ensure that when process is complete, an Abort is attempted to clear the process data and files
        /// </summary>
        /// <param name="cacheId">The Cache ID of the Zip Download operation</param>
        /// <param name="fileName">returned filename</param>
        /// <returns>returns a Stream of the downloaded contents - User is responsible for calling both Stream Close and File Close() on this return object</returns>
        [Obsolete("Data ID types have been retyped - use the long ID based overload instead.")]
        public Stream SPSZipDownloadGetFile(int cacheId, out String fileName)
        {
            return SPSZipDownloadGetFile((long)cacheId, out fileName);
        }

        /// <summary>
        /// Get the Zip Download File. File is only available after Zip Download process is complete - should occur after Zip Download Get Status
        /// indicates completion.  Should ensure that when process is complete, an Abort is attempted to clear the process data and files
        /// </summary>
        /// <param name="cacheId">The Cache ID of the Zip Download operation</param>
        /// <param name="fileName">returned filename</param>
        /// <returns>returns a Stream of the downloaded contents - User is responsible for calling both Stream Close and File Close() on this return object</returns>
        public Stream SPSZipDownloadGetFile(long cacheId, out String fileName)
        {
            Stream stream;
            var response = Session.Execute("SPSZipDownloadGetFile", out stream,
                LLDictionaryBase.CreateKeyValuePair("CacheID", new LLInteger(cacheId)));
            try
            {
                // The stream is returned as is, not wrapped. The caller owns it and must close it.
                // "temp.zip" is used when the server gives no FileName.
                fileName = response.ContainsKey("FileName") ? ((LLString)response["FileName"]).Value : "temp.zip";
                return stream;
            } 
            catch
            {
                // The stream is closed only on failure. On success, ownership passes to the
                // caller.
                if (stream != null) stream.Close();
                throw;
            }
        }

        /// <summary>
        /// Get a list of predicted exploded nodes returned from the Zip Download request
        /// </summary>
        /// <param name="nodeIds">List of nodes to zip</param>
        /// <param name="items">RECARRAY ITEMS - each item has ID, NAME, MIMETYPE, SIZE, DATAID elements</param>
        /// <param name="childItems">
        /// Lists all exploded objects, as well as the objects that they came from, as assoc key and value.
        /// Information is not static, and should not be relied upon for predictive zipping.
        /// </param>
        public void SPSZipDownloadGetPredictedList(LLList nodeIds, out LLRecArray items, out LLAssoc childItems)
        {
            var response = Session.Execute("SPSZipDownloadGetPredictedList",
                LLDictionaryBase.CreateKeyValuePair("NodeIDs", nodeIds));
            // ITEMS and ChildItems are cast directly. A missing key gives null outputs.
            items = (LLRecArray) response["ITEMS"];
            childItems = (LLAssoc) response["ChildItems"];
        }

        /// <summary>
        /// Returns a list of the Object's Sub Types that the Zip Download can produce a Zip
        /// </summary>
        public IEnumerable<int> SPSZipDownloadableTypes()
        {
            // Any failure, including an error from the server or an item that is not numeric,
            // yields an empty list rather than an exception. Callers cannot tell "none" apart from
            // "failed".
            try
            {
                // The predicted-list function is called with no NodeIDs. In that form, ITEMS is
                // read as a plain list of subtype numbers.
                var response = this.Session.Execute("SPSZipDownloadGetPredictedList");
                var items = (LLList) response["ITEMS"];
                if (items == null || items.Count == 0)
                {
                    return new int[0];
                }

                // Each item is converted through its string form, so only items whose text is an
                // integer parse. One bad item sends the whole call to the empty result.
                return items.Select(item => Convert.ToInt32(item.ToString())).ToArray();
            }
            catch
            {
                return new int[0];
            }
        }

        /// <summary>
        /// Get the current status of the Zip Download process.  Have to poll to get status, should poll at least 1 second
        /// </summary>
        /// <param name="cacheId">The Cache ID of the Zip Download operation</param>
        /// <returns>Returns a formed ZipDownloadStatus structure containing progress information</returns>
        [Obsolete("Data ID types have been retyped - use the long ID based overload instead.")]
        public ZipDownloadStatus SPSZipDownloadGetStatus(int cacheId)
        {
            return SPSZipDownloadGetStatus((long)cacheId);
        }

        /// <summary>
        /// Get the current status of the Zip Download process.  Have to poll to get status, should poll at least 1 second
        /// </summary>
        /// <param name="cacheId">The Cache ID of the Zip Download operation</param>
        /// <returns>Returns a formed ZipDownloadStatus structure containing progress information</returns>
        public ZipDownloadStatus SPSZipDownloadGetStatus(long cacheId)
        {
            ZipDownloadStatus status;

            var response = Session.Execute("SPSZipDownloadGetStatus", LLDictionaryBase.CreateKeyValuePair("CacheID", new LLInteger(cacheId)));

            // The starting status is a completed failure at 100 percent. Every early return
            // therefore reports a terminal state, which ends a caller's polling loop.
            status = new ZipDownloadStatus(ZipState.CompletedFailure, response.ErrorMessage, 100);

            if (response.StatusLong != 0) return status;
            // Without RESULT, returning an in-progress state would make pollers wait forever.
            // Failure is returned instead.
            if (!response.ContainsKey("RESULT")) return status;   // Must return failure, otherwise infinite loop

            var result = (LLAssoc)response["RESULT"];

            // When STEPS is missing, the initial failure status is returned, even though the call
            // itself succeeded.
            if (result.ContainsKey("STEPS"))
            {
                var steps = (LLRecArray)result["STEPS"];
                int cur = 0;
                double totalPct=0;
                foreach (LLRecord step in steps)
                {
                    cur++;
                    // Progress is the 1-based index of the current step over the step count,
                    // rounded to two places. With 4 steps, the 2nd gives 2/4 = 0.5, so 50. With 3
                    // steps, the 1st gives 0.333, which rounds to 0.33, so 33.
                    totalPct = Math.Round((double)cur / (double)steps.Rows.Count, 2);
                    status = new ZipDownloadStatus((LLInteger)step["State"], (LLString)step["Description"], (int)(totalPct*100));

                    // The first step that is still running or has failed decides the status. If
                    // every step is past both states, the last step's status is kept, at 100
                    // percent.
                    if (status.State == ZipState.InProgress) break;
                    if (status.State == ZipState.CompletedFailure) break;
                }
            }

            return status;
        }

        /// <summary>
        /// Initializes a Zip Download Operation for a list of Node IDs.
        /// Predicted volume size is returned, as well as the Cache ID for the operation.
        /// Will have to issue SPSZipDownloadGetStatus to get progress on the operation until complete
        /// </summary>
        /// <param name="nodeIds">List of Node IDs to zip</param>
        /// <param name="fileName">Name of resultant ZIP file</param>
        /// <returns>Returns the CacheID for this operation, or -1 if none was returned</returns>
        public long SPSZipDownloadInit(LLList nodeIds, string fileName)
        {
            LLInteger result;

            var response = Session.Execute("SPSZipDownloadInit",
                LLDictionaryBase.CreateKeyValuePair("Name", fileName),
                LLDictionaryBase.CreateKeyValuePair("NodeIDs", nodeIds));

            // GetValue is used rather than an indexer, so an absent CacheID yields null here
            // instead of throwing.
            result = response.GetValue<LLInteger>("CacheID");
            // A missing CacheID is reported as -1, not as an exception. Callers must check for it
            // before polling status or fetching the file.
            if (result == null) return -1;

            return result.SafeLongValue;
        }
        #endregion

        #region SPSGetNodePath
        /// <summary>
        /// This SPS function can be used to return ancestry information about one or multiple given nodes, i.e.
        /// their parents and parents-of-parents all the way up to the root node or the root container of the associated volume.
        /// 
        /// The function supports nodes from multiple volumes so that ancestry information can in principal cover the root nodes
        /// of associated volumes. This option, and other options how far the retrieval may go, are not supported at this time.
        /// </summary>
        /// <param name="volumeId">Volume ID of node whose path to get.</param>
        /// <param name="nodeId">Node ID of node whose path to get.</param>
        /// <param name="includeNodeItself">Set to true if the output should list the input node as first element.</param>
        /// <param name="normalizeProperties">Set to true if names should be normalized for UI</param>
        /// <returns>Returns array of parent nodes starting with the oldest ancestor.</returns>
        [Obsolete("Data ID types have been retyped - use the long ID based overload instead.")]
        public LLList SPSGetNodePath(int volumeId, int nodeId, bool includeNodeItself, bool normalizeProperties)
        {
            return SPSGetNodePath((long)volumeId, (long)nodeId, includeNodeItself, normalizeProperties);
        }

        /// <summary>
        /// This SPS function can be used to return ancestry information about one or multiple given nodes, i.e.
        /// their parents and parents-of-parents all the way up to the root node or the root container of the associated volume.
        /// 
        /// The function supports nodes from multiple volumes so that ancestry information can in principal cover the root nodes
        /// of associated volumes. This option, and other options how far the retrieval may go, are not supported at this time.
        /// </summary>
        /// <param name="volumeId">Volume ID of node whose path to get.</param>
        /// <param name="nodeId">Node ID of node whose path to get.</param>
        /// <param name="includeNodeItself">Set to true if the output should list the input node as first element.</param>
        /// <param name="normalizeProperties">Set to true if names should be normalized for UI</param>
        /// <returns>Returns array of parent nodes starting with the oldest ancestor.</returns>
        public LLList SPSGetNodePath(long volumeId, long nodeId, bool includeNodeItself, bool normalizeProperties)
        {
            var response = Session.Execute("SPSGetNodePath",
                LLDictionaryBase.CreateKeyValuePair("VolumeID", new LLInteger(volumeId)),
                LLDictionaryBase.CreateKeyValuePair("NodeID", new LLInteger(nodeId)),
                LLDictionaryBase.CreateKeyValuePair("IncludeNodeItself", includeNodeItself),
                LLDictionaryBase.CreateKeyValuePair("NormalizeProperties", normalizeProperties)
            );
            // The key "Path" is mixed case, and the result is cast without a presence check.
            return (LLList)response["Path"];
        }

        #endregion

        #region SPSGetWidgets

        /// <summary>
        /// This SPS function retrieves widget assoc blocks for a node, augmented by data conveying language dependent information.
        /// </summary>
        /// <param name="nodeId">ID of node whose widgets to get.</param>
        /// <param name="widgetTypes">List of widget types to retrieve.</param>
        /// <returns>Returns node widgets as XFML string.</returns>
        [Obsolete("Data ID types have been retyped - use the long ID based overload instead.")]
        public Stream SPSGetWidgets(int nodeId, LLList widgetTypes)
        {
            return SPSGetWidgets((long)nodeId, widgetTypes);
        }

        /// <summary>
        /// This SPS function retrieves widget assoc blocks for a node, augmented by data conveying language dependent information.
        /// </summary>
        /// <param name="nodeId">ID of node whose widgets to get.</param>
        /// <param name="widgetTypes">List of widget types to retrieve.</param>
        /// <returns>Returns node widgets as XFML string.</returns>
        public Stream SPSGetWidgets(long nodeId, LLList widgetTypes)
        {
            Stream stream;
            var response = Session.Execute("SPSGetWidgets", out stream,
                LLDictionaryBase.CreateKeyValuePair("NodeID", new LLInteger(nodeId)), LLDictionaryBase.CreateKeyValuePair("WidgetTypes", widgetTypes)
            );
            try
            {
                return LapiDocuments.CreateReadContentStream(response, stream);
            }
            catch
            {
                try
                {
                    stream.Close();
                }
                catch // Intentional, 'error inside error'-protection
                {
                }
                throw;
            }
        }

        #endregion

        #region SPSFinalizeAdd

        /// <summary>
        /// This function finalizes the addition of a new Livelink object.It grants the creator with the initial rights that are needed for editing the object name, category values etc. while not allowing anybody else to see the object unless the object is finalised.
        /// </summary>
        [Obsolete("Data ID types have been retyped - use the long ID based overload instead.")]
        public void SPSFinalizeAdd(int volumeId, int nodeId)
        {
            SPSFinalizeAdd((long)volumeId, (long)nodeId);
        }

        /// <summary>
        /// This function finalizes the addition of a new Livelink object.It grants the creator with the initial rights that are needed for editing the object name, category values etc. while not allowing anybody else to see the object unless the object is finalised.
        /// </summary>
        public void SPSFinalizeAdd(long volumeId, long nodeId)
        {
            var response = Session.Execute("SPSFinalizeAdd",
                LLDictionaryBase.CreateKeyValuePair("VolumeID", new LLInteger(volumeId)),
                LLDictionaryBase.CreateKeyValuePair("ID", new LLInteger(nodeId))
            );
        }

        #endregion

        #region SPSGetObjectInfo

        /// <summary>
        /// This function retrieves basic information about a Livelink object from SPS.
        /// </summary>
        [Obsolete("Data ID types have been retyped - use the long ID based overload instead.")]
        public LLAssoc SPSGetObjectInfo(int volumeId, int nodeId)
        {
            return SPSGetObjectInfo((long)volumeId, (long)nodeId);
        }

        /// <summary>
        /// This function retrieves basic information about a Livelink object from SPS.
        /// </summary>
        public LLAssoc SPSGetObjectInfo(long volumeId, long nodeId)
        {
            var result =
                Session.Execute("SPSGetObjectInfo",
                    LLDictionaryBase.CreateKeyValuePair("VolumeID", new LLInteger(volumeId)),
                    LLDictionaryBase.CreateKeyValuePair("NodeID", new LLInteger(nodeId))
                );

            var objInfo = (LLAssoc)result["OBJINFO"];
            return objInfo;
        }
        #endregion
        #endregion

        #region Legacy (to be removed)
        /// <summary>Deprecated, use SPSGetObjectInfo instead</summary>
        [Obsolete("Use the method SPSGetObjectInfo instead.")]
        public LLAssoc GetSPSObjectInfo(int volumeId, int nodeId)
        {
            return GetSPSObjectInfo((long)volumeId, (long)nodeId);
        }

        /// <summary>Deprecated, use SPSGetObjectInfo instead</summary>
        [Obsolete("Use the method SPSGetObjectInfo instead.")]
        public LLAssoc GetSPSObjectInfo(long volumeId, long nodeId)
        {
            return SPSGetObjectInfo(volumeId, nodeId);
        }
        #endregion
    }
}
