/*
 * Maps a project user group to a permission profile on a project entity type, keeping the model
 * attributes in step with the entity type's internal record access right data. Reading the
 * PermissionProfile attribute asks the internal entity type for the group's record access right
 * profile and looks it up by name among the project's profiles. Writing it either recreates that
 * profile for an existing source entity or creates a new one, then connects the group's generic
 * entity to this item. Connect must assign DmsObject before attributes are read or written, since
 * both paths reach the entity type through it. After a successful save the source entity's
 * identifier is kept, so later writes take the update path.
 */
namespace AlraVia.Customization.Model.Project.WS
{
  using System;
  using AlraVia.Cafe.Model;
  using AlraVia.Cafe.Model.Providers.FieldInformator.FieldControl;
  using AlraVia.Cafe.Model.TimeoutExtender;
  using AlraVia.Customization.Model.DataDict;
  using AlraVia.Customization.Model.DataDict.WS;
  using AlraVia.Customization.Model.UserManagement;
  using AlraVia.Customization.Model.WS;
  using AlraVia.Cafe.Model.Providers.BackgroundValue;
  using AlraVia.Cafe.Model.Providers.BusinessProvider;
  using AlraVia.WSService;
  using AlraVia.Cafe.Core.Operation;

  public class PermissionProfileProjectUserGroupMapping : AdcLibAbstractModelItem, IPermissionProfileProjectUserGroupMapping
  {
    /// <summary>
    /// The attribute holding the access right profile is named "PermissionProfile", even though the
    /// constant's name differs.
    /// </summary>
    private const string AttrNameAccessRightProfile = "PermissionProfile";
    private const string AttrNameProjectUserGroup = "ProjectUserGroup";

    #region Creation and Initialization
    public PermissionProfileProjectUserGroupMapping()
      : base()
    {
    }

    /// <summary>
    /// Builds a mapping from existing entity-type data: the group's stored user group info is found
    /// by the referenced user group's id, and its entity is connected to this item if it is not
    /// connected yet. The state is forced to Old at the end, so setting attributes here does not
    /// leave the item marked as modified.
    /// </summary>
    public PermissionProfileProjectUserGroupMapping(IProjectEntityTypeInternal projectEntityTypeInternal, IProjectUserGroup projectUserGroup)
      : base(projectEntityTypeInternal)
    {
      // accessRightRights = null as default.
      this.SetAttributeValue(AttrNameProjectUserGroup, projectUserGroup);
      // also add the customziation info
      IPermissionProfileProjectUserGroupMappingInternal permissionGroupInfo = projectEntityTypeInternal.GetRecordTypeUserGroupInfo(projectUserGroup.ReferencedUserGroup.Id.ToString());
      if (permissionGroupInfo != null)
      {
        GenericEntity entity = (permissionGroupInfo as IEntityProjectItemInternal).Entity as GenericEntity;
        if (!entity.Connected)
        {
          entity.Connect(this);
        }

        // A new entity has no stored identifier yet, so SourceObjectIdentifier stays empty and a
        // later profile write takes the create path instead of the update path.
        if (entity.State != ModelItemState.New)
        {
          this.SetAttributeValue("SourceObjectIdentifier", entity.Identifier);
        }
      }

      this.State = ModelItemState.Old;
    }

    /// <summary>
    /// Passes no entity type to the base constructor; DmsObject is assigned later by Connect.
    /// </summary>
    public PermissionProfileProjectUserGroupMapping(IProjectUserGroup projectUserGroup)
    {
      this.SetAttributeValue(AttrNameProjectUserGroup, projectUserGroup);
    }
    protected override void OnInitAttributes(AttributeCollection attributeCollection)
    {
      base.OnInitAttributes(attributeCollection);
      
      // The user group is not persisted and only the parent may set it;
      // OnWriteAttributeValueToSource ignores writes to it.
      var attr = base.AddModelItemAttribute(attributeCollection, PermissionProfileProjectUserGroupMapping.AttrNameProjectUserGroup, typeof(IProjectUserGroup), true);
      attr.InitialValue = null;
      attr.IsPersistent = false;
      attr.Accessibility = Accessibility.AccessParent;

      // Identifier is read-only and mandatory, and it is read from the user group's identifier, so
      // a mapping takes the identity of its group.
      attr = base.AddAttribute(attributeCollection, "Identifier", true);
      attr.InitialValue = null;
      attr.IsPersistent = false;
      attr.IsMandatory = true;
      attr.Accessibility = Accessibility.ReadOnly;

      // The profile is the only persistent attribute declared here, and it is the one whose writes
      // change the entity type's internal data.
      attr = base.AddModelItemAttribute(attributeCollection, PermissionProfileProjectUserGroupMapping.AttrNameAccessRightProfile, typeof(IPermissionProfile), true);
      attr.InitialValue = null;
      attr.IsPersistent = true;
      attr.Accessibility = Accessibility.Default;
    }
    #endregion

