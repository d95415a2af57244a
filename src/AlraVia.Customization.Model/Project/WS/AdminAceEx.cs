using System;
using AlraVia.Customization.Model.DataDict;
using AlraVia.Customization.UserManagement;
using AlraVia.Cafe.Model;

namespace AlraVia.Customization.Model.Project.WS
{
    /// <summary>
    /// Access entry for one user or group, backed by a project admin permission. Its rights are
    /// read from the permission and written back to it.
    /// </summary>
    public class AdminAceEx : NonEntityProjectPart, AlraVia.Customization.Model.DataDict.IACE
    {
        public AlraVia.Customization.Model.DataDict.AccessRights AccessRight
        {
            get
            {
                return (AccessRights)GetAttributeValue("AccessRight");
            }

            set
            {
                SetAttributeValue("AccessRight", value);
            }
        }

        public System.Int64 UserOrGroupId
        {
            get
            {
                return (System.Int64)GetAttributeValue("UserOrGroupId");
            }

            set
            {
                SetAttributeValue("UserOrGroupId", value);
            }
        }

        /// <summary>
        /// Adds rights and never removes any: with ReadControl held, SetRight(ManageUsers) leaves
        /// both set.
        /// </summary>
        public void SetRight(AccessRights accessRight)
        {
            AccessRights newRights = accessRight;
            AccessRights existingRights = this.AccessRight;
            AccessRight = newRights | existingRights;
        }

        /// <summary>
        /// True only when every requested flag is held, so asking for None is always true.
        /// </summary>
        public bool HasAccessRight(AccessRights accessRight)
        {
            AccessRights rights = accessRight;
            AccessRights existingRights = this.AccessRight;
            return ((rights & existingRights) == rights);
        }

        public System.String UserOrGroup 
        {
            get
            {
                // Resolved through the current directory on each read; the setter ignores values,
                // so this name cannot be changed here.
                Principal principal = UserManagementService.CurrentDirectory.GetPrincipal(UserOrGroupId);
                return principal.FullQualifiedName;
            }

            set
            {
                // do nothing
            }
        }

        public void ClearAllRights()
        {
            AccessRight = AccessRights.None;
        }

        public AdminAceEx() : base()
        {
        }

        public AdminAceEx(IProjectAdminPermission projectAdminPermission, ModelItemState state) : base(null, state)
        {
            // State is locked while the permission reference is assigned, so setting it at
            // construction does not change the item state.
            this.StateLocked = true;

            ProjectAdminPermission = projectAdminPermission;

            this.StateLocked = false;
        }
		
		protected override void OnInitAttributes(AttributeCollection attributeCollection) {
			base.OnInitAttributes(attributeCollection);
			// Add an attribute for the ProjectAdminPermission that created this instance
			AddDynamicReferenceAttribute(attributeCollection, "ProjectAdminPermission", typeof(AlraVia.Cafe.Model.IProjectAdminPermission), false);
			AddDerivedAttribute(attributeCollection, "Identifier", typeof(System.String), null, false, true, null);
			AddDerivedAttribute(attributeCollection, "AccessRight", typeof(AlraVia.Customization.Model.DataDict.AccessRights), null, false, true, null);
			AddDerivedAttribute(attributeCollection, "UserOrGroupId", typeof(System.Int64), null, false, true, null);
		}
		
		///<summary>
		///Returns the object that was set as the value of the specified dynamic reference attribute.
		///This method is calle internaly when default implementation of GetAttributeValue fails to return the appropriate value.
		///</summary>
		///<param name="modelItemAttribute">IAttribute object</param>
		///<returns>Model item that was set as the reference or null if reference could not be determined.</returns>
		protected override IModelItem OnGetDynamicReferenceAttributeValue(IModelItemAttributeInternal modelItemAttribute) {
			IModelItem retVal = null;
			switch (modelItemAttribute.Name) {
				
				case "ProjectAdminPermission":
					retVal = modelItemAttribute.ValueInternal as IModelItem;
					break;
				default:
					retVal = base.OnGetDynamicReferenceAttributeValue(modelItemAttribute);
					break;
			}
			return retVal;
		}
		
