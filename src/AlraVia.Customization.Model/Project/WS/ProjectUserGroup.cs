/*
 * Represents a user group's membership in a project as a model item that carries the group
 * reference, a UI profile and a group permission profile. Two access rights of that profile are
 * read and set by name. The identifier comes from the referenced group's FullName. Attribute
 * values are read from an internal project user group record held in DmsObject, or in the original
 * DMS object while disconnected, and only the UI profile is written back. Connect creates or
 * recreates that record through the owning Project's internal object, reusing cached entities when
 * a source identifier is known, then writes attributes and connects the permission profile as a
 * dependent item. Disconnect deletes the record by group id and disconnects the profile.
 */
namespace AlraVia.Customization.Model.Project.WS
{
  using Customization = AlraVia.Customization.Model;
  using UserManagement = AlraVia.Customization.Model.UserManagement;
  using DataDict = AlraVia.Customization.Model.DataDict;
  using WS = AlraVia.Customization.Model.WS;
  using Wo = AlraVia.WSService;
  
  using AlraVia.Cafe.Model;
  using AlraVia.Cafe.Model.Container;
  using AlraVia.Cafe.Util;
  using System;
  using System.Globalization;

    /// <summary>
    /// ProjekUserGroup
    /// </summary>
  public class ProjectUserGroup : WS.AdcLibAbstractModelItem, IProjectUserGroup
  {
    /// <summary>
    /// Der Default-Kostruktor
    /// </summary>
    public ProjectUserGroup()
		{
		}
    /// <summary>
    /// default Constructor
    /// </summary>
    public ProjectUserGroup(Customization.UserManagement.IGroup group)
    {
      // The group is assigned first because Identifier is derived from it. The new permission
      // profile therefore takes the group's FullName; for example, a group with FullName "Sales"
      // gets a group profile named "Sales".
      ReferencedUserGroup = group; 
			UserGroupPermissionProfile = CreateUserGroupPermissionProfile(Identifier);
    }
    /// <summary>
    /// default Constructor
    /// </summary>
    public ProjectUserGroup(IProjectUserGroupInternal projectUserGroupInternal)
      : base(projectUserGroupInternal)
    {
        // Binds the record's entity when needed and remembers an existing entity's identifier as
        // SourceObjectIdentifier, which later selects the recreate path in Connect.
        DataDict.WS.GenericEntity entity = projectUserGroupInternal.Entity as DataDict.WS.GenericEntity;
        if (!entity.Connected)
        {
            entity.Connect(this);
        }
        if (entity.State != ModelItemState.New)
        {
            this.SetAttributeValue("SourceObjectIdentifier", entity.Identifier);
        }
        // The item starts out Unchanged because it mirrors a record that already exists.
        this.State = ModelItemState.Unchanged;
    }
    /// <summary>
    /// liefert die Gruppe
    /// </summary>
    public virtual Customization.UserManagement.IGroup ReferencedUserGroup
    {
      get { return this.GetAttributeValue("ReferencedUserGroup") as Customization.UserManagement.IGroup; }
      set { this.SetAttributeValue("ReferencedUserGroup", value); }
    }
    /// <summary>
    /// liefert das UIProfile, welches der Gruppe zugeordnet ist.
    /// </summary>
    public virtual IUIProfile UIProfile
     {
        get {return this.GetAttributeValue("UIProfile") as IUIProfile; }
        set { this.SetAttributeValue("UIProfile", value); }
     }
    /// <summary>
    /// The group's permission profile, whose named access rights back AdminIndexingAllowed and
    /// ChangeUserSettingsAllowed.
    /// </summary>
    public virtual IPermissionProfile UserGroupPermissionProfile
    {
      get { return this.GetAttributeValue("UserGroupPermissionProfile") as IPermissionProfile; }
      set { this.SetAttributeValue("UserGroupPermissionProfile", value); }
    }
    /// <summary>
    /// Creates a profile of type GroupProfile under the given identifier.
    /// </summary>
    public IPermissionProfile CreateUserGroupPermissionProfile(string identifier)
		{
      return new PermissionProfile(identifier, PermissionProfileType.GroupProfile);
		}
    /// <summary>
    /// Mapped to the access right named "AdminIndexing".
    /// </summary>
    public virtual IPermissionProfileAccessRight AdminIndexingAllowed
		{
		  get
		  {
        return GetAccessRight("AdminIndexing");
		  }
			set
			{
        SetAccessRight("AdminIndexing", value);
			}
		}
    /// <summary>
    /// Mapped to the access right named "ChangePersonalSettings".
    /// </summary>
    public virtual IPermissionProfileAccessRight ChangeUserSettingsAllowed
    {
      get
    {
        return GetAccessRight("ChangePersonalSettings");
      }
      set
      {
        SetAccessRight("ChangePersonalSettings", value);
      }
    }
    /// <summary>
    /// UIProfileName
    /// </summary>
    public virtual string UIProfileName
    {
      get 
      {
        // An empty string, not null, when no UI profile is assigned.
        if (this.UIProfile == null)
          return String.Empty; 
        return this.UIProfile.Identifier;
      }
      set
      {
        // The name is resolved among the project's UI profiles. An unknown name or a missing
        // project leaves the current profile unchanged.
        if (this.Project != null )
        {
          IUIProfile profile = this.Project.UIProfiles.GetItemByIdentifier(value) as IUIProfile;
          if (profile != null)
          {
            this.UIProfile = this.Project.UIProfiles.GetItemByIdentifier(value) as IUIProfile;
          }
        }
      }
    }