    /// <summary>
    /// Walks up two parent levels; returns null if there is no direct parent or if the grandparent
    /// is not a ProjectEntityType.
    /// </summary>
    private ProjectEntityType ProjectEntityType
    {
      get
      {
        var parent = this.ParentItem;
        return parent == null
                  ? null
                  : parent.ParentItem as ProjectEntityType;
      }
    }

    /// <summary>
    /// Null until Connect assigns DmsObject, or whenever DmsObject is not an
    /// IProjectEntityTypeInternal.
    /// </summary>
    private IProjectEntityTypeInternal ProjectEntityTypeInternal
    {
      get
      {
        return this.DmsObject as IProjectEntityTypeInternal;
      }
    }

    #region Attribute Management

    protected override object OnReadAttributeValueFromSource(IModelItemAttribute modelItemAttribute, IModelItemCollection modelItemCollection, ReadAttributeValueMode readAttributeValueMode)
    {
      object res = null;

      switch (modelItemAttribute.SourceName)
      {
        case "Identifier":
          res = this.ProjectUserGroup.Identifier;
          break;
        // Example: if the entity type holds no profile for the group, profileIdentifier becomes
        // "DefaultDocumentProfile" and that name is looked up. The result is null if the project
        // has no matching PermissionProfile.
        case AttrNameAccessRightProfile:
          ProjectUserGroup projectUserGroup = this.ProjectUserGroup as ProjectUserGroup;
          IProjectUserGroupInternal projectUserGroupInternal = projectUserGroup.ProjectUserGroupInternal;
          IProjectEntityTypePermissionProfile projectEntityTypePermissionProfile = this.ProjectEntityTypeInternal.GetRecordAccessRightProfile(projectUserGroupInternal);

          string profileIdentifier = projectEntityTypePermissionProfile == null
                                       ? "DefaultDocumentProfile"
                                       : projectEntityTypePermissionProfile.ProfileName;

          IProject project = this.ProjectEntityType.Project;

          PermissionProfile attrValue = project.ProjectEntityTypePermissionProfiles.GetItemByIdentifier(profileIdentifier) as PermissionProfile;
          res = attrValue;
          break;
        default:
          res = base.OnReadAttributeValueFromSource(modelItemAttribute, modelItemCollection, readAttributeValueMode);
          break;
      }

      return res;
    }

    protected override void OnWriteAttributeValueToSource(IModelItemAttribute modelItemAttribute, object value)
    {
      switch (modelItemAttribute.SourceName)
      {
        // Identifier is derived from the user group, so nothing is written for it and the base
        // write is skipped.
        case "Identifier":
          break;
        case AttrNameProjectUserGroup:
          return;
        case AttrNameAccessRightProfile:
          // A null value, or one that is not a PermissionProfile, passes a null internal profile
          // on to the create or recreate call.
          PermissionProfile permissionProfile = value as PermissionProfile;
          IProjectEntityTypePermissionProfile projectEntityTypePermissionProfile = null;
          if (permissionProfile != null)
          {
            projectEntityTypePermissionProfile = permissionProfile.RecordAccessRightProfileInternal;
          }

          ProjectUserGroup projectUserGroup = this.ProjectUserGroup as ProjectUserGroup;
          IProjectUserGroupInternal projectUserGroupInternal = projectUserGroup.ProjectUserGroupInternal;
            
          WSEntity entity = null;
          // A non-empty SourceObjectIdentifier comes from the constructor or from a successful
          // save and means the source entity already exists. In that case the entity is taken from
          // the edit context cache and its profile is recreated; otherwise a new profile is
          // created.
          if (!String.IsNullOrEmpty(this.SourceObjectIdentifier))
          {
            // update.
            EditContext editContext = this.Model.EditContext as EditContext;
            entity = editContext.GetEntityFromCache(this.SourceObjectIdentifier);
            this.ProjectEntityTypeInternal.RecreateRecordAccessRightProfile(projectUserGroupInternal, projectEntityTypePermissionProfile, entity as IEntity);
          }
          else
          {
            // add new
            this.ProjectEntityTypeInternal.CreateRecordAccessRightProfile(projectUserGroupInternal, projectEntityTypePermissionProfile);
          }
            
          // On both paths the group's info entity is fetched again afterwards, stamped with the
          // project identifier and connected, which ties the created or recreated entity to this
          // mapping.
          GenericEntity genericEntity = (this.ProjectEntityTypeInternal.GetRecordTypeUserGroupInfo(projectUserGroup.ReferencedUserGroup.Id.ToString()) as IEntityProjectItemInternal).Entity as GenericEntity;
          genericEntity.ProjectIdentifier = this.Project.Identifier;
          genericEntity.Connect(this);
          return;
        default:
          base.OnWriteAttributeValueToSource(modelItemAttribute, value);
          break;
      }
    }

    #endregion

    #region IModelItem Implementation

