/*
 * Describes which access rights apply to one ACL type, and how each right is classed and labelled.
 * The type is fixed at construction. AvailablePermissions switches on it and builds a fresh array
 * on every read, and ContainsRight scans that array. PermissionType sorts rights into Policy or
 * Right by a bit test. Both DisplayString overloads look up localized text through DorraTec with
 * the key "EnumTypeName.MemberName". All public members are virtual, so a subclass can replace the
 * lists, the classing or the labels.
 */
using AlraVia.Cafe.Model;

using AlraVia.Customization.Model.DataDict;

namespace AlraVia.Customization.Model
{
    public class ACLTypeInfo : IACLTypeInfo
    {
        /// <summary>
        /// Set once by the constructor and never reassigned; every list and check in this class
        /// depends on it.
        /// </summary>
        private ACLType aclType;

        public ACLTypeInfo(ACLType aclType)
        {
            this.aclType = aclType;
        }

        public ACLType ACLType
        {
            get
            {
                return aclType;
            }
        }

        /// <summary>
        /// A new array is built on each call, so a caller may change it without affecting later
        /// reads, but repeated calls allocate each time. The order of each list is fixed as written
        /// here.
        /// </summary>
        public virtual AccessRights[] AvailablePermissions
        {
            get
            {
                ACLType aclType = ACLType;
                switch (aclType)
                {
                    case ACLType.AclDocument:
                        // Document ACLs get 18 rights: read and write for property, content, note,
                        // annotation and ACL, plus Delete, Unlock, UndoCheckOut and the five
                        // output rights that PermissionType classes as Policy. Create and Link are
                        // absent.
                        return new AccessRights[] {
                                    AccessRights.PropertyRead,
                                    AccessRights.PropertyWrite,
                                    AccessRights.ContentRead,
                                    AccessRights.ContentWrite,
                                    AccessRights.NoteRead,
                                    AccessRights.NoteWrite,
                                    AccessRights.AnnoRead,
                                    AccessRights.AnnoWrite,
                                    AccessRights.AclRead,
                                    AccessRights.AclWrite,
                                    AccessRights.Delete,
                                    AccessRights.Unlock,
                                    AccessRights.UndoCheckOut,
                                    AccessRights.SaveToFile,
                                    AccessRights.Print,
                                    AccessRights.CopyToClipboard,
                                    AccessRights.MailAsAttachment,
                                    AccessRights.MailAsLink
                        };

                    case ACLType.AclFolder:
                        // Folders drop the content, note, annotation and output rights; Link
                        // appears only here and in AclAll.
                        return new AccessRights[] {
                                    AccessRights.PropertyRead,
                                    AccessRights.PropertyWrite,
                                    AccessRights.AclRead,
                                    AccessRights.AclWrite,
                                    AccessRights.Delete,
                                    AccessRights.Unlock,
                                    AccessRights.Link
                        };

                    case ACLType.AclDataObject:
                        // Data objects, like AclType and DefaultAclDataObject, get the same six
                        // rights: property and ACL read and write, Delete and Unlock.
                        return new AccessRights[] {
                                    AccessRights.PropertyRead,
                                    AccessRights.PropertyWrite,
                                    AccessRights.AclRead,
                                    AccessRights.AclWrite,
                                    AccessRights.Delete,
                                    AccessRights.Unlock
                        };

                    case ACLType.DefaultAclDocument:
                        // Holds the same 18 rights as AclDocument; only Unlock and UndoCheckOut
                        // swap places in the order.
                        return new AccessRights[] {
                                    AccessRights.PropertyRead,
                                    AccessRights.PropertyWrite,
                                    AccessRights.ContentRead,
                                    AccessRights.ContentWrite,
                                    AccessRights.NoteRead,
                                    AccessRights.NoteWrite,
                                    AccessRights.AnnoRead,
                                    AccessRights.AnnoWrite,
                                    AccessRights.AclRead,
                                    AccessRights.AclWrite,
                                    AccessRights.Delete,
                                    AccessRights.UndoCheckOut,
                                    AccessRights.Unlock,
                                    AccessRights.SaveToFile,
                                    AccessRights.Print,
                                    AccessRights.CopyToClipboard,
                                    AccessRights.MailAsAttachment,
                                    AccessRights.MailAsLink
                        };

                    case ACLType.DefaultAclDataObject:
                        return new AccessRights[] {
                                    AccessRights.PropertyRead,
                                    AccessRights.PropertyWrite,
                                    AccessRights.AclRead,
                                    AccessRights.AclWrite,
                                    AccessRights.Delete,
                                    AccessRights.Unlock
                        };

                    case ACLType.AclType:
                        return new AccessRights[] {
                                    AccessRights.PropertyRead,
                                    AccessRights.PropertyWrite,
                                    AccessRights.AclRead,
                                    AccessRights.AclWrite,
                                    AccessRights.Delete,
                                    AccessRights.Unlock
                        };

                    case ACLType.AclRecordType:
                        // Record types are the only type besides AclAll that offers Create.
                        return new AccessRights[] {
                                    AccessRights.PropertyRead,
                                    AccessRights.PropertyWrite,
                                    AccessRights.AclRead,
                                    AccessRights.AclWrite,
                                    AccessRights.Delete,
                                    AccessRights.Create,
                                    AccessRights.Unlock
                        };
                    case ACLType.AclProjectAdmin:
                        // Project-admin ACLs carry only the four project-admin rights and none of
                        // the object rights.
                        return new AccessRights[] {
                                    AccessRights.ProjectAdminRead,
                                    AccessRights.ProjectAdminModifyGuiProfiles,
                                    AccessRights.ProjectAdminManageUserGroups,
                                    AccessRights.ProjectAdminAll
                        };
                    case ACLType.AclAll:
                        // The union of all the other lists, 24 rights in all, including Create,
                        // Link and the project-admin rights.
                        return new AccessRights[] {
                                    AccessRights.PropertyRead,
                                    AccessRights.PropertyWrite,
                                    AccessRights.ContentRead,
                                    AccessRights.ContentWrite,
                                    AccessRights.NoteRead,
                                    AccessRights.NoteWrite,
                                    AccessRights.AnnoRead,
                                    AccessRights.AnnoWrite,
                                    AccessRights.AclRead,
                                    AccessRights.AclWrite,
                                    AccessRights.Delete,
                                    AccessRights.Create,
                                    AccessRights.Unlock,
                                    AccessRights.UndoCheckOut,
                                    AccessRights.SaveToFile,
                                    AccessRights.Print,
                                    AccessRights.CopyToClipboard,
                                    AccessRights.MailAsAttachment,
                                    AccessRights.MailAsLink,
                                    AccessRights.Link,
                                    AccessRights.ProjectAdminAll,
                                    AccessRights.ProjectAdminRead,
                                    AccessRights.ProjectAdminModifyGuiProfiles,
                                    AccessRights.ProjectAdminManageUserGroups
                        };
                    // Any ACLType not listed, including a value cast from an unknown integer,
                    // yields an empty array, so ContainsRight returns false for every right.
                    default:
                        return new AccessRights[0];
                }
            }
        }

