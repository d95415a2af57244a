/*
 * Turns the server's document, workspace, version, rendition and category calls into typed C#
 * methods on the session inherited from LLSessionHolder. Uploads pass a Stream, a file name and
 * two dates to Execute ahead of the named pairs. Their file-path overloads open the file, read its
 * timestamps from disk and forward to the stream overload. Fetches receive the content through an
 * out stream and pair it with the size reported in the response through the static
 * CreateReadContentStream, and the caller must dispose the result. The int-ID overloads widen
 * their IDs to long and delegate, and the void calls discard whatever Execute returns.
 */
namespace AlraVia.Imaging.LLAPI
{
    using AlraVia.Imaging.LLAPI.Base;
    using System;
    using System.IO;

    /// <summary>
    /// A thin wrapper that maps each server API call by name onto Session.Execute. Each method
    /// sends named arguments and unpacks a single result key, and casts that value to the expected
    /// LL type. A missing key or a different type therefore throws at the cast.
    /// </summary>
    public class LapiDocuments : LLSessionHolder
    {
        /// <summary>
        /// The session goes to LLSessionHolder, and every instance method below reaches the server
        /// through the inherited Session, so all calls made on one instance share that session.
        /// </summary>
        public LapiDocuments(LLSession session)
            : base(session)
        {
        }

        #region Constants

        //copyOption bits for CopyObject
        public const int COPY_UNRESERVE = 0x00000100;
        /// <summary>
        /// The COPY_ values are single bits that are ORed into CopyObject's copyOption and sent
        /// unchanged. For example, COPY_CURRENTV | COPY_UNLOCKV gives 0x00000600, and adding
        /// COPY_UNRESERVE gives 0x00000700.
        /// </summary>
        public const int COPY_CURRENTV = 0x00000200;
        public const int COPY_UNLOCKV = 0x00000400;
        /// <summary>
        /// This bit lies well above the three lower COPY_ bits, so ORing all four gives 0x00040700
        /// with no overlap between them.
        /// </summary>
        public const int COPY_SET_CURRUSER = 0x00040000;

        //object types
        public const int OBJECTTYPE = 0;
        /// <summary>
        /// Each subtype below is one int that is sent whole, for example as CreateObjectEx's
        /// ObjSubType next to an objType such as OBJECTTYPE. OBJECTTYPE and LL_FOLDERSUBTYPE happen
        /// to share the value 0.
        /// </summary>
        public const int LL_FOLDERSUBTYPE = 0;
        public const int LL_DOCUMENTSUBTYPE = 144;
        public const int LL_CATEGORYSUBTYPE = 131;
        public const int LL_CATEGORYFOLDERSUBTYPE = 132;
        public const int LL_WORKFLOWMAPSUBTYPE = 128;
        public const int LL_QUERYSUBTYPE = 258;
        public const int LL_COMPOUNDDOCUMENTSUBTYPE = 136;
        public const int LL_URLSUBTYPE = 140;
        public const int LL_PROJECTSUBTYPE = 202;
        /// <summary>
        /// This value is 201 and LL_PROJECTSUBTYPE is 202, so a check for projects of both kinds
        /// has to test both values.
        /// </summary>
        public const int LL_PROJECTSUBTYPE_WITH_DOCUMENTS = 201;
        public const int LL_DISCUSSIONSUBTYPE = 215;
        public const int LL_TOPICSUBTYPE = 130;
        public const int LL_REPLYSUBTYPE = 134;
        public const int LL_CHANNELSUBTYPE = 207;
        public const int LL_NEWSSUBTYPE = 208;
        public const int LL_TASKSUBTYPE = 206;
        public const int LL_TASKLISTSUBTYPE = 204;
        public const int LL_TASKGROUPSUBTYPE = 205;
        public const int LL_TASKMILESTONESUBTYPE = 212;
        public const int LL_POLLSUBTYPE = 218;
        public const int LL_REPORTSUBTYPE = 299;
        public const int LL_EMAILVOLUMESUBTYPE = 750;
        public const int LL_EMAILFOLDERSUBTYPE = 751;
        public const int LL_EMAILSUBTYPE = 749;
        public const int LL_ENTERPRISEWORKSPACESUBTYPE = 141;
        public const int LL_PERSONALWORKSPACESUBTYPE = 142;
        public const int LL_CATEGORYWORKSPACESUBTYPE = 133;
        /// <summary>
        /// These are inclusive bounds of a subtype range, used to recognise category workspace
        /// variants by range comparison rather than by a single value.
        /// </summary>
        public const int LL_CATEGORYWORKSPACESUBTYPE_MIN = 31350;
        /// <summary>
        /// The range spans 31399 - 31350 + 1 = 50 values, so 31375 falls inside it.
        /// LL_CATEGORYWORKSPACESUBTYPE itself is 133, which lies outside the range, so a range test
        /// alone does not match it.
        /// </summary>
        public const int LL_CATEGORYWORKSPACESUBTYPE_MAX = 31399;
        public const int LL_SPWEBFOLDER = 1255;
        public const int LL_SPDOCLIBFOLDER = 1256;
        public const int LL_SPLISTFOLDER = 1253;
        public const int LL_FSAVOLUMESUBTYPE = 790;
        public const int LL_FSAFOLDERSUBTYPE = 793;
        public const int LL_UNDELETEWORKSPACESUBTYPE = 402;
        public const int LL_VIRTUALFOLDERSUBTYPE = 31288;
        /// <summary>
        /// This is 899, while LL_VIRTUALFOLDERSUBTYPE is 31288, so code that must recognise either
        /// value has to compare against both.
        /// </summary>
        public const int LL_VIRTUALFOLDERSUBTYPE_CS10U5 = 899;
        public const int LL_REPORTSWORKSPACESUBTYPE = 211;
        public const int LL_PERSONALSTAGINGFOLDERSUBTYPE = 398;
        public const int LL_PHYSOBJITEMSUBTYPE = 411;
        public const int LL_PHYSOBJITEMCOPYSUBTYPE = 419;
        public const int LL_PHYSOBJCONTAINERSUBTYPE = 412;
        public const int LL_PHYSOBJBOXSUBTYPE = 424;
        /// <summary>
        /// The shortcut subtype is 1, while LL_CREATESHORTCUT below is 0. The two feed different
        /// arguments and cannot be swapped for one another.
        /// </summary>
        public const int LL_SHORTCUTSUBTYPE = 1;
        /// <summary>
        /// Kept with the same value as LL_SHORTCUTSUBTYPE so that existing callers compile
        /// unchanged.
        /// </summary>
        [Obsolete("Use LL_SHORTCUTSUBTYPE.")]
        public const int LL_SHORTCUT = 1;
        /// <summary>
        /// The generation subtype is 2, while LL_CREATEGENERATION below is 1, so the subtype and
        /// the creation option are separate numbers.
        /// </summary>
        public const int LL_GENERATIONSUBTYPE = 2;
        /// <summary>
        /// The compiler warns at every use of LL_GENERATION. Its value stays 2, so comparisons
        /// against it behave the same as with LL_GENERATIONSUBTYPE.
        /// </summary>
        [Obsolete("Use LL_GENERATIONSUBTYPE.")]
        public const int LL_GENERATION = 2;
        public const int LL_SAPBUSINESSWORKSPACE = 848;
        public const int LL_SAPBUSINESSWORKSPACE_ASSOCIATEDVOLUME = 849;
        public const int LL_SAPRELATEDITEMFOLDER = 854;
        public const int LL_DYNAMICVIEWSUBTYPE = 900;
        public const int LL_BINDER = 31066;
        public const int LL_BINDER_ASSOCIATEDVOLUME = 310660;

        // Rights change type
        public const int LL_RIGHT_ADD = 0;
        /// <summary>
        /// These values are alternatives for SetObjectRight's changeType, and one is passed per
        /// call. ORing them collapses, for example LL_RIGHT_ADD | LL_RIGHT_UPDATE gives 1, which is
        /// just LL_RIGHT_UPDATE.
        /// </summary>
        public const int LL_RIGHT_UPDATE = 1;
        public const int LL_RIGHT_DELETE = 2;

        // Display Type
        public const int LL_DISPLAYTYPE_LIST = 0x00000000;
        /// <summary>
        /// LL_DISPLAYTYPE_LIST is 0, so (value &amp; LL_DISPLAYTYPE_LIST) is always 0. A list
        /// display can only be detected with ==, whereas FEATURED and HIDDEN occupy bits 0x1 and
        /// 0x2.
        /// </summary>
        public const int LL_DISPLAYTYPE_FEATURED = 0x00000001;
        public const int LL_DISPLAYTYPE_HIDDEN = 0x00000002;

        // Rights bits
        public const int LL_PERM_REMOVE_NODE = 0x00000080;
        /// <summary>
        /// The permission bits combine with |. LL_PERM_SEE | LL_PERM_DELETE | LL_PERM_MODIFY gives
        /// 0x2 | 0x8 | 0x10000 = 0x0001000A, the kind of mask passed as permissions to
        /// SetObjectRight or ListObjects.
        /// </summary>
        public const int LL_PERM_EDITPERMS = 0x00000010;
        public const int LL_PERM_DELETEVERSIONS = 0x00004000;
        public const int LL_PERM_DELETE = 0x00000008;
        public const int LL_PERM_EDITATTS = 0x00020000;
        public const int LL_PERM_MODIFY = 0x00010000;
        /// <summary>
        /// This value has several bits set, 0x8000, 0x1000 and 0x1. Test it with (mask &amp;
        /// LL_PERM_SEECONTENTS) == LL_PERM_SEECONTENTS rather than by checking for any overlap.
        /// </summary>
        public const int LL_PERM_SEECONTENTS = 0x00009001;
        /// <summary>
        /// 0x00009001 &amp; 0x00000002 is 0, so LL_PERM_SEECONTENTS does not include LL_PERM_SEE. A
        /// mask granting both is 0x00009003.
        /// </summary>
        public const int LL_PERM_SEE = 0x00000002;
        public const int LL_PERM_CHECKOUT = 0x00002000;
        public const int LL_PERM_CREATENODE = 0x00000004;

        // Special right IDs
        public const int LL_RIGHT_WORLD = -1;
        /// <summary>
        /// The special right IDs are negative. SetObjectRight widens rightId to long before
        /// wrapping it in LLInteger, so -1 reaches the server as -1.
        /// </summary>
        public const int LL_RIGHT_SYSTEM = -2;
        public const int LL_RIGHT_OWNER = -3;
        public const int LL_RIGHT_GROUP = -4;

