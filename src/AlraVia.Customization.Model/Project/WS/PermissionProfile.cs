using System;
using AlraVia.Cafe.Model;
using AlraVia.Customization.Utility;
using AlraVia.Customization.Diagnostics;
using AlraVia.Customization.Model.DataDict;
using AlraVia.Customization.Model.DataDict.WS;
using AlraVia.Customization.Model;
using AlraVia.Customization.Model.WS;
using AlraVia.WSService;

namespace AlraVia.Customization.Model.Project.WS
{
	/// <summary>
	/// Represents a ModelItemAccessRightProfile object.
	/// <para>This class is a part of the Interfaces and Classes in the Cafe.Model Layer</para></summary>
	/// <seealso cref="IModelItem"/>
	/// <seealso cref="IModelObject"/>
	/// <seealso cref="IValidatable"/>
	public class PermissionProfile : AdcLibAbstractModelItem, IPermissionProfile
	{
		// ======================================================================
		#region Constructors
		// ======================================================================

		/// <summary>
		/// Initializes a new instance of the PermissionProfile class.
		/// </summary>
		public PermissionProfile() : base()
		{}

		/// <summary>
		/// Initializes a new instance of the PermissionProfile class.
		/// </summary>
		/// <param name="userGroupPermissionProfileInternal">The user group permission profile internal.</param>
		public PermissionProfile(IUserGroupPermissionProfileInternal userGroupPermissionProfileInternal) : base(userGroupPermissionProfileInternal)
		{
			// The cast to IEntityProjectItemInternal assumes the wrapped profile also implements
			// it; a profile that does not throws InvalidCastException here.
			GenericEntity entity = ((IEntityProjectItemInternal)userGroupPermissionProfileInternal).Entity as GenericEntity;
			if (!entity.Connected) entity.Connect(this);
			// A New entity has no stored identifier yet, so SourceObjectIdentifier is left unset
			// and is filled in by OnProcessAfterSave once a save succeeds.
			if (entity.State != ModelItemState.New)
			{
				SetAttributeValue("SourceObjectIdentifier", entity.Identifier);
			}

			// The Identifier attribute is a part of UserGroupPermission profile therefore lets Reload the value
			Attributes["Identifier"].Reload();
		}

		/// <summary>
		/// Initializes a new instance of the PermissionProfile object for
		/// based on the given <see cref="IProjectEntityTypePermissionProfile" />.
		/// </summary>
		/// <param name="permissionProfile">The Project Entity Type Permission Profile from which to
		/// create the Cafe equivalent.</param>
		public PermissionProfile(IProjectEntityTypePermissionProfile permissionProfile) : base(permissionProfile)
		{
			GenericEntity entity = ((IEntityProjectItemInternal)permissionProfile).Entity as GenericEntity;
			if (!entity.Connected) entity.Connect(this);
			if (entity.State != ModelItemState.New)
			{
				SetAttributeValue("SourceObjectIdentifier", entity.Identifier);
			}
		}

