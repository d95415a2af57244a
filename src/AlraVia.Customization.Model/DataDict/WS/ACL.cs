/*
 * Models an access control list as a collection of ACE entries, each tied to a user or group id
 * and holding an AccessRights bitmask, backed by a WSAccessControl[] source array. Reading the
 * "Aces" attribute builds one ACE per WSAccessControl. Writing it compares the collection against
 * a copy of the source array and fills a map of create, update and delete objects, which
 * CreateWSAccessControlsModified returns as an array. Reload merges a fresh server array into the
 * existing ACEs by id. Read-only and connection state come from the parent Entity, and Connect and
 * Disconnect are passed on to each ACE.
 */
using System;
using System.Collections.Generic;

using AlraVia.Cafe.Model;
using AlraVia.Customization.Model.WS;
using AlraVia.Customization.UserManagement;
using AlraVia.Customization.Model.DataDict.Designer;
using AlraVia.WSService;

using Convert = AlraVia.Customization.Model.WS.WSConvert;

namespace AlraVia.Customization.Model.DataDict.WS
{
    [System.ComponentModel.TypeConverterAttribute(typeof(ACLConverter))]
    public class ACL : WSAbstractModelItem, IACL
    {
        public ACL()
        {
        }

        /// <summary>
        /// Built from an existing server array, so the item starts in the Persisted state rather
        /// than as a new item.
        /// </summary>
        public ACL(WSAccessControl[] wsAccessControls) :
            base(wsAccessControls)
        {
            base.State = ModelItemState.Persisted;
        }

        public virtual IModelItemCollection<IACE> Aces
        {
            get
            {
                return this.GetAttributeValue("Aces") as
                    IModelItemCollection<IACE>;
            }
            set
            {
                this.SetAttributeValue("Aces", value);
            }
        }


        /// <summary>
        /// Looks up the entry by the decimal string of the id (42 becomes "42"). A missing entry is
        /// created and added with the given right. An existing one has its right replaced through
        /// SetRight, not merged. Either way the entry is returned.
        /// </summary>
        public IACE SetAccessRight(long userOrGroupId, AccessRights accessRight)
        {
            IACE ace = Aces.GetItemByIdentifier(userOrGroupId.ToString()) as IACE;
            if (null == ace)
            {
                ace = new ACE(userOrGroupId, accessRight);
                Aces.Add(ace);
            }
            else
            {
                ace.SetRight(accessRight);
            }
            return ace;
        }


        /// <summary>
        /// Returns the rights of the first entry with a matching id, or 0 (no rights) when the id
        /// has no entry.
        /// </summary>
        public AccessRights GetAccessRight(long userOrGroupId)
        {
            AccessRights rights = 0;
            foreach (IACE ace in Aces)
            {
                if (ace.UserOrGroupId == userOrGroupId)
                {
                    rights = ace.AccessRight;
                    break;
                }
            }
            return rights;
        }


        /// <summary>
        /// The check is made by the first entry with a matching id; an id with no entry has no
        /// rights.
        /// </summary>
        public virtual bool HasAccessRight(long userOrGroupId, AccessRights accessRight)
        {
            foreach (IACE ace in Aces)
            {
                if (ace.UserOrGroupId == userOrGroupId)
                {
                    return ace.HasAccessRight(accessRight);
                }
            }
            return false;
        }


        public virtual void RemoveAccessRights(long userOrGroupId, AccessRights accessRight)
        {
            foreach (IACE ace in Aces)
            {
                if (ace.UserOrGroupId == userOrGroupId)
                {  
                    // Clears only the given bits: rights 0b0111 with accessRight 0b0010 become
                    // 0b0101.
                    ace.AccessRight = ace.AccessRight & (~accessRight);
                    // An entry left with no bits is removed; the break that follows stops the loop
                    // from going on over the changed collection.
                    if (0l == ace.AccessRight)
                    {
                        Aces.Remove(ace);
                    }
                    break;
                }
            }
        }

        //-------------------------------------------------------
        // GenericModelItem overrides
        //-------------------------------------------------------

        public override bool ReadOnly
        {
            get
            {
                bool readOnlyValue = false;
                // Only a connected, persisted ACL can be read-only; the parent is expected to be
                // an Entity, and the ACL is read-only when the current user lacks DmsRightWrite on
                // it.
                if (this.ConnectedAndPersisted)
                {
                    Entity entity = ParentItem as Entity;
                    readOnlyValue = !entity.UserHasRight(AccessRights.DmsRightWrite);
                }
                return readOnlyValue;
            }
        }

