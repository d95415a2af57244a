using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using AlraVia.Cafe.Model;
using AlraVia.Cafe.Util;
using AlraVia.Customization.Model.WS;
using AlraVia.Customization.Model.DataDict.Designer;
using AlraVia.Customization.Model.DataDict;
using AlraVia.Customization.Model.DataDict.WS;
using AlraVia.Customization.UserManagement;

namespace AlraVia.Customization.Model.Project.WS
{
    /// <summary>
    /// Summary description for AdminACL.
    /// </summary>
    [TypeConverter(typeof(ACLConverter))]
    public class AdminACL : AdcLibAbstractModelItem, IACL
    {
        #region Constructors and destructor

        /// <summary>
        /// Default constructor for designer.
        /// </summary>
        public AdminACL()
        {
        }

        /// <summary>
        /// Constructor to init AdminADACL.
        /// </summary>
        /// <param name="adminACLInternal">The internal admin ACL.</param>
        public AdminACL(IAdminACLInternal adminACLInternal)
            : base(adminACLInternal)
        {
        }

        #endregion // Constructors and destructor

		#region Attributes

        /// <summary>
        /// ADAdmin ace's collection.
        /// </summary>
        public virtual IModelItemCollection<IACE> Aces
        {
            get
            {
                // The collection is filled lazily by OnReadAttributeValueFromSource the first time
                // this attribute is read.
                return this.GetAttributeValue("Aces") as IModelItemCollection<IACE>;
            }

            set
            {
                this.SetAttributeValue("Aces", value);
            }
        }

        /// <summary>
        /// Adds new ADAdmin Ace into the list.
        /// </summary>
        /// <param name="userOrGroupId">The user or group.</param>
        /// <param name="accessRight">Access right.</param>
        public IACE SetAccessRight(long userOrGroupId, AccessRights accessRight)
        {
            // The lookup uses the same string key as AdminACE.Identifier. That keeps each user or
            // group to a single ACE, whose rights are extended rather than duplicated.
            IACE ace = this.Aces.GetItemByIdentifier(userOrGroupId.ToString()) as IACE;
            if (ace == null)
            {
                // A new ACE holds exactly the given rights. An existing ACE ORs them into what it
                // already has.
                ace = new AdminACE(userOrGroupId, accessRight);
                this.Aces.Add(ace);
            }
            else
            {
                ace.SetRight(accessRight);
            }
            return ace;
        }

        /// <summary>
        /// Returns the access rights of the given user or group.
        /// </summary>
        /// <param name="userOrGroupId">The user or group.</param>
        /// <returns>The access rights.</returns>
        public AccessRights GetAccessRight(long userOrGroupId)
        {
            // Returns NONE when the user or group has no ACE. An ACE can also be present with NONE
            // if it was cleared directly.
            AccessRights result = AccessRights.NONE;
            foreach (IACE ace in this.Aces)
            {
                if (ace.UserOrGroupId == userOrGroupId)
                {
                    result = ace.AccessRight;
                    break;
                }
            }
            return result;
        }

        /// <summary>
        /// Searches in the ACL list for given userOrGroupId.
        /// If find, checks if that ACE contains given ADAccessRight.
        /// </summary>
        /// <param name="userOrGroupId">The user or group.</param>
        /// <param name="accessRight">The right to look for.</param>
        /// <returns>flag.</returns>
        public virtual bool HasAccessRight(long userOrGroupId, AccessRights accessRight)
        {
            foreach (IACE ace in this.Aces)
            {
                if (ace.UserOrGroupId == userOrGroupId)
                {
                    // Only the first ACE with a matching id is checked. Returns false when there
                    // is none, even if the request is NONE.
                    return ace.HasAccessRight(accessRight);
                }
            }
            return false;
        }