		/// <summary>
		/// Create a new Permission Profile under edit.
		/// </summary>
		/// <param name="identifier"></param>
		/// <param name="profileType"></param>
		public PermissionProfile(string identifier, PermissionProfileType profileType)
		{
			// Identifier is attribute-backed with Read accessibility, so this setter call is the
			// one place a profile under edit gets its name.
			SetAttributeValue("Identifier", identifier);

			PermissionProfileAccessRight pas;
			// The right names added here must match the property names on the DMS profile, because
			// WriteDynamicRight finds each setter by reflection from the right's Identifier; a
			// name with no matching property throws on connect.
			if (profileType == PermissionProfileType.ProjectEntityType)
			{
				pas = new PermissionProfileAccessRight("PropertyRead");
				AccessRights.Add(pas);
				pas = new PermissionProfileAccessRight("PropertyWrite");
				AccessRights.Add(pas);
				pas = new PermissionProfileAccessRight("ContentRead");
				AccessRights.Add(pas);
				pas = new PermissionProfileAccessRight("ContentWrite");
				AccessRights.Add(pas);
				pas = new PermissionProfileAccessRight("NoteRead");
				AccessRights.Add(pas);
				pas = new PermissionProfileAccessRight("NoteWrite");
				AccessRights.Add(pas);
				pas = new PermissionProfileAccessRight("AnnoRead");
				AccessRights.Add(pas);
				pas = new PermissionProfileAccessRight("AnnoWrite");
				AccessRights.Add(pas);
				pas = new PermissionProfileAccessRight("Create");
				AccessRights.Add(pas);
				pas = new PermissionProfileAccessRight("Dispose");
				AccessRights.Add(pas);
				pas = new PermissionProfileAccessRight("MailAsAttachment");
				AccessRights.Add(pas);
				pas = new PermissionProfileAccessRight("MailAsLink");
				AccessRights.Add(pas);
				pas = new PermissionProfileAccessRight("SaveToFile");
				AccessRights.Add(pas);
				pas = new PermissionProfileAccessRight("Print");
				AccessRights.Add(pas);
				pas = new PermissionProfileAccessRight("CopyToClipboard");
				AccessRights.Add(pas);

			}
			else
			{
				// Any type other than ProjectEntityType is built as a user group profile with only
				// the two functional rights that OnReadAttributeValueFromSource reads back.
				pas = new PermissionProfileAccessRight("AdminIndexing");
				AccessRights.Add(pas);
				pas = new PermissionProfileAccessRight("ChangePersonalSettings");
				AccessRights.Add(pas);
			}

		}
		#endregion Constructors

		// ======================================================================
		#region Public Properties
		// ======================================================================
		/// <summary>
		/// Gets a list of Access Rights
		/// </summary>
		public IModelItemCollection<IPermissionProfileAccessRight> AccessRights
		{
			get{return GetAttributeValue("AccessRights") as IModelItemCollection<IPermissionProfileAccessRight>;}
		}

		/// <summary>
		/// Gets a value indicating if this Permission Profile is the default document profile.
		/// </summary>
		public bool IsDefaultProfile
		{
			// Compares the raw Identifier, while the validator compares against the localized
			// display name, so the two checks can disagree under a translated UI.
			get{return this.Identifier == "DefaultDocumentProfile";}
		}
		#endregion Public Properties

		// ======================================================================
		#region Protected Members
		// ======================================================================
		/// <summary>
		/// Initialize the attributes for this class
		/// </summary>
		/// <param name="attributeCollection">The attribute collection to initialize.</param>
		protected override void OnInitAttributes(Cafe.Model.AttributeCollection attributeCollection)
		{
			base.OnInitAttributes(attributeCollection);

			// The Identifier attribute is registered with Read accessibility; new profiles set it
			// through SetAttributeValue in the constructor instead.
			Cafe.Model.AbstractAttribute att = base.AddAttribute(attributeCollection, "Identifier");
			att.InitialValue = string.Empty;
			att.IsPersistent = true;
			att.Accessibility = Accessibility.Read;
			att.Validator = new PermissionProfileIdentifierValidator();

			base.AddGenericModelItemCollectionAttribute(attributeCollection, "AccessRights", typeof(IPermissionProfileAccessRight),
				PersistenceMode.Source,				// Indicates how the attribute value is initially read
				ModelItemCollectionKeyMode.Identifier,	// Indicates how the collection contents are referenced
				false,								// Indicates whether to list names in alphabetical order
				false,								// Indicates whether the collection subitems are persistent
				true,								// Indicates whether the collection contents can be added to
				false,								// Indicates whether the collection contents can be deleted
				Accessibility.Read,					// Indicates the accessibility to the collection buttons (new, delete, etc.)
				true,
				true,
				true);
		}

