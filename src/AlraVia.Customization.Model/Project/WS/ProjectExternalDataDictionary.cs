/*
 * Wraps a project's link to an external database data dictionary as a model item and mirrors it
 * onto an internal project record held in DmsObject. An item is built in one of two ways. From an
 * existing internal record, the constructor finds the matching dictionary by hash key among the
 * model's external dictionaries. From a dictionary, the item is keyed by that dictionary's
 * HashKey. Connect creates or recreates the internal record through the owning project's internal
 * object, binds its entity and writes attribute values back, while Disconnect deletes the record
 * by identifier and unbinds the entity. After a successful save, the entity's identifier is kept
 * as SourceObjectIdentifier, so a later Connect can recreate the record instead of creating it.
 */
namespace AlraVia.Customization.Model.Project.WS
{
  using System;
  using System.Text;
  using Cafe = AlraVia.Cafe;
  using AlraVia.Cafe.Model;

  using Customization = AlraVia.Customization.Model;
  using Wo = AlraVia.WSService;
  
  using WS = AlraVia.Customization.Model.WS;
  using UserManagement = AlraVia.Customization.Model.UserManagement;
  using DataDict = AlraVia.Customization.Model.DataDict;
  using DmsCommon = AlraVia.Customization.Model.WS;
  
  using System.Globalization;
  using AlraVia.Customization.Model;
  using AlraVia.Customization.Model.DataDict;
  using AlraVia.Customization.Model.DataDict.WS;
  using AlraVia.Cafe.Util;
  /// <summary>
  /// Neither attribute added here is persistent, so the dictionary reference and the identifier are
  /// rebuilt from the internal record or from the constructor argument each time an item is built.
  /// </summary>
  public class ProjectExternalDataDictionary: WS.AdcLibAbstractModelItem, IProjectExternalDataDictionary