		///<summary>
		///Returns the evaluated value of the specified derived attribute.
		///This method is calle internaly when default implementation of GetAttributeValue fails to return the appropriate value.
		///</summary>
		///<param name="modelItemAttribute">IAttribute object</param>
		///<returns>Derived value or null if the value could not be determined.</returns>
		protected override System.Object OnGetDerivedAttributeValue(IModelItemAttributeInternal modelItemAttribute) {
			object retVal;
			switch (modelItemAttribute.Name) {
				
				case "Identifier":
					retVal = modelItemAttribute.ValueInternal;
					// The identifier defaults to the user or group id as text, which is the key
					// AdminAclEx looks entries up by.
					if (!modelItemAttribute.Initialized) {
						retVal = this.UserOrGroupId.ToString();
						modelItemAttribute.Initialized = true;
					}
					break;
				
				case "AccessRight":
					retVal = modelItemAttribute.ValueInternal;
					if (!modelItemAttribute.Initialized) {
						IProjectAdminPermission projectAdminPermission = ProjectAdminPermission;
                        if (projectAdminPermission != null)
                        {
                            AccessRights rights = AccessRights.None;
                            // FullAccess stands for FullControl alone; the other three flags are
                            // only combined when it is off.
                            if (projectAdminPermission.FullAccess)
                            {
                                rights = AccessRights.FullControl;
                            }
                            else
                            {
                                if (projectAdminPermission.ReadAccess)
                                {
                                    rights |= AccessRights.ReadControl;
                                }
                                if (projectAdminPermission.ModifyGUIProfiles)
                                {
                                    rights |= AccessRights.ModifyGuiProfile;
                                }
                                if (projectAdminPermission.ManageUserGroups)
                                {
                                    rights |= AccessRights.ManageUsers;
                                }
                            }
                            retVal = rights;
                            modelItemAttribute.Initialized = true;
                        }
                        else
                        {
                            // With no permission the attribute stays uninitialized and is derived
                            // again on the next read, once a permission may be set.
                            retVal = AccessRights.None;
                        }
                    }
					break;
				
				case "UserOrGroupId":
					retVal = modelItemAttribute.ValueInternal;
					if (!modelItemAttribute.Initialized) {
						IProjectAdminPermission projectAdminPermission = ProjectAdminPermission;
                        if (projectAdminPermission != null)
                        {
                            retVal = (Int64)projectAdminPermission.UserGroupId;
                            modelItemAttribute.Initialized = true;
                        }
                        else
                        {
                            // Zero is returned but not cached, for the same reason as AccessRight.
                            retVal = 0L;
                        }
                    }
					break;
				
				default:
					retVal = base.OnGetDerivedAttributeValue(modelItemAttribute);
					break;
			}
			return retVal;
		}
		
		///<summary>
		///Sets the evaluated value of the specified derived attribute.
		///This method is called internaly when default implementation of SetAttributeValue fails to set the appropriate value.
		///</summary>
		///<param name="modelItemAttribute">IAttribute object</param>
		///<param name="value">Value to be set.</param>
		protected override void OnSetDerivedAttributeValue(IModelItemAttributeInternal modelItemAttribute, System.Object value) {
			switch (modelItemAttribute.Name) {
				
				case "Identifier":
					// sanity check
					if (value != null) {
						modelItemAttribute.ValueInternal = value;
						modelItemAttribute.Initialized = true;
					}
					break;
				
				case "AccessRight":
                    // The four permission flags are written from the new value before the base
                    // stores it; the base call still takes place when there is no permission.
                    AlraVia.Cafe.Model.IProjectAdminPermission permission = ProjectAdminPermission;
                    if (permission != null)
                    {
                        AccessRights newRights = (AccessRights)value;
                        permission.FullAccess = ((newRights & AccessRights.FullControl) != 0);
                        permission.ReadAccess = ((newRights & AccessRights.ReadControl) != 0);
                        permission.ModifyGUIProfiles = ((newRights & AccessRights.ModifyGuiProfile) != 0);
                        permission.ManageUserGroups = ((newRights & AccessRights.ManageUsers) != 0);
                    }
					
					base.OnSetDerivedAttributeValue(modelItemAttribute, value);
					break;
				
				default:
					base.OnSetDerivedAttributeValue(modelItemAttribute, value);
					break;
			}
		}

		///<summary>
		///ProjectAdminPermission
		///</summary>
		public AlraVia.Cafe.Model.IProjectAdminPermission ProjectAdminPermission {
			get
			{
				return GetAttributeValue("ProjectAdminPermission") as AlraVia.Cafe.Model.IProjectAdminPermission;
			}
		
			set
			{
				SetAttributeValue("ProjectAdminPermission", value);
			}
		}
	}
}