        // CreateRefEx options
        public const int LL_CREATEALIAS = 0;
        /// <summary>
        /// LL_CREATEALIAS and LL_CREATESHORTCUT are both 0, so CreateReferenceEx sends RefOption 0
        /// for either of them, and code reading a RefOption cannot tell them apart.
        /// </summary>
        public const int LL_CREATESHORTCUT = 0;
        /// <summary>
        /// This is the only one of the three CreateReferenceEx options with a distinct value,
        /// sending RefOption 1.
        /// </summary>
        public const int LL_CREATEGENERATION = 1;
        #endregion

        #region Throw away keys

        /// <summary>
        /// These are the keys under which the server returns the result payload of each call. Only
        /// the value stored under the key is handed back to the caller.
        /// </summary>
        private const string ENTINFO_KEY = "ENTINFO";
        /// <summary>
        /// OBJINFO is read by AddDocument, CopyObject, CreateObjectEx and GetObjectInfo, so
        /// changing this value changes all four.
        /// </summary>
        private const string OBJINFO_KEY = "OBJINFO";
        /// <summary>
        /// WSINFO is shared by AccessCategoryWS, AccessReportsWS and AccessUndeleteWS, while the
        /// enterprise and personal workspace calls read their own keys.
        /// </summary>
        private const string WSINFO_KEY = "WSINFO";
        /// <summary>
        /// The constant's name is misspelt, but its value is the key the server actually uses.
        /// </summary>
        private const string PERONALINFO_KEY = "PERSONALINFO";

        #endregion

        #region API Methods

        #region Workspaces

        /// <summary>
        /// Sends no arguments. The result is the WSINFO entry of the response, the same key the
        /// reports and undelete workspace calls read.
        /// </summary>
        public LLAssoc AccessCategoryWS()
        {
            var results = Session.Execute("AccessCategoryWS");
            return (LLAssoc)results[WSINFO_KEY];
        }

        public LLAssoc AccessEnterpriseWS()
        {
            var results = Session.Execute("AccessEnterpriseWS");
            // AccessEnterpriseWS and AccessEnterpriseWSEx read the same ENTINFO key and differ
            // only in the call name and the DomainName pair.
            return (LLAssoc)results[ENTINFO_KEY];
        }

        /// <summary>
        /// domainName goes to CreateKeyValuePair as a plain string, whereas IDs elsewhere in this
        /// class are wrapped in LLInteger first. A null domainName is passed on without a check.
        /// </summary>
        public LLAssoc AccessEnterpriseWSEx(string domainName)
        {
            // domainName is sent to the server, so this returns the ENTINFO of that domain.
            var results = Session.Execute(
                "AccessEnterpriseWSEx",
                LLDictionaryBase.CreateKeyValuePair("DomainName", domainName));
            return (LLAssoc)results[ENTINFO_KEY];
        }

        public LLAssoc AccessPersonalWS()
        {
            var results = Session.Execute("AccessPersonalWS");
            // This is the only method that reads PERONALINFO_KEY, under the constant name as it is
            // spelt.
            return (LLAssoc)results[PERONALINFO_KEY];
        }

        public LLAssoc AccessReportsWS()
        {
            var results = Session.Execute("AccessReportsWS");
            // This is the same call shape as AccessCategoryWS and AccessUndeleteWS. Only the call
            // name sent to Execute differs among the three.
            return (LLAssoc)results[WSINFO_KEY];
        }

        public LLAssoc AccessUndeleteWS()
        {
            var results = Session.Execute("AccessUndeleteWS");
            return (LLAssoc)results[WSINFO_KEY];
        }

        #endregion

        #region Documents

        /// <summary>
        /// Widening int to long keeps every value, including negatives. For example, parentId 2000
        /// reaches the long overload as 2000L, so this overload behaves exactly like the long one
        /// apart from the compiler warning.
        /// </summary>
        [Obsolete("Data ID types have been retyped - use the long ID based overload instead.")]
        public void AddDocument(int parentVolumeId, int parentId, string fileName, string filePath, out LLAssoc objInfo, out LLAssoc versionInfo)
            => AddDocument((long)parentVolumeId, (long)parentId, fileName, filePath, out objInfo, out versionInfo);
        /// <summary>
        /// File.OpenRead asks for read access only, so a file marked read-only can still be
        /// uploaded. The node is named from fileName, not from the path, so the two may differ.
        /// </summary>
        public void AddDocument(long parentVolumeId, long parentId, string fileName, string filePath, out LLAssoc objInfo, out LLAssoc versionInfo)
        {
            // The stream is disposed only after the server call returns, because Execute reads the
            // content from it. The file's creation and modification times travel with the upload
            // as the document's dates.
            using (FileStream dataStream = File.OpenRead(filePath))
            {
                // A missing or locked file throws from File.OpenRead before any server call is
                // made. The timestamps are read through File's static methods while the stream is
                // open.
                AddDocument(
                    parentVolumeId,
                    parentId,
                    dataStream,
                    fileName,
                    File.GetCreationTime(filePath),
                    File.GetLastWriteTime(filePath),
                    out objInfo,
                    out versionInfo);
            }
        }

        [Obsolete("Data ID types have been retyped - use the long ID based overload instead.")]
        public void AddDocument(
                int parentVolumeId,
                int parentId,
                Stream dataStream,
                string fileName,
                DateTime createdDate,
                DateTime modifiedDate,
                out LLAssoc objInfo,
                out LLAssoc versionInfo)
            => AddDocument((long)parentVolumeId, (long)parentId, dataStream, fileName, createdDate, modifiedDate, out objInfo, out versionInfo);
        /// <summary>
        /// The stream, file name and two dates go positionally ahead of the named pairs, the same
        /// shape used by CreateRendition, CreateVersion, CreateVersionEx and XMLImport. This
        /// overload never disposes dataStream, so the caller keeps ownership of it.
        /// </summary>
        public void AddDocument(
                long parentVolumeId,
                long parentId,
                Stream dataStream,
                string fileName,
                DateTime createdDate,
                DateTime modifiedDate,
                out LLAssoc objInfo,
                out LLAssoc versionInfo)
        {
            // The file name is sent twice: once as the upload's file name and once as the node's
            // Name. A node created through this method therefore always takes the file's name.
            var results = Session.Execute(
                "AddDocument",
                dataStream,
                fileName,
                createdDate,
                modifiedDate,
                LLDictionaryBase.CreateKeyValuePair("ParentVolumeID", new LLInteger(parentVolumeId)),
                LLDictionaryBase.CreateKeyValuePair("ParentID", new LLInteger(parentId)),
                LLDictionaryBase.CreateKeyValuePair("Name", fileName));
            // Both out values come from the same response. If either lookup or cast throws, the
            // exception leaves the method and the caller sees neither value.
            objInfo = (LLAssoc)results[OBJINFO_KEY];
            // VERSIONINFO is written as a literal here and in CreateVersion, CreateVersionEx,
            // GetVersionInfo and PromoteVersionToMajor, rather than through a constant like
            // OBJINFO_KEY.
            versionInfo = (LLAssoc)results["VERSIONINFO"];
        }

        [Obsolete("Data ID types have been retyped - use the long ID based overload instead.")]
        public void ArrangeObjects(int documentVolumeId, int documentId)
            => ArrangeObjects((long)documentVolumeId, (long)documentId);
        /// <summary>
        /// Unlike most calls here, the IDs travel as DocumentVolumeID and DocumentID, the same
        /// names ReorderObject and SetMasterDocument use.
        /// </summary>
        public void ArrangeObjects(long documentVolumeId, long documentId)
        {
            Session.Execute(
                "ArrangeObjects",
                LLDictionaryBase.CreateKeyValuePair("DocumentVolumeID", new LLInteger(documentVolumeId)),
                LLDictionaryBase.CreateKeyValuePair("DocumentID", new LLInteger(documentId)));
        }

        [Obsolete("Data ID types have been retyped - use the long ID based overload instead.")]
        public LLAssoc CopyObject(int volumeId, int nodeId, int destinationVolumeId, int destinationNodeId, int copyOption, string newName)
            => CopyObject((long)volumeId, (long)nodeId, (long)destinationVolumeId, (long)destinationNodeId, copyOption, newName);
        /// <summary>
        /// copyOption goes as a plain int, so any COPY_ bits the caller ORed together arrive
        /// unchanged. newName is passed on with no null check.
        /// </summary>
        public LLAssoc CopyObject(long volumeId, long nodeId, long destinationVolumeId, long destinationNodeId, int copyOption, string newName)
        {
            var results = Session.Execute(
                "CopyObject",
                LLDictionaryBase.CreateKeyValuePair("VolumeID", new LLInteger(volumeId)),
                LLDictionaryBase.CreateKeyValuePair("NodeID", new LLInteger(nodeId)),
                LLDictionaryBase.CreateKeyValuePair("DstVolumeID", new LLInteger(destinationVolumeId)),
                LLDictionaryBase.CreateKeyValuePair("DstNodeID", new LLInteger(destinationNodeId)),
                LLDictionaryBase.CreateKeyValuePair("CopyOption", copyOption),
                LLDictionaryBase.CreateKeyValuePair("NewName", newName));
            // The copy call answers under the same OBJINFO key that GetObjectInfo reads, so its
            // result has the same LLAssoc type.
            return (LLAssoc)results[OBJINFO_KEY];
        }

        [Obsolete("Data ID types have been retyped - use the long ID based overload instead.")]
        public LLAssoc CreateObjectEx(int parentVolumeId, int parentId, int objType, int objSubType, string name, LLAssoc createInfo)
            => CreateObjectEx((long)parentVolumeId, (long)parentId, objType, objSubType, name, createInfo);
        /// <summary>
        /// objType and objSubType are sent as plain ints, for example OBJECTTYPE 0 with
        /// LL_DOCUMENTSUBTYPE 144 for a document, or with LL_FOLDERSUBTYPE 0 for a folder.
        /// </summary>
        public LLAssoc CreateObjectEx(long parentVolumeId, long parentId, int objType, int objSubType, string name, LLAssoc createInfo)
        {
            // A null createInfo is replaced by an empty assoc so that the server always receives a
            // createInfo value.
            if (createInfo == null)
            {
                createInfo = new LLAssoc();
            }

            // The createInfo argument name starts lower-case while its neighbours start
            // upper-case. Names reach Execute exactly as written, so their spelling has to be kept
            // as it is.
            var results = Session.Execute(
                "CreateObjectEx",
                LLDictionaryBase.CreateKeyValuePair("ParentVolumeID", new LLInteger(parentVolumeId)),
                LLDictionaryBase.CreateKeyValuePair("ParentID", new LLInteger(parentId)),
                LLDictionaryBase.CreateKeyValuePair("ObjType", objType),
                LLDictionaryBase.CreateKeyValuePair("ObjSubType", objSubType),
                LLDictionaryBase.CreateKeyValuePair("Name", name),
                LLDictionaryBase.CreateKeyValuePair("createInfo", createInfo));
            return (LLAssoc)results[OBJINFO_KEY];
        }