		/// <summary>
		/// This routine reads the attribute value from the appropriate source
		/// </summary>
		/// <param name="modelItemAttribute">The modelItemAttribute to be read.</param>
		/// <param name="modelItemCollection">The modelItemCollection container for the attributes in a collection.</param>
		/// <param name="readAttributeValueMode">How the attribute value will be read.</param>
		/// <returns>The value for the given attribute.</returns>
		protected override object OnReadAttributeValueFromSource(IModelItemAttribute modelItemAttribute, IModelItemCollection modelItemCollection, ReadAttributeValueMode readAttributeValueMode)
		{
			object attributeValue = null;
			// ======================================================================
			// Map each of the attribute sourceNames to the associated object value
			// This routine is called whenever the value of an attribute needs to be
			//		populated from the DMS source look first to see if this is an attribute
			//		that is sourced within this class
			// ======================================================================
			switch(modelItemAttribute.SourceName) 
			{
				// ----------------------------------------------------------------------
				// The list of AccessRights... in this case, the list consists of boolean
				//		attribute for each possible AccessRight for a UserGroup, plus
				//		an enhanced list of access rights for a RecordaccessRightProfile
				// ----------------------------------------------------------------------
				case "Identifier":
					// A user group profile has no ProfileName on its source, so its Identifier
					// reads back as an empty string here; its name comes from the Reload in the
					// user group constructor.
					if (RecordAccessRightProfileInternal != null)
					{
						attributeValue = RecordAccessRightProfileInternal.ProfileName;
					}
					else
					{
						attributeValue = string.Empty;
					}
					break;
				case "AccessRights":
					// Which set of rights is read depends only on the DmsObject type; when
					// DmsObject is neither kind, the else branch dereferences a null
					// RecordAccessRightProfileInternal.
					if (UserGroupPermissionProfileInternal != null)
					{
						PermissionProfileAccessRight item;
						item = new PermissionProfileAccessRight(UserGroupPermissionProfileInternal.ChangePersonalSettings, "ChangePersonalSettings");
						modelItemCollection.Add(item);
						item = new PermissionProfileAccessRight(UserGroupPermissionProfileInternal.AdminIndexing, "AdminIndexing");
						modelItemCollection.Add(item);
					}
					else
					{
						PermissionProfileAccessRight item;
						item = new PermissionProfileAccessRight(RecordAccessRightProfileInternal.PropertyRead, "PropertyRead");
						modelItemCollection.Add(item);
						item = new PermissionProfileAccessRight(RecordAccessRightProfileInternal.PropertyWrite, "PropertyWrite");
						modelItemCollection.Add(item);
						item = new PermissionProfileAccessRight(RecordAccessRightProfileInternal.ContentRead, "ContentRead");
						modelItemCollection.Add(item);
						item = new PermissionProfileAccessRight(RecordAccessRightProfileInternal.ContentWrite, "ContentWrite");
						modelItemCollection.Add(item);
						item = new PermissionProfileAccessRight(RecordAccessRightProfileInternal.NoteRead, "NoteRead");
						modelItemCollection.Add(item);
						item = new PermissionProfileAccessRight(RecordAccessRightProfileInternal.NoteWrite, "NoteWrite");
						modelItemCollection.Add(item);
						item = new PermissionProfileAccessRight(RecordAccessRightProfileInternal.AnnoRead, "AnnoRead");
						modelItemCollection.Add(item);
						item = new PermissionProfileAccessRight(RecordAccessRightProfileInternal.AnnoWrite, "AnnoWrite");
						modelItemCollection.Add(item);
						item = new PermissionProfileAccessRight(RecordAccessRightProfileInternal.Create, "Create");
						modelItemCollection.Add(item);
						item = new PermissionProfileAccessRight(RecordAccessRightProfileInternal.Dispose, "Dispose");
						modelItemCollection.Add(item);
						item = new PermissionProfileAccessRight(RecordAccessRightProfileInternal.MailAsAttachment, "MailAsAttachment");
						modelItemCollection.Add(item);
						item = new PermissionProfileAccessRight(RecordAccessRightProfileInternal.MailAsLink, "MailAsLink");
						modelItemCollection.Add(item);
						item = new PermissionProfileAccessRight(RecordAccessRightProfileInternal.SaveToFile, "SaveToFile");
						modelItemCollection.Add(item);
						item = new PermissionProfileAccessRight(RecordAccessRightProfileInternal.Print, "Print");
						modelItemCollection.Add(item);
						item = new PermissionProfileAccessRight(RecordAccessRightProfileInternal.CopyToClipboard, "CopyToClipboard");
						modelItemCollection.Add(item);
					}
					// Raising Changed only for a non-empty collection keeps an empty read from
					// notifying listeners.
					if (modelItemCollection.Count > 0) modelItemCollection.OnChanged();
					attributeValue = modelItemCollection;
					break;
				default:
					attributeValue = base.OnReadAttributeValueFromSource(modelItemAttribute, modelItemCollection, readAttributeValueMode);
					break;
			}
			return attributeValue;
		}

