using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using AlraVia.Cafe.Model;
using AlraVia.Cafe.Util;
using AlraVia.WSService;
using AlraVia.Customization.Model.WS;
using AlraVia.Customization.Model.DataDict;
using AlraVia.Customization.Model.DataDict.WS;
using AlraVia.Customization.UserManagement;

namespace AlraVia.Customization.Model.Project.WS
{
    /// <summary>
    /// Summary description for AdminACE.
    /// </summary>
    public class AdminACE : AdcLibAbstractModelItem, IACE
    {
        /// <summary>
        /// Built lazily on first use by ModelToInternalAccessRightsMap and read by both conversion
        /// methods. The key is a model bit mask and the value is the server permission it stands
        /// for.
        /// </summary>
        static IDictionary<AccessRights, AccessRightsInternal> modelToInternalAccessRightsMap;

        #region Constructors and Destructor

        /// <summary>
        /// Default constructor for designer.
        /// </summary>
        public AdminACE()
        {
        }

        /// <summary>
        /// Constructor to init AdminACE.
        /// </summary>
        /// <param name="userOrGroupId">user or group id.</param>
        /// <param name="accessRight">rights.</param>
        public AdminACE(long userOrGroupId, AccessRights accessRight)
        {
            this.UserOrGroupId = userOrGroupId;
            this.AccessRight = accessRight;
        }

        /// <summary>
        /// Constructor to init only important data (that is context and sourceobject, sets the SourceObject).
        /// </summary>
        /// <param name="adminACEInternal">The internal admin ACE.</param>
        public AdminACE(IAdminACEInternal adminACEInternal)
            : base(adminACEInternal)
        {
            // The internal ACE must carry a GenericEntity. The cast result is used without a null
            // check.
            GenericEntity geClass = ((IEntityProjectItemInternal)adminACEInternal).Entity as GenericEntity;
            // The entity is connected to this wrapper only once, so a second wrapper over an
            // entity that is already connected does not reconnect it.
            if (!geClass.Connected)
                geClass.Connect(this);
            // An entity that was only just created has no persisted identifier yet. Only entities
            // already known to the server record SourceObjectIdentifier, which Connect later uses
            // to recreate rather than create.
            if (geClass.State != ModelItemState.Created)
                this.SetAttributeValue("SourceObjectIdentifier", geClass.Identifier);
        }

        #endregion // Constructors and Destructor

		#region Attributes

        /// <summary>
        /// Access rights.
        /// </summary>
        public virtual AccessRights AccessRight
        {
            get
            {
                return (AccessRights)this.GetAttributeValue("AccessRight");
            }

            set
            {
                this.SetAttributeValue("AccessRight", value);
            }
        }

        /// <summary>
        /// User or group id.
        /// </summary>
        public virtual long UserOrGroupId
        {
            get
            {
                return (long)this.GetAttributeValue("UserOrGroupId");
            }

            set
            {
                this.SetAttributeValue("UserOrGroupId", value);
            }
        }

        /// <summary>
        /// Sets access right. Extends the existing rights.
        /// </summary>
        /// <param name="accessRight"></param>
        public virtual void SetRight(AccessRights accessRight)
        {
            AccessRights newRights = accessRight;
            // Rights only accumulate here: OR never clears a bit. Use ClearAllRights or
            // AdminACL.RemoveAccessRights to take rights away.
            newRights = this.AccessRight | newRights;
            this.AccessRight = newRights;
        }

        /// <summary>
        /// Checks whether given access rights are contained in current rights.
        /// </summary>
        /// <param name="accessRight"></param>
        /// <returns>flag</returns>
        public virtual bool HasAccessRight(AccessRights accessRight)
        {
            AccessRights rightValue = accessRight;
            AccessRights accessRightValue = this.AccessRight;
            // All requested bits must be present, not just one. Asking for NONE (zero) always
            // returns true, because zero masked with anything is zero.
            return (rightValue & accessRightValue) == rightValue;
        }

        /// <summary>
        /// User or group.
        /// </summary>
        public virtual string UserOrGroup
        {
            get
            {
                // Every read asks the current directory service. OnValidate and
                // AdminACL.MakeConsistent both rely on this lookup to spot unknown principals.
                Principal principal = UserManagementService.CurrentDirectory.GetPrincipal(this.UserOrGroupId);
                return principal.FullQualifiedName;
            }

            set
            {
                // not yet used (cf. ACETemplateBrowseControl)
            }
        }