        [Obsolete("Data ID types have been retyped - use the long ID based overload instead.")]
        public LLAssoc CreateReferenceEx(int volumeId, int nodeId, int parentVolumeId, int parentId, string name, int refOption, LLAssoc context)
            => CreateReferenceEx((long)volumeId, (long)nodeId, (long)parentVolumeId, (long)parentId, name, refOption, context);
        /// <summary>
        /// context is passed on unchanged. Unlike createInfo in CreateObjectEx, a null context is
        /// not replaced before the call.
        /// </summary>
        public LLAssoc CreateReferenceEx(long volumeId, long nodeId, long parentVolumeId, long parentId, string name, int refOption, LLAssoc context)
        {
            var results = Session.Execute(
                "CreateReferenceEx",
                LLDictionaryBase.CreateKeyValuePair("VolumeID", new LLInteger(volumeId)),
                LLDictionaryBase.CreateKeyValuePair("NodeID", new LLInteger(nodeId)),
                LLDictionaryBase.CreateKeyValuePair("ParentVolumeID", new LLInteger(parentVolumeId)),
                LLDictionaryBase.CreateKeyValuePair("ParentID", new LLInteger(parentId)),
                LLDictionaryBase.CreateKeyValuePair("Name", name),
                LLDictionaryBase.CreateKeyValuePair("RefOption", refOption),
                LLDictionaryBase.CreateKeyValuePair("context", context));
            // REFINFO is read only here. A response without it makes the indexer or the cast
            // throw.
            return (LLAssoc)results["REFINFO"];
        }

        [Obsolete("Data ID types have been retyped - use the long ID based overload instead.")]
        public LLAssoc CreateReleaseRevision(int volumeId, int nodeId, int relType, string relName, int relNum, int relOption)
            => CreateReleaseRevision((long)volumeId, (long)nodeId, relType, relName, relNum, relOption);
        /// <summary>
        /// relType, relNum and relOption are sent as plain ints. Only the volume and node IDs are
        /// widened and wrapped in LLInteger.
        /// </summary>
        public LLAssoc CreateReleaseRevision(long volumeId, long nodeId, int relType, string relName, int relNum, int relOption)
        {
            var results = Session.Execute(
                "CreateReleaseRevision",
                LLDictionaryBase.CreateKeyValuePair("VolumeID", new LLInteger(volumeId)),
                LLDictionaryBase.CreateKeyValuePair("NodeID", new LLInteger(nodeId)),
                LLDictionaryBase.CreateKeyValuePair("RelType", relType),
                LLDictionaryBase.CreateKeyValuePair("RelName", relName),
                LLDictionaryBase.CreateKeyValuePair("RelNum", relNum),
                LLDictionaryBase.CreateKeyValuePair("RelOption", relOption));
            // The result is the RELINFO entry. The listing counterpart, ListReleasesRevisions,
            // reads RELEASES instead.
            return (LLAssoc)results["RELINFO"];
        }

        [Obsolete("Data ID types have been retyped - use the long ID based overload instead.")]
        public LLAssoc CreateRendition(int volumeId, int nodeId, int versionId, string renditionType, string filePath)
            => CreateRendition((long)volumeId, (long)nodeId, versionId, renditionType, filePath);
        public LLAssoc CreateRendition(long volumeId, long nodeId, int versionId, string renditionType, string filePath)
        {
            // FileMode.Open with no FileAccess argument opens the file for read and write. A
            // read-only file therefore fails here even though it is only read, unlike the
            // File.OpenRead used by the other file-path overloads.
            using (FileStream dataStream = new FileStream(filePath, FileMode.Open))
            {
                // The arguments go in as (fileName, renditionType), which is the order of the
                // stream overload below. The path is sent as the file name.
                var results = CreateRendition(
                    volumeId,
                    nodeId,
                    versionId,
                    filePath,
                    renditionType,
                    dataStream,
                    File.GetCreationTime(filePath),
                    File.GetLastWriteTime(filePath));

                // results is returned from inside the using block, so the FileStream is disposed
                // as control leaves, after the server call has already returned.
                return results;
            }
        }

        [Obsolete("Data ID types have been retyped - use the long ID based overload instead.")]
        public LLAssoc CreateRendition(
                int volumeId,
                int nodeId,
                int versionId,
                string fileName,
                string renditionType,
                Stream dataStream,
                DateTime createdDate,
                DateTime modifiedDate)
            => CreateRendition((long)volumeId, (long)nodeId, versionId, fileName, renditionType, dataStream, createdDate, modifiedDate);
        /// <summary>
        /// versionId stays an int in every overload while the IDs are long. The rendition type
        /// travels as RenditionName, the same argument name that DeleteRendition and FetchRendition
        /// fill from renditionName.
        /// </summary>
        public LLAssoc CreateRendition(
                long volumeId,
                long nodeId,
                int versionId,
                string fileName,
                string renditionType,
                Stream dataStream,
                DateTime createdDate,
                DateTime modifiedDate)
        {
            var results = Session.Execute(
                "CreateRendition",
                dataStream,
                fileName,
                createdDate,
                modifiedDate,
                LLDictionaryBase.CreateKeyValuePair("VolumeID", new LLInteger(volumeId)),
                LLDictionaryBase.CreateKeyValuePair("NodeID", new LLInteger(nodeId)),
                LLDictionaryBase.CreateKeyValuePair("VersionID", versionId),
                LLDictionaryBase.CreateKeyValuePair("RenditionName", renditionType));
            // RENDITIONINFO is read only by this call. ListRenditions reads RENDITIONS.
            return (LLAssoc)results["RENDITIONINFO"];
        }

        [Obsolete("Data ID types have been retyped - use the long ID based overload instead.")]
        public LLAssoc CreateVersion(int volumeId, int nodeId, string filePath)
            => CreateVersion((long)volumeId, (long)nodeId, filePath);
        /// <summary>
        /// Only the last path segment names the upload. For example,
        /// Path.GetFileName("C:\\docs\\report.pdf") gives "report.pdf", so the local folder is not
        /// sent.
        /// </summary>
        public LLAssoc CreateVersion(long volumeId, long nodeId, string filePath)
        {
            // File.OpenRead opens for reading only, unlike the FileMode.Open stream in
            // CreateRendition, so a read-only file works here.
            using (FileStream dataStream = File.OpenRead(filePath))
            {
                return CreateVersion(
                    volumeId, nodeId, dataStream,
                    Path.GetFileName(filePath),
                    File.GetCreationTime(filePath),
                    File.GetLastWriteTime(filePath));
            }
        }

        [Obsolete("Data ID types have been retyped - use the long ID based overload instead.")]
        public LLAssoc CreateVersion(
                int volumeId,
                int nodeId,
                Stream dataStream,
                string fileName,
                DateTime createdDate,
                DateTime modifiedDate)
            => CreateVersion((long)volumeId, (long)nodeId, dataStream, fileName, createdDate, modifiedDate);
        /// <summary>
        /// Sends just the upload and the two IDs. CreateVersionEx below sends the same upload and
        /// adds a createInfo assoc.
        /// </summary>
        public LLAssoc CreateVersion(
                long volumeId,
                long nodeId,
                Stream dataStream,
                string fileName,
                DateTime createdDate,
                DateTime modifiedDate)
        {
            var results = Session.Execute(
                "CreateVersion",
                dataStream,
                fileName,
                createdDate,
                modifiedDate,
                LLDictionaryBase.CreateKeyValuePair("VolumeID", new LLInteger(volumeId)),
                LLDictionaryBase.CreateKeyValuePair("NodeID", new LLInteger(nodeId)));
            // The version result comes from the same VERSIONINFO key that AddDocument writes to
            // its versionInfo out parameter.
            return (LLAssoc)results["VERSIONINFO"];
        }

        [Obsolete("Data ID types have been retyped - use the long ID based overload instead.")]
        public LLAssoc CreateVersionEx(int volumeId, int nodeId, LLAssoc createInfo, string filePath)
            => CreateVersionEx((long)volumeId, (long)nodeId, createInfo, filePath);
        /// <summary>
        /// createInfo is passed through as given. No empty assoc is substituted for null, as
        /// CreateObjectEx does.
        /// </summary>
        public LLAssoc CreateVersionEx(long volumeId, long nodeId, LLAssoc createInfo, string filePath)
        {
            using (FileStream dataStream = File.OpenRead(filePath))
            {
                // The stream overload is called inside the using block, so the file stays open
                // until the upload call returns.
                return CreateVersionEx(
                    volumeId, nodeId, createInfo, dataStream,
                    Path.GetFileName(filePath),
                    File.GetCreationTime(filePath),
                    File.GetLastWriteTime(filePath));
            }
        }

        [Obsolete("Data ID types have been retyped - use the long ID based overload instead.")]
        public LLAssoc CreateVersionEx(
                int volumeId,
                int nodeId,
                LLAssoc createInfo,
                Stream dataStream,
                string fileName,
                DateTime createdDate,
                DateTime modifiedDate)
            => CreateVersionEx((long)volumeId, (long)nodeId, createInfo, dataStream, fileName, createdDate, modifiedDate);
        public LLAssoc CreateVersionEx(
                long volumeId,
                long nodeId,
                LLAssoc createInfo,
                Stream dataStream,
                string fileName,
                DateTime createdDate,
                DateTime modifiedDate)
        {
            // The argument names here are volumeID and objectID, starting lower-case, and nodeId
            // travels under objectID rather than NodeID. They are sent exactly as written.
            var results = Session.Execute(
                "CreateVersionEx",
                dataStream,
                fileName,
                createdDate,
                modifiedDate,
                LLDictionaryBase.CreateKeyValuePair("volumeID", new LLInteger(volumeId)),
                LLDictionaryBase.CreateKeyValuePair("objectID", new LLInteger(nodeId)),
                LLDictionaryBase.CreateKeyValuePair("createInfo", createInfo));
            return (LLAssoc)results["VERSIONINFO"];
        }

