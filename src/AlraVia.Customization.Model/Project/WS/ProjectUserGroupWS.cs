/*
 * Two entity classes model a project's user group and its permission profile as items whose values
 * are kept in named attributes. The group stores only keys: a permission profile display
 * identifier, a UI profile display identifier and a user group id. OnGetDerivedAttributeValue
 * turns those keys into objects by looking them up in the project or in user management. The
 * permission profile stores two raw strings and builds from them a collection of access right
 * items, which the group's AdminIndexingAllowed and ChangeUserSettingsAllowed pick out by
 * identifier. Each constructor sets a serializer on the item type when none is set yet.
 */
using AlraVia.Cafe.Model;
using AlraVia.Cafe.Model.Serialize;
using AlraVia.WSService;
using AlraVia.Customization.Model.Project;
using AlraVia.Customization.Model.Project.Xml;
using AlraVia.Customization.Model.UserManagement;


namespace AlraVia.Customization.Model.Project.WS
{
    /// <summary>
    /// Manages internal project UserGroup item.
    /// </summary>
    /// <remarks>Project UserGroup as item</remarks>
    public class ProjectUserGroupEx : EntityProjectPart, IProjectUserGroup, IModelItem
    {
        #region IProjectUserGroup Members

        public ProjectUserGroupEx()
            : base()
        {
            Init();
        }

        /// <summary>
        /// Passes the identifier to the base together with the item type name
        /// "nordaza.Customization:UserGroupInfo".
        /// </summary>
        public ProjectUserGroupEx(string identifier)
            : base(identifier, "nordaza.Customization:UserGroupInfo")
        {
            Init();
        }

        public ProjectUserGroupEx(WSEntity wsEntity)
            : base(wsEntity)
        {
            Init();
        }

        /// <summary>
        /// Runs after the base constructor in every constructor; assigns a serializer only when
        /// ItemType has none, so an existing serializer is never replaced.
        /// </summary>
        private void Init()
        {
            if (ItemType.Serializer == null)
                ItemType.Serializer = new ProjectUserGroupSerializer();
        }
        #endregion

        #region Derived Attributes

        /// <summary>
        /// Resolved through OnGetDerivedAttributeValue from UserGroupId, falling back to a deleted
        /// group when no live group is found.
        /// </summary>
        public AlraVia.Customization.Model.UserManagement.IGroup ReferencedUserGroup
        {
            get { return GetAttributeValue("ReferencedUserGroup") as AlraVia.Customization.Model.UserManagement.IGroup; }
            set { SetAttributeValue("ReferencedUserGroup", value); }
        }

        public IUIProfile UIProfile
        {
            get { return GetAttributeValue("UIProfile") as IUIProfile; }
            set { SetAttributeValue("UIProfile", value); }
        }

        public IPermissionProfile UserGroupPermissionProfile
        {
            get { return GetAttributeValue("UserGroupPermissionProfile") as IPermissionProfile; }
            set { SetAttributeValue("UserGroupPermissionProfile", value); }
        }

        /// <summary>
        /// Only constructs a profile; this method neither assigns it to UserGroupPermissionProfile
        /// nor adds it to any project collection.
        /// </summary>
        public IPermissionProfile CreateUserGroupPermissionProfile(string displayIdentifier)
        {
            return new ProjectUserGroupPermissionProfile(displayIdentifier);
        }

        /// <summary>
        /// Found by the identifier "AdminIndexing" in the resolved profile's AccessRights; null
        /// when no profile resolves.
        /// </summary>
        public IPermissionProfileAccessRight AdminIndexingAllowed
        {
            get { return GetAttributeValue("AdminIndexingAllowed") as IPermissionProfileAccessRight; }
            set { SetAttributeValue("AdminIndexingAllowed", value); }
        }

        /// <summary>
        /// Note the identifier used for the lookup is "ChangePersonalSettings", not the property's
        /// own name.
        /// </summary>
        public IPermissionProfileAccessRight ChangeUserSettingsAllowed
        {
            get { return GetAttributeValue("ChangeUserSettingsAllowed") as IPermissionProfileAccessRight; }
            set { SetAttributeValue("ChangeUserSettingsAllowed", value); }
        }

        #endregion

        /// <summary>
        /// Public alias for the private UIProfileDisplayIdentifier, so setting it changes which
        /// UIProfile the derived lookup finds.
        /// </summary>
        public string UIProfileName
        {
            get { return UIProfileDisplayIdentifier; }
            set { UIProfileDisplayIdentifier = value; }
        }

        #region Initializing methods