        /// <summary>
        /// Clears all assigned rights.
        /// </summary>
        public virtual void ClearAllRights()
        {
            this.AccessRight = AccessRights.NONE;
        }

        #endregion // Attributes

		#region Overrides

        /// <summary>
        /// Unique Identifier for this ACE within the Parent Model Item.
        /// </summary>
        public override string Identifier
        {
            get
            {
                // The ACL collection is keyed by this string, so there is at most one ACE per user
                // or group id. AdminACL.SetAccessRight looks entries up by the same string.
                return this.UserOrGroupId.ToString();
            }
        }

        /// <summary>
        /// Initialize the <see cref="AttributeCollection"/>.
        /// </summary>
        /// <param name="attributeCollection">The <see cref="AttributeCollection"/> to initialize.</param>
        protected override void OnInitAttributes(AttributeCollection attributeCollection)
        {
            base.OnInitAttributes(attributeCollection);

            AbstractAttribute attr;
            attr = this.AddAttribute(attributeCollection, "UserOrGroupId");
            // Both attributes are persisted as long values, and the AccessRight property casts the
            // stored value back to AccessRights.
            attr.InitialValue = (long)0;
            attr.Type = typeof(long);
            // The id is read-only after creation. Only the constructor and the source read set it,
            // and changing the principal means a new ACE.
            attr.Accessibility = Accessibility.ReadOnly;
            attr.IsPersistent = true;

            attr = this.AddAttribute(attributeCollection, "AccessRight");
            attr.InitialValue = (long)0;
            attr.Type = typeof(long);
            attr.Accessibility = Accessibility.ReadWrite;
            attr.IsPersistent = true;
        }

        /// <summary>
        /// When a <see cref="AttributeValue"/> is accessed and it value does not yet exist, the
        /// <see cref="ModelItemAttribute"/> triggers the call to this method to get the value from the source.
        /// The <c>IModelItemAttribute</c> is where SourceName is kept, which
        /// is an alternative name for the attribute in the source such as a
        /// database Column name or XML attribute name.
        /// <para>
        /// If a value cannot be read from the source, the <c>value</c>
        /// parameter should return null and <c>foundSource</c> should be set to false.
        /// </para>
        /// <para>
        /// If the SourceName is empty, it can be assumed that the AttributeName and value
        /// will default to the destination.
        /// </para>
        /// </summary>
        /// <param name="modelItemAttribute">The attribute definition.</param>
        /// <param name="modelItemCollection">The collection in which the reading is done.
        /// The <c>IsDeferredRead</c> property of this collection should tell whether this
        /// is a real or a deferred read operation.</param>
        /// <param name="readAttributeValueMode">Defines whether this is a complete read (entire collection) or
        /// a single attribute only.</param>
        /// <returns>Returns value to store.</returns>
        protected override object OnReadAttributeValueFromSource(IModelItemAttribute modelItemAttribute, IModelItemCollection modelItemCollection, ReadAttributeValueMode readAttributeValueMode)
        {
            object returnVal = null;

            switch (modelItemAttribute.SourceName)
            {
                case "UserOrGroupId":
                    returnVal = this.AdminACEInternal.UserGroupId;
                    break;
                case "AccessRight":
                    // The server stores permission flags. They are turned back into model bits
                    // through the shared map, so bits with no mapping are lost on a round trip.
                    returnVal = ToAccessRights(this.AdminACEInternal.Permissions);
                    break;
                default:
                    returnVal = base.OnReadAttributeValueFromSource(modelItemAttribute, modelItemCollection, readAttributeValueMode);
                    break;
            }

            return returnVal;
        }

        /// <summary>
        /// Override to support writes of values to specific attributes.
        /// </summary>
        /// <param name="modelItemAttribute">The <see cref="ModelItemAttribute"/> the value belongs to.</param>
        /// <param name="value">The value being written.</param>
        protected override void OnWriteAttributeValueToSource(IModelItemAttribute modelItemAttribute, object value)
        {
            switch (modelItemAttribute.SourceName)
            {
                case "UserOrGroupId":
                    this.AdminACEInternal.UserGroupId = (long)value;
                    break;
                case "AccessRight":
                    // Only model bits that fully cover a map key reach the server; see
                    // ToAccessRightsInternal.
                    this.AdminACEInternal.Permissions = ToAccessRightsInternal((AccessRights)value);
                    break;
                default:
                    base.OnWriteAttributeValueToSource(modelItemAttribute, value);
                    break;
            }
        }