        [Obsolete("Data ID types have been retyped - use the long ID based overload instead.")]
        public void DeleteObject(int volumeId, int nodeId)
            => DeleteObject((long)volumeId, (long)nodeId);
        /// <summary>
        /// Returns nothing. Success is simply that Execute returned without throwing, and the
        /// response is not inspected.
        /// </summary>
        public void DeleteObject(long volumeId, long nodeId)
        {
            Session.Execute(
                "DeleteObject",
                LLDictionaryBase.CreateKeyValuePair("VolumeID", new LLInteger(volumeId)),
                LLDictionaryBase.CreateKeyValuePair("NodeID", new LLInteger(nodeId)));
        }

        [Obsolete("Data ID types have been retyped - use the long ID based overload instead.")]
        public void DeleteRendition(int volumeId, int nodeId, int versionId, string renditionName)
            => DeleteRendition((long)volumeId, (long)nodeId, versionId, renditionName);
        /// <summary>
        /// renditionName is sent as RenditionName, the same argument that CreateRendition fills
        /// from its renditionType parameter.
        /// </summary>
        public void DeleteRendition(long volumeId, long nodeId, int versionId, string renditionName)
        {
            Session.Execute(
                "DeleteRendition",
                LLDictionaryBase.CreateKeyValuePair("VolumeID", new LLInteger(volumeId)),
                LLDictionaryBase.CreateKeyValuePair("NodeID", new LLInteger(nodeId)),
                LLDictionaryBase.CreateKeyValuePair("VersionID", versionId),
                LLDictionaryBase.CreateKeyValuePair("RenditionName", renditionName));
        }

        [Obsolete("Data ID types have been retyped - use the long ID based overload instead.")]
        public void DeleteVersion(int volumeId, int nodeId, int versionId)
            => DeleteVersion((long)volumeId, (long)nodeId, versionId);
        /// <summary>
        /// versionId stays an int and is passed unwrapped, while the two IDs are wrapped in
        /// LLInteger.
        /// </summary>
        public void DeleteVersion(long volumeId, long nodeId, int versionId)
        {
            Session.Execute(
                "DeleteVersion",
                LLDictionaryBase.CreateKeyValuePair("VolumeID", new LLInteger(volumeId)),
                LLDictionaryBase.CreateKeyValuePair("NodeID", new LLInteger(nodeId)),
                LLDictionaryBase.CreateKeyValuePair("VersionID", versionId));
        }

        [Obsolete("Data ID types have been retyped - use the long ID based overload instead.")]
        public Stream FetchRendition(int volumeId, int nodeId, int versionId, string renditionName)
            => FetchRendition((long)volumeId, (long)nodeId, versionId, renditionName);
        /// <summary>
        /// Execute hands the content back through the out stream next to the result assoc. The
        /// assoc supplies FILEATTRIBUTES for the size, and the stream supplies the bytes.
        /// </summary>
        public Stream FetchRendition(long volumeId, long nodeId, int versionId, string renditionName)
        {
            Stream metadataStream;

            var results = Session.Execute(
                "FetchRendition",
                out metadataStream,
                LLDictionaryBase.CreateKeyValuePair("VolumeID", new LLInteger(volumeId)),
                LLDictionaryBase.CreateKeyValuePair("NodeID", new LLInteger(nodeId)),
                LLDictionaryBase.CreateKeyValuePair("VersionID", versionId),
                LLDictionaryBase.CreateKeyValuePair("RenditionName", renditionName));

            // The wrapper keeps the content stream open, so the caller must dispose the returned
            // stream. Unlike XMLExport, this method does not close the stream when wrapping fails.
            return CreateReadContentStream(
                results,
                metadataStream);
        }

        [Obsolete("Data ID types have been retyped - use the long ID based overload instead.")]
        public Stream FetchVersion(int volumeId, int nodeId, int versionId)
            => FetchVersion((long)volumeId, (long)nodeId, versionId);
        /// <summary>
        /// This has the same flow as FetchRendition without a rendition name.
        /// CreateReadContentStream throws if the response lacks FILEATTRIBUTES or DATAFORKSIZE.
        /// </summary>
        public Stream FetchVersion(long volumeId, long nodeId, int versionId)
        {
            Stream metadataStream;

            var results = Session.Execute(
                "FetchVersion",
                out metadataStream,
                LLDictionaryBase.CreateKeyValuePair("VolumeID", new LLInteger(volumeId)),
                LLDictionaryBase.CreateKeyValuePair("NodeID", new LLInteger(nodeId)),
                LLDictionaryBase.CreateKeyValuePair("VersionID", versionId));

            // The caller must dispose the returned stream. A failure while wrapping leaves
            // metadataStream unclosed here.
            return CreateReadContentStream(
                results,
                metadataStream);
        }

        [Obsolete("Data ID types have been retyped - use the long ID based overload instead.")]
        public int GetNumberOfObjects(int volumeId, int nodeId)
            => GetNumberOfObjects((long)volumeId, (long)nodeId);
        /// <summary>
        /// Both IDs are sent. The count comes from NOBJECTS, and the method returns an int rather
        /// than an LL value.
        /// </summary>
        public int GetNumberOfObjects(long volumeId, long nodeId)
        {
            var results = Session.Execute(
                "GetNumberOfObjects",
                LLDictionaryBase.CreateKeyValuePair("VolumeID", new LLInteger(volumeId)),
                LLDictionaryBase.CreateKeyValuePair("NodeID", new LLInteger(nodeId)));
            // The count is narrowed to int through the LLInteger conversion operator.
            return (int)(LLInteger)results["NOBJECTS"];
        }

        [Obsolete("Data ID types have been retyped - use the long ID based overload instead.")]
        public int GetNumberOfReferences(int volumeId, int nodeId, int refOption)
            => GetNumberOfReferences((long)volumeId, (long)nodeId, refOption);
        /// <summary>
        /// refOption is sent together with the volume and node IDs.
        /// </summary>
        public int GetNumberOfReferences(long volumeId, long nodeId, int refOption)
        {
            var results = Session.Execute(
                "GetNumberOfReferences",
                LLDictionaryBase.CreateKeyValuePair("VolumeID", new LLInteger(volumeId)),
                LLDictionaryBase.CreateKeyValuePair("NodeID", new LLInteger(nodeId)),
                LLDictionaryBase.CreateKeyValuePair("RefOption", refOption));
            // NREFERENCES is also the key GetOutdatedCategoryReferences reads, so both counts come
            // back the same way.
            return (int)(LLInteger)results["NREFERENCES"];
        }

        [Obsolete("Data ID types have been retyped - use the long ID based overload instead.")]
        public int GetNumberOfReleasesRevisions(int volumeId, int nodeId, int relOption)
            => GetNumberOfReleasesRevisions((long)volumeId, (long)nodeId, relOption);
        /// <summary>
        /// relOption is passed as a plain int alongside the two wrapped IDs.
        /// </summary>
        public int GetNumberOfReleasesRevisions(long volumeId, long nodeId, int relOption)
        {
            var results = Session.Execute(
                "GetNumberOfReleasesRevisions",
                LLDictionaryBase.CreateKeyValuePair("VolumeID", new LLInteger(volumeId)),
                LLDictionaryBase.CreateKeyValuePair("NodeID", new LLInteger(nodeId)),
                LLDictionaryBase.CreateKeyValuePair("RelOption", relOption));

            // The key is NRELEASES even though the call name mentions revisions, while
            // ListReleasesRevisions reads RELEASES.
            return (int)(LLInteger)results["NRELEASES"];
        }

        [Obsolete("Data ID types have been retyped - use the long ID based overload instead.")]
        public int GetNumberOfRenditions(int volumeId, int nodeId, int VersionId)
            => GetNumberOfRenditions((long)volumeId, (long)nodeId, VersionId);
        /// <summary>
        /// The parameter is spelt VersionId with a capital V, and it is sent under VersionID like
        /// the other version calls.
        /// </summary>
        public int GetNumberOfRenditions(long volumeId, long nodeId, int VersionId)
        {
            var results = Session.Execute(
                "GetNumberOfRenditions",
                LLDictionaryBase.CreateKeyValuePair("VolumeID", new LLInteger(volumeId)),
                LLDictionaryBase.CreateKeyValuePair("NodeID", new LLInteger(nodeId)),
                LLDictionaryBase.CreateKeyValuePair("VersionID", VersionId));

            // The count is narrowed to int through the LLInteger conversion, the same way as
            // GetNumberOfObjects.
            return (int)(LLInteger)results["NRENDITIONS"];
        }

        /// <summary>
        /// Narrows the long ID to int. IDs above int.MaxValue wrap around instead of throwing,
        /// because the cast is unchecked by default.
        /// </summary>
        [Obsolete]
        public int GetObjectIDByNickname(string nickName)
            => (int)GetObjectIDByNicknameLong(nickName);

        /// <summary>
        /// Both nickname overloads carry [Obsolete] with no message, and this one is the only one
        /// that calls the server. The int overload narrows its result, so 2147483648 comes back as
        /// -2147483648.
        /// </summary>
        [Obsolete]
        public long GetObjectIDByNicknameLong(string nickName)
        {
            // The nickname goes as a plain string under Nickname, and the ID is read from NODEID.
            var results = Session.Execute(
                "GetObjectIDByNickname",
                LLDictionaryBase.CreateKeyValuePair("Nickname", nickName));
            // SafeLongValue is used so that the ID is read as long, whatever the width of the
            // server value.
            return ((LLInteger)results["NODEID"]).SafeLongValue;
        }

        [Obsolete("Data ID types have been retyped - use the long ID based overload instead.")]
        public LLAssoc GetObjectInfo(int volumeId, int nodeId)
            => GetObjectInfo((long)volumeId, (long)nodeId);
        /// <summary>
        /// The result is the same OBJINFO assoc that AddDocument, CopyObject and CreateObjectEx
        /// return.
        /// </summary>
        public LLAssoc GetObjectInfo(long volumeId, long nodeId)
        {
            var results = Session.Execute(
                "GetObjectInfo",
                LLDictionaryBase.CreateKeyValuePair("VolumeID", new LLInteger(volumeId)),
                LLDictionaryBase.CreateKeyValuePair("NodeID", new LLInteger(nodeId)));

            return (LLAssoc)results[OBJINFO_KEY];
        }