        /// <summary>
        /// Searches in the ACL list for given userOrGroupId.
        /// If find, unset given access right for the given uesr. If the ace remains without any
        /// rights, removes the ace from the acl.
        /// </summary>
        /// <param name="userOrGroupId">The user or group.</param>
        /// <param name="accessRight">The accessright to be removed</param>
        public virtual void RemoveAccessRights(long userOrGroupId, AccessRights accessRight)
        {
            foreach(IACE ace in this.Aces)
            {
                if (ace.UserOrGroupId == userOrGroupId)
                {
                    // This computes rights & ~accessRight, removing only the given bits. For
                    // example, 0x2800000 minus 0x0800000 leaves 0x2000000.
                    ace.AccessRight =
                        (AccessRights)(~(~(long)ace.AccessRight | (long)accessRight));
                    // An ACE left with no rights is dropped from the list, so no empty entries
                    // stay behind.
                    if (ace.AccessRight == AccessRights.NONE)
                    {
                        this.Aces.Remove(ace);
                    }
                    // Leaving the loop right after Remove means the modified collection is not
                    // enumerated further.
                    break;
                }
            }
        }

        #endregion // ADAmin Attributes

		#region Overrides

        /// <summary>
        /// Unique Identifier for this Project ADAdmin within the Parent Model Item.
        /// </summary>
        public override string Identifier
        {
            get
            {
                // Fixed identifier: each parent holds only one admin ACL, and assignments are
                // ignored.
                return "AdminACL";
            }
            set
            {
            }
        }

        /// <summary>
        /// Initialize the <see cref="AttributeCollection"/>.
        /// </summary>
        /// <param name="attributeCollection">The <see cref="AttributeCollection"/> to initialize.</param>
        protected override void OnInitAttributes(AttributeCollection attributeCollection)
        {
            base.OnInitAttributes(attributeCollection);

            this.AddGenericModelItemCollectionAttribute(attributeCollection,
                                                        "Aces",
                                                        typeof(IACE),
                                                        PersistenceMode.Custom,
                                                        ModelItemCollectionKeyMode.UniqueIdentifier,
                                                        false,
                                                        false,
                                                        true,
                                                        false,
                                                        Accessibility.ReadWrite,
                                                        false,
                                                        false,
                                                        true);
        }

        /// <summary>
        /// Initializes the AttributeValues of the instance (not connected) from the source entity.
        /// Aces are derived from a Permissions collection.
        /// Note: this callback triggers only, when querying the attribute 'Aces' (not: Permissions)
        /// </summary>
        /// <param name="modelItemAttribute">Masks the attribute to be read</param>
        /// <param name="modelItemCollection">The collection of attribute values to initialize</param>
        /// <param name="readAttributeValueMode">Read mode</param>
        /// <returns>The collection of attributes</returns>
        protected override object OnReadAttributeValueFromSource(IModelItemAttribute modelItemAttribute, IModelItemCollection modelItemCollection, ReadAttributeValueMode readAttributeValueMode)
        {
            object returnVal = null;

            string sourceName = modelItemAttribute.SourceName;
            switch (sourceName)
            {
                case "Aces":
                    // Without the configuration read right, the collection is returned empty
                    // instead of failing. Saving would then see no entries.
                    if (HasDmsRight(AccessRights.CONFIGURATION_READ))
                    {
                        foreach (KeyValuePair<long, AccessRightsInternal> entry in this.AdminACLInternal.GetRights())
                        {
                            long userGroupId = entry.Key;
                            // One model ACE is built per user or group id that holds server
                            // rights. Each one wraps the server's own ACE object.
                            IACE item = new AdminACE(AdminACLInternal.GetAdminACE(userGroupId));
                            modelItemCollection.Add(item);
                        }
                    }
                    returnVal = modelItemCollection;
                    break;
                default:
                    returnVal = base.OnReadAttributeValueFromSource(modelItemAttribute, modelItemCollection, readAttributeValueMode);
                    break;
            }

            return returnVal;
        }

        /// <summary>
        /// Connects this item.
        /// </summary>
        /// <param name="parentModelItem">The parent <c>IModelItem</c> of the item that is connected.</param>
        public override void Connect(IModelItem parentModelItem)
        {
            if (!this.Connected)
            {
                base.Connect(parentModelItem);

                // A newly created ACL has no source yet, so it adopts the project's server ACL.
                // This requires the parent to be a Project.
                if (this.AdminACLInternal == null) // new created
                {
                    Project project = parentModelItem as Project;
                    this.SourceObject = project.ProjectInternal.AdminACL;
                }

                // Clear rights in Entities permissions of all ACEs
                // Build on read the permissions for attribute Permissions
                this.AdminACLInternal.ClearRights ();

                foreach (AdminACE ace in this.Aces)
                {
                    // The ACL passes itself as parent because AdminACE.Connect casts the parent to
                    // AdminACL.
                    ace.Connect(this);
                }
            }
        }