        /// <summary>
        /// The three stored attributes hold the keys kept with the item; the five derived
        /// attributes are computed from those keys in OnGetDerivedAttributeValue.
        /// </summary>
        protected override void OnInitAttributes(AttributeCollection attributeCollection)
        {
            base.OnInitAttributes(attributeCollection);

            AddAttribute(attributeCollection, "PermissionProfileDisplayIdentifier", "nordaza.Customization:FunctionalRightProfileName", false, false, typeof(string), null, true, Accessibility.SystemReadWrite, false, false, false, null, true, true);
            AddAttribute(attributeCollection, "UIProfileDisplayIdentifier", "nordaza.Customization:GUIProfileName", false, false, typeof(string), null, true, Accessibility.SystemReadWrite, false, false, false, null, true, true);
            // Typed long because the private UserGroupId getter unboxes the value with a direct
            // cast.
            AddAttribute(attributeCollection, "UserGroupId", ModelConstants.DocModeler.DmsPtUserGroupId, false, false, typeof(long), null, true, Accessibility.SystemReadWrite, false, false, false, null, true, true);

            AddDerivedAttribute(attributeCollection, "ReferencedUserGroup", typeof(AlraVia.Customization.Model.UserManagement.IGroup), null);
            AddDerivedAttribute(attributeCollection, "UIProfile", typeof(IUIProfile), null);
            AddDerivedAttribute(attributeCollection, "UserGroupPermissionProfile", typeof(IPermissionProfile), null);
            AddDerivedAttribute(attributeCollection, "AdminIndexingAllowed", typeof(IPermissionProfileAccessRight), null);
            AddDerivedAttribute(attributeCollection, "ChangeUserSettingsAllowed", typeof(IPermissionProfileAccessRight), null);
        }

        protected override object OnGetDerivedAttributeValue(IModelItemAttributeInternal modelItemAttribute)
        {
            object value = null;

            // Each case leaves value null when its source is unavailable, so callers get null
            // instead of an exception.
            switch (modelItemAttribute.Name)
            {
                case "UIProfile":
                    // Without a project there is no UIProfiles collection to search, so UIProfile
                    // stays null.
                    if (Project != null)
                        value = Project.UIProfiles.GetItemByDisplayIdentifier(UIProfileDisplayIdentifier);
                    break;
                case "ReferencedUserGroup":
                    value = Model.UserManagement.GetItemById(UserGroupId);
                    // If the live lookup returns nothing or an item that isn't a group, the id is
                    // looked up among deleted groups, so a reference to a removed group can still
                    // resolve.
                    if (!(value is AlraVia.Customization.Model.UserManagement.IGroup))
                        value = Model.UserManagement.GetDeletedItem(UserGroupId, typeof(AlraVia.Customization.Model.UserManagement.IGroup));
                    break;
                case "UserGroupPermissionProfile":
                    // Only ProjectEx exposes ProjectUserGroupPermissionProfiles; with any other
                    // project type the profile resolves to null.
                    if (Project is ProjectEx)
                        value = ((ProjectEx)Project).ProjectUserGroupPermissionProfiles.GetItemByDisplayIdentifier(PermissionProfileDisplayIdentifier);
                    break;
                case "AdminIndexingAllowed":
                    // Goes through the derived profile property, so this is a chained lookup: for
                    // example, display identifier "Editors" finds that profile in the project,
                    // then its access right "AdminIndexing".
                    if (this.UserGroupPermissionProfile != null)
                        value = this.UserGroupPermissionProfile.AccessRights.GetItemByIdentifier("AdminIndexing");
                    break;
                case "ChangeUserSettingsAllowed":
                    if (this.UserGroupPermissionProfile != null)
                        value = this.UserGroupPermissionProfile.AccessRights.GetItemByIdentifier("ChangePersonalSettings");
                    break;
                default:
                    // Names not handled here are resolved by the base class.
                    value = base.OnGetDerivedAttributeValue(modelItemAttribute);
                    break;
            }
            return value;
        }
        #endregion

        #region Private attributes

        private string PermissionProfileDisplayIdentifier
        {
            get { return GetAttributeValue("PermissionProfileDisplayIdentifier") as string; }
            set { SetAttributeValue("PermissionProfileDisplayIdentifier", value); }
        }

        private string UIProfileDisplayIdentifier
        {
            get { return GetAttributeValue("UIProfileDisplayIdentifier") as string; }
            set { SetAttributeValue("UIProfileDisplayIdentifier", value); }
        }

        /// <summary>
        /// The cast requires the attribute to hold a boxed long; a null value cannot be unboxed to
        /// long.
        /// </summary>
        private long UserGroupId
        {
            get { return (long)GetAttributeValue("UserGroupId"); }
            set { SetAttributeValue("UserGroupId", value); }
        }

        #endregion
    }

    /// <summary>
    /// Manages the permission profile of a project UserGroup.
    /// </summary>
    /// <remarks>Project UserGroup permission profile as item</remarks>
    public class ProjectUserGroupPermissionProfile : EntityProjectPart, IPermissionProfile
    {
        #region IPermissionProfile Members