        [Obsolete("Data ID types have been retyped - use the long ID based overload instead.")]
        public LLAssoc GetObjectNickname(int volumeId, int nodeId)
            => GetObjectNickname((long)volumeId, (long)nodeId);
        /// <summary>
        /// Returns the whole NICKNAMEINFO assoc rather than a string, so the caller takes what it
        /// needs from that assoc.
        /// </summary>
        public LLAssoc GetObjectNickname(long volumeId, long nodeId)
        {
            var results = Session.Execute(
                "GetObjectNickname",
                LLDictionaryBase.CreateKeyValuePair("VolumeID", new LLInteger(volumeId)),
                LLDictionaryBase.CreateKeyValuePair("NodeID", new LLInteger(nodeId)));

            return (LLAssoc)results["NICKNAMEINFO"];
        }

        [Obsolete("Data ID types have been retyped - use the long ID based overload instead.")]
        public LLRecArray GetObjectRights(int volumeId, int nodeId)
            => GetObjectRights((long)volumeId, (long)nodeId);
        /// <summary>
        /// The rights come back as one LLRecArray under RIGHTS. Single entries are changed through
        /// SetObjectRight rather than by editing this array.
        /// </summary>
        public LLRecArray GetObjectRights(long volumeId, long nodeId)
        {
            var results = Session.Execute(
                "GetObjectRights",
                LLDictionaryBase.CreateKeyValuePair("VolumeID", new LLInteger(volumeId)),
                LLDictionaryBase.CreateKeyValuePair("NodeID", new LLInteger(nodeId)));
            return (LLRecArray)results["RIGHTS"];
        }

        public LLAssoc GetServerInfo()
        {
            var results = Session.Execute("GetServerInfo");
            // Takes no arguments and returns the SERVERINFO entry as an LLAssoc.
            return (LLAssoc)results["SERVERINFO"];
        }

        [Obsolete("Data ID types have been retyped - use the long ID based overload instead.")]
        public string GetUniqueObject(int volumeId, int nodeId, LLAssoc nodeInfo)
            => GetUniqueObject((long)volumeId, (long)nodeId, nodeInfo);
        /// <summary>
        /// nodeInfo is passed on unchanged with no null check, and the result is converted to a CLR
        /// string.
        /// </summary>
        public string GetUniqueObject(long volumeId, long nodeId, LLAssoc nodeInfo)
        {
            var results = Session.Execute(
                "GetUniqueObject",
                LLDictionaryBase.CreateKeyValuePair("VolumeID", new LLInteger(volumeId)),
                LLDictionaryBase.CreateKeyValuePair("NodeID", new LLInteger(nodeId)),
                LLDictionaryBase.CreateKeyValuePair("nodeInfo", nodeInfo));
            // The unique name comes back as an LLString and is converted to a CLR string here.
            return (string)(LLString)results["NAME"];
        }

        [Obsolete("Data ID types have been retyped - use the long ID based overload instead.")]
        public LLString GetURLAddress(int volumeId, int nodeId)
            => GetURLAddress((long)volumeId, (long)nodeId);
        /// <summary>
        /// Unlike GetUniqueObject, the address is returned as an LLString without conversion.
        /// SetURLAddress, by contrast, takes a plain string.
        /// </summary>
        public LLString GetURLAddress(long volumeId, long nodeId)
        {
            var results = Session.Execute(
                "GetURLAddress",
                LLDictionaryBase.CreateKeyValuePair("VolumeID", new LLInteger(volumeId)),
                LLDictionaryBase.CreateKeyValuePair("NodeID", new LLInteger(nodeId)));

            return (LLString)results["ADDRESS"];
        }

        [Obsolete("Data ID types have been retyped - use the long ID based overload instead.")]
        public LLAssoc GetVersionInfo(int volumeId, int nodeId, int versionId)
            => GetVersionInfo((long)volumeId, (long)nodeId, versionId);
        /// <summary>
        /// The result is read from VERSIONINFO, the same key CreateVersion returns.
        /// </summary>
        public LLAssoc GetVersionInfo(long volumeId, long nodeId, int versionId)
        {
            var results = Session.Execute(
                "GetVersionInfo",
                LLDictionaryBase.CreateKeyValuePair("VolumeID", new LLInteger(volumeId)),
                LLDictionaryBase.CreateKeyValuePair("NodeID", new LLInteger(nodeId)),
                LLDictionaryBase.CreateKeyValuePair("VersionID", versionId));

            return (LLAssoc)results["VERSIONINFO"];
        }

        public LLAssoc ListDateFormats()
        {
            var results = Session.Execute("ListDateFormats");
            // Takes no arguments. The formats come back as one assoc under DATEFORMATS.
            return (LLAssoc)results["DATEFORMATS"];
        }

        [Obsolete("Data ID types have been retyped - use the long ID based overload instead.")]
        public LLRecArray ListObjectAudit(int volumeId, int nodeId)
            => ListObjectAudit((long)volumeId, (long)nodeId);
        /// <summary>
        /// The audit entries come back as an LLRecArray under AUDITS.
        /// </summary>
        public LLRecArray ListObjectAudit(long volumeId, long nodeId)
        {
            var results = Session.Execute(
                "ListObjectAudit",
                LLDictionaryBase.CreateKeyValuePair("VolumeID", new LLInteger(volumeId)),
                LLDictionaryBase.CreateKeyValuePair("NodeID", new LLInteger(nodeId)));

            return (LLRecArray)results["AUDITS"];
        }

        [Obsolete("Data ID types have been retyped - use the long ID based overload instead.")]
        public LLRecArray ListObjects(int volumeId, int nodeId, string viewName, string queryStr, int permissions)
            => ListObjects((long)volumeId, (long)nodeId, viewName, queryStr, permissions);
        /// <summary>
        /// viewName and queryStr go as plain strings, and permissions as an int mask such as
        /// LL_PERM_SEE, which is 0x2. The children come back under CHILDREN.
        /// </summary>
        public LLRecArray ListObjects(long volumeId, long nodeId, string viewName, string queryStr, int permissions)
        {
            var results = Session.Execute(
                "ListObjects",
                LLDictionaryBase.CreateKeyValuePair("VolumeID", new LLInteger(volumeId)),
                LLDictionaryBase.CreateKeyValuePair("NodeID", new LLInteger(nodeId)),
                LLDictionaryBase.CreateKeyValuePair("ViewName", viewName),
                LLDictionaryBase.CreateKeyValuePair("QueryStr", queryStr),
                LLDictionaryBase.CreateKeyValuePair("Permissions", permissions));
            return (LLRecArray)results["CHILDREN"];
        }

        [Obsolete("Data ID types have been retyped - use the long ID based overload instead.")]
        public LLRecArray ListReferences(int volumeId, int nodeId, int refOption, int permissions)
            => ListReferences((long)volumeId, (long)nodeId, refOption, permissions);
        /// <summary>
        /// refOption and permissions are both plain ints. The result is read from REFERENCES, while
        /// the count call reads NREFERENCES.
        /// </summary>
        public LLRecArray ListReferences(long volumeId, long nodeId, int refOption, int permissions)
        {
            var results = Session.Execute(
                "ListReferences",
                LLDictionaryBase.CreateKeyValuePair("VolumeID", new LLInteger(volumeId)),
                LLDictionaryBase.CreateKeyValuePair("NodeID", new LLInteger(nodeId)),
                LLDictionaryBase.CreateKeyValuePair("RefOption", refOption),
                LLDictionaryBase.CreateKeyValuePair("Permissions", permissions));
            return (LLRecArray)results["REFERENCES"];
        }

        [Obsolete("Data ID types have been retyped - use the long ID based overload instead.")]
        public LLRecArray ListReleasesRevisions(int volumeId, int nodeId, int relOption)
            => ListReleasesRevisions((long)volumeId, (long)nodeId, relOption);
        /// <summary>
        /// The result is read from RELEASES, while GetNumberOfReleasesRevisions reads NRELEASES.
        /// </summary>
        public LLRecArray ListReleasesRevisions(long volumeId, long nodeId, int relOption)
        {
            var results = Session.Execute(
                "ListReleasesRevisions",
                LLDictionaryBase.CreateKeyValuePair("VolumeID", new LLInteger(volumeId)),
                LLDictionaryBase.CreateKeyValuePair("NodeID", new LLInteger(nodeId)),
                LLDictionaryBase.CreateKeyValuePair("RelOption", relOption));
            return (LLRecArray)results["RELEASES"];
        }

        [Obsolete("Data ID types have been retyped - use the long ID based overload instead.")]
        public LLAssoc ListRenditions(int volumeId, int nodeId, int versionId)
            => ListRenditions((long)volumeId, (long)nodeId, versionId);
        /// <summary>
        /// Returns an LLAssoc rather than the LLRecArray that ListVersions returns, so the two
        /// results are handled differently.
        /// </summary>
        public LLAssoc ListRenditions(long volumeId, long nodeId, int versionId)
        {
            var results = Session.Execute(
                "ListRenditions",
                LLDictionaryBase.CreateKeyValuePair("VolumeID", new LLInteger(volumeId)),
                LLDictionaryBase.CreateKeyValuePair("NodeID", new LLInteger(nodeId)),
                LLDictionaryBase.CreateKeyValuePair("VersionID", versionId));
            return (LLAssoc)results["RENDITIONS"];
        }

        public LLAssoc ListSystemVolume()
        {
            var results = Session.Execute("ListSystemVolume");
            // Takes no arguments and reads SYSINFO.
            return (LLAssoc)results["SYSINFO"];
        }

        [Obsolete("Data ID types have been retyped - use the long ID based overload instead.")]
        public LLRecArray ListVersions(int volumeId, int nodeId)
            => ListVersions((long)volumeId, (long)nodeId);
        /// <summary>
        /// The versions come back as an LLRecArray under VERSIONS.
        /// </summary>
        public LLRecArray ListVersions(long volumeId, long nodeId)
        {
            var results = Session.Execute(
                "ListVersions",
                LLDictionaryBase.CreateKeyValuePair("VolumeID", new LLInteger(volumeId)),
                LLDictionaryBase.CreateKeyValuePair("NodeID", new LLInteger(nodeId)));
            return (LLRecArray)results["VERSIONS"];
        }

        [Obsolete("Data ID types have been retyped - use the long ID based overload instead.")]
        public void LockVersion(int volumeId, int nodeId, int versionId)
            => LockVersion((long)volumeId, (long)nodeId, versionId);
        /// <summary>
        /// Sends the same three arguments as UnlockVersion, which differs only in the call name.
        /// </summary>
        public void LockVersion(long volumeId, long nodeId, int versionId)
        {
            Session.Execute(
                "LockVersion",
                LLDictionaryBase.CreateKeyValuePair("VolumeID", new LLInteger(volumeId)),
                LLDictionaryBase.CreateKeyValuePair("NodeID", new LLInteger(nodeId)),
                LLDictionaryBase.CreateKeyValuePair("VersionID", versionId));
        }