        /// <summary>
        /// Disconnects this item.
        /// </summary>
        /// <param name="parentModelItem">The parent <c>IModelItem</c> of the item that is disconnected.</param>
        public override void Disconnect(IModelItem parentModelItem)
        {
            if (this.Connected)
            {
                foreach (AdminACE ace in this.Aces)
                {
                    // Each ACE removes its own server entry and clears this ACL's right cache
                    // before the base disconnect runs.
                    ace.Disconnect(this);
                }

                base.Disconnect(parentModelItem);
            }
        }

        /// <summary>
        /// CustomRight handled properly during sub item connects.
        /// Only works with a single IModelItemCollection.
        /// <para>
        /// This must be overridden by any class that also overrides <c>OnInitAttributes</c>.
        /// </para>
        /// </summary>
        /// <param name="item">The sub item to connect.</param>
        public override void ConnectDmsSubItem(IModelItem item)
        {
            AdcLibAbstractModelItem wsModelItem = item as AdcLibAbstractModelItem;
            // ACEs are connected with this ACL as parent, as AdminACE.Connect requires. Other sub
            // items go to the base handling.
            if (wsModelItem is IACE)
            {
                wsModelItem.Connect(this);
            }
            else
            {
                base.ConnectDmsSubItem(item);
            }
        }

        /// <summary>
        /// CustomRight handled properly during sub item disconnects.
        /// Only works with a single IModelItemCollection.
        /// <para>
        /// This must be overridden by any class that also overrides <c>OnInitAttributes</c>.
        /// </para>
        /// </summary>
        /// <param name="item">The sub item to disconnect.</param>
        public override void DisconnectDmsSubItem(IModelItem item)
        {
            AdcLibAbstractModelItem wsModelItem = item as AdcLibAbstractModelItem;
            if (wsModelItem is IACE)
            {
                wsModelItem.Disconnect(this);
            }
            else
            {
                base.DisconnectDmsSubItem(item);
            }
        }

        public override bool Equals(object obj)
        {
            bool result = obj is AdminACL;   // typ check
            if (result)
            {
                AdminACL otherAdminACL = obj as AdminACL;
                // Equality ignores order: sizes must match and each ACE in the other list needs
                // one with the same id and the same rights here. Ids are unique per list, so this
                // gives a one-to-one match.
                result = otherAdminACL.Aces.Count == this.Aces.Count;   // size check
                if (result)
                {
                    // each other ace should have identical pendant
                    foreach (AdminACE otherAce in otherAdminACL.Aces)
                    {
                        // Reset for each ACE, so an ACE with no matching id here makes the lists
                        // unequal.
                        result = false;
                        foreach (AdminACE ace in this.Aces)
                        {
                            if (ace.UserOrGroupId == otherAce.UserOrGroupId)
                            {
                                result = ace.AccessRight == otherAce.AccessRight;
                                break;
                            }
                        }
                        if (!result)
                        {
                            break;
                        }
                    }
                }
            }
            return result;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public void MakeConsistent()
        {
            // clean up Aces in our Project
            IList<AdminACE> allAdminACEs = new List<AdminACE>();
            foreach (AdminACE ace in this.Aces)
            {
                allAdminACEs.Add(ace);
            }
            foreach (AdminACE ace in allAdminACEs)
            {
                // Each check asks the directory through UserOrGroup. Entries whose principal can
                // no longer be resolved are dropped, the same case OnValidate only warns about.
                if (UserManagementUtil.IsUnknownFullQualifiedName(ace.UserOrGroup))
                {
                    // ACE is an unknown user or group - remove it
                    this.Aces.Remove(ace);
                }
            }
        }


        /// <summary>
        /// Accessor to the associated <c>IAdminACLInternal</c>.
        /// </summary>
        internal IAdminACLInternal AdminACLInternal
        {
            get
            {
                return this.SourceObject as IAdminACLInternal;
            }

            set
            {
                this.SourceObject = value;
            }
        }

        #endregion Overrides
    }
}