		protected override void OnWriteAttributeValueToSource(IModelItemAttribute modelItemAttribute, object value)
		{
			// The below are reads only, only some subitems may be writes
			if (modelItemAttribute.SourceName.Equals("Identifier"))
			{
				// The name is written back only for record access profiles; user group profiles
				// ignore writes to Identifier.
				if (RecordAccessRightProfileInternal != null)
				{
					RecordAccessRightProfileInternal.ProfileName = value as string;
				}
			}
			else
			{
				// the below is a readonly collection, will be of size 0 unless someone has edited a class object explicitly
				base.OnWriteAttributeValueToSource(modelItemAttribute, value);
			}
		}
		#endregion Protected Members

		// ======================================================================
		#region Public Members
		// ======================================================================
		/// <summary>
		/// Gets the type of the associated DMS model item for this ModelItem
		/// </summary>
		/// <overloads>Gets the type of the associated DMS model item for this ModelItem</overloads>
		/// <returns>A string representing the type of the underlying DMS model item
		/// that this item wraps.</returns>
		public override string TypeText
		{
			get {return DorraTec.GetString("DisplayType.PermissionProfile"); }
		}

		/// <summary>
		/// Connect this ModelItem to the underlying Dms object
		/// </summary>
		/// <param name="parentModelItem">The parentModelItem representing the Dms object.</param>
		public override void Connect(IModelItem parentModelItem)
		{
			// Connect runs only once; a second call on a connected profile does nothing, so
			// reconnecting needs a Disconnect first.
			if (!Connected)
			{
				base.Connect(parentModelItem);
				// ----------------------------------------------------------------------
				// There are two different classes of PermissionProfiles
				//		those within the userGroup permission profile view
				//			(this object directly sources the UserGroupPermssionProfile object)
				//		those within the RecordAccessRight View (of a project entity type)
				//			(this object creates a new file which is not part
				//			of the DmsObject.ParentItem collection)
				// ----------------------------------------------------------------------
				if (parentModelItem is IProjectUserGroup)
				{
					ProjectUserGroup projectUserGroup = parentModelItem as ProjectUserGroup;
					// read the old sourceObjectIdentifier (because we will create a new
					// 		profile, we need to remove the old one in the edit context
					string oldObjectIdentifier = this.SourceObjectIdentifier;
					if (!String.IsNullOrEmpty(oldObjectIdentifier))
					{
						// The result of this lookup is not used; only the call itself is made for
						// the old identifier.
						EditContext editContext = this.Model.EditContext as EditContext;
						editContext.GetEntityFromCache(oldObjectIdentifier);
					}
					IProjectUserGroupInternal userGroup;
					userGroup = projectUserGroup.ProjectUserGroupInternal;
					// DmsObject must be set before WriteAttributeValuesToSource and
					// ConnectDmsSubItem, because both write through it, and WriteDynamicRight
					// reflects on its type.
					this.DmsObject = userGroup.FunctionalPermissionProfile;
					GenericEntity entity = 
						((IEntityProjectItemInternal)userGroup.FunctionalPermissionProfile).Entity as GenericEntity;
					// The entity takes its project identifier before Connect, so it is linked
					// under the right project.
					entity.ProjectIdentifier = Project.Identifier;
					entity.Connect(this);
					WriteAttributeValuesToSource();
					foreach(IPermissionProfileAccessRight item in AccessRights)
					{
						ConnectDmsSubItem(item);
					}
				}
				else if (parentModelItem is IProject)
				{
					IProjectEntityTypePermissionProfile projectEntityTypePermissionProfile = null;
					GenericEntity entity = null;
					WSEntity wsEntity = null;
					Project project = parentModelItem as Project;
					IProjectInternal projectInternal = project.ProjectInternal;
					string identifier = this.SourceObjectIdentifier;
					// A saved profile has a SourceObjectIdentifier, so its cached entity is reused
					// and the profile is recreated around it; a new profile, or one whose entity is
					// no longer in the edit context cache, gets a fresh entity and fresh identifier
					// from CreateRecordAccessRightProfile.
					if (!String.IsNullOrEmpty(identifier)
						&& ((EditContext)this.Model.EditContext).GetEntityFromCache(identifier) != null)
					{
						EditContext editContext = this.Model.EditContext as EditContext;
						wsEntity = editContext.GetEntityFromCache(identifier);
						entity = wsEntity.modelItem as GenericEntity;
						projectEntityTypePermissionProfile = projectInternal.RecreateRecordAccessRightProfile(this.Identifier, entity);
					}
					else
					{
						projectEntityTypePermissionProfile = 
							projectInternal.CreateRecordAccessRightProfile(this.Identifier);
						entity = 
							((IEntityProjectItemInternal)projectEntityTypePermissionProfile).Entity as GenericEntity;
						entity.ProjectIdentifier = base.Project.Identifier;
					}
					this.DmsObject = projectEntityTypePermissionProfile;
					entity.Connect(this);
					WriteAttributeValuesToSource();
					foreach (IPermissionProfileAccessRight item in AccessRights)
					{
						ConnectDmsSubItem(item);
					}
				}
			}
		}