        [Obsolete("Data ID types have been retyped - use the long ID based overload instead.")]
        public void MoveObject(int volumeId, int nodeId, int dstVolumeId, int dstNodeId)
            => MoveObject((long)volumeId, (long)nodeId, (long)dstVolumeId, (long)dstNodeId);
        /// <summary>
        /// Unlike CopyObject, this call sends no copy option and no new name, and it reads nothing
        /// back.
        /// </summary>
        public void MoveObject(long volumeId, long nodeId, long dstVolumeId, long dstNodeId)
        {
            Session.Execute(
                "MoveObject",
                LLDictionaryBase.CreateKeyValuePair("VolumeID", new LLInteger(volumeId)),
                LLDictionaryBase.CreateKeyValuePair("NodeID", new LLInteger(nodeId)),
                LLDictionaryBase.CreateKeyValuePair("DstVolumeID", new LLInteger(dstVolumeId)),
                LLDictionaryBase.CreateKeyValuePair("DstNodeID", new LLInteger(dstNodeId)));
        }

        [Obsolete]
        public LLAssoc PromoteVersionToMajor(int volumeId, int objectId, int versionNum, LLAssoc promoteInfo)
            => PromoteVersionToMajor((long)volumeId, (long)objectId, versionNum, promoteInfo);
        /// <summary>
        /// Both overloads are marked [Obsolete], and the arguments go with lower-case names. The
        /// version is sent as versionNum rather than VersionID.
        /// </summary>
        [Obsolete]
        public LLAssoc PromoteVersionToMajor(long volumeId, long objectId, int versionNum, LLAssoc promoteInfo)
        {
            var results = Session.Execute(
                "PromoteVersionToMajor",
                LLDictionaryBase.CreateKeyValuePair("volumeID", new LLInteger(volumeId)),
                LLDictionaryBase.CreateKeyValuePair("objectID", new LLInteger(objectId)),
                LLDictionaryBase.CreateKeyValuePair("versionNum", versionNum),
                LLDictionaryBase.CreateKeyValuePair("promoteInfo", promoteInfo));
            return (LLAssoc)results["VERSIONINFO"];
        }

        [Obsolete("Data ID types have been retyped - use the long ID based overload instead.")]
        public void PurgeVersions(int volumeId, int nodeId, int nToKeep)
            => PurgeVersions((long)volumeId, (long)nodeId, nToKeep);
        /// <summary>
        /// nToKeep is sent unchecked as NToKeep, so zero or negative values reach the server as
        /// they are.
        /// </summary>
        public void PurgeVersions(long volumeId, long nodeId, int nToKeep)
        {
            Session.Execute(
                "PurgeVersions",
                LLDictionaryBase.CreateKeyValuePair("VolumeID", new LLInteger(volumeId)),
                LLDictionaryBase.CreateKeyValuePair("NodeID", new LLInteger(nodeId)),
                LLDictionaryBase.CreateKeyValuePair("NToKeep", nToKeep));
        }

        [Obsolete("Data ID types have been retyped - use the long ID based overload instead.")]
        public void RemoveObjectNickname(int volumeId, int nodeId)
            => RemoveObjectNickname((long)volumeId, (long)nodeId);
        /// <summary>
        /// Sends only the two IDs. The counterpart UpdateObjectNickname adds newNickname.
        /// </summary>
        public void RemoveObjectNickname(long volumeId, long nodeId)
        {
            Session.Execute(
                "RemoveObjectNickname",
                LLDictionaryBase.CreateKeyValuePair("VolumeID", new LLInteger(volumeId)),
                LLDictionaryBase.CreateKeyValuePair("NodeID", new LLInteger(nodeId)));
        }

        [Obsolete("Data ID types have been retyped - use the long ID based overload instead.")]
        public void ReorderObject(int documentVolumeId, int documentId, int position)
            => ReorderObject((long)documentVolumeId, (long)documentId, position);
        /// <summary>
        /// position is sent as a plain int with no range check, under the DocumentVolumeID and
        /// DocumentID names.
        /// </summary>
        public void ReorderObject(long documentVolumeId, long documentId, int position)
        {
            Session.Execute(
                "ReorderObject",
                LLDictionaryBase.CreateKeyValuePair("DocumentVolumeID", new LLInteger(documentVolumeId)),
                LLDictionaryBase.CreateKeyValuePair("DocumentID", new LLInteger(documentId)),
                LLDictionaryBase.CreateKeyValuePair("Position", position));
        }

        [Obsolete("Data ID types have been retyped - use the long ID based overload instead.")]
        public void ReserveObject(int volumeId, int nodeId, int reservedBy)
            => ReserveObject((long)volumeId, (long)nodeId, (long)reservedBy);
        /// <summary>
        /// reservedBy is treated like an ID, widened to long and wrapped in LLInteger. The int
        /// overload widens it too.
        /// </summary>
        public void ReserveObject(long volumeId, long nodeId, long reservedBy)
        {
            Session.Execute(
                "ReserveObject",
                LLDictionaryBase.CreateKeyValuePair("VolumeID", new LLInteger(volumeId)),
                LLDictionaryBase.CreateKeyValuePair("NodeID", new LLInteger(nodeId)),
                LLDictionaryBase.CreateKeyValuePair("ReservedBy", new LLInteger(reservedBy)));
        }

        [Obsolete("Data ID types have been retyped - use the long ID based overload instead.")]
        public LLRecArray RunReport(int volumeId, int nodeId, LLList inputs)
            => RunReport((long)volumeId, (long)nodeId, inputs);
        /// <summary>
        /// The arguments go as volumeID and nodeID with lower-case starts, and inputs is an LLList
        /// passed unchanged. The rows come back under REPORTDATA.
        /// </summary>
        public LLRecArray RunReport(long volumeId, long nodeId, LLList inputs)
        {
            var results = Session.Execute(
                "RunReport",
                LLDictionaryBase.CreateKeyValuePair("volumeID", new LLInteger(volumeId)),
                LLDictionaryBase.CreateKeyValuePair("nodeID", new LLInteger(nodeId)),
                LLDictionaryBase.CreateKeyValuePair("inputs", inputs));
            return (LLRecArray)results["REPORTDATA"];
        }

        [Obsolete("Data ID types have been retyped - use the long ID based overload instead.")]
        public void SetMasterDocument(int documentVolumeId, int documentId, int setOrUnset)
            => SetMasterDocument((long)documentVolumeId, (long)documentId, setOrUnset);
        /// <summary>
        /// setOrUnset is sent as a plain int, and no named constant for its values is defined here.
        /// </summary>
        public void SetMasterDocument(long documentVolumeId, long documentId, int setOrUnset)
        {
            Session.Execute(
                "SetMasterDocument",
                LLDictionaryBase.CreateKeyValuePair("DocumentVolumeID", new LLInteger(documentVolumeId)),
                LLDictionaryBase.CreateKeyValuePair("DocumentID", new LLInteger(documentId)),
                LLDictionaryBase.CreateKeyValuePair("SetOrUnset", setOrUnset));
        }

        [Obsolete("Data ID types have been retyped - use the long ID based overload instead.")]
        public void SetObjectRight(int volumeId, int nodeId, int changeType, int rightId, int permissions, int subNodes)
            => SetObjectRight((long)volumeId, (long)nodeId, changeType, (long)rightId, permissions, subNodes);
        /// <summary>
        /// For example, changeType LL_RIGHT_UPDATE 1 with rightId LL_RIGHT_WORLD -1 and permissions
        /// 0x0001000A sends ChangeType 1, RightID -1 and Permissions 0x0001000A. subNodes goes as
        /// an int.
        /// </summary>
        public void SetObjectRight(long volumeId, long nodeId, int changeType, long rightId, int permissions, int subNodes)
        {
            Session.Execute(
                "SetObjectRight",
                LLDictionaryBase.CreateKeyValuePair("VolumeID", new LLInteger(volumeId)),
                LLDictionaryBase.CreateKeyValuePair("NodeID", new LLInteger(nodeId)),
                LLDictionaryBase.CreateKeyValuePair("ChangeType", changeType),
                LLDictionaryBase.CreateKeyValuePair("RightID", new LLInteger(rightId)),
                LLDictionaryBase.CreateKeyValuePair("Permissions", permissions),
                LLDictionaryBase.CreateKeyValuePair("SubNodes", subNodes));
        }

        [Obsolete("Data ID types have been retyped - use the long ID based overload instead.")]
        public void SetURLAddress(int volumeId, int nodeId, string address)
            => SetURLAddress((long)volumeId, (long)nodeId, address);
        /// <summary>
        /// address is sent as a plain string, and GetURLAddress returns it as an LLString.
        /// </summary>
        public void SetURLAddress(long volumeId, long nodeId, string address)
        {
            Session.Execute(
                "SetURLAddress",
                LLDictionaryBase.CreateKeyValuePair("VolumeID", new LLInteger(volumeId)),
                LLDictionaryBase.CreateKeyValuePair("NodeID", new LLInteger(nodeId)),
                LLDictionaryBase.CreateKeyValuePair("Address", address));
        }

        [Obsolete("Data ID types have been retyped - use the long ID based overload instead.")]
        public void UnlockVersion(int volumeId, int nodeId, int versionId)
            => UnlockVersion((long)volumeId, (long)nodeId, versionId);
        public void UnlockVersion(long volumeId, long nodeId, int versionId)
        {
            Session.Execute(
                "UnlockVersion",
                LLDictionaryBase.CreateKeyValuePair("VolumeID", new LLInteger(volumeId)),
                LLDictionaryBase.CreateKeyValuePair("NodeID", new LLInteger(nodeId)),
                LLDictionaryBase.CreateKeyValuePair("VersionID", versionId));
        }

        [Obsolete("Data ID types have been retyped - use the long ID based overload instead.")]
        public void UnreserveObject(int volumeId, int nodeId)
            => UnreserveObject((long)volumeId, (long)nodeId);
        /// <summary>
        /// Sends only the two IDs, while ReserveObject also sends ReservedBy.
        /// </summary>
        public void UnreserveObject(long volumeId, long nodeId)
        {
            Session.Execute(
                "UnreserveObject",
                LLDictionaryBase.CreateKeyValuePair("VolumeID", new LLInteger(volumeId)),
                LLDictionaryBase.CreateKeyValuePair("NodeID", new LLInteger(nodeId)));
        }