  {
    /// <summary>
    /// Der Default-Kostruktor
    /// </summary>
    public ProjectExternalDataDictionary()
    {
    }
    /// <summary>
    /// liefert neuen Datensatz.
    /// </summary>
    public ProjectExternalDataDictionary(IProjectExternalDataDictionaryInternal projectExternalDataDictionaryInternal) : base(projectExternalDataDictionaryInternal)
    {
        // Binds the record's entity to this wrapper when it is not bound yet.
        DataDict.WS.GenericEntity entity = projectExternalDataDictionaryInternal.Entity as DataDict.WS.GenericEntity;
        if (!entity.Connected)
        {
            entity.Connect(this);
        }
        // Only an entity that already exists, meaning its state is not New, has an identifier
        // worth remembering. It becomes SourceObjectIdentifier, which makes Connect take the
        // recreate path.
        if (entity.State != ModelItemState.New)
        {
            this.SetAttributeValue("SourceObjectIdentifier", entity.Identifier);
        }
        string ident = projectExternalDataDictionaryInternal.Identifier;
        // The reference is resolved by comparing the record's identifier with each external
        // dictionary's HashKey. The first match wins, and if nothing matches the reference stays
        // null, which OnValidate then reports as an error.
        foreach(IExternalDatabaseDataDictionary dict in Model.ExternalDataDictionaries)
        {
          if (dict.HashKey == projectExternalDataDictionaryInternal.Identifier)
          {
            ReferencedExternalDataDictionary = dict;
            break;
          }
        }
        // Identifier is not persisted (see OnInitAttributes), so it is copied from the record
        // here.
        Identifier = ident;
      RegisterReferencedModelItemChangedEvent();
    }
    /// <summary>
    /// erzeugt den Eintrag zu einem externen Wörterbuch.
    /// </summary>
    /// <param name="externalDataDictionary"></param>
    public ProjectExternalDataDictionary(IExternalDatabaseDataDictionary externalDataDictionary)
    {
      // Used when a dictionary is added to a project. The item starts unconnected, and its
      // identifier is the dictionary's HashKey, which Connect later passes to
      // CreateProjectExternalDataDictionary.
      this.SetAttributeValue("ReferencedExternalDataDictionary", externalDataDictionary);
      this.Identifier = externalDataDictionary.HashKey;
    }
    /// <summary>
    /// Alle vorhanden Attribute werden in das Attributes-Objekt angefügt.
    /// </summary>
    /// <param name="attributeCollection">Ziel für die Attribute-Objekte.</param>
    protected override void OnInitAttributes(AttributeCollection attributeCollection)
    {
      base.OnInitAttributes(attributeCollection);

      // The reference is hidden and held only in memory; the constructors fill it.
      AbstractAttribute attrib = AddModelItemAttribute(attributeCollection, "ReferencedExternalDataDictionary", typeof(IDataDictionary), true);
      attrib.InitialValue = null;
      attrib.IsPersistent = false;
      attrib.Accessibility = Accessibility.Hidden;

      // Read-only and mandatory, starting as an empty string until a constructor assigns it.
      attrib = AddAttribute(attributeCollection, "Identifier");
      attrib.InitialValue = "";
      attrib.IsPersistent = false;
      attrib.IsMandatory = true;
      attrib.Accessibility = Accessibility.ReadOnly;
    }
    /// <summary>
    /// Treeview displayname
    /// </summary>
    public override string DisplayIdentifier
    {
      get { return DisplayName; }
    }
    /// <summary>
    /// Eigenschaft zum ProjectInternal-Objekt
    /// </summary>
    private IProjectExternalDataDictionaryInternal ProjectExternalDataDictionaryInternal
    {
      // Null when DmsObject is unset or holds another type.
      get { return this.DmsObject as IProjectExternalDataDictionaryInternal; }
    }
    /// <summary>
    /// Eigenschaft zum ProjectInternal-Objekt
    /// </summary>
    private IProjectInternal ProjectInternal
    {
      get 
      {
        // Null when the owning project is not this Project class.
        Project p = this.Project as Project;

        if (p == null)
          return null;

        return p.ProjectInternal; 
      }
    }
    /// <summary>
    /// liefert den anzuzeigenden Namen je nachdem, ob die Entitätsdefinition einen externen Kontext hat oder nicht.
    /// </summary>
    public string DisplayName
    {
      get
      {
        string displayName = "";
        // Prefers the live dictionary's name and falls back to the name stored on the internal
        // record. When neither exists, the result is an empty string.
        if (this.ReferencedExternalDataDictionary != null)
        {
          IExternalDatabaseDataDictionary dictionary = this.ReferencedExternalDataDictionary as IExternalDatabaseDataDictionary;
          displayName = dictionary.DisplayName;
        }
        else if (this.ProjectExternalDataDictionaryInternal != null)
        {
          displayName = this.ProjectExternalDataDictionaryInternal.DisplayName;
        }
        return displayName;
      }
    }
    /// <summary>
    /// die referenzierte Entitätsdefinition, falls diese außerhalb des Projektes verwendet wird.
    /// </summary>
    public IDataDictionary ReferencedExternalDataDictionary
    {
      get { return GetAttributeValue("ReferencedExternalDataDictionary") as IDataDictionary; }
      set { SetAttributeValue("ReferencedExternalDataDictionary", value); }
    }
    /// <summary>
    /// Projekt, mit dem das externe Wörterbuch verbunden ist.
    /// </summary>
    public override IProject Project
    { 
      // The project is the grandparent item; the result is null when that item is not an IProject.
      get { return ParentItem.ParentItem as IProject; }
    }
    /// <summary>
    /// anzuzeigender Typname
    /// </summary>
    public override string TypeText
    {
      get { return AlraVia.Customization.Model.DorraTec.GetString("DisplayType.ExternalDataDictionary"); }
    }
    /// <summary>
    /// liefert die referenzierte ModelItem.
    /// </summary>
    public override IModelItem ReferencedModelItem
    {
      get
      {
        return ReferencedExternalDataDictionary;
      }
    }
    /// <summary>
    /// ab in die DB damit.
    /// </summary>
    public override void Connect(IModelItem parentModelItem)
    {
      // Does nothing when already connected, so repeated calls create no second record.
      if (!Connected)
      {
        base.Connect (parentModelItem);
        IProjectExternalDataDictionaryInternal internalProjectExternalDataDictionary = null;
        DataDict.WS.Entity internalEntity = null;
        Wo.WSEntity sourceEntity = null;
        string sourceObjectIdentifier = this.SourceObjectIdentifier;
        // A non-empty SourceObjectIdentifier points to an entity from an earlier save that is held
        // in the edit context cache. The record is then rebuilt around that cached entity instead
        // of being created anew.
        if (!String.IsNullOrEmpty(sourceObjectIdentifier))
        {
          //recreate at
          WS.EditContext context = Model.EditContext as WS.EditContext;
          
          sourceEntity = context.GetEntityFromCache(sourceObjectIdentifier);

          internalEntity = sourceEntity.modelItem as DataDict.WS.Entity;
          internalProjectExternalDataDictionary = this.ProjectInternal.RecreateProjectExternalDataDictionary(this.Identifier, internalEntity);

        }
        else
        {
          internalProjectExternalDataDictionary = this.ProjectInternal.CreateProjectExternalDataDictionary(Identifier);
          internalEntity = ((IEntityProjectItemInternal)internalProjectExternalDataDictionary).Entity as DataDict.WS.Entity;

        }
        
        // The record becomes DmsObject before the entity is bound and before attributes are
        // written.
        this.DmsObject = internalProjectExternalDataDictionary;
        
        internalEntity.Connect(this);
        IExternalDatabaseDataDictionary dictionary = this.ReferencedExternalDataDictionary as IExternalDatabaseDataDictionary;
        if (dictionary != null)
        {
            // The display name is copied onto the record so that DisplayName can still fall back
            // to it when the dictionary reference is missing.
            internalProjectExternalDataDictionary.DisplayName = dictionary.DisplayName;
        }
        this.WriteAttributeValuesToSource();
      }
    }
    /// <summary>
    /// Löschen im DMS.
    /// </summary>
    public override void Disconnect(IModelItem parentModelItem)
    {
      if (Connected)
      {
        // The entity is fetched first, because it is reached only through the record that the next
        // lines delete and detach.
        DataDict.WS.Entity internalEntity = ((IEntityProjectItemInternal)this.ProjectExternalDataDictionaryInternal).Entity as DataDict.WS.Entity;
        this.ProjectInternal.DeleteProjectExternalDataDictionary(Identifier);
        
        this.DmsObject = null;

        internalEntity.Disconnect(this);
        base.Disconnect (parentModelItem);
      }
    }
    /// <summary>
    /// setzt nach erfolgreichem Speichern den Identifier des Quellobjekts.
    /// </summary>
    protected override void OnProcessAfterSave(bool saveSucceeded)
    {
      if (saveSucceeded)
      {
        // Storing the saved entity's identifier lets a later Connect, for example after a
        // disconnect, take the recreate path.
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
    /// liefert die Projekt-Entitätstypen, die das externe Wörterbuch referenzieren.
    /// </summary>
    /// <param name="ignoreProjectDependencies"></param>
    /// <returns>Collection mit den referenzierenden Projekt-Entitätstypen</returns>
    public override IModelItemCollection GetReferencingItems(bool ignoreProjectDependencies)
    {
      // A hash-keyed collection that stays empty when no dictionary is referenced.
      IModelItemCollection<IModelItem> refItems = new ModelItemCollection<IModelItem>(ModelItemCollectionKeyMode.Hash, true);
        if (this.ReferencedExternalDataDictionary != null)
        {
          foreach(IProjectEntityType projektEntityType in this.Project.ProjectEntityTypes)
          {
            // A project entity type counts as referencing this dictionary when its referenced
            // entity type's SourceText equals the dictionary's DisplayIdentifier under an exact
            // string comparison.
            if (projektEntityType.ReferencedEntityType.SourceText == this.ReferencedExternalDataDictionary.DisplayIdentifier)
            {
              refItems.Add(projektEntityType);
            }

          }

        }
      return refItems;
    }
    /// <summary>
    /// Validierung Externes Wörterbuch
    /// </summary>
    protected override AlraVia.Cafe.Model.ValidateError OnValidate (AlraVia.Cafe.Model.ValidateMode validateModeDone, AlraVia.Cafe.Model.ValidateMode validateModeToDo)
    {
      AlraVia.Cafe.Model.ValidateError error = null;
      // Only mandatory validation checks the reference. A missing dictionary produces an Invalid
      // error and an error log entry naming the type, identifier and project.
      if ((validateModeToDo & AlraVia.Cafe.Model.ValidateMode.Mandatory) != 0)
      {
        if (this.ReferencedExternalDataDictionary == null)
        {
          error = new AlraVia.Cafe.Model.ValidateError(AlraVia.Cafe.Model.ValidateErrorType.Invalid, "", WS.DorraTecWS.FormatString("ProjectExternalDataDictionary.ExternalDataDictionaryDoesNotExist", this.DisplayIdentifier, this.Identifier));
          string strLogText;
          strLogText = WS.DorraTecWS.FormatString("DmsProjectModelItem.ErrorText.ValidationError", this.TypeText.ToLower(CultureInfo.InvariantCulture), this.Identifier, this.Project.DisplayIdentifier, error.Description);
          CafeLog.WriteMessage(LogType.Error, strLogText, false);
        }
      }
      if (error == null)
        error = base.OnValidate(validateModeDone, validateModeToDo);
      return error;
    }
  }
}