        public ProjectUserGroupPermissionProfile() : base() { Init(); }
        /// <summary>
        /// Passes the identifier to the base together with the item type name
        /// "nordaza.Customization:FunctionalRightProfile".
        /// </summary>
        public ProjectUserGroupPermissionProfile(string identifier) : base(identifier, "nordaza.Customization:FunctionalRightProfile") { Init(); }
        public ProjectUserGroupPermissionProfile(WSEntity wsEntity) : base(wsEntity) { Init(); }

        private void Init()
        {
            if (ItemType.Serializer == null)
                ItemType.Serializer = new ProjectUserGroupPermissionProfileSerializer();
        }

        /// <summary>
        /// Stores the display name and two raw access right strings; AccessRights is derived from
        /// those strings on read.
        /// </summary>
        protected override void OnInitAttributes(AttributeCollection attributeCollection)
        {
            base.OnInitAttributes(attributeCollection);
            AddAttribute(attributeCollection, "DisplayIdentifier", ModelConstants.DocModeler.DmsPtProfileName, false, false, typeof(string), null, true, Accessibility.SystemReadWrite, false, false, false, null, true, true);
            AddAttribute(attributeCollection, "AdminIndexing", "nordaza.Customization:AdminIndexing", false, false, typeof(string), null, true, Accessibility.SystemReadWrite, false, false, false, null, true, true);
            AddAttribute(attributeCollection, "ChangePersonalSettings", "nordaza.Customization:ChangePersonalSettings", false, false, typeof(string), null, true, Accessibility.SystemReadWrite, false, false, false, null, true, true);

            ((AbstractAttribute)attributeCollection["Identifier"]).Validator = new PermissionProfile.PermissionProfileIdentifierValidator();

            AddDerivedAttribute(attributeCollection, "AccessRights", typeof(IModelItemCollection<IPermissionProfileAccessRight>), null);

        }

        #endregion

        /// <summary>
        /// Read-only; the collection comes from OnGetDerivedAttributeValue.
        /// </summary>
        public IModelItemCollection<IPermissionProfileAccessRight> AccessRights
        {
            get { return GetAttributeValue("AccessRights") as IModelItemCollection<IPermissionProfileAccessRight>; }
        }


        /// <summary>
        /// Profiles of this class never count as the default profile.
        /// </summary>
        public bool IsDefaultProfile
        {
            get { return false; }
        }

        public override string DisplayIdentifier
        {
            get { return GetAttributeValue("DisplayIdentifier") as string; }
            set { SetAttributeValue("DisplayIdentifier", value); }
        }

        protected override object OnGetDerivedAttributeValue(IModelItemAttributeInternal modelItemAttribute)
        {
            object value = null;

            switch (modelItemAttribute.Name)
            {
                case "AccessRights":
                    IModelItemCollection<IPermissionProfileAccessRight> accessRightsInternal;

                    // A collection already held in ValueInternal is returned as is. Otherwise a
                    // new one is built, and since this method does not write it back to
                    // ValueInternal, such reads create new access right objects from the current
                    // raw strings.
                    accessRightsInternal = modelItemAttribute.ValueInternal as IModelItemCollection<IPermissionProfileAccessRight>;
                    if (accessRightsInternal == null)
                    {
                        accessRightsInternal = new ModelItemCollection<IPermissionProfileAccessRight>();
                        // Both rights are GeneralAccess and receive their raw attribute string
                        // unchanged, possibly null.
                        AddPermissionProfileAccessRight(accessRightsInternal, "AdminIndexing", PermissionProfileAccessRightType.GeneralAccess, AdminIndexing);
                        AddPermissionProfileAccessRight(accessRightsInternal, "ChangePersonalSettings", PermissionProfileAccessRightType.GeneralAccess, ChangePersonalSettings);
                    }
                    value = accessRightsInternal;

                    break;
                default:
                    value = base.OnGetDerivedAttributeValue(modelItemAttribute);
                    break;
            }
            return value;
        }

        #region Private attributes

        private string AdminIndexing
        {
            get { return GetAttributeValue("AdminIndexing") as string; }
            set { SetAttributeValue("AdminIndexing", value); }
        }

        private string ChangePersonalSettings
        {
            get { return GetAttributeValue("ChangePersonalSettings") as string; }
            set { SetAttributeValue("ChangePersonalSettings", value); }
        }
        #endregion

        /// <summary>
        /// Sets ParentItem to this profile before adding, so each right is linked to the profile
        /// that owns it.
        /// </summary>
        private void AddPermissionProfileAccessRight(IModelItemCollection<IPermissionProfileAccessRight> accessRights, string identifier, PermissionProfileAccessRightType permissionProfileAccessRightType, string rawData)
        {
            IPermissionProfileAccessRight accessRight = new PermissionProfileAccessRightEx(identifier, permissionProfileAccessRightType, rawData);
            accessRight.ParentItem = this;
            accessRights.Add(accessRight);
        }
    }
}