        [Obsolete]
        public void UpdateObjectInfo(int volumeId, int nodeId, LLAssoc objInfo)
            => UpdateObjectInfo((long)volumeId, (long)nodeId, objInfo);
        /// <summary>
        /// Both overloads are [Obsolete]. objInfo has the same LLAssoc type that GetObjectInfo
        /// returns and is sent under ObjInfo.
        /// </summary>
        [Obsolete]
        public void UpdateObjectInfo(long volumeId, long nodeId, LLAssoc objInfo)
        {
            Session.Execute(
                "UpdateObjectInfo",
                LLDictionaryBase.CreateKeyValuePair("VolumeID", new LLInteger(volumeId)),
                LLDictionaryBase.CreateKeyValuePair("NodeID", new LLInteger(nodeId)),
                LLDictionaryBase.CreateKeyValuePair("ObjInfo", objInfo));
        }

        [Obsolete("Data ID types have been retyped - use the long ID based overload instead.")]
        public void UpdateObjectNickname(int volumeId, int nodeId, string newNickname)
            => UpdateObjectNickname((long)volumeId, (long)nodeId, newNickname);
        /// <summary>
        /// The argument name newNickname starts lower-case while the IDs use upper-case names.
        /// </summary>
        public void UpdateObjectNickname(long volumeId, long nodeId, string newNickname)
        {
            Session.Execute(
                "UpdateObjectNickname",
                LLDictionaryBase.CreateKeyValuePair("VolumeID", new LLInteger(volumeId)),
                LLDictionaryBase.CreateKeyValuePair("NodeID", new LLInteger(nodeId)),
                LLDictionaryBase.CreateKeyValuePair("newNickname", newNickname));
        }

        [Obsolete("Data ID types have been retyped - use the long ID based overload instead.")]
        public void UpdateVersionInfo(int volumeId, int nodeId, int versionId, LLAssoc versionInfo)
            => UpdateVersionInfo((long)volumeId, (long)nodeId, versionId, versionInfo);
        /// <summary>
        /// versionInfo is sent unchanged under VersionInfo alongside the three IDs.
        /// </summary>
        public void UpdateVersionInfo(long volumeId, long nodeId, int versionId, LLAssoc versionInfo)
        {
            Session.Execute(
                "UpdateVersionInfo",
                LLDictionaryBase.CreateKeyValuePair("VolumeID", new LLInteger(volumeId)),
                LLDictionaryBase.CreateKeyValuePair("NodeID", new LLInteger(nodeId)),
                LLDictionaryBase.CreateKeyValuePair("VersionID", versionId),
                LLDictionaryBase.CreateKeyValuePair("VersionInfo", versionInfo));
        }

        [Obsolete("Data ID types have been retyped - use the long ID based overload instead.")]
        public Stream XMLExport(int nodeId, LLAssoc options)
            => XMLExport((long)nodeId, options);
        /// <summary>
        /// Only NodeID is sent, with no volume ID, unlike the other node calls here.
        /// </summary>
        public Stream XMLExport(long nodeId, LLAssoc options)
        {
            Stream metadataStream;

            var results = Session.Execute(
                "XMLExport",
                out metadataStream,
                LLDictionaryBase.CreateKeyValuePair("NodeID", new LLInteger(nodeId)),
                LLDictionaryBase.CreateKeyValuePair("Options", options));

            // If building the wrapper fails, for example because FILEATTRIBUTES is missing or has
            // an unexpected size type, the content stream is closed before the exception is
            // rethrown. This keeps the connection-backed stream from leaking. Any error from Close
            // itself is swallowed so that the original exception is the one that propagates.
            try
            {
                // On success the caller owns the returned stream and must dispose it. The metadata
                // stream stays open inside the wrapper.
                return CreateReadContentStream(results, metadataStream);
            }
            catch
            {
                try { metadataStream.Close(); } catch { }
                // A bare throw rethrows the original exception with its stack trace intact.
                throw;
            }
        }

        [Obsolete("Data ID types have been retyped - use the long ID based overload instead.")]
        public LLAssoc XMLImport(
                int parentId,
                LLAssoc XMLImportConfig,
                Stream dataStream,
                string fileName,
                DateTime createdDate,
                DateTime modifiedDate)
            => XMLImport((long)parentId, XMLImportConfig, dataStream, fileName, createdDate, modifiedDate);
        /// <summary>
        /// The parent goes as ParentId, spelt with a lower-case d, unlike the ParentID used by
        /// AddDocument and CreateObjectEx, and no volume ID is sent.
        /// </summary>
        public LLAssoc XMLImport(
                long parentId,
                LLAssoc XMLImportConfig,
                Stream dataStream,
                string fileName,
                DateTime createdDate,
                DateTime modifiedDate)
        {
            var results = Session.Execute(
                "XMLImport",
                dataStream,
                fileName,
                createdDate,
                modifiedDate,
                LLDictionaryBase.CreateKeyValuePair("ParentId", new LLInteger(parentId)),
                LLDictionaryBase.CreateKeyValuePair("XMLImportConfig", XMLImportConfig));

            // The import result is read from RESULTS as an LLAssoc.
            return (LLAssoc)results["RESULTS"];
        }

        [Obsolete("Data ID types have been retyped - use the long ID based overload instead.")]
        public LLAssoc XMLImport(int parentId, LLAssoc XMLImportConfig, string filePath)
            => XMLImport((long)parentId, XMLImportConfig, filePath);
        public LLAssoc XMLImport(long parentId, LLAssoc XMLImportConfig, string filePath)
        {
            // This stream is closed only on the success path. If the XMLImport call throws, the
            // file handle stays open until finalization.
            var fileStream = new FileStream(filePath, FileMode.Open);
            // The full file path is passed as the file name, whereas CreateVersion passes only
            // Path.GetFileName. The server therefore receives the complete local path in this
            // field.
            var res = XMLImport(parentId, XMLImportConfig, fileStream, filePath,
                File.GetCreationTime(filePath),
                File.GetLastWriteTime(filePath));

            fileStream.Close();
            return res;
        }

        /// <summary>
        /// Subtypes treated as record-management classifications. The array is public and mutable,
        /// so callers must not modify it.
        /// </summary>
        public static readonly int[] LL_RMCLASSIFICATION_SUBTYPES =
        {
            196, 198, 199, 426, 427, 551,
        };
        #endregion

        #region Category Related APIs

        /// <summary>
        /// The response is not read. Server failures surface only through Execute itself.
        /// </summary>
        public void CreateCategoryVersion(LLAssoc catId, LLAssoc catVersion)
        {
            // Categories are identified here by an LLAssoc catId, not by a number or a name, and
            // it is sent under catID.
            var results = Session.Execute(
                "CreateCategoryVersion",
                LLDictionaryBase.CreateKeyValuePair("catID", catId),
                LLDictionaryBase.CreateKeyValuePair("catVersion", catVersion));
        }

        /// <summary>
        /// FetchCategoryVersion reads the same CATVERSION key that GetObjectAttributesEx reads.
        /// </summary>
        public LLAssoc FetchCategoryVersion(LLAssoc catId)
        {
            var results = Session.Execute(
                 "FetchCategoryVersion",
                 LLDictionaryBase.CreateKeyValuePair("catID", catId));

            return (LLAssoc)results["CATVERSION"];
        }

        /// <summary>
        /// Despite the XML in the call name, the result is an LLAssoc read from CATEGORYINFO, the
        /// same key GetObjectAttributesXML reads.
        /// </summary>
        public LLAssoc FetchCategoryVersionXML(LLAssoc catId, LLAssoc options)
        {
            var results = Session.Execute(
                "FetchCategoryVersionXML",
                LLDictionaryBase.CreateKeyValuePair("catID", catId),
                LLDictionaryBase.CreateKeyValuePair("options", options));

            return (LLAssoc)results["CATEGORYINFO"];
        }

        /// <summary>
        /// Both arguments are assocs passed unchanged, and nothing is read back from the response.
        /// </summary>
        public void SetObjectAttributesEx(LLAssoc objId, LLAssoc catVersion)
        {
            var results = Session.Execute(
                "SetObjectAttributesEx",
                LLDictionaryBase.CreateKeyValuePair("objID", objId),
                LLDictionaryBase.CreateKeyValuePair("catVersion", catVersion));
        }

        /// <summary>
        /// catXML goes as a plain string next to the objID and options assocs.
        /// </summary>
        public void SetObjectAttributesXML(LLAssoc objId, string catXML, LLAssoc options)
        {
            var results = Session.Execute(
                "SetObjectAttributesXML",
                LLDictionaryBase.CreateKeyValuePair("objID", objId),
                LLDictionaryBase.CreateKeyValuePair("catXML", catXML),
                LLDictionaryBase.CreateKeyValuePair("options", options));
        }

        /// <summary>
        /// catIdList is an LLList, the same type that ListObjectCategoryIDs returns.
        /// </summary>
        public void SetObjectCategoryInheritance(LLAssoc objId, LLList catIdList)
        {
            var results = Session.Execute(
                "SetObjectCategoryInheritance",
                LLDictionaryBase.CreateKeyValuePair("objID", objId),
                LLDictionaryBase.CreateKeyValuePair("catIDList", catIdList));
        }

        /// <summary>
        /// The IDs come back as an LLList under CATIDLIST.
        /// </summary>
        public LLList ListObjectCategoryIDs(LLAssoc objId)
        {
            var results = Session.Execute(
                 "ListObjectCategoryIDs",
                 LLDictionaryBase.CreateKeyValuePair("objID", objId));

            return (LLList)results["CATIDLIST"];
        }

        /// <summary>
        /// The result is the CATVERSION assoc, the same type that SetObjectAttributesEx accepts as
        /// catVersion.
        /// </summary>
        public LLAssoc GetObjectAttributesEx(LLAssoc objId, LLAssoc catId)
        {
            var results = Session.Execute(
                "GetObjectAttributesEx",
                LLDictionaryBase.CreateKeyValuePair("objID", objId),
                LLDictionaryBase.CreateKeyValuePair("catID", catId));

            return (LLAssoc)results["CATVERSION"];
        }