        /// <summary>
        /// Connects this item.
        /// </summary>
        /// <param name="parentModelItem">The parent <c>IModelItem</c> of the item that is connected.</param>
        public override void Connect(IModelItem parentModelItem)
        {
            // Connect is idempotent: a second call on a connected ACE does nothing.
            if (!this.Connected)
            {
                base.Connect(parentModelItem);

                IAdminACEInternal adminACEInternal = null;
                GenericEntity geClass = null;
                WSEntity wsEntity = null;

                // The parent must be an AdminACL; any other parent fails at the next line.
                // AdminACL.Connect and ConnectDmsSubItem always pass themselves.
                AdminACL wsADAdminACL = parentModelItem as AdminACL;
                IAdminACLInternal adminACLInternal = wsADAdminACL.AdminACLInternal;

                string sourceObjectIdentifier = this.SourceObjectIdentifier;
                // If the ACE was saved before, its server object is recreated from the edit
                // context's entity cache. Otherwise a fresh server ACE is created, and its entity
                // is tied to this project.
                if (!String.IsNullOrEmpty(sourceObjectIdentifier))
                {
                    EditContext editContext = this.Model.EditContext as EditContext;
                    wsEntity = editContext.GetEntityFromCache(sourceObjectIdentifier);
                    geClass = wsEntity.modelItem as GenericEntity;
                    adminACEInternal = adminACLInternal.RecreateAdminACE(this.UserOrGroupId, ToAccessRightsInternal(this.AccessRight), geClass);
                }
                else
                {
                    adminACEInternal = adminACLInternal.CreateAdminACE(this.UserOrGroupId, ToAccessRightsInternal(this.AccessRight));
                    geClass = ((IEntityProjectItemInternal)adminACEInternal).Entity as GenericEntity;
                    geClass.ProjectIdentifier = ((IModelItem)this.Project).Identifier;
                }
                // The source object is set before the entity connects and before the attributes
                // are written. OnWriteAttributeValueToSource writes through AdminACEInternal,
                // which reads this source object.
                this.DmsObject = adminACEInternal;
                geClass.Connect(this);
                // Pushes the current model id and rights onto the new server object. This
                // completes the ACL rebuild that AdminACL.Connect starts by clearing all rights.
                this.WriteAttributeValuesToSource();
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
                AdminACL wsADAdminACL = parentModelItem as AdminACL;
                IAdminACLInternal adminACLInternal = wsADAdminACL.AdminACLInternal;

                // The entity is fetched before DmsObject is cleared. After that, AdminACEInternal
                // would no longer reach it.
                Entity geClass = ((IEntityProjectItemInternal)this.AdminACEInternal).Entity as Entity;

                // remove ACE from parent
                adminACLInternal.RemoveAdminACE(this.UserOrGroupId);
                // Steps run in this order: remove from the server ACL, drop the source object,
                // disconnect the entity, invalidate the parent's right cache, then the base
                // disconnect.
                this.DmsObject = null;

                geClass.Disconnect(this);
                wsADAdminACL.ClearRightCache(true);
                base.Disconnect(parentModelItem);
            }
        }

        /// <summary>
        /// Callback function to do additional post processing after a <c>Save</c>
        /// operation has been executed for this model item.
        /// </summary>
        /// <param name="saveSucceeded">Flag defining whether the save operation has been successful or not.</param>
        protected override void OnProcessAfterSave(bool saveSucceeded)
        {
            // Only a successful save refreshes the identifier. A failed save keeps the old one, so
            // the next Connect still follows the previous path.
            if (saveSucceeded)
            {
                // set SourceObjectIdentifier again after save
                IEntityProjectItemInternal entityProjectItem = this.SourceObject as IEntityProjectItemInternal; // aka: AdminACE
                if (entityProjectItem != null)
                {
                    GenericEntity geClass = entityProjectItem.Entity as GenericEntity;
                    if (geClass != null)
                    {
                        // Storing the saved entity's identifier makes the next Connect recreate
                        // this ACE from the cache instead of creating a duplicate.
                        this.SourceObjectIdentifier = geClass.Identifier;
                    }
                }
            }
            base.OnProcessAfterSave(saveSucceeded);
        }