        /// <summary>
        /// The resource key is "AccessRights." plus the member name, the same key
        /// AccessRightsUtil.GetDisplayName builds.
        /// </summary>
        public virtual string DisplayString(AccessRights right)
        {
            return DorraTec.GetDisplayNameForEnumValue(right);
        }

        public virtual string DisplayString(PermissionType permissionType)
        {
            return DorraTec.GetDisplayNameForEnumValue(permissionType);
        }

        /// <summary>
        /// True only when every bit of checkRight is set in right; for right Print|Delete and
        /// checkRight Print it returns true.
        /// </summary>
        private bool CheckRightContains(AccessRights right, AccessRights checkRight)
        {
            return ((right & checkRight) == checkRight);
        }

        /// <summary>
        /// A value counts as Policy when it holds the full bits of any of the five output rights,
        /// and the checks stop at the first match. Everything else, including combined values
        /// without those bits, is a Right. Example: Delete|MailAsLink gives Policy, while
        /// Delete|Unlock gives Right.
        /// </summary>
        public virtual PermissionType PermissionType(AccessRights right)
        {
            if (CheckRightContains(right, AccessRights.SaveToFile))
            {
                return DataDict.PermissionType.Policy;
            }
            if (CheckRightContains(right, AccessRights.Print))
            {
                return DataDict.PermissionType.Policy;
            }
            if (CheckRightContains(right, AccessRights.CopyToClipboard))
            {
                return DataDict.PermissionType.Policy;
            }
            if (CheckRightContains(right, AccessRights.MailAsAttachment))
            {
                return DataDict.PermissionType.Policy;
            }
            if (CheckRightContains(right, AccessRights.MailAsLink))
            {
                return DataDict.PermissionType.Policy;
            }
            return DataDict.PermissionType.Right;
        }

        /// <summary>
        /// Compares with ==, so a combined value matches only if it equals a listed entry exactly.
        /// Each call reads AvailablePermissions through the virtual getter, so an overridden list
        /// is honored.
        /// </summary>
        public virtual bool ContainsRight(AccessRights right)
        {
            foreach (AccessRights r in AvailablePermissions)
            {
                if (r == right)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