    /// <summary>
    /// Identifier
    /// </summary>
    public override string Identifier
    {
      get 
      {
        // The identifier always reflects the referenced group's FullName. The setter discards its
        // value, so assigning DisplayIdentifier, which forwards to it, changes nothing either.
        return ReferencedUserGroup.FullName;
      }
      set { }
    }
    
    public override string DisplayIdentifier
    {
      get { return this.Identifier; }
      set { this.Identifier = value; }
      
    }
    public override string TypeText
    {
      get
		{
      return AlraVia.Customization.Model.DorraTec.GetString("DisplayType.ProjectUserGroup");
		}
    }
    /// <summary>
    /// Alle vorhanden Attribute werden in das Attributes-Objekt angefügt.
    /// </summary>
    /// <param name="attributeCollection">Ziel für die Attribute-Objekte.</param>
    protected override void OnInitAttributes(AttributeCollection attributeCollection)
    {
      base.OnInitAttributes(attributeCollection);

      // All three attributes are persistent and have validation disabled. The group and UI profile
      // attributes are added with the last argument true, and the permission profile attribute
      // with false.
      AbstractAttribute attrib = AddModelItemAttribute(attributeCollection, "ReferencedUserGroup", typeof(Customization.UserManagement.IGroup), true);
      attrib.IsPersistent = true;
      attrib.EnableValidation = false;

      attrib = AddModelItemAttribute(attributeCollection, "UIProfile", typeof(IUIProfile), true);
      attrib.Accessibility = Accessibility.ReadOnly;
      attrib.IsPersistent = true;
      attrib.EnableValidation = false;

      attrib = AddModelItemAttribute(attributeCollection, "UserGroupPermissionProfile", typeof(IPermissionProfile), false);
      attrib.IsPersistent = true;
      attrib.EnableValidation = false;


    }
    /// <summary>
    /// liest die Eingenschaft der  Entitätsdefinition oder der BasisEntitätsdefinition vom Server.
    /// </summary>
    /// <param name="modelItemAttribute">Entity-Objekt das dazugehörige Attribut</param>
    protected override object OnReadAttributeValueFromSource(IModelItemAttribute modelItemAttribute, AlraVia.Cafe.Model.IModelItemCollection modelItemCollection, AlraVia.Cafe.Model.ReadAttributeValueMode readAttributeValueMode)
    {
      object value = null;


      // Every value here comes from the internal record, reached through ProjectUserGroupInternal.
      switch(modelItemAttribute.SourceName)
      {
        case "ReferencedUserGroup":
          Customization.ICustomizationModel model = this.Model;
          // The group is first looked up by id among the live user management items. If that does
          // not yield a group, a deleted group with the same id is fetched instead.
          value = model.UserManagement.GetItemById(this.ProjectUserGroupInternal.UserGroupId);
          if (!(value is Customization.UserManagement.IGroup))
          {
            value = model.UserManagement.GetDeletedItem(this.ProjectUserGroupInternal.UserGroupId, typeof(AlraVia.Customization.Model.UserManagement.IGroup));
          }
          break;
        case "UIProfile":
          // The record stores a profile name, which is resolved against the project's UI profiles.
          // When the record has no UI profile, the value stays null.
          if (this.ProjectUserGroupInternal.UIProfile != null)
          {
            value = this.Project.UIProfiles.GetItemByIdentifier(this.ProjectUserGroupInternal.UIProfile.ProfileName);
          }
          break;
        case "UserGroupPermissionProfile":
          // The permission profile is built from the record's functional permission profile when
          // the record holds a UI profile. It is renamed to the group's Identifier and marked
          // Unchanged.
          if (this.ProjectUserGroupInternal.UIProfile != null)
          {
            IPermissionProfile profile = new PermissionProfile(this.ProjectUserGroupInternal.FunctionalPermissionProfile);
            profile.Identifier = this.ReferencedUserGroup.Identifier;
            profile.State = ModelItemState.Unchanged;
            value = profile;
          }
          break;
        default:
          value = base.OnReadAttributeValueFromSource(modelItemAttribute, modelItemCollection, readAttributeValueMode);
          break;
      }

      return value;
    }
    /// <summary>
    /// schreibt die Eigenschaft der Entitätsdefinition ins jeweilige Projekt-Objekt.
    /// </summary>
    protected override void OnWriteAttributeValueToSource(IModelItemAttribute modelItemAttribute, object value)
    {
      // Only UIProfile is written here, and no other attribute reaches the record through this
      // method. The record receives the profile's internal object, or null when the value is null
      // or not a UIProfile.
      switch (modelItemAttribute.SourceName)
      {
        case "UIProfile":
          UIProfile uiprofile = value as UIProfile;
          IUIProfileInternal profileInternal = null;
          if (uiprofile != null)
            profileInternal = uiprofile.UIProfileInternal;
          this.ProjectUserGroupInternal.UIProfile = profileInternal;
          break;
      }
    }
    /// <summary>
    /// ab in die DB damit.
    /// </summary>
    public override void Connect(IModelItem parentModelItem)
    {
        // Connects only when not yet connected and the parent is this Project class. Without a
        // referenced group, only base.Connect runs and no record is created.
        Project project = parentModelItem as Project;
        if (!this.Connected && project != null)
        {
            base.Connect(parentModelItem);
            
            Customization.UserManagement.IGroup userGroup = this.ReferencedUserGroup;
            
            if (userGroup != null)
            {
                //Vorprüfung keine Gruppe zugeordnet ReferencedUserGroup == null?
                IProjectUserGroupInternal projectUserGroup = null;
                DataDict.WS.GenericEntity entityPl = null;
                DataDict.WS.GenericEntity entitySource = null;
                Wo.WSEntity oldEntity = null;

                string sourceObjectIdentifier = this.SourceObjectIdentifier;

                #region old profil

                // The recreate path is taken when a source identifier exists and its entity is
                // still in the edit context cache. Otherwise a new record is created for the group
                // id.
                if (!String.IsNullOrEmpty(sourceObjectIdentifier)
                    && ((WS.EditContext)this.Model.EditContext).GetEntityFromCache(sourceObjectIdentifier) != null)
                {
                    //recreate at
                    WS.EditContext context = this.Model.EditContext as WS.EditContext;

                    oldEntity = context.GetEntityFromCache(sourceObjectIdentifier);
                    entitySource = oldEntity.modelItem as DataDict.WS.GenericEntity;

                    // Berechtigungsprofil will evtl abhängiges alte Entität und neue wiederverwendet
                    PermissionProfile permProf = this.UserGroupPermissionProfile as PermissionProfile;
                    // If the permission profile also has a source identifier, its cached entity is
                    // reused for the profile part of the recreated record.
                    if (permProf != null && !String.IsNullOrEmpty(permProf.SourceObjectIdentifier))
                    {
                        oldEntity = context.GetEntityFromCache(permProf.SourceObjectIdentifier);
                        // An entity marked for delete is unmarked, and a fresh GenericEntity is
                        // built around it before reuse.
                        if (oldEntity != null && oldEntity.MarkedForDelete)
                        {
                            // bleibt zurückgesetzt, da sonst der alte Record wieder verwendet wird. Das führt dann bei den
                            // nachfolgenden UPDATE Operationen zu PK-Verletzungen

                            // Löschmarkierung entfernen.
                            oldEntity.Unmark();
                            
                            // modelItem neu anlegen ohne refresh (wg performance)                            
                            oldEntity.modelItem = new DataDict.WS.GenericEntity(oldEntity);
                        }

                        // The reused profile entity is tagged with the current project's
                        // identifier and bound to this item, then passed together with the group
                        // entity to RecreateProjectUserGroup.
                        entityPl = oldEntity.modelItem as DataDict.WS.GenericEntity;
                        entityPl.ProjectIdentifier = this.Project.Identifier;
                        entityPl.Connect(this);
                    }
                    // vorhandenen Projektnutzergruppeneintrag wiederverwenden will
                    projectUserGroup = project.ProjectInternal.RecreateProjectUserGroup(userGroup.Id, entitySource, entityPl);
                }

                #endregion
                #region new profil

                else
                {
                    // On the new path, the record comes from CreateProjectUserGroup and its entity
                    // is tagged with the project identifier.
                    projectUserGroup = project.ProjectInternal.CreateProjectUserGroup(userGroup.Id);
                    entitySource = ((IEntityProjectItemInternal)projectUserGroup).Entity as DataDict.WS.GenericEntity;
                    entitySource.ProjectIdentifier = this.Project.Identifier;
                }

                #endregion
        
                // DmsObject must be set before WriteAttributeValuesToSource, because
                // OnWriteAttributeValueToSource writes through ProjectUserGroupInternal, which
                // reads DmsObject while connected.
                this.DmsObject = projectUserGroup;

                entitySource.Connect(this);
                
                this.WriteAttributeValuesToSource();
                // The permission profile is connected last, once this item's record and entity are
                // in place.
                this.ConnectDmsSubItem(this.UserGroupPermissionProfile);
            }
        }
    }
    /// <summary>
    /// Löschen im DMS.
    /// </summary>
    public override void Disconnect(IModelItem parentModelItem)
    {
        Project project = parentModelItem as Project;
        if (this.Connected && project != null)
        {
          Customization.UserManagement.IGroup userGroup = this.ReferencedUserGroup;
          if (userGroup != null)
          {
            // The record and its entity are fetched before the record is deleted and DmsObject is
            // cleared, since the entity is reached only through the record.
            IProjectUserGroupInternal internalProjectUserGroup = this.ProjectUserGroupInternal;
            DataDict.WS.Entity internalEntity = ((IEntityProjectItemInternal)internalProjectUserGroup).Entity as DataDict.WS.Entity;

            // Deletion uses the group id, the same key Connect used to create the record.
            project.ProjectInternal.DeleteProjectUserGroup(userGroup.Id);
            // remove dependent items
            this.DisconnectDmsSubItem(this.UserGroupPermissionProfile);

            this.DmsObject = null;

            internalEntity.Disconnect(this);
          }
          base.Disconnect(parentModelItem);
        }
    }
    /// <summary>
    /// verbindet abhängige Modellelemente mit diesem Element.
    /// </summary>
    public override void ConnectDmsSubItem(IModelItem modelItem)
    {
        // Only permission profiles that derive from AdcLibAbstractModelItem are connected; any
        // other item, or null, is ignored.
        WS.AdcLibAbstractModelItem adcLibAbstractModelItem = modelItem as WS.AdcLibAbstractModelItem;
        if (adcLibAbstractModelItem is IPermissionProfile)
        {
            adcLibAbstractModelItem.Connect(this);
        }
    }
    /// <summary>
    /// trennt abhängige Modellelemente dieses Element.
    /// </summary>
    public override void DisconnectDmsSubItem(IModelItem modelItem)
    {
        WS.AdcLibAbstractModelItem adcLibAbstractModelItem = modelItem as WS.AdcLibAbstractModelItem;
        if (adcLibAbstractModelItem is IPermissionProfile)
        {
            adcLibAbstractModelItem.Disconnect(this);
        }
    }
    /// <summary>
    /// setzt nach erfolgreichem Speichern den Identifier des Quellobjekts.
    /// </summary>
    protected override void OnProcessAfterSave(bool saveSucceeded)
    {
      if (saveSucceeded)
      {
        // Storing the saved entity's identifier as SourceObjectIdentifier lets a later Connect
        // reuse the cached entity instead of creating a new record.
        IEntityProjectItemInternal entitySource = this.SourceObject as IEntityProjectItemInternal;

        // Objekt wurde gespeichert, also ist das Referenzobjekt jetzt auch da
        // -> setze die Objektverknüpfung
        if (entitySource != null)
        {
          DataDict.WS.GenericEntity wSEntity = entitySource.Entity as DataDict.WS.GenericEntity;
          if (wSEntity != null)
            this.SourceObjectIdentifier = wSEntity.Identifier;
        }
      }

      base.OnProcessAfterSave(saveSucceeded);
    }
    /// <summary>
    /// Validierung Projektbenutzergruppe
    /// </summary>
    protected override AlraVia.Cafe.Model.ValidateError OnValidate (AlraVia.Cafe.Model.ValidateMode validateModeDone, AlraVia.Cafe.Model.ValidateMode validateModeToDo)
    {
      AlraVia.Cafe.Model.ValidateError error = null;
      if ((validateModeToDo & AlraVia.Cafe.Model.ValidateMode.Mandatory) != 0)
      {
        // Checks run in order: first a missing UI profile, then the group's own mandatory
        // validation. The first error found is logged, and base validation is then skipped.
        if (this.UIProfile == null)
        {
          error = new AlraVia.Cafe.Model.ValidateError(AlraVia.Cafe.Model.ValidateErrorType.Invalid, "", WS.DorraTecWS.FormatString("ProjectUserGroup.Validate.UIProfileEmpty", this.Identifier));
        }
        if (error == null)
            error = ReferencedUserGroup.Validate(AlraVia.Cafe.Model.ValidateMode.Mandatory, false);
        if (error != null)
        {
          string strLogText;
          strLogText = WS.DorraTecWS.FormatString("DmsProjectModelItem.ErrorText.ValidationError", this.TypeText.ToLower(CultureInfo.InvariantCulture), this.Identifier, this.Project.DisplayIdentifier, error.Description);
          CafeLog.WriteMessage(LogType.Error, strLogText, false);
        }
      }
      if (error == null)
        error = base.OnValidate(validateModeDone, validateModeToDo);
      return error;
    }
    public override IProject Project
    {
      get
      {
          // Null without a parent; otherwise the grandparent item when it is an IProject.
          if (this.ParentItem != null)
          {
              IProject project = this.ParentItem.ParentItem as IProject;
              return project;
          }
          else
              return null;
      }
    }
    internal IProjectUserGroupInternal ProjectUserGroupInternal
    {
      get 
      {
        // While disconnected, this falls back to the original DMS object when OriginalConnected is
        // set, so attribute reads can still reach a record. It returns null if neither applies.
        if (this.Connected)
          return this.DmsObject as IProjectUserGroupInternal;
        if (OriginalConnected)
          return OriginalDmsObject as IProjectUserGroupInternal;

        return null;
      }
    }
    /// <summary>
    /// Returns null when there is no permission profile or no right with that name.
    /// </summary>
    private IPermissionProfileAccessRight GetAccessRight(string name)
    {
			IPermissionProfileAccessRight accessRight = null;
      IPermissionProfile userGroupPermissionProfile = this.UserGroupPermissionProfile;

      if (userGroupPermissionProfile != null)
        accessRight = userGroupPermissionProfile.AccessRights.GetItemByIdentifier(name) as IPermissionProfileAccessRight;

			return accessRight;
    }
    /// <summary>
    /// übernimmt Typ und Wert des Zugriffsrechts in das Berechtigungsprofil.
    /// </summary>
    /// <param name="name"></param>
    /// <param name="Value"></param>
    private void SetAccessRight(string name, IPermissionProfileAccessRight Value)
    {
			// Copies the type and value of the given right onto the profile's right of the same
			// name. An unknown name changes nothing.
			IPermissionProfileAccessRight accessRight = this.UserGroupPermissionProfile.AccessRights.GetItemByIdentifier(name) as IPermissionProfileAccessRight;

      if (accessRight != null)
			{
        accessRight.PermissionProfileAccessRightType = Value.PermissionProfileAccessRightType;
				accessRight.Value = Value.Value;
      }
    }
  }
}