        /// <summary>
        /// Performs validation for this item.
        /// </summary>
        /// <param name="validateModeDone">The validate mode that has already executed for the parent model item.</param>
        /// <param name="validateModeToDo">The validate mode that should be done for this model item.</param>
        /// <returns>Returns validation error if an error occurs; otherwise <c>null</c>.</returns>
        protected override ValidateError OnValidate(ValidateMode validateModeDone, ValidateMode validateModeToDo)
        {
            ValidateError validateError = null;
            // The principal check runs only when a unique-name check is requested. It queries the
            // directory through UserOrGroup.
            if ((validateModeToDo & ValidateMode.UniqueNameCheck) != 0)
            {
                string userOrGroup = UserOrGroup;
                if (UserManagementUtil.IsUnknownFullQualifiedName(userOrGroup))
                {
                    // An unknown user or group gives a warning, not an error, so saving is not
                    // blocked. AdminACL.MakeConsistent is what removes such entries.
                    validateError = new ValidateError(ValidateErrorType.Warning, "", DorraTecWS.FormatString("ACE.UserOrGroupDoesNotExist", userOrGroup));

                    CafeLog.WriteMessage(LogType.Debug, DorraTecWS.FormatString("DmsAbstractModelItem.ErrorText.ValidationError", TypeText.ToLower(CultureInfo.InvariantCulture), userOrGroup, validateError.Description), false);
                }
            }

            return validateError;
        }

        #endregion // Overrides

        #region Internal stuff

        /// <summary>
        /// Accessor to the associated <c>IAdminACEInternal</c>.
        /// </summary>
        private IAdminACEInternal AdminACEInternal
        {
            get
            {
                return this.SourceObject as IAdminACEInternal;
            }
        }

        private static IDictionary<AccessRights, AccessRightsInternal> ModelToInternalAccessRightsMap
        {
            get
            {
                // Filled on first access. After that, the same dictionary is shared by every
                // instance.
                if (modelToInternalAccessRightsMap == null)
                {
                    FillModelToInternalAccessRightsMap();
                }
                return modelToInternalAccessRightsMap;
            }
        }

        private static void FillModelToInternalAccessRightsMap()
        {
            modelToInternalAccessRightsMap = new Dictionary<AccessRights, AccessRightsInternal>();

            // map top down
            AddMapping((AccessRights)0x7800000, AccessRightsInternal.PROJECT_ADMIN_FULL);

            AddMapping((AccessRights)0x0800000, AccessRightsInternal.PROJECT_ADMIN_MANAGE_USER_GROUPS);
            AddMapping((AccessRights)0x1000000, AccessRightsInternal.PROJECT_ADMIN_MODIFY_GUI_PROFILES);
            AddMapping((AccessRights)0x2000000, AccessRightsInternal.PROJECT_ADMIN_READ);
        }

        private static void AddMapping(AccessRights modelRight,
                                 AccessRightsInternal custRight)
        {
            // When a key is added twice, the first mapping wins. Later duplicates are skipped
            // silently instead of throwing.
            if (!modelToInternalAccessRightsMap.ContainsKey(modelRight))
            {
                modelToInternalAccessRightsMap.Add(modelRight, custRight);
            }
        }

        /// <summary>
        /// Convert Model Rights into AccessRightsInternal.
        /// </summary>
        /// <param name="accessRights"></param>
        /// <returns></returns>
        private static AccessRightsInternal ToAccessRightsInternal(AccessRights accessRights)
        {
            AccessRightsInternal result = AccessRightsInternal.NONE;

            foreach (KeyValuePair<AccessRights, AccessRightsInternal> entry in ModelToInternalAccessRightsMap)
            {
                AccessRights accessRightsMask = entry.Key;
                // rights set completely contained?
                bool contains = (accessRightsMask & accessRights) == accessRightsMask;
                if (contains)
                {
                    // extend the result AccessRights by permissions client
                    result = result.ExtendedBy(entry.Value);
                }
            }
            return result;
        }

        /// <summary>
        /// Convert AccessRightsInternal Rights into AccessRights.
        /// </summary>
        /// <param name="accessRightsInternal"></param>
        /// <returns></returns>
        public static AccessRights ToAccessRights(AccessRightsInternal accessRightsInternal)
        {
            AccessRights result = AccessRights.NONE;
            foreach (KeyValuePair<AccessRights, AccessRightsInternal> entry in ModelToInternalAccessRightsMap)
            {
                AccessRights accessRightsMask = entry.Key;
                // If the server permission includes FULL, the whole 0x7800000 mask is added. Any
                // single right it covers also adds its own mask, and OR keeps the result the same.
                if (accessRightsInternal.Includes(entry.Value))
                {
                    result = result | accessRightsMask;
                }
            }
            return result;
        }

        #endregion Internal stuff
    }
}