		/// <summary>
		/// Disconnect the underlying DMS model item for this ModelItem
		/// </summary>
		/// <param name="parentModelItem">The parentModelItem representing the DMS object.</param>
		public override void Disconnect(IModelItem parentModelItem)
		{
			if (Connected)
			{
				if (parentModelItem is IProjectUserGroup)
				{
					Entity entity = ((IEntityProjectItemInternal)UserGroupPermissionProfileInternal).Entity as Entity;
					entity.Disconnect(this);
				}
				else if (parentModelItem is IProject)
				{

					// The entity is captured before DmsObject is cleared, because after that
					// RecordAccessRightProfileInternal returns null.
					IProjectEntityTypePermissionProfile PermissionProfile = RecordAccessRightProfileInternal;
					Entity entity = ((IEntityProjectItemInternal)PermissionProfile).Entity as Entity;
					// Sub-items are disconnected before the profile is deleted, so no right still
					// points into the deleted DMS object.
					foreach(IPermissionProfileAccessRight item in AccessRights)
					{
						this.DisconnectDmsSubItem(item);
					}
					Project project = parentModelItem as Project;
					IProjectInternal projectInternal = project.ProjectInternal;
					// Deletion is by this.Identifier, so the name must not have changed since the
					// profile was created or recreated under it.
					projectInternal.DeleteRecordAccessRightProfile(this.Identifier);
					DmsObject = null;
					// any entity which is capable of containing sub-entities should be a sublcass of 'GenericEntity'
					entity.Disconnect(this);
				}
				base.Disconnect(parentModelItem);
			}
		}

		/// <summary>
		/// Connect a Subordinate DMS object
		/// </summary>
		/// <param name="mi">The DMS object to connect.</param>.
		public override void ConnectDmsSubItem(IModelItem mi)
		{
			// Only unconnected rights are bound; a connected right keeps its current DMS object.
			if (!mi.Connected)
			{
				if (mi is IPermissionProfileAccessRight)
				{
					IPermissionProfileAccessRight permissionProfileAccessRight = mi as IPermissionProfileAccessRight;

					switch(permissionProfileAccessRight.PermissionProfileAccessRightType)
					{
						// An Icon right carries a string value and a Value right a bool; a Value
						// right holding anything but a bool throws InvalidCastException on the
						// cast.
						case PermissionProfileAccessRightType.Icon:
							(mi as AdcLibAbstractModelItem).DmsObject = new AlraVia.Customization.Lib.Right.BizPlugin(permissionProfileAccessRight.Value as string);
							break;
						case PermissionProfileAccessRightType.Value:
							(mi as AdcLibAbstractModelItem).DmsObject = new AlraVia.Customization.Lib.Right.StaticBoolean((bool)permissionProfileAccessRight.Value);
							break;
						default:
							// Other right types take the DmsObject of a QualifierType value; a
							// value of any other type becomes null here.
							QualifierType objToWriteDmsProp = permissionProfileAccessRight.Value as QualifierType;
							(mi as AdcLibAbstractModelItem).DmsObject = (objToWriteDmsProp==null)?objToWriteDmsProp:objToWriteDmsProp.DmsObject;
							break;
					}
					// Now that we've connected the DMS object, we need to write the properties (as appropriate) to
					// 		the DMS layer
					if (permissionProfileAccessRight.Value != null)
					{
						// Rights with a null Value are not written, so the DMS property keeps
						// whatever it had.
						WriteDynamicRight(permissionProfileAccessRight as PermissionProfileAccessRight);
					}
				}
			}
		}