        /// <summary>
        /// Three assocs are sent, and the result is read from CATEGORYINFO.
        /// </summary>
        public LLAssoc GetObjectAttributesXML(LLAssoc objId, LLAssoc catId, LLAssoc options)
        {
            var results = Session.Execute(
                "GetObjectAttributesXML",
                LLDictionaryBase.CreateKeyValuePair("objID", objId),
                LLDictionaryBase.CreateKeyValuePair("catID", catId),
                LLDictionaryBase.CreateKeyValuePair("options", options));

            return (LLAssoc)results["CATEGORYINFO"];
        }

        /// <summary>
        /// Sends objID and catID only, and the response is not inspected.
        /// </summary>
        public void DeleteObjectCategory(LLAssoc objId, LLAssoc catId)
        {
            var results = Session.Execute(
                "DeleteObjectCategory",
                LLDictionaryBase.CreateKeyValuePair("objID", objId),
                LLDictionaryBase.CreateKeyValuePair("catID", catId));
        }

        /// <summary>
        /// The count comes from NREFERENCES and is narrowed to int, the same way as
        /// GetNumberOfReferences.
        /// </summary>
        public int GetOutdatedCategoryReferences(LLAssoc catId)
        {
            var results = Session.Execute(
                "GetOutdatedCategoryReferences",
                LLDictionaryBase.CreateKeyValuePair("catID", catId));

            return (int)(LLInteger)results["NREFERENCES"];
        }

        /// <summary>
        /// upgradeInfo is passed unchanged, and the result comes back under UPGRADEOUTPUT.
        /// </summary>
        public LLAssoc UpgradeCategoryReferences(LLAssoc catId, LLAssoc upgradeInfo)
        {
            var results = Session.Execute(
                "UpgradeCategoryReferences",
                LLDictionaryBase.CreateKeyValuePair("catID", catId),
                LLDictionaryBase.CreateKeyValuePair("upgradeInfo", upgradeInfo));

            return (LLAssoc)results["UPGRADEOUTPUT"];
        }

        /// <summary>
        /// Four assocs are sent, and nothing is returned to the caller.
        /// </summary>
        public void UpgradeObjectCategory(LLAssoc objId, LLAssoc catId, LLAssoc catVersion, LLAssoc upgradeInfo)
        {
            var results = Session.Execute(
                "UpgradeObjectCategory",
                LLDictionaryBase.CreateKeyValuePair("objID", objId),
                LLDictionaryBase.CreateKeyValuePair("catID", catId),
                LLDictionaryBase.CreateKeyValuePair("catVersion", catVersion),
                LLDictionaryBase.CreateKeyValuePair("upgradeInfo", upgradeInfo));
        }

        /// <summary>
        /// This matches UpgradeObjectCategory but sends catXML as a string instead of a catVersion
        /// assoc.
        /// </summary>
        public void UpgradeObjectCategoryXML(LLAssoc objId, LLAssoc catId, string catXml, LLAssoc upgradeInfo)
        {
            var results = Session.Execute(
                "UpgradeObjectCategoryXML",
                LLDictionaryBase.CreateKeyValuePair("objID", objId),
                LLDictionaryBase.CreateKeyValuePair("catID", catId),
                LLDictionaryBase.CreateKeyValuePair("catXML", catXml),
                LLDictionaryBase.CreateKeyValuePair("upgradeInfo", upgradeInfo));
        }

        /// <summary>
        /// attrNames and attrValues go as two separate LLList values, passed unchanged with no
        /// comparison of their lengths.
        /// </summary>
        public void AttrSetCascadingValues(LLAssoc objId, LLList attrNames, LLList attrValues, LLAssoc catVersion)
        {
            var results = Session.Execute(
                "AttrSetCascadingValues",
                LLDictionaryBase.CreateKeyValuePair("objID", objId),
                LLDictionaryBase.CreateKeyValuePair("attrNames", attrNames),
                LLDictionaryBase.CreateKeyValuePair("attrValues", attrValues),
                LLDictionaryBase.CreateKeyValuePair("catVersion", catVersion));
        }

        #endregion

        #region Category Administration APIs

        /// <summary>
        /// This administration group names categories and attributes by plain string, unlike the
        /// LLAssoc IDs of the group above. required is sent as an int.
        /// </summary>
        public void AddAttToCat(string catName, string attrName, int required)
        {
            var results = Session.Execute(
                "AddAttToCat",
                LLDictionaryBase.CreateKeyValuePair("CatName", catName),
                LLDictionaryBase.CreateKeyValuePair("AttrName", attrName),
                LLDictionaryBase.CreateKeyValuePair("Required", required));
        }

        /// <summary>
        /// Only defVal is converted, through LLString's explicit string operator, before sending.
        /// validVals stays an LLList.
        /// </summary>
        public void CreateAttribute(
            string attrName,
            int attrType,
            int attrLen,
            string dispName,
            string dispType,
            LLString defVal,
            LLList validVals)
        {
            var results = Session.Execute(
                "CreateAttribute",
                LLDictionaryBase.CreateKeyValuePair("AttrName", attrName),
                LLDictionaryBase.CreateKeyValuePair("AttrType", attrType),
                LLDictionaryBase.CreateKeyValuePair("AttrLen", attrLen),
                LLDictionaryBase.CreateKeyValuePair("DispName", dispName),
                LLDictionaryBase.CreateKeyValuePair("DispType", dispType),
                LLDictionaryBase.CreateKeyValuePair("DefVal", (string)defVal),
                LLDictionaryBase.CreateKeyValuePair("ValidVals", validVals));
        }

        /// <summary>
        /// Both names go as plain strings, and nothing is read back.
        /// </summary>
        public void DeleteAttFromCat(string catName, string attrName)
        {
            var results = Session.Execute(
                "DeleteAttFromCat",
                LLDictionaryBase.CreateKeyValuePair("CatName", catName),
                LLDictionaryBase.CreateKeyValuePair("AttrName", attrName));
        }

        /// <summary>
        /// Sends just the attribute name.
        /// </summary>
        public void DeleteAttribute(string attrName)
        {
            var results = Session.Execute(
                "DeleteAttribute",
                LLDictionaryBase.CreateKeyValuePair("AttrName", attrName));
        }

        /// <summary>
        /// The attributes come back under ATTRIBUTES, the same key GetObjectAttributes reads.
        /// </summary>
        public LLRecArray ListAttributes(string catName)
        {
            var results = Session.Execute(
                "ListAttributes",
                LLDictionaryBase.CreateKeyValuePair("CatName", catName));

            return (LLRecArray)results["ATTRIBUTES"];
        }

        /// <summary>
        /// attrInfo is an LLRecord, not the LLAssoc used by most of the other update calls here.
        /// </summary>
        public void UpdateAttributeInfo(string attrName, LLRecord attrInfo)
        {
            var results = Session.Execute(
                "UpdateAttributeInfo",
                LLDictionaryBase.CreateKeyValuePair("AttrName", attrName),
                LLDictionaryBase.CreateKeyValuePair("AttrInfo", attrInfo));
        }

        /// <summary>
        /// Takes no arguments and reads CATEGORIES.
        /// </summary>
        public LLRecArray ListCategories()
        {
            var results = Session.Execute("ListCategories");
            return (LLRecArray)results["CATEGORIES"];
        }

        /// <summary>
        /// catInfo is an LLRecord, sent unchanged under CatInfo.
        /// </summary>
        public void UpdateCategoryInfo(string catName, LLRecord catInfo)
        {
            var results = Session.Execute(
                "UpdateCategoryInfo",
                LLDictionaryBase.CreateKeyValuePair("CatName", catName),
                LLDictionaryBase.CreateKeyValuePair("CatInfo", catInfo));
        }
        #endregion

        #region Old Category API methods
        [Obsolete("Data ID types have been retyped - use the long ID based overload instead.")]
        public LLRecArray GetObjectAttributes(int volumeId, int nodeId)
            => GetObjectAttributes((long)volumeId, (long)nodeId);
        /// <summary>
        /// The result shares the ATTRIBUTES key with ListAttributes and is read as an LLRecArray.
        /// </summary>
        public LLRecArray GetObjectAttributes(long volumeId, long nodeId)
        {
            var results = Session.Execute(
                "GetObjectAttributes",
                LLDictionaryBase.CreateKeyValuePair("VolumeID", new LLInteger(volumeId)),
                LLDictionaryBase.CreateKeyValuePair("NodeID", new LLInteger(nodeId)));

            return (LLRecArray)results["ATTRIBUTES"];
        }

        [Obsolete("Data ID types have been retyped - use the long ID based overload instead.")]
        public void SetObjectAttributes(int volumeId, int nodeId, LLRecArray attributes)
            => SetObjectAttributes((long)volumeId, (long)nodeId, attributes);
        /// <summary>
        /// attributes has the same LLRecArray type that GetObjectAttributes returns, and it is sent
        /// under Attributes.
        /// </summary>
        public void SetObjectAttributes(long volumeId, long nodeId, LLRecArray attributes)
        {
            var results = Session.Execute(
                "SetObjectAttributes",
                LLDictionaryBase.CreateKeyValuePair("VolumeID", new LLInteger(volumeId)),
                LLDictionaryBase.CreateKeyValuePair("NodeID", new LLInteger(nodeId)),
                LLDictionaryBase.CreateKeyValuePair("Attributes", attributes));
        }
        #endregion

        #endregion

        #region Helper Methods
        /// <summary>
        /// Wraps a content stream returned by a fetch call together with the byte length that the
        /// server reports under FILEATTRIBUTES/DATAFORKSIZE. Readers can then tell where the
        /// content ends from that length, without relying on the underlying stream.
        /// </summary>
        public static ReadContentStream CreateReadContentStream(LLAssoc responseAssoc, Stream stream)
        {
            LLAssoc fileattributes = (LLAssoc)responseAssoc["FILEATTRIBUTES"];

            // For example, a DATAFORKSIZE of LLInteger 4096 yields 4096L, and an LLLong 5000000000
            // yields 5000000000L.
            LLValue fileSizeValue = fileattributes["DATAFORKSIZE"];

            // The server reports the data size either as a 64-bit LLLong or as a 32-bit LLInteger,
            // so both are accepted and widened to long. Any other value type makes the cast throw
            // InvalidCastException. If FILEATTRIBUTES or DATAFORKSIZE is missing, the lookups
            // above fail before this line is reached.
            long fileSize = fileSizeValue is LLLong
                    ? (long)(LLLong)fileSizeValue
                    : (long)(LLInteger)fileSizeValue;

            // The method is static and never touches Session, so it can wrap any response that
            // carries FILEATTRIBUTES. fileSize is passed on without a range check, and stream is
            // not checked for null.
            return new ReadContentStream(stream, fileSize);
        }
        #endregion

    }
}