        public override bool Connected
        {
            get
            {
                // Connection is taken from the parent; an ACL with no parent counts as
                // disconnected.
                return (null != ParentItem) && (ParentItem.Connected) ;
            }
        }


        public override bool ConnectedAndPersisted
        {
            get
            {
                return (null != ParentItem) && (ParentItem.ConnectedAndPersisted);
            }
        }


        protected override void OnInitAttributes(AttributeCollection attributeCollection)
        {
            base.OnInitAttributes(attributeCollection);

            base.AddGenericModelItemCollectionAttribute(attributeCollection,
                 "Aces",
                 typeof(IACE),
                 PersistenceMode.Persisted,
                 ModelItemCollectionKeyMode.NonPersistedIdentifier,
                 false,
                 false,
                 true,
                 false,
                 Accessibility.ReadWrite,
                 false,
                 false,
                 true);
        }


        protected override object OnReadAttributeValueFromSource(IModelItemAttribute modelItemAttribute,
            IModelItemCollection modelItemCollection,
            ReadAttributeValueMode readAttributeValueMode)
        {
            object valueObject = null;

            string sourceName = modelItemAttribute.SourceName;
            switch (sourceName)
            {
                case "Aces":
                    {
                        // A source that is not an array, as with an ACL made by the default
                        // constructor, yields an empty collection rather than null.
                        WSAccessControl[] wsacl = SourceObject as WSAccessControl[];
                        if (null != wsacl)
                        {
                            foreach (WSAccessControl wsAccessControl in wsacl)
                            {
                                IACE ace = new ACE(wsAccessControl);
                                modelItemCollection.Add(ace);
                            }
                        }
                        valueObject = modelItemCollection;
                        break;
                    }
                default:
                    {
                        valueObject = base.OnReadAttributeValueFromSource(modelItemAttribute,
                            modelItemCollection, readAttributeValueMode);
                        break;
                    }
            }
            return valueObject;
        }


        protected override void OnWriteAttributeValueToSource(IModelItemAttribute modelItemAttribute,
            object value)
        {
            string sourceName = modelItemAttribute.SourceName;
            switch (sourceName)
            {
                case "Aces":
                    {
                        // Writing Aces does not change the source array; it rebuilds the modified
                        // map that CreateWSAccessControlsModified later turns into the save
                        // payload.
                        IModelItemCollection acesCollection = value as IModelItemCollection;
                        FillWSAccessControlsModifiedMap(acesCollection, WSAccessControlsModifiedMap);
                        break;
                    }
                default:
                    {
                        base.OnWriteAttributeValueToSource(modelItemAttribute, value);
                        break;
                    }
            }
        }


        public override void ConnectDmsSubItem(IModelItem item)
        {
            // Only ACE items are connected; any other item type is ignored.
            if (item is ACE)
            {
                ACE ace = item as ACE;
                ace.Connect(this);
            }
        }

        public override void DisconnectDmsSubItem(IModelItem item)
        {
            if (item is ACE)
            {
                ACE ace = item as ACE;
                ace.Disconnect(this);
            }
        }


        /// <summary>
        /// The ACL passes itself, not parentModelItem, as the parent of each ACE.
        /// </summary>
        public override void Connect(IModelItem parentModelItem)
        {
            foreach (ACE ace in Aces)
            {
                ConnectDmsSubItem(ace);
            }
        }

        public override void Disconnect(IModelItem parentModelItem)
        {
            foreach (ACE ace in Aces)
            {
                DisconnectDmsSubItem(ace);
            }
        }