		/// <summary>
		/// Disconnect a Subordinate DMS object
		/// </summary>
		/// <param name="item">The DMS object to disconnect.</param>.
		public override void DisconnectDmsSubItem(IModelItem item)
		{
			// Already disconnected items are left as they are; only PermissionProfileAccessRight
			// instances have their DmsObject cleared.
			if (!item.Connected)
				return;
			if (item is IPermissionProfileAccessRight)
			{
				PermissionProfileAccessRight permissionProfileAccessRight = item as PermissionProfileAccessRight;
				permissionProfileAccessRight.DmsObject = null;
			}
		}

		/// <summary>
		/// Create a copy of this ModelItem
		/// </summary>
		/// <returns>The ModelItem copy.</returns>
		public override IModelItem Copy()
		{
			// The copy drops SourceObjectIdentifier so that connecting it creates a new record
			// access profile instead of recreating the original's entity.
			PermissionProfile newPermissionProfile = base.Copy() as PermissionProfile;
			newPermissionProfile.SourceObjectIdentifier = null;
			return newPermissionProfile;
		}

		/// <summary>
		/// Called after the ModelItem has been saved
		/// </summary>
		/// <param name="saveSucceeded">A value indicating whether the save operation was successful or not.</param>
		protected override void OnProcessAfterSave(bool saveSucceeded)
		{
			if (saveSucceeded)
			{
				// Set the sourceObjectIdentifier only if the object has been saved to the DMS layer, that is it
				//	has an entity
				IEntityProjectItemInternal entityObject = this.SourceObject as IEntityProjectItemInternal;
				// An unsaved source has no entity, so the identifier stays unset until a later
				// successful save.
				if (entityObject != null)
				{
					GenericEntity entity = entityObject.Entity as GenericEntity;
					if (entity != null)
					{
						this.SourceObjectIdentifier = entity.Identifier;
					}
				}
			}

			// The identifier is stored before the base handler runs, so base processing already
			// sees it.
			base.OnProcessAfterSave(saveSucceeded);
		}

		/// <summary>
		/// Gets the list of ModelItems which are dependent on this ModelItem.
		/// </summary>
		/// <param name="ignoreProjectDependencies">a boolean value to check project dependencies.</param>
		/// <returns>list of dependent ModelItems</returns>
		public override IModelItemCollection GetReferencingItems(bool ignoreProjectDependencies)
		{
			ModelItemCollection<IModelItem> referencingItems = new ModelItemCollection<IModelItem>(ModelItemCollectionKeyMode.Reference, true);
			// find all entityType permissionProfileProjectUserGroupMappings which refer to this object
			// My parentItem = PermissionProfiles.
			// My parent's parentItem = Project
			// check to see if this is a permissionProfile
			if (this.ParentItem != null)
			{
				// The lookup assumes the grandparent is the project; if it is some other item, the
				// as-cast gives null and the loop throws.
				if (this.ParentItem.ParentItem != null)
				{
					IProject project = this.ParentItem.ParentItem as IProject;
					foreach(IProjectEntityType entityType in project.ProjectEntityTypes)
					{
						foreach (IPermissionProfileProjectUserGroupMapping mapping in entityType.PermissionProfileProjectUserGroupMappings)
						{
							// Profiles are matched by Identifier, not by reference, so a renamed
							// profile is no longer found in mappings that still hold the old name.
							if (mapping.PermissionProfile.Identifier == this.Identifier)
							{
								// Each entity type is added at most once even when several of its
								// mappings use this profile.
								referencingItems.Add(entityType);
								// we are done because we only need a list
								// of entity types rather than a list of mappings.
								break;
							}
						}
					}
				}
			}
			return referencingItems;
		}
		#endregion Public members

