/*
 * Holds an access control list of per-user or per-group entries for project administration. The
 * Aces collection is built lazily on its first read, with one AdminAceEx per administration
 * permission of the owning ProjectEx, and is keyed by entry identifier. SetAccessRight adds rights
 * to an entry or creates one. The lookup methods use the first entry whose UserOrGroupId matches,
 * and RemoveAccessRights clears bits and drops an entry once it holds no rights.
 */
using System;
using System.Collections.Generic;
using AlraVia.Cafe.Model;
using AlraVia.Customization.Model;

namespace AlraVia.Customization.Model.Project.WS
{
    public class AdminAclEx : NonEntityProjectPart, AlraVia.Customization.Model.DataDict.IACL
    {
        public IModelItemCollection<AlraVia.Customization.Model.DataDict.IACE> Aces
        {
            get
            {
                return GetAttributeValue("Aces") as IModelItemCollection<AlraVia.Customization.Model.DataDict.IACE>;
            }
        }

        /// <summary>
        /// Finds the entry by identifier, which is the id as decimal text, matching how AdminAceEx
        /// derives its Identifier from UserOrGroupId. An existing entry has the rights ORed in
        /// rather than replaced, so existing ReadControl plus ModifyGuiProfile leaves both set.
        /// </summary>
        public AlraVia.Customization.Model.DataDict.IACE SetAccessRight(System.Int64 userOrGroupId, AlraVia.Customization.Model.DataDict.AccessRights accessRight)
        {
            AlraVia.Customization.Model.DataDict.IACE ace = Aces.GetItemByIdentifier(userOrGroupId.ToString()) as AlraVia.Customization.Model.DataDict.IACE;
            if (ace == null)
            {
                ace = new AdminACE(userOrGroupId, accessRight);
                Aces.Add(ace);
            }
            else
            {
                ace.SetRight(accessRight);
            }

            return ace;
        }

        /// <summary>
        /// Returns the rights of the first matching entry, or None when the user or group has no
        /// entry.
        /// </summary>
        public AlraVia.Customization.Model.DataDict.AccessRights GetAccessRight(System.Int64 userOrGroupId)
        {
            AlraVia.Customization.Model.DataDict.AccessRights rights = AlraVia.Customization.Model.DataDict.AccessRights.None;
            foreach (AlraVia.Customization.Model.DataDict.IACE ace in Aces)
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
        /// Returns false when no entry exists. Otherwise every bit of accessRight must be present
        /// in the first matching entry.
        /// </summary>
        public bool HasAccessRight(System.Int64 userOrGroupId, AlraVia.Customization.Model.DataDict.AccessRights accessRight)
        {
            foreach (AlraVia.Customization.Model.DataDict.IACE ace in Aces)
            {
                if (ace.UserOrGroupId == userOrGroupId)
                {
                    return ace.HasAccessRight(accessRight);
                }
            }

            return false;
        }

        public void RemoveAccessRights(System.Int64 userOrGroupId, AlraVia.Customization.Model.DataDict.AccessRights accessRight)
        {
            foreach (AlraVia.Customization.Model.DataDict.IACE ace in Aces)
            {
                if (ace.UserOrGroupId == userOrGroupId)
                {
                    // ~(~a | r) equals a & ~r, which clears only the requested bits:
                    // ReadControl|ManageUsers with ManageUsers removed leaves ReadControl.
                    ace.AccessRight = (AlraVia.Customization.Model.DataDict.AccessRights)~(~ace.AccessRight | accessRight);
                    if (ace.AccessRight == AlraVia.Customization.Model.DataDict.AccessRights.None)
                    {
                        // An entry left with no rights is dropped. The loop breaks right after, so
                        // enumeration does not continue over the changed collection.
                        Aces.Remove(ace);
                    }
                    break;
                }
            }
        }

        public AdminAclEx() : base()
        {
        }

        /// <summary>
        /// Identifier is fixed to AdminACL, and Project is assigned while StateLocked is set.
        /// </summary>
        public AdminAclEx(ModelItemState state, IProject project) : base("AdminACL", state)
        {
            this.StateLocked = true;
            
            Project = project;
            
            this.StateLocked = false;
        }
		
		protected override void OnInitAttributes(AttributeCollection attributeCollection) {
			base.OnInitAttributes(attributeCollection);
			AddAttribute(attributeCollection, "Identifier", typeof(System.String), false, PersistenceMode.SerializeAlways, null, false, Accessibility.Auto, true, false, false, null);
			// Keying the collection by Identifier is what lets SetAccessRight find entries with
			// GetItemByIdentifier.
			AddDerivedModelItemCollectionAttribute(attributeCollection, "Aces", typeof(AlraVia.Customization.Model.DataDict.IACE), ModelItemCollectionKeyMode.Identifier, false, true, false, Accessibility.ReadOnly, true, true, true, true);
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
				
				case "Aces":
					IModelItemCollection<AlraVia.Customization.Model.DataDict.IACE> aces = modelItemAttribute.ValueInternal as IModelItemCollection<AlraVia.Customization.Model.DataDict.IACE>;

					IModelItemAttributeInternal acesAttribute = modelItemAttribute;
                    // Runs once per attribute. Initialized is set even when Project is not a
                    // ProjectEx, and in that case the list stays empty.
                    if (acesAttribute != null && !acesAttribute.Initialized)
                    {
                        // Entries are added while the collection is StateLocked, and each one is
                        // created in the Initializing state from its permission.
                        aces.StateLocked = true;

                        WS.ProjectEx project = Project as WS.ProjectEx;
                        if(project != null)
                        {
                            foreach (IProjectAdminPermission permission in project.ProjectAdminPermissions)
                            {
                                AlraVia.Customization.Model.DataDict.IACE ace = new AlraVia.Customization.Model.Project.WS.AdminAceEx(permission, ModelItemState.Initializing);
                                aces.Add(ace);
                            }
                        }

                        acesAttribute.Initialized = true;

                        aces.StateLocked = false;
                    }
					
					retVal = aces;
					break;
				
				default:
					retVal = base.OnGetDerivedAttributeValue(modelItemAttribute);
					break;
			}
			return retVal;
		}
	}
}