    /// <summary>
    /// Connects only once, and only to a ProjectEntityType parent; any other parent leaves the item
    /// unconnected.
    /// </summary>
    public override void Connect(IModelItem parentModelItem)
    {
      ProjectEntityType parent = parentModelItem as ProjectEntityType;

      if (!this.Connected && parent != null)
      {
        base.Connect(parentModelItem);

        // Setup the associated Project Entity Type Object as internal representation of DmsObject
        this.DmsObject = parent.ProjectEntityTypeInternal;

        // DmsObject has just been assigned, so the profile read here and the write below can reach
        // the entity type's internal data.
        IPermissionProfile attributeValue = this.PermissionProfile;

        // For the profile attribute this creates or recreates the record access right profile; the
        // info entity is then looked up and connected.
        this.WriteAttributeValuesToSource();

        // create user group mapping.
        String userGroupId = this.ProjectUserGroup.ReferencedUserGroup.Id.ToString();
        IPermissionProfileProjectUserGroupMappingInternal permissionProfile = parent.ProjectEntityTypeInternal.GetRecordTypeUserGroupInfo(userGroupId);
        GenericEntity genericEntity = (permissionProfile as IEntityProjectItemInternal).Entity as GenericEntity;
        genericEntity.ProjectIdentifier = this.Project.Identifier;
        genericEntity.Connect(this);
      }
    }

    public override void Disconnect(IModelItem parentModelItem)
    {
      ProjectEntityType parent = parentModelItem as ProjectEntityType;

      if (this.Connected)
      {
        long idValue = this.ProjectUserGroup.ReferencedUserGroup.Id;
        String id = idValue.ToString();
        // The info entity is captured before the mapping is deleted, so it can still be
        // disconnected after the deletion.
        IPermissionProfileProjectUserGroupMappingInternal permissionGoupInfo = parent.ProjectEntityTypeInternal.GetRecordTypeUserGroupInfo(id);
        Entity genericEntity = null;
        if (permissionGoupInfo != null)
        {
          genericEntity = (permissionGoupInfo as IEntityProjectItemInternal).Entity as Entity;
        }

        IProjectEntityTypeInternal projEntityTypeInternal = parent.ProjectEntityTypeInternal;
        projEntityTypeInternal.DeletePermissionProfileProjectUserGroupMapping(idValue);

        if (genericEntity != null)
        {
          genericEntity.Disconnect(this);
        }

        this.DmsObject = null;
        base.Disconnect(parentModelItem);
      }
    }

    #endregion
    #region Save Processing
    /// <summary>
    /// On success, stores the source entity's identifier so later profile writes use the update
    /// path; a failed save leaves it unchanged.
    /// </summary>
    protected override void OnProcessAfterSave(bool saveSucceeded)
    {
      // Do the post after save processing.
      if (saveSucceeded)
      {
        IEntityProjectItemInternal entitySourceObject = this.SourceObject as IEntityProjectItemInternal;
        if (entitySourceObject != null)
        {
          GenericEntity entity = entitySourceObject.Entity as GenericEntity;
          if (entity != null)
          {
            SourceObjectIdentifier = entity.Identifier;
          }
        }
      }

      base.OnProcessAfterSave(saveSucceeded);
    }
    #endregion

    #region additional process for SourceObject is maintained in the parent

    /// <summary>
    /// Unless the state is locked, marks this item modified and passes the change up to the parent.
    /// With no parent, a state-change notification fires only on the Old to Modified transition, so
    /// repeated calls do not fire it again.
    /// </summary>
    public override void SetStateModified()
    {
      if (!this.StateLocked)
      {
        ModelItemState oldState = this.state;
        this.state = ModelItemState.Modified;
        if (this.ParentItem != null)
        {
          this.ParentItem.SetStateModified();
        }
        else
        {
          if (oldState == ModelItemState.Old)
          {
            // isolated map not linked to an entity
            this.FireStateChangeParent(ModelItemState.Old, ModelItemState.Modified);
          }
        }
      }
    }

    #endregion


    #region IPermissionProfileProjectUserGroupMapping Members

    /// <summary>
    /// Gets or sets the value of the ProjectUserGroup attribute. 
    /// </summary>
    public IProjectUserGroup ProjectUserGroup
    {
      get
      {
        return this.GetAttributeValue(PermissionProfileProjectUserGroupMapping.AttrNameProjectUserGroup) as IProjectUserGroup;
      }
      set
      {
        this.SetAttributeValue(PermissionProfileProjectUserGroupMapping.AttrNameProjectUserGroup, value);
      }
    }

    /// <summary>
    /// Gets or sets the value of the PermissionProfile attribute. 
    /// </summary>
    public IPermissionProfile PermissionProfile
    {
      get
      {
        return this.GetAttributeValue(PermissionProfileProjectUserGroupMapping.AttrNameAccessRightProfile) as IPermissionProfile;
      }
      set
      {
        this.SetAttributeValue(PermissionProfileProjectUserGroupMapping.AttrNameAccessRightProfile, value);
      }
    }
  }
  #endregion

}