        public override bool Equals(object obj)
        {
            // The comparison ignores order: both lists need the same count, and each ACE in obj
            // needs a same-id ACE here with equal rights, so {1:R, 2:W} equals {2:W, 1:R}.
            bool equals = (obj is ACL);
            if (equals)
            {
                ACL acl = obj as ACL;
                equals = acl.Aces.Count == Aces.Count;
                if (equals)
                {
                    foreach (ACE objAce in acl.Aces)
                    {
                        equals = false;
                        foreach (ACE thisAce in Aces)
                        {
                            if (thisAce.UserOrGroupId == objAce.UserOrGroupId)
                            {
                                equals =
                                    thisAce.AccessRight == objAce.AccessRight;
                                break;
                            }
                        }
                        if (!equals)
                        {
                            break;
                        }
                    }
                }
            }
            return equals;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public void MakeConsistent()
        {
            // Entries are copied to a separate list first, so removing from Aces does not change
            // the collection being enumerated.
            IList<ACE> aceList = new List<ACE>();
            foreach (ACE ace in this.Aces)
            {
                aceList.Add(ace);
            }
            foreach (ACE ace in aceList)
            {
                // Drops entries whose user or group name UserManagementUtil reports as unknown.
                if (UserManagementUtil.IsUnknownFullQualifiedName(ace.UserOrGroup))
                {
                    this.Aces.Remove(ace);
                }
            }
        }

        /// <summary>
        /// Merges a new server array by user or group id in three passes. Existing ACEs are
        /// indexed, incoming objects are indexed by their "nordaza.dms:UserOrGroupId" value, and
        /// then matches are updated, new ids are added and missing ids are removed. With existing
        /// ids {1,2} and incoming {2,3}, entry 2 is reloaded, 3 is added and 1 is removed. A null
        /// array removes every entry, and for duplicate incoming ids the last one wins.
        /// </summary>
        internal void Reload(WSAccessControl[] wsAccessControls)
        {
            IDictionary<long, ACE> aceMap = new Dictionary<long, ACE>();
            IDictionary<long, WSAccessControl> wsAccessControlMap = new Dictionary<long, WSAccessControl>();
            foreach (ACE ace in this.Aces)
            {
                aceMap[ace.UserOrGroupId] = ace;
            }
            if (null != wsAccessControls)
            {
                foreach (WSAccessControl wsAccessControl in wsAccessControls)
                {
                    WSSimpleProperty userOrGroupIdProp =
                        wsAccessControl.WSPropertiesMap["nordaza.dms:UserOrGroupId"]
                        as WSSimpleProperty;
                    long userOrGroupId =
                        (long)Convert.ToModelValue(userOrGroupIdProp, DataType.Long);
                    wsAccessControlMap[userOrGroupId] = wsAccessControl;
                }
            }
            foreach (KeyValuePair<long, WSAccessControl> kvp in wsAccessControlMap)
            {
                long userOrGroupId = kvp.Key;
                WSAccessControl wsAccessControl = kvp.Value;
                ACE ace = null;
                if (aceMap.TryGetValue(userOrGroupId, out ace))
                {
                    ace.SourceObject = wsAccessControl;
                    ace.Reload(false);
                }
                else
                {
                    this.Aces.Add(new ACE(wsAccessControl));
                }
            }

            foreach (KeyValuePair<long, ACE> kvp in aceMap)
            {
                long userOrGroupId = kvp.Key;
                ACE ace = kvp.Value;
                if (false == wsAccessControlMap.ContainsKey(userOrGroupId))
                {
                    this.Aces.Remove(ace);
                }
            }
            // The new array becomes the source, so later writes of Aces compare against it.
            SourceObject = wsAccessControls;
        }

        internal WSAccessControl[] CreateWSAccessControlsModified()
        {
            WSAccessControl[] wsAccessControls = null;
            // Returns null, not an empty array, when nothing changed; element order follows
            // dictionary enumeration.
            if (0 < WSAccessControlsModifiedMap.Count)
            {
                wsAccessControls = new WSAccessControl[WSAccessControlsModifiedMap.Count];
                int index = 0;
                foreach (KeyValuePair<string, WSAccessControl> kvp in WSAccessControlsModifiedMap)
                {
                    WSAccessControl wsAccessControl = kvp.Value;
                    wsAccessControls[index++] = wsAccessControl;
                }
            }
            return wsAccessControls;
        }

        //-------------------------------------------------------
        // Private members
        //-------------------------------------------------------

        private IDictionary<string, WSAccessControl> WSAccessControlsMap
        {
            get
            {
                // Built once, keyed by the string value of each object's first property, which is
                // treated as the user or group id; it stays null while there is no source array.
                if (null == this.wsAccessControlsMap)
                {
                    WSAccessControl[] wsAccessControls =
                        SourceObjectOrOriginalSourceObject as WSAccessControl[];
                    if (null != wsAccessControls)
                    {
                        wsAccessControlsMap = new Dictionary<string, WSAccessControl>();
                        foreach (WSAccessControl wsAccessControl in wsAccessControls)
                        {
                            WSSimpleProperty userOrGroupIdProp =
                                wsAccessControl.wsProperties[0] as WSSimpleProperty;
                            wsAccessControlsMap[userOrGroupIdProp.value] = wsAccessControl;
                        }
                    }
                }
                return wsAccessControlsMap;
            }
        }


        private IDictionary<string, WSAccessControl> WSAccessControlsModifiedMap
        {
            get
            {
                // Created once and reused; each write of Aces clears and refills it.
                if (null == this.wsAccessControlsModifiedMap)
                {
                    this.wsAccessControlsModifiedMap = new Dictionary<string, WSAccessControl>();
                }
                return this.wsAccessControlsModifiedMap;
            }
        }


        /// <summary>
        /// Works on a copy of the source array so that nulling entries leaves the source untouched.
        /// Each current ACE nulls its matching entry in the copy, and new or modified ACEs add
        /// their save object under their id string. Entries still non-null afterwards belong to
        /// removed ACEs and add delete objects under their identifier. With source {1,2,3} and ACEs
        /// {1 unchanged, 2 modified, 4 new}, the map holds updates for "2" and "4" and a delete for
        /// 3.
        /// </summary>
        private void FillWSAccessControlsModifiedMap(IModelItemCollection aces,
            IDictionary<string, WSAccessControl> wsAccessControlsModifiedMap)
        {
            wsAccessControlsModifiedMap.Clear();
            WSAccessControl[] wsAccessControls =
                SourceObjectOrOriginalSourceObject as WSAccessControl[];
            WSAccessControl[] wsAccessControlsCopy = null;
            if (null != wsAccessControls)
            {
                wsAccessControlsCopy = new WSAccessControl[wsAccessControls.Length];
                wsAccessControls.CopyTo(wsAccessControlsCopy, 0);
            }
            foreach (ACE ace in aces)
            {
                GetWSAccessControl(wsAccessControlsCopy, ace.UserOrGroupId, true);

                if (ModelItemState.PersistedModified == ace.State
                    || ModelItemState.NonPersisted == ace.State)
                {
                    WSAccessControl wsAccessControl =
                        ace.ProcessBeforeSave(false) as WSAccessControl;
                    wsAccessControlsModifiedMap[ace.UserOrGroupId.ToString()] = wsAccessControl;
                }
            }

            if (null != wsAccessControlsCopy)
            {
                foreach (WSAccessControl wsAccessControl in wsAccessControlsCopy)
                {
                    if (null != wsAccessControl)
                    {
                        // The delete object is built by the model item attached to the server
                        // object.
                        WSAbstractModelItem absMI =
                            wsAccessControl.modelItem as WSAbstractModelItem;
                        WSAccessControl wsAccessControlForDelete =
                        absMI.CreateSourceObjectForDelete(wsAccessControl) as WSAccessControl;
                        wsAccessControlsModifiedMap[wsAccessControl.identifier] = wsAccessControlForDelete;
                    }
                }
            }
        }


        /// <summary>
        /// Scans linearly, parsing each object's first property as a long id. With
        /// setToNullIfFound, the match is nulled in the array so it counts as used. Returns null
        /// for a null array or when no id matches.
        /// </summary>
        private WSAccessControl GetWSAccessControl(WSAccessControl[] wsAccessControls,
            long userOrGroupId, bool setToNullIfFound)
        {
            WSAccessControl found = null;
            if (null != wsAccessControls)
            {
                for (int i = 0; i < wsAccessControls.Length; ++i)
                {
                    WSAccessControl wsAccessControl = wsAccessControls[i];
                    if (null != wsAccessControl)
                    {
                        WSSimpleProperty userOrGroupIdProp =
                            wsAccessControl.wsProperties[0] as WSSimpleProperty;
                        long lId = System.Convert.ToInt64(userOrGroupIdProp.value);
                        if (lId == userOrGroupId)
                        {
                            found = wsAccessControl;
                            if (setToNullIfFound)
                            {
                                wsAccessControls[i] = null;
                            }
                            break;
                        }
                    }
                }
            }
            return found;
        }

        private IDictionary<string, WSAccessControl> wsAccessControlsMap;

        private IDictionary<string, WSAccessControl> wsAccessControlsModifiedMap;
    }
}
