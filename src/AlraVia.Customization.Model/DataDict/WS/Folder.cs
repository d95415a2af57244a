/*
 * Models a DMS folder entity in the customization model, backed by a web-service entity that
 * serves as its source object. The "Folders" child collection is filled lazily from the edit
 * context's child-folder lookup, and slash-separated paths are built from display names and
 * resolved by walking those children. Connecting or disconnecting a child folder records a pending
 * ADD_LINKS or REMOVE_LINKS action in one of two fields. CreateSourceObjectForCommit merges those
 * actions into the commit object, and ClearModifiedSourceObjectCollections drops them. Save
 * processing recurses into child folders, and after a successful save the folder rebinds to the
 * cached entity if it was replaced.
 */
namespace AlraVia.Customization.Model.DataDict.WS
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;

    using AlraVia.Cafe.Model;
    using AlraVia.Customization.Model.WS;
    using AlraVia.WSService;

    public class Folder : Entity, IFolder
    {
        #region fields

        /// <summary>
        /// Shared by Path, GetFolderByPath and the public PathSeparator property, so a path built
        /// by one can be parsed by the other.
        /// </summary>
        private static readonly char pathSeparator = '/';

        /// <summary>
        /// Pending ADD_LINKS action, or null when no link is queued. Its params hold child
        /// identifiers in call order; AddLink appends to it, UndoAddLink prunes it and
        /// CreateSourceObjectForCommit sends it.
        /// </summary>
        private WSAction wsActionAddLinks;
        /// <summary>
        /// Pending REMOVE_LINKS action with the same lifecycle as the add-links field, fed by
        /// RemoveLink and pruned by UndoRemoveLink.
        /// </summary>
        private WSAction wsActionDeleteLinks;
        #endregion

        #region constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="Folder"/> class.
        /// </summary>
        public Folder()
        { }

        /// <summary>
        /// No source entity is bound here; Connect later finds one in the edit context cache by
        /// this identifier, or creates one.
        /// </summary>
        public Folder(string identifier)
            : base(identifier, false)
        { }

        public Folder(WSEntity wsFolder)
            : base(wsFolder)
        { }

        /// <summary>
        /// The data dictionary becomes the direct parent item, instead of another folder.
        /// </summary>
        public Folder(WSEntity wsFolder, DataDictionary dataDict)
            : base(wsFolder)
        {
            this.ParentItem = dataDict;
        }
        #endregion
        #region public methods

        /// <summary>
        /// The data type identifier of the folder entity. 
        /// </summary>
        /// <b>Description:</b>
        /// The data type identifier is the key used to refer to a particular data type in the DMS repository.
        public override string EntityTypeIdentifier
        {
            // Fixed repository type key; the "ixos.dms:" prefix matches the property key read in
            // FolderEntityId.
            get { return "ixos.dms:Folder"; }
        }

        /// <summary>
        /// Add custom attributes and overwrite behavior on cafe attributes.
        /// </summary>
        protected override void OnInitAttributes(AttributeCollection attributeCollection)
        {
            AbstractAttribute attribute;

            // The base call runs first because it registers the DisplayName attribute that is
            // looked up and adjusted next.
            base.OnInitAttributes(attributeCollection);

            attribute = attributeCollection["DisplayName"] as AbstractAttribute;
            // Folder names are checked with the nested validator, which bans the path separator
            // and requires unique names.
            attribute.Validator = new FolderDisplayNameValidator();
            attribute.EnableWriteThrough = false;

            // Child folders are held as a model item collection keyed by Identifier, with
            // PersistenceMode.Never. OnReadAttributeValueFromSource fills it, and link actions
            // rather than attribute writes record membership changes.
            this.AddGenericModelItemCollectionAttribute(attributeCollection, "Folders",
                typeof(IFolder), PersistenceMode.Never,
                ModelItemCollectionKeyMode.Identifier,
                false, false, true, false, Accessibility.ReadAndWrite, false, false, true);
        }

        public WSEntity WSFolder
        {
            // Yields null while no WSEntity is bound, for example after Disconnect clears
            // SourceObject.
            get { return this.SourceObject as WSEntity; }
        }

        /// <summary>
        /// Returns the parent folder as a typed navigation properly
        /// </summary>
        private Folder ParentFolder
        {
            get { return this.ParentItem as Folder; }
        }

        /// <summary>
        /// Convenience property to check the user's authorization to modify folder memberships.
        /// </summary>
        /// <returns>Yes - the user has the right to edit this folder, otherwise No.</returns>
        public virtual bool HasModifyMembersRight
        {
            get
            {
                // A read-only folder never grants the right, and UserHasRight is only consulted
                // when the folder is writable.
                bool userHasRight = (this.ReadOnly == false);
                if (userHasRight == true)
                {
                    userHasRight = this.UserHasRight(AccessRights.ModifyMembers);
                }
                return userHasRight;
            }
        }

        /// <summary>
        /// Contains the logical location of the folder in the folder hierarchy
        /// </summary>
        public string Path
        {
            get
            {
                // The folder's own name is used only when an ancestor folder exists; a folder with
                // no folder two levels up always yields "/" and its display name is dropped.
                string strFolderPath = this.DisplayName;
                // Looks two levels up (ParentItem.ParentItem) for the owning folder and recurses
                // through its Path. For example, a child "Docs" of the root gives "/" + "Docs" =
                // "/Docs", and its child "Sub" gives "/Docs" + "/" + "Sub" = "/Docs/Sub".
                IModelItem parentFolder = this.ParentItem.ParentItem as IFolder;
                if (parentFolder is IFolder)
                {
                    string strParentPath = (parentFolder as IFolder).Path;
                    // Avoids a doubled separator when the parent is the root, whose path is
                    // already "/".
                    if (strParentPath == pathSeparator.ToString())
                    {
                        strFolderPath = strParentPath + strFolderPath;

                    }
                    else
                    {
                        strFolderPath = strParentPath + pathSeparator + strFolderPath;
                    }
                }
                else
                {
                    strFolderPath = pathSeparator.ToString();
                }
                return strFolderPath;
            }
        }

        /// <summary>
        /// Resolves the path relative to this folder, which is treated as "/". For example,
        /// "/Docs/Sub" looks up "Docs" among this folder's children and then "Sub" among that
        /// folder's children. Any input not starting with "/" returns null.
        /// </summary>
        public IFolder GetFolderByPath(string folderPath)
        {
            Folder retFolder = null;
            if (!folderPath.StartsWith(PathSeparator.ToString(CultureInfo.CurrentCulture)))
            {
                return null;
            }
            //remove leading '/' otherwise wrong first element in  array
            string folderPath2Use = folderPath.Substring(1);
            //Identify the first folder.
            string[] pathArr = folderPath2Use.Split(new char[] { PathSeparator });
            retFolder = this; //start from here "root"
            for (int i = 0; i < pathArr.Length; i++)
            {
                string pathElem = pathArr[i];
                if (pathElem != "")
                {
                    bool bFound = false;
                    //loop throug children "root"
                    foreach (Folder childFolder in retFolder.Folders)
                    {
                        if (childFolder.DisplayName == pathElem)
                        {
                            retFolder = childFolder;
                            bFound = true;
                            break;
                        }
                    }
                    if (!bFound)
                    {
                        // One missing segment makes the whole lookup return null rather than the
                        // deepest match found.
                        retFolder = null;
                        break;
                    }
                }
            }
            return retFolder;
        }

        /// <summary>
        /// Returns folder Id
        /// </summary>
        public string FolderEntityId
        {
            get
            {
                // An empty string is returned while no WSEntity is bound as the source.
                string retFolderId = "";
                WSEntity wsEntity = SourceObject as WSEntity;
                if (wsEntity != null)
                {
                     // The id comes from the entity's "ixos.dms:Id" simple property, not from the
                     // model item's Identifier.
                     WSSimpleProperty dmsIdProp = wsEntity.WSPropertiesMap["ixos.dms:Id"] as WSSimpleProperty;
                     retFolderId = dmsIdProp.value;
                }
                return retFolderId;
            }
        }
        #endregion

        #region protected methods

        protected override void OnWriteAttributeValueToSource(IModelItemAttribute modelItemAttribute, object value)
        {
            if (modelItemAttribute.SourceName == "Folders")
            {
                base.OnWriteAttributeValueToSource(modelItemAttribute, value);
            }
            else
            {
                base.OnWriteAttributeValueToSource(modelItemAttribute, value);
            }
        }
        
        /// <summary>
        /// Connect a folder subitem. This method provides the ability to perform custom connection rules for
        /// folder subitems.
        /// </summary>
        public override void ConnectDmsSubItem(IModelItem subModelItem)
        {
            // Non-folder sub-items are ignored. Pending links change only when the child is not
            // yet connected, so connecting a child twice queues nothing more.
            if (subModelItem is Folder)
            {
                if (!subModelItem.Connected)
                {
                    // A new child is queued for ADD_LINKS. An existing child is being reattached,
                    // so any REMOVE_LINKS queued for it earlier is cancelled instead of adding a
                    // link.
                    if (subModelItem.State == ModelItemState.New)
                    {
                        this.AddLink(subModelItem.Identifier);
                    }
                    else
                    {
                        this.UndoRemoveLink(subModelItem.Identifier);
                    }
                }

                Folder childFolder = subModelItem as Folder;
                // Connect does nothing if the child is already connected, so this call is safe to
                // repeat.
                childFolder.Connect(this);
            }
        }

        /// <summary>
        /// Connect a folder instance to the parent item.
        /// </summary>
        public override void Connect(IModelItem parentModelItem)
        {
            // Runs only while disconnected, which reverses Disconnect: the cache entry is reused
            // and its delete mark is cleared.
            if (this.Connected == false)
            {
                base.Connect(parentModelItem);

                CustomizationModel model = this.Model;
                EditContext editCtx = model.EditContext as EditContext;
                WSFolder wsFolder = editCtx.GetEntityFromCache(this.Identifier) as WSFolder;

                if (wsFolder != null)
                {
                    if (wsFolder.MarkedForDelete == true)
                    {
                        wsFolder.Unmark();
                    }

                    // Links the cached entity back to this model item, so
                    // OnReadAttributeValueFromSource reuses this instance instead of wrapping the
                    // entity again.
                    wsFolder.modelItem = this;
                }
                else
                {
                    // With no cached entity, a fresh one is built, given this identifier and
                    // cached, so later lookups by identifier find it.
                    wsFolder = this.CreateSourceObjectForCreateUpdate() as WSFolder;
                    wsFolder.identifier = this.Identifier;
                    editCtx.AddEntityToCache(wsFolder, null);
                }

                this.SourceObject = wsFolder;

                // Connect the subitems
                foreach (Folder wsFolder1 in this.Folders)
                {
                    // Connection cascades down the whole subtree, and each child may queue an
                    // ADD_LINKS action on this folder.
                    ConnectDmsSubItem(wsFolder1);
                }
            }
        }

        /// <summary>
        /// Disconnect a folder instance from the parent item
        /// </summary>
        public override void Disconnect(IModelItem parentModelItem)
        {
            // The cached entity is marked for delete rather than removed, so a later Connect can
            // unmark and reuse it. This happens before base.Disconnect, while Connected is still
            // true.
            if (this.Connected == true)
            {
                CustomizationModel model = this.Model;
                EditContext editCtx = model.EditContext as EditContext;
                editCtx.MarkEntityInCacheForDelete(this.Identifier, null);
                this.SourceObject = null;
                base.Disconnect(parentModelItem);
            }
        }

        /// <summary>
        /// Disconnect a folder subitem. This method provides the ability to perform custom disconnection rules for
        /// folder subitems.
        /// </summary>
        public override void DisconnectDmsSubItem(IModelItem subModelItem)
        {
            // Only a connected child changes pending links. A new child never reached the server,
            // so its queued ADD_LINKS is dropped; an existing child gets a REMOVE_LINKS entry.
            if (subModelItem is Folder)
            {
                if (subModelItem.Connected == true)
                {
                    if (subModelItem.State == ModelItemState.New)
                    {
                        this.UndoAddLink(subModelItem.Identifier);
                    }
                    else
                    {
                        this.RemoveLink(subModelItem.Identifier);
                    }
                }

                Folder childFolder = subModelItem as Folder;
                // Disconnection cascades, and the child marks its own cache entry for delete.
                childFolder.Disconnect(this);
            }
        }

        public IModelItemCollection<IFolder> Folders
        {
            // The value is produced through OnReadAttributeValueFromSource under the "Folders"
            // source name.
            get { return this.GetAttributeValue("Folders") as IModelItemCollection<IFolder>; }
        }

        protected override object OnReadAttributeValueFromSource(IModelItemAttribute modelItemAttribute, IModelItemCollection modelItemCollection,
            ReadAttributeValueMode readAttributeValueMode)
        {
            object ret = null;

            switch (modelItemAttribute.SourceName)
            {
                case "Folders":

                    CustomizationModel model = this.Model;
                    EditContext editCtx = model.EditContext as EditContext;
                    // Child entities come from the edit context by this folder's identifier; a
                    // null result leaves the collection as passed in.
                    IDictionary<string, WSEntity> childFolders = editCtx.GetWSChildFolders(this.Identifier);
                    if(childFolders != null)
                    {
                        foreach (WSEntity childEntity in childFolders.Values)
                        {
                            Folder childFolder = null;
                            // An entity already bound to a model item (see Connect) reuses that
                            // Folder, so one entity is never wrapped by two instances.
                            if (childEntity.modelItem == null)
                            {
                                childFolder = new Folder(childEntity);
                            }
                            else
                            {
                                childFolder = childEntity.modelItem as Folder;
                            }
                            modelItemCollection.Add(childFolder);
                        }
                    }
                    ret = modelItemCollection;
                    break;

                default:
                    ret = base.OnReadAttributeValueFromSource(modelItemAttribute, modelItemCollection, readAttributeValueMode);
                    break;
            }

            // Applies to both branches: any non-empty collection that is passed in raises
            // OnChanged after it is filled.
            if (modelItemCollection != null && 0 < ((System.Collections.ICollection)modelItemCollection).Count)
            {
                ((IModelItem)modelItemCollection).OnChanged();
            }
            return ret;
        }

        /// <summary>
        /// Path separator char "/" used to build folder path.
        /// </summary>
        public static char PathSeparator
        {
            get
            { return pathSeparator; }
        }
        #endregion

        #region private methods

        /// <summary>
        /// Create a source object for addding a DMS object
        /// </summary>
        public override WSPropertySet CreateSourceObject(WSAction[] wsActions)
        {
            // Only carries the given actions; properties are filled elsewhere.
            WSFolder folder = new WSFolder();
            folder.wsActions = wsActions;
            return folder;
        }

        /// <summary>
        /// Pending link actions come first in the sent array, add-links before delete-links,
        /// followed by any actions the base produced. For example, one queued add and a base action
        /// give [ADD_LINKS, base action].
        /// </summary>
        protected override WSPropertySet CreateSourceObjectForCommit(bool forceCreatePropertiesModified)
        {
            WSFolder wsFolder = null;

            List<WSAction> wsActionList = new List<WSAction>();
            if (this.wsActionAddLinks != null)
            {
                wsActionList.Add(this.wsActionAddLinks);
            }
            if (this.wsActionDeleteLinks != null)
            {
                wsActionList.Add(this.wsActionDeleteLinks);
            }
            if (0 < wsActionList.Count)
            {
                // With link actions pending, true is passed in place of the caller's flag, so a
                // commit object is built even when the caller did not ask for one.
                wsFolder = base.CreateSourceObjectForCommit(true) as WSFolder;
                if (wsFolder.wsActions != null)
                {
                    foreach (WSAction wsAction in wsFolder.wsActions)
                    {
                        wsActionList.Add(wsAction);
                    }
                }
                wsFolder.wsActions = wsActionList.ToArray();
            }
            else
            {
                wsFolder = base.CreateSourceObjectForCommit(forceCreatePropertiesModified) as WSFolder;
            }
            return wsFolder;
        }

        /// <summary>
        /// The action is created lazily, and its params array grows by one per call, keeping
        /// earlier ids. For example, ["a"] plus "b" gives ["a","b"]. Duplicates are not checked.
        /// </summary>
        private void AddLink(string identifier)
        {
            if (this.wsActionAddLinks == null)
            {
                this.wsActionAddLinks = new WSAction();
                this.wsActionAddLinks.wsAction = WSActionEnum.ADD_LINKS;
                this.wsActionAddLinks.wsActionSpecified = true;
            }

            string[] dmsIds = null;

            if (this.wsActionAddLinks.@params != null)
            {
                dmsIds = new string[this.wsActionAddLinks.@params.Length + 1];
                this.wsActionAddLinks.@params.CopyTo(dmsIds, 0);
            }
            else
            {
                dmsIds = new string[1];
            }

            dmsIds[dmsIds.Length - 1] = identifier;
            this.wsActionAddLinks.@params = dmsIds;
            // Marking the folder Modified makes OnProcessBeforeSave include it, because only
            // Modified or New folders run the base save step.
            this.State = ModelItemState.Modified;
        }

        /// <summary>
        /// Mirrors AddLink for the REMOVE_LINKS action, appending one identifier per call and
        /// marking the folder Modified.
        /// </summary>
        private void RemoveLink(string identifier)
        {
            if (this.wsActionDeleteLinks == null)
            {
                this.wsActionDeleteLinks = new WSAction();
                this.wsActionDeleteLinks.wsAction = WSActionEnum.REMOVE_LINKS;
                this.wsActionDeleteLinks.wsActionSpecified = true;
            }

            string[] dmsIds = null;

            if (this.wsActionDeleteLinks.@params != null)
            {
                dmsIds = new string[this.wsActionDeleteLinks.@params.Length + 1];
                this.wsActionDeleteLinks.@params.CopyTo(dmsIds, 0);
            }
            else
            {
                dmsIds = new string[1];
            }

            dmsIds[dmsIds.Length - 1] = identifier;
            this.wsActionDeleteLinks.@params = dmsIds;
            this.State = ModelItemState.Modified;
        }

        /// <summary>
        /// Every occurrence of the identifier is removed. For example, ["a","b"] minus "a" gives
        /// ["b"], and removing "b" then drops the whole action. The folder's state is left as it
        /// is.
        /// </summary>
        private void UndoAddLink(string identifier)
        {
            if (this.wsActionAddLinks != null && wsActionAddLinks.@params != null)
            {
                List<string> notAddLinks = new List<string>();
                foreach (string add in wsActionAddLinks.@params)
                {
                    if (add != identifier)
                    {
                        notAddLinks.Add(add);
                    }
                }

                if (notAddLinks.Count == 0)
                {
                    this.wsActionAddLinks = null;
                }
                else
                {
                    // params is only replaced when something was actually removed.
                    if (wsActionAddLinks.@params.Length != notAddLinks.Count)
                    {
                        wsActionAddLinks.@params = notAddLinks.ToArray();
                    }
                }
            }
        }

        /// <summary>
        /// Same pruning as UndoAddLink, applied to the queued REMOVE_LINKS identifiers.
        /// </summary>
        private void UndoRemoveLink(string identifier)
        {
            if (this.wsActionDeleteLinks != null && wsActionDeleteLinks.@params != null)
            {
                List<string> notRemoveLinks = new List<string>();
                foreach (string add in wsActionDeleteLinks.@params)
                {
                    if (add != identifier)
                    {
                        notRemoveLinks.Add(add);
                    }
                }

                if (notRemoveLinks.Count == 0)
                {
                    this.wsActionDeleteLinks = null;
                }
                else
                {
                    if (wsActionDeleteLinks.@params.Length != notRemoveLinks.Count)
                    {
                        wsActionDeleteLinks.@params = notRemoveLinks.ToArray();
                    }
                }
            }
        }

        /// <summary>
        /// Drops both pending link actions after the base clears its own collections, so the links
        /// are not sent again.
        /// </summary>
        protected override void ClearModifiedSourceObjectCollections()
        {
            base.ClearModifiedSourceObjectCollections();
            this.wsActionAddLinks = null;
            this.wsActionDeleteLinks = null;
        }

        /// <summary>
        /// Only this folder's base result is returned; results from child folders are discarded.
        /// </summary>
        protected override object OnProcessBeforeSave(bool isControllerModified)
        {
            object ret = null; // was a command executed
            if (this.State == (ModelItemState.Modified) ||
                this.State == (ModelItemState.New))
            {
                ret = base.OnProcessBeforeSave(isControllerModified);
            }

            // Always process subitems, as they may be modified after the folder
            // State has been reset.
            if (((IModelItem)this.Folders).State != (ModelItemState.Undefined))
            {
                foreach (Folder folder in this.Folders)
                {
                    folder.ProcessBeforeSave(isControllerModified);
                }
            }
            return ret;
        }

        protected override void OnProcessAfterSave(bool saveSucceeded)
        {
            // On failure nothing is rebound or reset, and only the base handler runs.
            if (saveSucceeded == true)
            {
                EditContext editCtx = this.Model.EditContext as EditContext;

                WSEntity wsFolder = null;
                
                // The cache may now hold a different entity object for this identifier than the
                // one currently bound.
                editCtx.generalEntitiesCache.TryGetValue(Identifier, out wsFolder);
                var currentSourceObject = this.SourceObject as WSEntity;
                // Rebinding happens only when both entities exist and differ by reference. The ACL
                // is then reloaded and OnChanged is raised so views pick up the new source.
                if ((currentSourceObject != null) && (wsFolder != null) && (!ReferenceEquals(currentSourceObject, wsFolder)))
                {
                    SetSourceObjectRecursive(wsFolder);
                    // the source object was replaced, need to rebind the acl
                    this.ACL.Reload(true);
                    OnChanged();
                }
                // Clears this folder's modified state after the success-only rebinding steps.
                this.ResetState(false);
            }
            base.OnProcessAfterSave(saveSucceeded);
        }
        #endregion

        /// <summary>
        /// The banned characters include '/', so a valid name can never contain PathSeparator,
        /// which Path and GetFolderByPath depend on when joining and splitting names. Duplicate
        /// names are rejected with the "Folder.ValidationError.FolderExists" message key.
        /// </summary>
        public class FolderDisplayNameValidator : EntityDisplayNameValidator
        {
            public FolderDisplayNameValidator()
            {
                this.DisallowedCharacters = new char[] { '\\', '/', ':', '*', '?', '"', '<', '>', '|' };
                this.DisallowedCharactersAsText = "\\, /, :, *, ?, \", <, >, |";
                this.CheckUniqueness = true;
                this.NotUniqueMessageKey = "Folder.ValidationError.FolderExists";
            }
        }
    }
}