		// ======================================================================
		#region Private/Internal Members
		// ======================================================================
		/// <summary>
		/// read/write interface to the AccessProfileInternal associated with this wrapper object
		/// </summary>
		private IUserGroupPermissionProfileInternal UserGroupPermissionProfileInternal
		{
			get {return DmsObject as IUserGroupPermissionProfileInternal;}
		}

		/// <summary>
		/// read/write interface to the AccessProfileInternal associated with this wrapper object
		/// </summary>
		internal IProjectEntityTypePermissionProfile RecordAccessRightProfileInternal
		{
			get {return DmsObject as IProjectEntityTypePermissionProfile;}
		}

		/// <summary>
		/// WriteDynamicRight is called when you click OK from the NewFromTemplate dialog.  
		///		Each PermissionProfileAccessRight in the temp model will call WriteDynamicRight,
		///		so each AccessRight is copied to the ProjectDui
		/// </summary>
		/// <param name="descr">The AccessRight to be copied.</param>
		internal void WriteDynamicRight(PermissionProfileAccessRight descr)
		{
			// The setter is found by the right's Identifier on the runtime type of DmsObject; for
			// example the right "Print" calls the Print setter. A name with no property or no
			// public setter throws a NullReferenceException.
			System.Type tInfo = DmsObject.GetType();
			System.Reflection.PropertyInfo pRight = tInfo.GetProperty(descr.Identifier);
			System.Reflection.MethodInfo miSet = pRight.GetSetMethod();
			miSet.Invoke(DmsObject, new object[] { descr.DmsObject });
		}
		#endregion Private/Internal members

		// ======================================================================
		#region nested classes
		// ======================================================================
		/// <summary>
		/// this is the permission profile version of the IdentifierFilter.  Basically,
		/// since we want 'Default Document Profile' to be the name of the profile, we want
		/// to allow this to override the checkNamespace
		/// </summary>
		public class PermissionProfileIdentifierValidator : IdentifierValidator
		{

			/// <summary>
			/// Initializes a new instance of the PermissionProfileIdentifierValidator class.
			/// </summary>
			public PermissionProfileIdentifierValidator()
			{
				// Blank, namespace and pattern checks are turned off so that the default profile's
				// name, which can contain spaces, passes; only uniqueness is still checked.
				CheckBlanks = false;
				CheckNamespace = false;
				CheckDisallowedNamespaces = false;
				CheckRegularExpression = false;
			}
			/// <summary>
			/// Interface indicating whether an identifer identity is unique or not.
			/// </summary>
			/// <param name="modelItemAttribute">The IModelItemAttribute of this from which the uniquess check should be done.</param>
			/// <param name="identifier">The Identifier to check.</param>
			/// <param name="parentModelItem">The IModelItem of this.</param>
			/// <returns></returns>
			public override String OnCheckUniqueness(IModelItemAttribute modelItemAttribute, String identifier, IModelItem parentModelItem)
			{
				String errorMessage = base.OnCheckUniqueness(modelItemAttribute, identifier, parentModelItem);
				IPermissionProfile profile = modelItemAttribute.ParentItem as IPermissionProfile;
				// Blocks any other profile from taking the default profile's display name, so only
				// the default profile may use it.
				if (!profile.IsDefaultProfile && identifier == DorraTec.GetString("PermissionProfile.DefaultProfileDisplayName"))
				{
					// This replaces any message from the base check, so a collision with the
					// default name always reports as an existing identifier.
					errorMessage = DorraTecWS.FormatString("DmsAbstractModelItem.ValidationError.IdentifierExists", identifier);
				}
				return errorMessage;
			}
		}
		#endregion nested classes
	}
}
