/*
 * Models an abstract property type that is backed by a web-service entity with the entity type
 * "ixos.dms:PropertyType". It adds a boolean multivalue system attribute, which the IsMultivalue
 * property reads and writes. While connected, a change to the id attribute renames this type in
 * every project of the model, raises one change notification and then reloads the qualifier items
 * of those projects. After a successful save, it rebinds to the edit context's cached entity when
 * that entity differs from the current source, and then resets its state.
 */
using AlraVia.Cafe.Model;
using AlraVia.WSService;
using System;
using System.Collections;
using System.Collections.Generic;

namespace AlraVia.Customization.Model.DataDict.WS
{
  public abstract class PropertyType :
    Type,
    IPropertyType,
    IType,
    IEntity,
    IModelItem,
    IModelObject,
    IValidatable,
    IPropertySetInternal
  {
    public PropertyType()
    {
    }

    public PropertyType(WSEntity wsEntity)
      : base(wsEntity)
    {
    }

    public PropertyType(string identifier)
      : base(identifier, false)
    {
    }

    public override string EntityTypeIdentifier
    {
      get
      {
        return "ixos.dms:PropertyType";
      }
    }

    protected override void OnInitAttributes(AttributeCollection attributeCollection)
    {
      base.OnInitAttributes(attributeCollection);
      // The flag starts as false, so the bool cast in IsMultivalue works on new items; validation
      // and write-through are turned off.
      AbstractAttribute isMultivalueAttribute = this.AddAttribute(attributeCollection, "IsMultivalue", "ixos.dms:Multivalue");
      isMultivalueAttribute.IsSystemType = true;
      isMultivalueAttribute.InitialValue = (object) false;
      isMultivalueAttribute.Type = typeof (bool);
      isMultivalueAttribute.EnableValidation = false;
      isMultivalueAttribute.EnableWriteThrough = false;
    }

    public override void OnAttributeValueModified(
      IModelItemAttribute modelItemAttribute,
      object valueOld,
      object valueNew)
    {
      base.OnAttributeValueModified(modelItemAttribute, valueOld, valueNew);
      // Only a change to the id attribute of a connected item goes on; for example, a rename from
      // "a" to "b" passes here, while "a" to "a" stops at the equality check below.
      if (!(modelItemAttribute.SourceName == "ixos.dms:Id") || !this.Connected)
        return;
      string oldId = valueOld as string;
      string newId = valueNew as string;
      if (oldId == newId)
        return;
      // Projects are collected during renaming so that qualifier reloads run only after the single
      // OnChanged call.
      ArrayList arrayList = new ArrayList();
      foreach (AlraVia.Customization.Model.Project.WS.Project project in (IEnumerable<AlraVia.Customization.Model.Project.IProject>) this.Model.Projects)
      {
        AlraVia.Customization.Model.Project.IProjectInternal projectInternal = project.ProjectInternal;
        projectInternal.RenamePropertyType((IPropertyType) this, oldId, newId);
        arrayList.Add((object) project);
      }
      base.OnChanged();
      foreach (AlraVia.Customization.Model.Project.WS.Project project in arrayList)
      {
        foreach (AlraVia.Customization.Model.Project.WS.QualifierType qualifierType in (IEnumerable<global::AlraVia.Customization.Model.Project.IQualifierType>) project.QualifierTypes)
          qualifierType.Attributes["QualifierItem"].Reload();
      }
    }

    protected override void OnProcessAfterSave(bool saveSucceeded)
    {
      if (saveSucceeded)
      {
        AlraVia.Customization.Model.WS.EditContext editContext = this.Model.EditContext as AlraVia.Customization.Model.WS.EditContext;
        WSEntity cachedEntity = null;
        // When the identifier is not cached, cachedEntity stays null and the rebind below is
        // skipped.
        editContext.WSTypesCache.TryGetValue(this.Identifier, out cachedEntity);
        WSEntity sourceObject = this.SourceObject as WSEntity;
        if (sourceObject != null && cachedEntity != null && sourceObject != cachedEntity)
        {
          this.SetSourceObjectRecursive(cachedEntity);
          this.Reload(false);
          base.OnChanged();
        }
        // Runs after every successful save, whether or not a rebind happened; the base call below
        // runs even when the save fails.
        this.ResetState(false);
      }
      base.OnProcessAfterSave(saveSucceeded);
    }

    public bool IsMultivalue
    {
      get
      {
        return (bool) this.GetAttributeValue("IsMultivalue");
      }
      set
      {
        this.SetAttributeValue("IsMultivalue", (object) value);
      }
    }
  }
}
