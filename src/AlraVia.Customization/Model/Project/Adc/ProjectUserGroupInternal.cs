/*
 * Models a project user group that owns a functional-right (user group permission) profile, which
 * the project stores and finds by name, with the name kept in this entity's
 * "FunctionalRightProfileName" property. A newly created group picks a free profile name, stores
 * it, has the project create that profile, and then calls Init. A loaded group only calls Init,
 * and so does ParseXml. Init looks the profile up by the stored name and subscribes to its
 * changes. When the profile's name changes, ObjectChangedHandler copies the new name back into the
 * property, so the two stay in step.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using AlraVia.Customization.Lib;
using AlraVia.Customization.Lib.Impl;
using AlraVia.Customization.Model.DataDict;
using Cafe = AlraVia.Cafe.Model;
using AlraVia.Cafe.Model;

namespace AlraVia.Customization.Model.Project.Adc
{
	public class ProjectUserGroupInternal : EntityProjectPart, IProjectUserGroupInternal, IEntityProjectItemInternal
	{
		private UserGroupPermissionProfileInternal userGroupPermissionProfile;

		/// <summary>
		/// Tries "FunctionalRightProfile" plus one more than the current profile count. If that
		/// name is taken, it scans the lower numbers for the first free one. For example, with 3
		/// profiles it tries 4, then 1, 2 and 3, and it throws if all of them exist.
		/// </summary>
		private string NewUserGroupPermissionProfileName()
		{
			ICollection<IProjectPart> existingProfiles = Project.GetUserGroupPermissionProfiles(false);
			int numExistingProfiles = existingProfiles.Count;
			int numProfileCandidate = numExistingProfiles + 1;
			string nameCandidate = "FunctionalRightProfile" + numProfileCandidate;

			if (Project.GetUserGroupPermissionProfile(nameCandidate, false) != null)
			{
				nameCandidate = null;
				for (int nameIndex = 1; nameIndex < numProfileCandidate; ++nameIndex)
				{
					string name = "FunctionalRightProfile" + nameIndex;
					if (Project.GetUserGroupPermissionProfile(name, false) == null)
					{
						nameCandidate = name;
						break;
					}
				}

				if (nameCandidate == null)
				{
					throw new ApplicationException(string.Format(
						"internal error, could not compute unique name for functional right profile"));
				}
			}

			return nameCandidate;
		}

		// create new
		public ProjectUserGroupInternal(ProjectInternal project, ProjectObjectInfo projectObjectInfo, IBaseProjectObject baseProjectObject,
			object[] idValues)
			: base(project, projectObjectInfo, baseProjectObject, idValues)
		{
			// The name property must be set first, because UserGroupPermissionProfileName reads it
			// back for CreateUserGroupPermissionProfile. Init then needs the created profile, or
			// it throws.
			setProperty("nordaza.Customization:FunctionalRightProfileName", NewUserGroupPermissionProfileName());
			Project.CreateUserGroupPermissionProfile(UserGroupPermissionProfileName, false);
			Init();
		}

		// load existing
		public ProjectUserGroupInternal(ProjectInternal project, ProjectObjectInfo projectObjectInfo, IBaseProjectObject baseProjectObject, AlraVia.Customization.Model.DataDict.IEntity entity)
			: base(project, projectObjectInfo, baseProjectObject, entity)
		{
			Init();
		}

		private void Init()
		{
			// Resolves the profile by the name currently stored, so after ParseXml changes that
			// name, the new profile is picked up.
			UserGroupPermissionProfileInternal fpp = (UserGroupPermissionProfileInternal)Project.GetUserGroupPermissionProfile(UserGroupPermissionProfileName, false);

			if (fpp == null)
			{
				throw new ApplicationException("FunctionalRightProfile is null after Initialization of " + GetType().Name);
			}

			// When Init runs again and finds a different profile, the old one is unsubscribed and
			// disposed before being replaced.
			if (userGroupPermissionProfile != null && userGroupPermissionProfile != fpp)
			{
				PropertyHandler.DeregisterPropertyChangedHandler(ObjectChangedHandler, userGroupPermissionProfile);
				userGroupPermissionProfile.dispose();
			}

			userGroupPermissionProfile = fpp;
			PropertyHandler.RegisterPropertyChangedHandler(ObjectChangedHandler, userGroupPermissionProfile);
		}

		//// interface IProjectUserGroupInternal ////

		protected override void ProjectChangedHandler(Cafe.IPropertySetInternal propertySet, string propName, object oldValue)
		{
			base.ProjectChangedHandler(propertySet, propName, oldValue);
		}

		/** internal handler called from PropertyHandler */
		private void ObjectChangedHandler(Cafe.IPropertySetInternal propertySet, string key, object oldVal)
		{
			// Reacts only to a change of the profile-name key on the profile this group owns.
			// Changes from other property sets or keys are ignored.
			if (propertySet == userGroupPermissionProfile && ImplConstants.DmsPtProfileName.Equals(key))
			{
				object value = propertySet.getProperty(key);
				setProperty("nordaza.Customization:FunctionalRightProfileName", value);
			}
		}

		public override void dispose()
		{
			// The owned profile is disposed together with the group, before the base cleanup.
			userGroupPermissionProfile.dispose();
			base.dispose();
		}

		//// interface IGUIProfileOwnerInternal ////

		public virtual IUIProfileInternal UIProfile
		{
			get
			{
				string guiProfileName = GUIProfileName;
				return guiProfileName != null ? Project.GetUIProfile(guiProfileName) : null;
			}
			set
			{
				if (value == null)
				{
					GUIProfileName = null;
				}
				else
				{
					// Only the exact instance the project returns for that profile name is
					// accepted. A different object with the same name is rejected.
					if (value != Project.GetUIProfile(value.ProfileName))
					{
						throw new ArgumentException(string.Format("tried to set GUIProfile in {0} to profile that is not available in the project!", UserGroupId));
					}

					GUIProfileName = value.ProfileName;
				}
			}
		}

		//// interface IUserGroupPermissionOwnerInternal ////

		public virtual IUserGroupPermissionProfileInternal FunctionalPermissionProfile
		{
			get
			{
				return userGroupPermissionProfile;
			}
		}

		/** delegate to ProjectPart */
		public virtual long UserGroupId
		{
			get
			{
				// The current method is the accessor, so its name is "get_UserGroupId" or
				// "set_UserGroupId". Dropping the first 4 characters gives the property name
				// passed to PropertyName. An unset value reads as 0.
				object val = getProperty(PropertyName(System.Reflection.MethodBase.GetCurrentMethod().Name.Substring(4)));
				return val == null ? 0 : (long)val;
			}
			set
			{
				setProperty(PropertyName(System.Reflection.MethodBase.GetCurrentMethod().Name.Substring(4)), value);
			}
		}

		/** delegate to ProjectPart */
		public virtual string GUIProfileName
		{
			get
			{
				return (string)getProperty(PropertyName(System.Reflection.MethodBase.GetCurrentMethod().Name.Substring(4)));
			}
			set
			{
				// Null clears the GUI profile. A non-null name must match a profile the project
				// already has.
				if (value != null && Project.GetUIProfile(value) == null)
				{
					throw new ArgumentException(string.Format("tried to set GUIProfileName in {0} to name with no corresponding profile in the project!",
						UserGroupId));
				}

				setProperty(PropertyName(System.Reflection.MethodBase.GetCurrentMethod().Name.Substring(4)), value);
			}
		}

		/** delegate to FunctionalRightProfile */
		public virtual string UserGroupPermissionProfileName
		{
			get
			{
				return (string)getProperty("nordaza.Customization:FunctionalRightProfileName");
			}
			set
			{
				if (value == null)
				{
					throw new ArgumentException(string.Format("tried to set UserGroupPermissionProfileName of UserGroupInfo {0} to null!", UserGroupId));
				}

				// Renames the owned profile itself, then stores the same name in this entity's
				// property.
				userGroupPermissionProfile.ProfileName = value;
				setProperty("nordaza.Customization:FunctionalRightProfileName", value);
			}
		}

		public override void ParseXml(XmlNode xmlTransportNode, XmlNode xmlProject, XmlNode xmlEntity)
		{
			base.ParseXml(xmlTransportNode, xmlProject, xmlEntity);
			// Parsing can replace the stored profile name, so the linked profile is resolved again
			// afterwards.
			Init();
		}
	}
}
