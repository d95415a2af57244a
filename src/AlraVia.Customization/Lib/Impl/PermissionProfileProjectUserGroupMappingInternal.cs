/*
 * Maps a record type and a project user group to an access-right profile name within a project. It
 * keeps those references in sync and disposes itself when they no longer resolve.
 * ProjectChangedHandler reacts to changes in other project objects and rewrites RecordTypeId,
 * UserGroupId or RecordAccessRightProfileName when the value held here equals the changed object's
 * old value. Clear nulls the profile name, so the next Write disposes the mapping. Write also
 * disposes it when the record type or user group can no longer be found, and IsModified reports
 * true in those same lookup-failure cases.
 */
using System;
using System.Reflection;

using AlraVia.Cafe.Model;
using AlraVia.Customization.Model;
using AlraVia.Customization.Model.Project;
using AlraVia.Customization.Model.DataDict;
using AlraVia.Customization.Model.Project.Adc;

namespace AlraVia.Customization.Lib.Impl
{
    public class PermissionProfileProjectUserGroupMappingInternal : EntityProjectPart, IWritableProjectObject, IPermissionProfileProjectUserGroupMappingInternal
	{
		/// <summary>
		/// Backing copy of the user group id, returned by the getter when the stored property is
		/// missing or zero.
		/// </summary>
		private long userGroupId;

		#region constructors
		public PermissionProfileProjectUserGroupMappingInternal(ProjectInternal project, ProjectObjectInfo projectObjectInfo, IBaseProjectObject baseProjectObject, object[] idValues)
			: base(project, projectObjectInfo, baseProjectObject, idValues) { }

		public PermissionProfileProjectUserGroupMappingInternal(ProjectInternal project, ProjectObjectInfo projectObjectInfo, IBaseProjectObject baseProjectObject, IEntity entity)
			: base(project, projectObjectInfo, baseProjectObject, entity) { }

		#endregion

		#region overridden methods

		protected override void ProjectChangedHandler(IPropertySetInternal propertySet, string propName, Object oldValue)
		{
			base.ProjectChangedHandler(propertySet, propName, oldValue);

            // Changes raised by this mapping itself need no reference update.
            if (propertySet == this)
            {
                return;
            }

            if ((propertySet is IProjectEntityTypeInternal) 
                    && ImplConstants.PrjPtIdValues.Equals(propName))
            {
                object valueToCheck = null;
                // The entity type's old id values arrive as an array and only its first element is
                // compared; a null or empty array leaves valueToCheck null.
                Array oldIdValues = (Array)oldValue;
                if (oldIdValues != null && oldIdValues.Length > 0)
                {
                    valueToCheck = oldIdValues.GetValue(0);
                }

                // Example: if the old ids were {"A"} and RecordTypeId is "A", the mapping moves to
                // the type's new Identifier.
                if (Object.Equals(valueToCheck, this.RecordTypeId))
                {
                    RecordTypeId = ((IProjectEntityTypeInternal)propertySet).Identifier;
                }
            }

            if (propertySet is IProjectUserGroupInternal)
            {
                IProjectUserGroupInternal requestUserGroup 
                    = propertySet as IProjectUserGroupInternal;
                // Only a change of the group's id whose old value equals this mapping's
                // UserGroupId is followed.
                if (ModelConstants.DocModeler.DmsPtUserGroupId.Equals(propName)
                        &&  Object.Equals(oldValue, UserGroupId))
                {
                    UserGroupId = requestUserGroup.UserGroupId;
                }
            }

            if (propertySet is ProjectEntityTypePermissionProfileInternal
                &&  ImplConstants.DmsPtProfileName.Equals(propName)
                &&  Object.Equals(oldValue, RecordAccessRightProfileName))
            {
                // The profile's new name is read back from the changed object rather than taken
                // from the handler arguments.
                RecordAccessRightProfileName = (String)propertySet.getProperty(propName);
            }
		}

		#endregion

		#region getter/setter

		public long UserGroupId
		{
			get
			{
				long val = 0;
				// Substring(4) strips the "get_" accessor prefix, so the stored property is looked
				// up under the name derived from UserGroupId.
				var valueObject = getProperty(PropertyName(MethodInfo.GetCurrentMethod().Name.Substring(4)));
				if (valueObject == null)
					val = 0;
				else
					val = (long)valueObject;
				// A missing or zero stored value falls back to the backing field, so 0 is returned
				// only when both are zero.
				if(0 == val)
					val = this.userGroupId;
				return val;
			}
			set
			{
                this.userGroupId = value;
				setProperty(PropertyName(MethodInfo.GetCurrentMethod().Name.Substring(4)), value);
			}
		}

        public String RecordTypeId
        {
            get
            {
                return (String)getProperty(PropertyName(MethodInfo.GetCurrentMethod().Name.Substring(4)));
            }
            set
            {
                setProperty(PropertyName(MethodInfo.GetCurrentMethod().Name.Substring(4)), value);
            }
        }

        private String recordAccessRightProfileName = "";

        public String RecordAccessRightProfileName
        {
            get
            {
                string val = null;
                // When the backing field is null, as after Clear, the getter returns null without
                // reading the property store; otherwise an empty stored value falls back to the
                // field.
                if (recordAccessRightProfileName != null)
                {
                    val = (String)getProperty(PropertyName(MethodInfo.GetCurrentMethod().Name.Substring(4)));
                    if (string.IsNullOrEmpty(val))
                    {
                        val = recordAccessRightProfileName;
                    }
                }
                return val;
            }
            set
            {
                this.recordAccessRightProfileName = value;
                setProperty(PropertyName(MethodInfo.GetCurrentMethod().Name.Substring(4)), value);
            }
        }

		#endregion

		public void Clear()
		{
            RecordAccessRightProfileName = null;
		}

	    public override bool IsModified
	    {
	        get
	        {
                if (base.IsModified) return true;

                // A record type or user group that no longer resolves counts as modified, matching
                // the cases in which Write disposes the mapping.
                if (Project.GetProjectEntityType(RecordTypeId, false) == null) return true;

                if (Project.GetProjectUserGroup(UserGroupId, false) == null) return true;

                return false;
	        }
	        set
	        {
	            base.IsModified = value;
	        }
	    }

	    public virtual void Write()
		{
            // A null profile name, as set by Clear, disposes the mapping; the lookups run only for
            // mappings not already marked for disposal.
            if (RecordAccessRightProfileName == null)
            {
                dispose();
            }
            else if (!isMarkedForDisposal())
            {
                if (Project.GetProjectEntityType(RecordTypeId, false) == null)
                {
                    dispose();
				}
                else if (Project.GetProjectUserGroup(UserGroupId, false) == null)
                {
                    dispose();
                }
            }
		}
	}
}
